// Stands in for the Android OS side of an app's life: starting the launcher activity, the main thread, backgrounding and ending the app.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using Android.App;

namespace Android.Host
{
	/// <summary>
	/// The driver's handle on the app. Start (or StartMainLauncher) makes the calling thread the main
	/// thread; pump it with RunUntil/RunFor; Sleep/Resume background and foreground the app; Stop ends
	/// it so that a later Start in the same process starts clean.
	/// </summary>
	public static class AndroidHost
	{
		static SynchronizationContext previousContext;
		static CultureInfo deviceCulture, deviceUICulture;
		static Activity activity;

		/// <summary>What the app shows (a new, empty screen on each Start).</summary>
		public static Screen Screen { get; private set; } = new Screen();

		internal static MainQueue Queue { get; private set; }

		/// <summary>The culture the device runs in: the thread's culture when Start was called.</summary>
		internal static CultureInfo DeviceCulture => deviceCulture ?? CultureInfo.CurrentCulture;

		/// <summary>Follows the pages of the loaded application (set by LoadApplication).</summary>
		internal static PageFollower Pages { get; set; }

		/// <summary>Starts the activity marked [Activity(MainLauncher = true)] in the assembly.</summary>
		public static void StartMainLauncher(Assembly assembly)
		{
			Start(assembly.GetTypes().First(t => t.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true));
		}

		/// <summary>
		/// Makes the calling thread the main thread, creates the activity and takes it through
		/// OnCreate(null), OnStart and OnResume. Stop a running app first.
		/// </summary>
		public static void Start(Type activityType)
		{
			Screen = new Screen();
			UseHomeAsFilesFolder();
			deviceCulture = CultureInfo.CurrentCulture;
			deviceUICulture = CultureInfo.CurrentUICulture;
			Queue = new MainQueue(Thread.CurrentThread);
			previousContext = SynchronizationContext.Current;
			SynchronizationContext.SetSynchronizationContext(Queue);
			Android.Runtime.ResourceIdManager.Load(activityType.Assembly);
			Application.Current = new Application(activityType.Assembly);

			activity = (Activity)Activator.CreateInstance(activityType);
			activity.Create();
			activity.Start();
			activity.Resume();
		}

		/// <summary>
		/// Pumps the main queue until the condition holds or the timeout passes; returns the condition.
		/// An exception thrown on the main thread is printed as the app's crash and thrown from here.
		/// </summary>
		public static bool RunUntil(Func<bool> condition, TimeSpan timeout)
		{
			try
			{
				return Queue.RunUntil(condition, timeout, () => Pages?.Refresh());
			}
			catch (Exception ex)
			{
				Screen.Print("FATAL EXCEPTION: main: " + ex);
				throw;
			}
		}

		/// <summary>Pumps the main queue for this long.</summary>
		public static void RunFor(TimeSpan time)
		{
			RunUntil(() => false, time);
		}

		/// <summary>Sends the app to the background (the activity pauses; Application.OnSleep).</summary>
		public static void Sleep()
		{
			activity.Pause();
		}

		/// <summary>Brings the app back (the activity resumes; Application.OnResume).</summary>
		public static void Resume()
		{
			activity.Resume();
		}

		/// <summary>
		/// Ends the app as the OS ends its process: pauses the activity if it is in front, drops the
		/// main queue with its timers and alarms, forgets the application and its MessagingCenter
		/// subscriptions, restores the device culture and the thread's SynchronizationContext.
		/// </summary>
		public static void Stop()
		{
			if (Queue == null)
				return;
			// From another thread (a driver that lost its main thread) the process just ends.
			var onMainThread = Queue.IsMainThread;
			try
			{
				if (onMainThread && activity?.IsResumed == true)
					activity.Pause();
			}
			finally
			{
				Queue.Stop();
				Pages?.Detach();
				Pages = null;
				activity = null;
				Xamarin.Forms.Forms.Reset();
				Screen.Print("Process ended");
				Queue = null;
				if (onMainThread)
				{
					SynchronizationContext.SetSynchronizationContext(previousContext);
					CultureInfo.CurrentCulture = deviceCulture;
					CultureInfo.CurrentUICulture = deviceUICulture;
				}
				deviceCulture = deviceUICulture = null;
				GC.Collect();
				GC.WaitForPendingFinalizers();
			}
		}

		/// <summary>
		/// The app's files folder (SpecialFolder.Personal, always present on Android) is $HOME: .NET
		/// takes Personal from XDG_DOCUMENTS_DIR, so that is pointed at $HOME and the folder is made.
		/// </summary>
		static void UseHomeAsFilesFolder()
		{
			var home = Environment.GetEnvironmentVariable("HOME");
			Directory.CreateDirectory(home);
			Environment.SetEnvironmentVariable("XDG_DOCUMENTS_DIR", home);
		}
	}
}
