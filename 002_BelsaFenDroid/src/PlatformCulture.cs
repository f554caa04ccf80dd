using System;

namespace BelsaFen.Droid
{
    /// <summary>
    /// Splits a platform culture string such as "pt-BR" (or "pt_BR") into its language and locale codes.
    /// </summary>
    public class PlatformCulture
    {
        public PlatformCulture(string platformCultureString)
        {
            if (String.IsNullOrEmpty(platformCultureString))
            {
                throw new ArgumentException("Expected culture identifier", nameof(platformCultureString));
            }

            // "gsw" alone has no locale part.
            var parts = platformCultureString.Replace("_", "-").Split('-');
            LanguageCode = parts[0];
            LocaleCode = parts.Length > 1 ? parts[1] : "";
        }

        public string LanguageCode { get; private set; }
        public string LocaleCode { get; private set; }
    }
}
