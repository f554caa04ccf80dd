namespace BelsaFen.Droid
{
    /// <summary>
    /// Takes the language code from a culture string such as "pt-BR".
    /// </summary>
    public class PlatformCulture
    {
        public PlatformCulture(string platformCultureString)
        {
            LanguageCode = platformCultureString.Split('-')[0];
        }

        public string LanguageCode { get; private set; }
    }
}
