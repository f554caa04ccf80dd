using Android.Graphics.Drawables;
using BelsaFen;
using BelsaFen.Droid;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

[assembly: ExportRenderer(typeof(PlaceholderEditor), typeof(PlaceholderEditorRenderer_Android))]
namespace BelsaFen.Droid
{
    public class PlaceholderEditorRenderer_Android : EditorRenderer
    {
        public PlaceholderEditorRenderer_Android()
        {

        }
        /// <summary>
        /// Copies the custom placeholder into the native hint when the control is created.
        /// </summary>
        protected override void OnElementChanged(ElementChangedEventArgs<Xamarin.Forms.Editor> e)
        {
            base.OnElementChanged(e);

            if (Control != null && e.NewElement != null)
            {
                var element = e.NewElement as PlaceholderEditor;
                // This renderer is exported for PlaceholderEditor only; a detached renderer gets
                // no element and keeps its hint.
                Control.Hint = element.Placeholder;
            }
        }
    }
}
