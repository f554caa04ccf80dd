/*
 * Tests the Connect tab end to end, covering several areas. These are detection of the boat's
 * announcements, the help page behind each button, manual connection by IP address, and which
 * vessel actions are offered for a user's permissions and earlier registrations. Most tests sign
 * in through StartSignedIn and then wait for the tab's Content to switch between
 * SearchingDevicesView, DeviceDetectedView, DeviceNotDetectedView and
 * VesselActionOptionsContentView. MFDManager.SharedInstance lives for the whole process, so
 * Dispose resets its manual IP after each test and a handler added to it is removed in a finally
 * block.
 */
using System;
using System.Linq;
using Android.Host;
using BelsaFen.Localization;
using BelsaFen.Views;
using Xamarin.Forms;
using Xunit;

namespace BelsaFen.Tests
{
	// The Connect tab from MainActivity, signed in, on the boat's Wi-Fi, against the boat stand-in.
	public class ConnectTests : IDisposable
	{
		/// <summary>
		/// Must match the BSSID that AppHarness sets through OnWiFi, so a registration saved with
		/// it counts as made on the current Wi-Fi.
		/// </summary>
		const string Bssid = "02:00:00:00:00:01";
		const string BoatIP = "127.0.0.2";
		/// <summary>
		/// Application.Properties key under which the app keeps the manual IP across starts.
		/// </summary>
		const string ManualIPKey = "ApplicationPropertiesKeyManuallyConnectedIP";

		public void Dispose()
		{
			// The shared instance outlives the app in this process, as it would not on a phone.
			MFDManager.SharedInstance.ManuallyConnectedIP = null;
		}

		[Fact]
		public void FindsTheBoatAndListensOnlyOnTheConnectTabInFront()
		{
			using (var app = new AppHarness())
			{
				var tabs = app.StartSignedIn();
				var connect = ConnectPageOf(tabs);
				// Right after the start no boat is running yet, so the tab is still searching.
				Assert.IsType<SearchingDevicesView>(connect.Content);
				app.StartBoat();

				var detected = WaitContent<DeviceDetectedView>(connect);
				Assert.Equal(AppStrings.DeviceDetected, HeaderText(detected, "deviceDetectionLabel"));
				Assert.Equal("Boat", HeaderText(detected, "ssidLabel"));

				// Counts every MFDDetected event raised by the shared manager, whichever page
				// caused it.
				int heard = 0;
				EventHandler<MFDDetectedEventArgs> count = (s, e) => heard++;
				MFDManager.SharedInstance.MFDDetected += count;
				try
				{
					// With the second tab in front, no detection may be heard.
					tabs.CurrentPage = tabs.Children[1];
					// HeardWhileAway resets the count after 0.5 s, so an announcement already in
					// flight when the tab is left is not counted.
					Assert.Equal(0, HeardWhileAway(() => heard = 0, () => heard));
					tabs.CurrentPage = tabs.Children[0];
					AppHarness.Until(() => heard > 0, "a detection back on the Connect tab");

					// Sleep sends the app to the background; it must hear nothing there and start
					// listening again after Resume.
					AndroidHost.Sleep();
					Assert.Equal(0, HeardWhileAway(() => heard = 0, () => heard));
					AndroidHost.Resume();
					AppHarness.Until(() => heard > 0, "a detection after resuming");
					Assert.IsType<DeviceDetectedView>(connect.Content);
				}
				finally
				{
					// Removed in finally, since the shared instance outlives this test.
					MFDManager.SharedInstance.MFDDetected -= count;
				}
			}
		}

		// Leaving the Connect tab stops the multicast listen, which then ends without an error.
		[Fact]
		public async System.Threading.Tasks.Task StoppedMulticastListenEndsWithoutError()
		{
			// Uses the Android socket manager directly, without starting the app.
			var sockets = new BelsaFen.Droid.SocketManager_Android();
			var listen = sockets.JoinMulticast("239.2.1.1", 2052, _ => { });
			sockets.StopListening();
			// WaitAsync fails the test if the listen task has not ended within Wait; an exception
			// from the task is rethrown here.
			await listen.WaitAsync(AppHarness.Wait);
		}

		[Fact]
		public void DetectedViewHelpShowsItsSteps()
		{
			using (var app = new AppHarness())
			{
				app.StartBoat();
				var connect = ConnectPageOf(app.StartSignedIn());

				// The detected view appears only once the boat runs, which is why the boat is
				// started before the sign-in.
				AppHarness.Press(WaitContent<DeviceDetectedView>(connect), "HelpButton");

				var help = AppHarness.WaitFor<WebViewPage>();
				Assert.Equal(AppStrings.Help, help.Title);
				AssertShows(help, AppStrings.DeviceFoundHelpTitle, AppStrings.DeviceFoundHelpStep1, AppStrings.DeviceFoundHelpStep2, AppStrings.DeviceFoundHelpStep3);
				// This help page has no follow-up action, so its ActionButton is hidden.
				Assert.False(help.FindByName<Button>("ActionButton").IsVisible);
			}
		}

		[Fact]
		public void ConnectsManuallyToTheBoatAndKeepsTheAddress()
		{
			using (var app = new AppHarness())
			{
				var tabs = app.StartSignedIn();
				var connect = ConnectPageOf(tabs);
				// OpenManualDialog waits for DeviceNotDetectedView, which needs the boat to be
				// absent at this point.
				var dialog = OpenManualDialog(connect);
				// The boat comes up while the help page covers the tab, which hears no detection then.
				app.StartBoat();

				dialog.Input = BoatIP;
				dialog.Press(AppStrings.Connect);

				// The tab reaches the detected view through the manual address, not through an
				// announcement.
				WaitContent<DeviceDetectedView>(connect);
				AppHarness.Until(() => AppHarness.Screen.CurrentPage == connect, "the Connect tab");
				Assert.False(dialog.IsOpen);
				Assert.Equal(BoatIP, MFDManager.SharedInstance.ManuallyConnectedIP);
				// The last HUD entry, Dismiss, shows that the progress indicator was closed after
				// connecting.
				Assert.Equal("Dismiss", AppHarness.Screen.Hud.Last());

				// Restarting proves that the address was written to Application.Properties and not
				// only held in memory.
				AndroidHost.Stop();
				app.Start();
				Assert.Equal(BoatIP, Application.Current.Properties[ManualIPKey]);
			}
		}

		[Fact]
		public void ConfirmedVesselOffersBothActionsAndChangeVesselSearchesAgain()
		{
			using (var app = new AppHarness())
			{
				app.StartBoat();
				var connect = ConnectPageOf(app.StartSignedIn());

				AppHarness.Press(WaitContent<DeviceDetectedView>(connect), "ConfirmButton");

				var options = WaitContent<VesselActionOptionsContentView>(connect);
				// The default user may both enrol and certify and has no earlier registration, so
				// both plain titles appear, in this order.
				Assert.Equal(new[] { AppStrings.EnrollVesselActionButtonTitle, AppStrings.CertifyVesselActionButtonTitle }, Titles(options));

				// Change vessel goes back to searching, and the running boat is found again.
				AppHarness.Press(options, "changeVesselButton");
				WaitContent<SearchingDevicesView>(connect);
				WaitContent<DeviceDetectedView>(connect);
			}
		}

		[Fact]
		public void NotDetectedAfterFiveSecondsWithHelpLinks()
		{
			using (var app = new AppHarness())
			{
				var tabs = app.StartSignedIn();
				var connect = ConnectPageOf(tabs);

				// For 3.5 s the tab must still be searching, so the not-detected view cannot come
				// early; WaitContent then expects it within Wait.
				Assert.False(AndroidHost.RunUntil(() => !(connect.Content is SearchingDevicesView), TimeSpan.FromSeconds(3.5)));
				var view = WaitContent<DeviceNotDetectedView>(connect);
				Assert.Equal(AppStrings.DeviceNotDetected, HeaderText(view, "deviceDetectionLabel"));

				// Pairs each button with the step strings its WebViewPage must contain.
				var links = new (string button, string[] steps)[]
				{
					("BoatSetupButton", new[] { AppStrings.BoatSetupStep1, AppStrings.BoatSetupStep2, AppStrings.BoatSetupStep3 }),
					("EnableBoatWiFiButton", new[] { AppStrings.EnableBoatWiFiSetup1, AppStrings.EnableBoatWiFiSetup2, AppStrings.EnableBoatWiFiSetup3, AppStrings.EnableBoatWiFiSetup4 }),
					("AddManuallyButton", new[] { AppStrings.AddDeviceManuallyStep1, AppStrings.AddDeviceManuallyStep2, AppStrings.AddDeviceManuallyStep3, AppStrings.AddDeviceManuallyStep4 }),
					("MoreHelpButton", new[] { AppStrings.MoreHelpStep1, AppStrings.MoreHelpStep2 }),
					("HelpConnectingWiFiButton", new[] { AppStrings.HelpConnectingWiFiStep1, AppStrings.HelpConnectingWiFiStep2, AppStrings.HelpConnectingWiFiStep3, AppStrings.HelpConnectingWiFiStep4 }),
				};
				foreach (var (button, steps) in links)
				{
					AppHarness.Press(view, button);
					AssertShows(AppHarness.WaitFor<WebViewPage>(), steps);
					// The Wi-Fi help page is left open so that its ActionButton can be pressed
					// below.
					if (button != "HelpConnectingWiFiButton")
					{
						connect.Navigation.PopAsync();
						AppHarness.Until(() => AppHarness.Screen.CurrentPage == connect, "back from " + button);
					}
				}

				// This ActionButton starts the system Wi-Fi settings intent and returns to the
				// tab.
				AppHarness.Press(AppHarness.Screen.CurrentPage, "ActionButton");
				AppHarness.Until(() => AppHarness.Screen.CurrentPage == connect, "the Connect tab after Wi-Fi settings");
				Assert.Equal(Android.Provider.Settings.ActionWifiSettings, AppHarness.Screen.StartedIntents.Last().Action);
				// The same view instance is still shown, so returning from the settings did not
				// rebuild the tab.
				Assert.Same(view, connect.Content);
			}
		}

		[Fact]
		public void ManualConnectionRefusesBadAndUnreachableAddresses()
		{
			using (var app = new AppHarness())
			{
				var connect = ConnectPageOf(app.StartSignedIn());
				var dialog = OpenManualDialog(connect);

				// Nothing listens on 127.0.0.1:6633 (the boat stand-in answers on its own addresses).
				foreach (var (ip, alert) in new[] { ("abc", AppStrings.InvalidIPAddressFormat), ("127.0.0.1", AppStrings.CantConnectToMFD) })
				{
					// The text "abc" fails the format check. The loopback address passes that
					// check but has no listener, so it fails to connect.
					dialog.Input = ip;
					dialog.Press(AppStrings.Connect);
					AppHarness.Dialog(alert).Press(AppStrings.OK);
					// A short pump lets the alert's callbacks run before the check that the manual
					// dialog is still open.
					AndroidHost.RunFor(TimeSpan.FromMilliseconds(200));
					Assert.True(dialog.IsOpen, ip);
					Assert.IsType<WebViewPage>(AppHarness.Screen.CurrentPage);
					Assert.Equal("Dismiss", AppHarness.Screen.Hud.Last());
				}
				// No failed address is kept as the manual IP.
				Assert.Null(MFDManager.SharedInstance.ManuallyConnectedIP);
				Assert.IsType<DeviceNotDetectedView>(connect.Content);
			}
		}

		[Theory]
		[InlineData("certifier@example.com", "secret1", "Certification", "02:00:00:00:00:99", "Enrol,Certify")]
		[InlineData("certifier@example.com", "secret1", "Certification", Bssid, "Enrol,ReCertify")]
		[InlineData("enroller@example.com", "secret2", "Enrolment", Bssid, "ReEnrol")]
		public void OptionsFollowPermissionsAndPastRegistrationsOnThisWiFi(string user, string password, string context, string savedBssid, string expected)
		{
			using (var app = new AppHarness())
			{
				app.StartBoat();
				var connect = ConnectPageOf(app.StartSignedIn(user, password));
				// Inserted before Confirm, so the options are built with this row in the database.
				// Row 1: a Certification saved on another BSSID leaves Enrol and Certify. Row 2:
				// the same row on this BSSID gives Enrol and ReCertify. Row 3: an Enrolment row
				// for the second user gives only ReEnrol.
				new VesselRegistration { WLANBSSID = savedBssid, RegistrationContext = context }.Insert();

				AppHarness.Press(WaitContent<DeviceDetectedView>(connect), "ConfirmButton");

				var titles = new System.Collections.Generic.Dictionary<string, string>
				{
					{ "Enrol", AppStrings.EnrollVesselActionButtonTitle },
					{ "ReEnrol", AppStrings.ReEnrollVesselActionButtonTitle },
					{ "Certify", AppStrings.CertifyVesselActionButtonTitle },
					{ "ReCertify", AppStrings.ReCertifyVesselActionButtonTitle },
				};
				// Maps each comma-separated key to its localized title and compares the titles in
				// order.
				Assert.Equal(expected.Split(',').Select(k => titles[k]), Titles(WaitContent<VesselActionOptionsContentView>(connect)));
			}
		}

		static ConnectPage ConnectPageOf(MainTabbedPage tabs)
		{
			// The Connect tab is the first child, wrapped in a NavigationPage.
			return (ConnectPage)((NavigationPage)tabs.Children[0]).RootPage;
		}

		static T WaitContent<T>(ConnectPage page) where T : View
		{
			AppHarness.Until(() => page.Content is T, typeof(T).Name + " on the Connect tab");
			return (T)page.Content;
		}

		static string HeaderText(View view, string label)
		{
			// The labels live inside the named header view, so they are looked up through it.
			return view.FindByName<DeviceDetectionHeaderView>("HeaderView").FindByName<Label>(label).Text;
		}

		// Detections heard from 0.5 s after leaving until 2.5 s later (the boat announces each second).
		static int HeardWhileAway(Action reset, Func<int> heard)
		{
			// A 0.5 s grace period lets announcements already under way arrive before the count is
			// reset.
			AndroidHost.RunFor(TimeSpan.FromSeconds(0.5));
			reset();
			AndroidHost.RunFor(TimeSpan.FromSeconds(2.5));
			return heard();
		}

		static ScreenDialog OpenManualDialog(ConnectPage connect)
		{
			// Goes through the Add manually help page, whose ActionButton opens the IP entry
			// dialog.
			AppHarness.Press(WaitContent<DeviceNotDetectedView>(connect), "AddManuallyButton");
			var help = AppHarness.WaitFor<WebViewPage>();
			Assert.Equal(AppStrings.AddDeviceManuallyTitle, help.Title);
			AppHarness.Press(help, "ActionButton");
			var dialog = AppHarness.Dialog(AppStrings.EnterIPAddress);
			// Kind AlertDialog marks the native dialog with a text input, unlike the plain alerts.
			Assert.Equal("AlertDialog", dialog.Kind);
			return dialog;
		}

		static void AssertShows(WebViewPage page, params string[] steps)
		{
			var html = ((HtmlWebViewSource)page.FindByName<WebView>("webView").Source).Html;
			// The HTML shown must equal the view model's SourceContent, and every step must appear
			// in it.
			Assert.Equal(((WebViewViewModel)page.BindingContext).SourceContent, html);
			foreach (var step in steps)
			{
				Assert.Contains(step, html);
			}
		}

		static string[] Titles(VesselActionOptionsContentView options)
		{
			// Reads the titles in list order from the action cells behind the options list.
			return options.FindByName<ListView>("listView").ItemsSource.Cast<ActionCellItemViewModel>().Select(i => i.Title).ToArray();
		}
	}
}
