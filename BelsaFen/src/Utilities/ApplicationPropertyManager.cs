/*
 * Static wrappers over the Xamarin.Forms application Properties dictionary. GetValue throws for a
 * key that is not stored, so check ValueExists first.
 */
using Xamarin.Forms;

namespace BelsaFen.Utilities
{
    public class ApplicationPropertyManager
    {

        public static object GetValue(string key)
        {
            return Xamarin.Forms.Application.Current.Properties[key];
        }

        public static void SetValue(string key, object value)
        {
            Xamarin.Forms.Application.Current.Properties[key] = value;
            // The save is started but not awaited, so SetValue returns before the properties are
            // persisted.
            Application.Current.SavePropertiesAsync();
        }

        public static bool ValueExists(string key)
        {
            return Application.Current.Properties.ContainsKey(key);
        }


    }
}
