// Stands in for AndroidHUD (AndHUD): the progress spinner and success/error overlays, kept in Screen.Hud.
using System;
using Android.Content;
using Android.Host;

namespace AndroidHUD
{
	public enum MaskType
	{
		Black = 3
	}

	public sealed class AndHUD
	{
		IDisposable autoDismiss;

		public static AndHUD Shared { get; } = new AndHUD();

		/// <summary>Shows the spinner (the app always asks progress -1) with the message.</summary>
		public void Show(Context context, string status, int progress, MaskType maskType)
		{
			Change("Spinner" + (string.IsNullOrEmpty(status) ? "" : ": " + status), null);
		}

		public void ShowSuccessWithStatus(Context context, string status, MaskType maskType, TimeSpan? timeout)
		{
			Change("Success: " + status, timeout);
		}

		public void ShowErrorWithStatus(Context context, string status, MaskType maskType, TimeSpan? timeout)
		{
			Change("Error: " + status, timeout);
		}

		public void Dismiss() => Change("Dismiss", null);

		/// <summary>Shows a state on the main thread; a timeout dismisses it when it passes (unless another state came first).</summary>
		void Change(string state, TimeSpan? timeout)
		{
			var queue = AndroidHost.Queue;
			if (queue != null && !queue.IsMainThread)
			{
				queue.Post(() => Change(state, timeout));
				return;
			}
			autoDismiss?.Dispose();
			autoDismiss = null;
			AndroidHost.Screen.Hud.Add(state);
			AndroidHost.Screen.Print("HUD: " + state);
			if (timeout.HasValue)
				autoDismiss = AndroidHost.Queue.PostDelayed(timeout.Value, Dismiss);
		}
	}
}
