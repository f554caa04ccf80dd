// Does the OS's part for the app: gives it a data folder, starts its MainLauncher activity and runs its main thread until Ctrl+C.
using System;
using System.IO;
using System.Threading;
using Android.Host;

namespace AndroidLauncher
{
	public static class Program
	{
		public static void Main()
		{
			// The app's files folder is $HOME: a data folder of its own, ~/.belsafen.
			Environment.SetEnvironmentVariable("HOME", Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".belsafen"));

			var quit = 0;
			Console.CancelKeyPress += (sender, e) =>
			{
				e.Cancel = true;
				Volatile.Write(ref quit, 1);
			};

			// The screen prints each page, dialog, HUD state, toast and notification as it shows.
			AndroidHost.StartMainLauncher(typeof(BelsaFen.Droid.MainActivity).Assembly);
			while (Volatile.Read(ref quit) == 0)
				AndroidHost.RunFor(TimeSpan.FromMilliseconds(250));
			AndroidHost.Stop();
		}
	}
}
