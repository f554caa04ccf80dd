/*
 * Declares reading and setting the app's culture and getting a regional culture.
 */
using System.Globalization;

namespace BelsaFen
{
    public interface ILocalize
    {
        CultureInfo GetCurrentCultureInfo();
        bool SetLocale(CultureInfo ci);
        string RegionalCulture();
    }
}
