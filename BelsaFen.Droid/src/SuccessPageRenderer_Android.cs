/*
 * Shows a white back chevron as the up button on the action bar while SuccessPage is displayed on
 * Android.
 */
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using BelsaFen;
using BelsaFen.Droid;
using Android.Graphics.Drawables;
using Android.Support.V7.App;

[assembly: ExportRenderer(typeof(SuccessPage), typeof(SuccessPageRenderer_Android))]
namespace BelsaFen.Droid
{
    public class SuccessPageRenderer_Android : Xamarin.Forms.Platform.Android.PageRenderer
    {
        protected override void OnElementChanged(ElementChangedEventArgs<Page> e)
        {
            base.OnElementChanged(e);

            // The page's context must be a FormsAppCompatActivity with a support action bar.
            // SetHomeAsUpIndicator replaces the default up arrow with the chevron.
            var iAppCompatActivity = (Context as FormsAppCompatActivity);

            var actionbar = iAppCompatActivity.SupportActionBar;
            actionbar.SetDisplayHomeAsUpEnabled(true);
            actionbar.SetDefaultDisplayHomeAsUpEnabled(true);
            actionbar.SetHomeAsUpIndicator(Resource.Drawable.chevron_white_back);
        }
    }
}
