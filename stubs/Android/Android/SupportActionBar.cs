// Stands in for Android.Support.V7.App.ActionBar: the activity's app bar with its up (back) button.
using Android.Graphics.Drawables;
using Android.Host;

namespace Android.Support.V7.App
{
	public sealed class ActionBar
	{
		bool homeAsUp, defaultHomeAsUp;
		Drawable homeAsUpIndicator;

		public void SetDisplayHomeAsUpEnabled(bool showHomeAsUp)
		{
			homeAsUp = showHomeAsUp;
			Print();
		}

		public void SetDefaultDisplayHomeAsUpEnabled(bool enabled)
		{
			defaultHomeAsUp = enabled;
			Print();
		}

		public void SetHomeAsUpIndicator(int resId)
		{
			homeAsUpIndicator = new Drawable(resId);
			Print();
		}

		/// <summary>
		/// Each setter only logs the bar's state, where Android redraws the app bar.
		/// </summary>
		void Print() => AndroidHost.Screen.Print("ActionBar: up button " + (homeAsUp ? "shown" : "hidden") + (defaultHomeAsUp ? " (default on)" : "") + (homeAsUpIndicator == null ? "" : ", indicator " + homeAsUpIndicator.ResourceName));
	}
}
