using System;
using System.Globalization;
using Android.Telephony;
using BelsaFen.Droid;
using Java.Util;
using Xamarin.Forms;

[assembly: Dependency(typeof(Localize_Android))]
namespace BelsaFen.Droid
{
    /// <summary>
    /// Localize_Android class with platform specific regional language code and culture set
    /// </summary>
    public class Localize_Android : ILocalize
    {
        /// <summary>
        /// RegionalCulture platform specific Gets two character regional language code
        /// </summary>
        /// <returns>Two character regional language code</returns>
        public string RegionalCulture()
        {
            // Returns only the language part of the locale, such as "en" from en_US.
            return Java.Util.Locale.Default.Language;

        }
        /// <summary>
        /// SetLocale platform specific set Thread.CurrentThread.CurrentCulture and Thread.CurrentThread.CurrentUICulture
        /// </summary>
        /// <param name="ci">CultureInfo</param>
        /// <returns>bool True if success</returns>
        public bool SetLocale(CultureInfo ci)
        {
            try
            {
                // Both the formatting culture and the resource lookup culture change on the
                // calling thread only.
                System.Threading.Thread.CurrentThread.CurrentCulture = ci;
                System.Threading.Thread.CurrentThread.CurrentUICulture = ci;
                Console.WriteLine("CurrentCulture set: " + ci.Name);
            }
            catch (System.Exception e)
            {
                // Reading ci.Name here throws again when ci is null.
                Console.WriteLine("Failed to set locale" + ci.Name + e.ToString());
                return false;
            }

            return true;
        }

        /// <summary>
        /// GetCurrentCultureInfo platform specific regional language and culture code
        /// </summary>
        /// <returns>Java.Util.Locale.Default.ToString()</returns>
        public CultureInfo GetCurrentCultureInfo()
        {
            var netLanguage = "en";

            var androidLocale = Java.Util.Locale.Default;
            // Android locales use an underscore, such as en_US, while .NET expects en-US.
            netLanguage = AndroidToDotnetLanguage(androidLocale.ToString().Replace("_", "-"));

            System.Globalization.CultureInfo ci = null;
            try
            {
                // Tries the full locale first, then the language alone, then "en".
                ci = new System.Globalization.CultureInfo(netLanguage);
            }
            catch (CultureNotFoundException ex1)
            {
                try
                {
                    var fallback = ToDotnetFallbackLanguage(new PlatformCulture(netLanguage));
                    Console.WriteLine(netLanguage + " failed, trying " + fallback + " (" + ex1.Message + ")");
                    ci = new System.Globalization.CultureInfo(fallback);
                }
                catch (CultureNotFoundException ex2)
                {
                    Console.WriteLine(netLanguage + " couldn't be set, using 'en' (" + ex2.Message + ")");
                    ci = new System.Globalization.CultureInfo("en");
                }
            }
            return ci;
        }

        /// <summary>
        /// Maps Android locale codes that .NET does not accept to the nearest one it does.
        /// </summary>
        string AndroidToDotnetLanguage(string androidLanguage)
        {

            Console.WriteLine("Android Language:" + androidLanguage);
            var netLanguage = androidLanguage;

            //certain languages need to be converted to CultureInfo equivalent
            switch (androidLanguage)
            {

                case "ms-BN":   // "Malaysian (Brunei)" not supported .NET culture
                case "ms-MY":   // "Malaysian (Malaysia)" not supported .NET culture
                case "ms-SG":   // "Malaysian (Singapore)" not supported .NET culture
                    netLanguage = "ms"; // closest supported
                    break;
                // Android reports Indonesian as "in" while .NET uses "id".
                case "in-ID":  // "Indonesian (Indonesia)" has different code in  .NET
                    netLanguage = "id-ID"; // correct code for .NET
                    break;
                case "gsw-CH":  // "Schwiizertüütsch (Swiss German)" not supported .NET culture
                    netLanguage = "de-CH"; // closest supported
                    break;
            }
            Console.WriteLine(".NET Language/Locale:" + netLanguage);
            return netLanguage;
        }

        /// <summary>
        /// Returns the language part of the culture, mapping "gsw" to "de-CH".
        /// </summary>
        string ToDotnetFallbackLanguage(PlatformCulture platCulture)
        {

            Console.WriteLine(".NET Fallback Language:" + platCulture.LanguageCode); //Microsoft locale fallback

            var netLanguage = platCulture.LanguageCode; //use the first part of the identifier (two chars, usually);

            //certain languages need to be converted to CultureInfo equivalent
            switch (platCulture.LanguageCode)
            {   // .NET fallback not supported on Android 
                case "gsw":  // "Schwiizertüütsch" (Swiss German) not supported .NET culture
                    netLanguage = "de-CH"; // closest supported
                    break;
            }

            Console.WriteLine(".NET Fallback Language/Locale:" + netLanguage + " (application-specific)");
            return netLanguage;
        }
    }
}
