// Stands in for Android.Widget: text views, edit texts, buttons and toasts.
using System;
using Android.Content;
using Android.Host;
using Android.Text;

namespace Android.Widget
{
	/// <summary>A view showing text, with a hint shown while it is empty.</summary>
	public class TextView : Android.Views.View
	{
		public TextView(Context context) : base(context)
		{
		}

		public string Text { get; set; } = "";

		public string Hint { get; set; }
	}

	/// <summary>A text field; InputType chooses the keyboard.</summary>
	public class EditText : TextView
	{
		public EditText(Context context) : base(context)
		{
		}

		public InputTypes InputType { get; set; } = InputTypes.ClassText;
	}

	/// <summary>A button; a Click handler replaces the default action (a dialog button's dismiss).</summary>
	public class Button : TextView
	{
		public Button(Context context) : base(context)
		{
		}

		public event EventHandler Click;

		internal Action DefaultClick;

		internal void PerformClick()
		{
			if (Click != null)
				Click(this, EventArgs.Empty);
			else
				DefaultClick?.Invoke();
		}
	}

	public enum ToastLength
	{
		Long = 1
	}

	/// <summary>A short message shown over the app, printed on the screen.</summary>
	public sealed class Toast
	{
		readonly string text;

		Toast(string text)
		{
			this.text = text;
		}

		public static Toast MakeText(Context context, string text, ToastLength duration) => new Toast(text);

		public void Show() => AndroidHost.Screen.Print("Toast: " + text);
	}
}
