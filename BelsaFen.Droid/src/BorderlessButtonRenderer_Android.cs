/*
 * Renders BorderlessButton on Android as a standard button with its state list animator removed,
 * so pressing it plays no state-driven animation.
 */
using Android.Animation;
using Android.OS;
using BelsaFen;
using BelsaFen.Droid;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using AView = Android.Views.View;

[assembly: ExportRenderer(typeof(BorderlessButton), typeof(BorderlessButtonRenderer_Android))]

namespace BelsaFen.Droid
{
    public class BorderlessButtonRenderer_Android : ButtonRenderer
    {
        public BorderlessButtonRenderer_Android()
        {

        }

        protected override void OnElementChanged(ElementChangedEventArgs<Button> e)
        {
            base.OnElementChanged(e);

            if (Control != null)
            {
                // Needs to come after base.OnElementChanged, which creates Control; clearing the
                // animator removes the press-state animation.
                Control.StateListAnimator = null;
            }
        }
    }
}
