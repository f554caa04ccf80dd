using Android.App;
using Android.OS;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

namespace BelsaFen.Droid
{
    /// <summary>
    /// The launcher activity: sets up Xamarin.Forms and shows the shared App.
    /// </summary>
    [Activity(Label = "BelsaFen", MainLauncher = true)]
    public class MainActivity : FormsAppCompatActivity
    {
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            Forms.Init(this, bundle);
            LoadApplication(new App());
        }
    }
}
