// Stands in for Android.Views.View: the base of native views, with the context it lives in.
using Android.Content;

namespace Android.Views
{
	public class View
	{
		public View(Context context)
		{
			Context = context;
		}

		public Context Context { get; }

		/// <summary>Animates elevation and shadow on press; null keeps the view flat.</summary>
		public Android.Animation.StateListAnimator StateListAnimator { get; set; }
	}
}
