/*
 * Builds a fresh app environment for each test and drives the Android head through AndroidHost.
 * The environment is a temporary HOME, a temporary copy of the services data folder, the Wi-Fi
 * variables and the service URLs, all handed to the app through process environment variables. The
 * static helpers call RunUntil, which pumps the app's main loop until a condition holds or Wait
 * runs out, so every wait in the tests also lets the app run. Environment variables are
 * process-wide, so each new harness overwrites what the previous one set. Dispose stops the app
 * first, then the services, then the boat.
 */
using System;
using System.IO;
using System.Linq;
using Android.Host;
using BelsaFen.Droid;
using BelsaFen.Stubs.Boat;
using BelsaFen.Stubs.Services;
using Microsoft.AspNetCore.Builder;
using Xamarin.Forms;
using Xunit;

namespace BelsaFen.Tests
{
	// Starts the app from MainActivity as the launcher does, in a new files folder, with the
	// services stand-in (a copy of its data) and, when asked, the boat stand-in.
	public sealed class AppHarness : IDisposable
	{
		/// <summary>
		/// Upper bound for every Until wait; a condition not met within it fails the test.
		/// </summary>
		public static readonly TimeSpan Wait = TimeSpan.FromSeconds(20);
		/// <summary>
		/// Computed once per process, the first time the class is used.
		/// </summary>
		public static readonly string Root = FindRoot();

		public string Home { get; }
		public string ServicesData { get; }
		public Boat Boat { get; private set; }
		WebApplication services;

		public AppHarness(bool servicesUp = true)
		{
			// Each harness gets its own temporary folders, so database rows, NIF files and uploads
			// from one test are not seen by the next.
			Home = Directory.CreateTempSubdirectory("belsafen-home").FullName;
			ServicesData = Directory.CreateTempSubdirectory("belsafen-services").FullName;
			// Copies the data tree file by file and keeps relative paths, so tests can edit
			// users.json or read the uploads without touching the repository's copy.
			foreach (var file in Directory.GetFiles(Path.Combine(Root, "stubs", "Services", "data"), "*", SearchOption.AllDirectories))
			{
				var copy = Path.Combine(ServicesData, Path.GetRelativePath(Path.Combine(Root, "stubs", "Services", "data"), file));
				Directory.CreateDirectory(Path.GetDirectoryName(copy));
				File.Copy(file, copy);
			}
			Environment.SetEnvironmentVariable("HOME", Home);
			// Clears the free-space override that a test may set, so it does not carry over into
			// the next harness.
			Environment.SetEnvironmentVariable("BELSAFEN_FREE_BYTES", null);
			// Every harness starts on the network the boat tests expect; tests switch networks
			// later with OnWiFi.
			OnWiFi("Boat", "02:00:00:00:00:01");
			if (servicesUp)
			{
				StartServices();
			}
			else
			{
				// Nothing listens on port 9 here: every call fails as when the service is down.
				Environment.SetEnvironmentVariable("BELSAFEN_IDENTITY_URL", "http://127.0.0.1:9/api");
				Environment.SetEnvironmentVariable("BELSAFEN_BRAND_URL", "http://127.0.0.1:9");
			}
		}

		public void StartServices()
		{
			// Port 0 lets the OS pick a free port, and the real URL is read back from Urls. A
			// later StartServices therefore gets a new port and publishes it again through the
			// same variables.
			services = ServicesApp.Start("http://127.0.0.1:0", ServicesData);
			var url = services.Urls.First();
			Environment.SetEnvironmentVariable("BELSAFEN_IDENTITY_URL", url + "/api");
			Environment.SetEnvironmentVariable("BELSAFEN_BRAND_URL", url);
		}

		/// <summary>
		/// Stops the services while the app runs: its main queue is pumped until the stop is done.
		/// </summary>
		public void StopServices()
		{
			// The stop runs on a pool thread, so Until can keep pumping the app until the stop
			// completes.
			var stop = System.Threading.Tasks.Task.Run(() => services.StopAsync());
			Until(() => stop.IsCompleted, "the services stopped");
			// Clearing the field keeps Dispose from stopping the same app a second time.
			services = null;
		}

		public static void OnWiFi(string ssid, string bssid)
		{
			Environment.SetEnvironmentVariable("WIFI_SSID", ssid);
			Environment.SetEnvironmentVariable("WIFI_BSSID", bssid);
		}

		public Boat StartBoat(string dataFile = null)
		{
			// Defaults to the boat.json copied next to the test binaries.
			Boat = Boat.Start(dataFile ?? Path.Combine(AppContext.BaseDirectory, "boat.json"));
			return Boat;
		}

		/// <summary>
		/// The launcher's start: the MainLauncher activity of the Android head.
		/// </summary>
		public void Start()
		{
			AndroidHost.StartMainLauncher(typeof(MainActivity).Assembly);
		}

		public static Screen Screen => AndroidHost.Screen;

		public static void Until(Func<bool> condition, string what)
		{
			// On timeout the assertion message carries the last 15 screen log lines, which shows
			// what the app was doing.
			Assert.True(AndroidHost.RunUntil(condition, Wait), "Timed out waiting for " + what + "\n" + string.Join("\n", Screen.Log.TakeLast(15)));
		}

		public static T WaitFor<T>() where T : Page
		{
			Until(() => Screen.CurrentPage is T, typeof(T).Name);
			return (T)Screen.CurrentPage;
		}

		public static ScreenDialog Dialog(string title = null)
		{
			// Matches a dialog by its title or by its message; a null title accepts whatever
			// dialog is open.
			Until(() => Screen.OpenDialog != null && (title == null || Screen.OpenDialog.Title == title || Screen.OpenDialog.Message == title), "dialog " + title);
			return Screen.OpenDialog;
		}

		public static void Press(Element page, string name)
		{
			var button = page.FindByName<Button>(name);
			// A disabled button fails the test, so a click is never silently ignored.
			Assert.True(button.IsEnabled, name + " is disabled");
			button.SendClicked();
		}

		public static void Type(Element page, string name, string text)
		{
			page.FindByName<Entry>(name).Text = text;
		}

		public static void Tap(ListView list, object item)
		{
			var items = list.ItemsSource.Cast<object>().ToList();
			// Taps by position in the current ItemsSource, so the item must be the same instance
			// the list holds.
			list.NotifyRowTapped(items.IndexOf(item), null);
		}

		public MainTabbedPage SignIn(string user = "certifier@example.com", string password = "secret1")
		{
			var login = WaitFor<LoginPage>();
			Type(login, "UserNameEntry", user);
			Type(login, "PasswordEntry", password);
			Press(login, "LoginButton");
			Until(() => Application.Current.MainPage is MainTabbedPage, "the tabs");
			return (MainTabbedPage)Application.Current.MainPage;
		}

		/// <summary>
		/// Signs in, then starts the app again as a later run does, signed in.
		/// </summary>
		public MainTabbedPage StartSignedIn(string user = "certifier@example.com", string password = "secret1")
		{
			Start();
			SignIn(user, password);
			// Stopping and starting again makes the second start find the saved sign-in, as a
			// later launch would, and open straight on the tabs.
			AndroidHost.Stop();
			Start();
			Until(() => Application.Current.MainPage is MainTabbedPage, "the tabs");
			return (MainTabbedPage)Application.Current.MainPage;
		}

		public void Dispose()
		{
			AndroidHost.Stop();
			services?.StopAsync().Wait();
			Boat?.Dispose();
		}

		static string FindRoot()
		{
			var directory = new DirectoryInfo(AppContext.BaseDirectory);
			// Walks up from the output folder until the folder holding the solution file is found.
			while (!File.Exists(Path.Combine(directory.FullName, "BelsaFen.sln")))
			{
				directory = directory.Parent;
			}
			return directory.FullName;
		}
	}
}
