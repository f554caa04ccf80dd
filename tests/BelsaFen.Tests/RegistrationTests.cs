/*
 * Tests the registration flow that starts from the vessel action options. It runs through choosing
 * Certify or Enrol, the InitialHelpPage and the choice of the primary MFD. It continues through
 * the vessel contents, the NIF download, the type, vessel and owner pages, the confirmation page
 * and the success page. ReachOptions, Choose, ReachSelectMFD and ReachContents chain together,
 * pressing named buttons and waiting for each next page, so every test begins where it needs to
 * with the boat running. Tests then check the database, the NIF folder under the harness's HOME,
 * and the alarms and notifications recorded by the screen. They stop single MFDs on the boat to
 * cause enumeration failures.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using BelsaFen.Localization;
using BelsaFen.Pages;
using BelsaFen.Views;
using Xamarin.Forms;
using Xunit;

namespace BelsaFen.Tests
{
	// Registration from the vessel options on the Connect tab to the success page.
	public class RegistrationTests
	{
		/// <summary>
		/// Display names from the boat data; the helpers pick MFDs by these names.
		/// </summary>
		const string Helm = "Helm Display", Flybridge = "Flybridge Display";

		[Fact]
		public void CertifySavesTheRegistrationWithItsNIFFilesAndSetsTheReminder()
		{
			using (var app = new AppHarness())
			{
				app.StartBoat();
				var contents = ReachContents(app, AppStrings.CertifyVesselActionButtonTitle, Helm);

				// The registration lists the tapped display first and marks only that one as
				// primary.
				Assert.Equal(new[] { Helm, Flybridge }, contents.VesselRegistration.MFDs.Select(m => m.Name));
				Assert.Equal(new[] { true, false }, contents.VesselRegistration.MFDs.Select(m => m.Primary));
				var groups = contents.FindByName<ListView>("listView").ItemsSource.Cast<VesselContentsViewModelList>().ToList();
				// Five groups in a fixed order: MFD, N2K, sonar, radar and Wi-Fi.
				Assert.Equal(new[] { AppStrings.VesselConfigurationCheckMFDDeviceListTitle, AppStrings.VesselConfigurationCheckN2KDeviceListTitle, AppStrings.VesselConfigurationCheckSonarDeviceListTitle, AppStrings.VesselConfigurationCheckRadarDeviceListTitle, AppStrings.VesselConfigurationCheckWifiDeviceListTitle }, groups.Select(g => g.Heading));
				// The MFD group in the list shows Flybridge before Helm, unlike the registration's
				// order above.
				Assert.Equal(new[] { Flybridge, Helm }, groups[0].Select(i => i.Title));
				Assert.Contains("Engine Gateway EG2", groups[1].Select(i => i.Title));
				Assert.Contains("Depth Transducer DT3", groups[1].Select(i => i.Title));
				// An empty sonar group shows one placeholder row instead of nothing.
				Assert.Equal(AppStrings.VesselConfigurationCheckNoSonarDevicesFound, Assert.Single(groups[2]).Title);
				Assert.Equal(2, groups[4].Count);

				AppHarness.Press(contents, "ConfirmButton");
				var type = AppHarness.WaitFor<RegisterationTypePage>();
				var nifs = Directory.GetFiles(Path.Combine(app.Home, "NIF")).Select(Path.GetFileName).OrderBy(n => n);
				// The names are sorted, and the part after the last underscore is cut off before
				// they are compared.
				Assert.Equal(new[] { "Lowrance_Vista-9_9b27d4f0-51c3-4e8a-a6f2-7c0d3e18b462", "Ralvitor_Corvel-12_3f6c1b2e-8a1d-4c55-9e0b-1d2a7c5e9f01" }, nifs.Select(n => n.Substring(0, n.LastIndexOf('_'))));
				// Both MFDs are stored as rows once their NIF files are saved.
				Assert.Equal(new[] { Flybridge, Helm }, SQLiteObject<MFD>.FetchAll().Select(m => m.Name).OrderBy(n => n));

				AppHarness.Press(type, "HinButton");
				var info = AppHarness.WaitFor<VesselInformationPage>();
				AppHarness.Press(info, "NextButton");
				// The pump lets the validation message reach the HUD before it is read, and the
				// page must not move on.
				Pump();
				Assert.Equal("Error: " + AppStrings.HIN + " " + AppStrings.IsEmpty, AppHarness.Screen.Hud.Last());
				Assert.Same(info, AppHarness.Screen.CurrentPage);
				// Typed in lower case; the page upper-cases it when the focus leaves, as the check
				// below shows.
				Enter(info.FindByName<Entry>("NumberEntry"), "us-abc12345d404");
				Enter(info.FindByName<RecentValuesEntry>("TechnicianIDEntry").Entry, "Tech 7");
				Enter(info.FindByName<RecentValuesEntry>("VesselTypeEntry").Entry, "Sailing yacht");
				Assert.Equal("US-ABC12345D404", info.FindByName<Entry>("NumberEntry").Text);
				AppHarness.Press(info, "NextButton");

				var owner = AppHarness.WaitFor<OwnerDetailsPage>();
				AppHarness.Type(owner, "OwnerNameEntry", "Ann Owner");
				AppHarness.Type(owner, "OwnerEmailEntry", "ann@example.com");
				AppHarness.Press(owner, "NextButton");
				var overview = AppHarness.WaitFor<ConfirmationPage>();
				// Only rows with a value are visible: vessel name, notes and the owner's phone and
				// address were left empty.
				var shown = new[] { "TypeNumberRow", "TechnicianIDRow", "VesselTypeRow", "VesselNameRow", "NotesRow", "OwnerNameRow", "OwnerEmailRow", "OwnerPhoneRow", "OwnerAddressRow" }
					.Where(r => overview.FindByName<StackLayout>(r).IsVisible);
				Assert.Equal(new[] { "TypeNumberRow", "TechnicianIDRow", "VesselTypeRow", "OwnerNameRow", "OwnerEmailRow" }, shown);

				var completed = 0;
				// Uses the harness as the subscriber key and unsubscribes in finally, so later
				// tests do not count this test's message.
				MessagingCenter.Subscribe<SuccessPage>(app, "CertifyVesselCompletetd", _ => completed++);
				try
				{
					AppHarness.Press(overview, "ConfirmButton");
					var success = AppHarness.WaitFor<SuccessPage>();
					AppHarness.Until(() => completed == 1, "CertifyVesselCompletetd");

					var saved = Assert.Single(VesselRegistration.FetchAll());
					Assert.True(saved.Dirty);
					// WLANBSSID is the BSSID of the Wi-Fi current at save time, set by AppHarness.
					Assert.Equal(("Certification", "HIN", "US-ABC12345D404", "Tech 7", "Sailing yacht", "02:00:00:00:00:01"), (saved.RegistrationContext, saved.Type, saved.TypeNumber, saved.TechnicianID, saved.VesselType, saved.WLANBSSID));
					// CreatedDate is in UTC and no older than two minutes.
					Assert.InRange(saved.CreatedDate, DateTime.UtcNow.AddMinutes(-2), DateTime.UtcNow);
					Assert.Equal(new[] { Flybridge, Helm }, saved.MFDs.Select(m => m.Name).OrderBy(n => n));
					Assert.All(saved.MFDs, m => Assert.True(File.Exists(m.NIFFilePath)));
					var alarm = Assert.Single(AppHarness.Screen.Alarms);
					// Exactly one alarm is set about 43200 s ahead; the lower bound leaves 120 s
					// for the test's own run time.
					Assert.InRange((alarm.TriggerAt - DateTimeOffset.UtcNow).TotalSeconds, 43200 - 120, 43200);

					AppHarness.Press(success, "DoneButton");
					var connect = AppHarness.WaitFor<ConnectPage>();
					// Done returns to the Connect tab, which still shows the vessel options.
					Assert.IsType<VesselActionOptionsContentView>(connect.Content);
				}
				finally
				{
					MessagingCenter.Unsubscribe<SuccessPage>(app, "CertifyVesselCompletetd");
				}
			}
		}

		[Fact]
		public void EnrolOffersTheTenRecentValuesAndReplacesTheEarlierReminder()
		{
			using (var app = new AppHarness())
			{
				app.StartBoat();
				var contents = ReachContents(app, AppStrings.EnrollVesselActionButtonTitle, Flybridge);
				// Inserts eleven rows, T0 to T10, with alternating types; the picker shows only
				// the ten newest, from T10 down to T1.
				for (var i = 0; i <= 10; i++)
				{
					new VesselRegistration { TechnicianID = "T" + i, VesselType = i % 2 == 0 ? "Trawler" : "Catamaran" }.Insert();
				}
				// An earlier reminder of this type is set first: after saving, no notification
				// with its tag remains and the single alarm has the upload title.
				DependencyService.Get<INotificationManager>().ScheduleLocalNotification("earlier", "earlier", "NotificationTypeRegisterVessel");

				AppHarness.Press(contents, "ConfirmButton");
				AppHarness.Press(AppHarness.WaitFor<RegisterationTypePage>(), "ImoButton");
				var info = AppHarness.WaitFor<VesselInformationPage>();
				var technician = info.FindByName<RecentValuesEntry>("TechnicianIDEntry");
				Assert.Equal(Enumerable.Range(1, 10).Reverse().Select(i => "T" + i), technician.PickerItems);
				// The types must be distinct; they are sorted before comparing because their order
				// is not fixed here.
				Assert.Equal(new[] { "Trawler", "Catamaran" }, info.FindByName<RecentValuesEntry>("VesselTypeEntry").PickerItems.OrderByDescending(v => v));
				// Index 0 is the newest value, T10, which the saved row must carry.
				technician.Picker.SelectedIndex = 0;
				Enter(info.FindByName<Entry>("NumberEntry"), "9074729");
				AppHarness.Press(info, "NextButton");
				// Owner details are left empty, and Next still moves on.
				AppHarness.Press(AppHarness.WaitFor<OwnerDetailsPage>(), "NextButton");
				AppHarness.Press(AppHarness.WaitFor<ConfirmationPage>(), "ConfirmButton");
				AppHarness.WaitFor<SuccessPage>();

				var saved = VesselRegistration.FetchAll().Single(r => r.Dirty);
				Assert.Equal(("Enrolment", "IMO", "9074729", "T10"), (saved.RegistrationContext, saved.Type, saved.TypeNumber, saved.TechnicianID));
				// Ordered by Primary so the tapped Flybridge display comes first.
				Assert.Equal(new[] { Flybridge, Helm }, saved.MFDs.OrderByDescending(m => m.Primary).Select(m => m.Name));
				Assert.DoesNotContain(AppHarness.Screen.Notifications, n => n.Tag == "NotificationTypeRegisterVessel");
				Assert.Equal(AppStrings.MFDNotificationTitleReportsWaitToBeUploaded, Assert.Single(AppHarness.Screen.Alarms).Intent.GetStringExtra("IntentExtraNameNotificationTitle"));
			}
		}

		[Fact]
		public void FailingMFDsAskToCancelOrContinueAndNoneAnsweringStops()
		{
			using (var app = new AppHarness())
			{
				app.StartBoat();
				var select = ReachSelectMFD(app, AppStrings.CertifyVesselActionButtonTitle);
				// Stopping one MFD after the list is shown makes its enumeration fail when Helm is
				// tapped.
				app.Boat.StopMFD(Flybridge);

				Tap(select, Helm);
				var prompt = AppHarness.Dialog(AppStrings.FailedToEnumerateSomeVesselsContentsDialogueTitle);
				Assert.Contains(Flybridge, prompt.Message);
				// Continue keeps what the answering MFD reported: its depth transducer is listed,
				// but the engine gateway is missing with Flybridge stopped.
				prompt.Press(AppStrings.FailedToEnumerateSomeVesselsContentsDialogueContinueAction);
				var contents = AppHarness.WaitFor<VesselContentsRegistrationPage>();
				var groups = contents.FindByName<ListView>("listView").ItemsSource.Cast<VesselContentsViewModelList>().ToList();
				Assert.Contains("Depth Transducer DT3", groups[1].Select(i => i.Title));
				Assert.DoesNotContain("Engine Gateway EG2", groups[1].Select(i => i.Title));

				contents.Navigation.PopAsync();
				AppHarness.WaitFor<SelectMFDPage>();
				Tap(select, Helm);
				// Cancel leaves the selection and goes back to the InitialHelpPage.
				AppHarness.Dialog(AppStrings.FailedToEnumerateSomeVesselsContentsDialogueTitle).Press(AppStrings.Cancel);
				var help = AppHarness.WaitFor<InitialHelpPage>();

				AppHarness.Press(help, "ActionButton");
				select = AppHarness.WaitFor<SelectMFDPage>();
				// Only Helm is listed now, since Flybridge still does not answer.
				AppHarness.Until(() => select.MFDs.Count == 1, "the MFD listed");
				app.Boat.StopMFD(Helm);
				Tap(select, Helm);
				// With no MFD answering, a different dialog appears and the flow stays on the MFD
				// selection.
				var failed = AppHarness.Dialog(AppStrings.FailedToEnumerateVesselsContentsDialogueTitle);
				Assert.Equal(AppStrings.FailedToEnumerateVesselsContentsDetailBody, failed.Message);
				failed.Press(AppStrings.OK);
				Pump();
				Assert.Same(select, AppHarness.Screen.CurrentPage);
			}
		}

		[Fact]
		public void RescanReplacesTheContentsOnlyWhenEveryMFDAnswers()
		{
			using (var app = new AppHarness())
			{
				app.StartBoat();
				var contents = ReachContents(app, AppStrings.CertifyVesselActionButtonTitle, Helm);
				var list = contents.FindByName<ListView>("listView");
				// Keeps the first ItemsSource instance so that a replacement can be detected by
				// reference.
				var first = list.ItemsSource;

				AppHarness.Press(contents, "RescanButton");
				AppHarness.Until(() => list.ItemsSource != first, "the new contents");
				// A full rescan again gives the five groups.
				Assert.Equal(5, list.ItemsSource.Cast<object>().Count());

				var second = list.ItemsSource;
				app.Boat.StopMFD(Flybridge);
				AppHarness.Press(contents, "RescanButton");
				var alert = AppHarness.Dialog(AppStrings.FailedToEnumerateSomeVesselsContentsDialogueTitle);
				Assert.Contains(Flybridge, alert.Message);
				alert.Press(AppStrings.OK);
				Pump();
				// A rescan with one MFD failing keeps the earlier ItemsSource instance.
				Assert.Same(second, list.ItemsSource);
				Assert.Same(contents, AppHarness.Screen.CurrentPage);
			}
		}

		[Fact]
		public void LowranceOnlyVesselIsEnrolledInsteadOrAbandoned()
		{
			using (var app = new AppHarness())
			{
				app.StartBoat(LowranceOnlyBoat(app));
				var contents = ReachContents(app, AppStrings.CertifyVesselActionButtonTitle, Flybridge);
				AppHarness.Press(contents, "ConfirmButton");
				// Certifying a vessel with only this display raises an alert, and Cancel returns
				// to the options.
				var prompt = AppHarness.Dialog(AppStrings.RalvitorVesselsCanNotBeCertifiedAlert);
				prompt.Press(AppStrings.Cancel);

				Tap(Choose(app, (VesselActionOptionsContentView)AppHarness.WaitFor<ConnectPage>().Content, AppStrings.CertifyVesselActionButtonTitle), Flybridge);
				contents = AppHarness.WaitFor<VesselContentsRegistrationPage>();
				AppHarness.Press(contents, "ConfirmButton");
				// The second try picks enrolment instead: the context becomes Enrolment and
				// exactly one NIF file was saved.
				AppHarness.Dialog(AppStrings.RalvitorVesselsCanNotBeCertifiedAlert).Press(AppStrings.RalvitorEnrollInsteadOfCertifyAction);
				AppHarness.WaitFor<RegisterationTypePage>();
				Assert.Equal("Enrolment", contents.VesselRegistration.RegistrationContext);
				Assert.Single(Directory.GetFiles(Path.Combine(app.Home, "NIF")));
			}

			using (var app = new AppHarness())
			{
				// Adds a user with only the certify permission to this harness's copy of
				// users.json before the sign-in reads it.
				var users = JsonNode.Parse(File.ReadAllText(Path.Combine(app.ServicesData, "users.json"))).AsArray();
				users.Add(new JsonObject { ["UserName"] = "certonly@example.com", ["Password"] = "secret4", ["Permissions"] = new JsonArray("LinkPro_Certify") });
				File.WriteAllText(Path.Combine(app.ServicesData, "users.json"), users.ToJsonString());
				app.StartBoat(LowranceOnlyBoat(app));
				var select = ReachSelectMFD(app, AppStrings.CertifyVesselActionButtonTitle, "certonly@example.com", "secret4");
				Tap(select, Flybridge);
				AppHarness.Press(AppHarness.WaitFor<VesselContentsRegistrationPage>(), "ConfirmButton");
				// Without the enrol permission the alert only offers OK; the flow goes back to
				// Connect and no NIF folder was created.
				AppHarness.Dialog(AppStrings.RalvitorVesselsCanNotBeCertifiedAlertAndAbandon).Press(AppStrings.OK);
				AppHarness.WaitFor<ConnectPage>();
				Assert.False(Directory.Exists(Path.Combine(app.Home, "NIF")));
			}
		}

		[Fact]
		public void WiFiChangeAndFullStorageStopTheDownload()
		{
			using (var app = new AppHarness())
			{
				app.StartBoat();
				var contents = ReachContents(app, AppStrings.CertifyVesselActionButtonTitle, Helm);

				// Switching to another network before Confirm stops the download, and the problem
				// page names the boat's network.
				AppHarness.OnWiFi("Marina", "02:00:00:00:00:99");
				AppHarness.Press(contents, "ConfirmButton");
				var problem = AppHarness.WaitFor<WiFiConnectionProblemPage>();
				Assert.Equal("Boat", problem.FindByName<Label>("NetworkNameLabel").Text);
				problem.Navigation.PopAsync();
				AppHarness.WaitFor<VesselContentsRegistrationPage>();

				AppHarness.OnWiFi("Boat", "02:00:00:00:00:01");
				// A free-space value of 1 byte leaves no room for a NIF file, so saving fails and
				// nothing is written.
				Environment.SetEnvironmentVariable("BELSAFEN_FREE_BYTES", "1");
				AppHarness.Press(contents, "ConfirmButton");
				var alert = AppHarness.Dialog(AppStrings.AlertTitleSaveNIFFailure);
				Assert.Equal(AppStrings.AlertMessageNotEnoughStorage, alert.Message);
				alert.Press(AppStrings.AlertCancelButtonOK);
				Pump();
				Assert.Same(contents, AppHarness.Screen.CurrentPage);
				Assert.Empty(Directory.GetFiles(app.Home, "*.nif", SearchOption.AllDirectories));

				AppHarness.OnWiFi("Marina", "02:00:00:00:00:99");
				AppHarness.Press(contents, "RescanButton");
				// Cancel on the problem page after a rescan leaves the flow and returns to the
				// options.
				AppHarness.Press(AppHarness.WaitFor<WiFiConnectionProblemPage>(), "CancelButton");
				Assert.IsType<VesselActionOptionsContentView>(AppHarness.WaitFor<ConnectPage>().Content);
			}
		}

		// A boat whose MFDs are all Lowrance: the stand-in's Flybridge display alone, knowing only itself.
		static string LowranceOnlyBoat(AppHarness app)
		{
			// The edited copy is written into the harness's ServicesData folder, so the default
			// boat.json stays as it is.
			var boat = JsonNode.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "boat.json")));
			var mfds = boat["MFDs"].AsArray();
			mfds.RemoveAt(0);
			var known = mfds[0]["DeviceList"]["MFDs"].AsArray();
			known.RemoveAt(1);
			var file = Path.Combine(app.ServicesData, "lowrance-boat.json");
			File.WriteAllText(file, boat.ToJsonString());
			return file;
		}

		// Drives the flow from the start to the contents page: the options, the help page's Next,
		// both MFDs listed, the tap on the primary one.
		static VesselContentsRegistrationPage ReachContents(AppHarness app, string action, string primary)
		{
			var select = ReachSelectMFD(app, action);
			Tap(select, primary);
			return AppHarness.WaitFor<VesselContentsRegistrationPage>();
		}

		static SelectMFDPage ReachSelectMFD(AppHarness app, string action, string user = "certifier@example.com", string password = "secret1")
		{
			return Choose(app, ReachOptions(app, user, password), action);
		}

		static SelectMFDPage Choose(AppHarness app, VesselActionOptionsContentView options, string action)
		{
			var list = options.FindByName<ListView>("listView");
			AppHarness.Tap(list, list.ItemsSource.Cast<ActionCellItemViewModel>().Single(a => a.Title == action));
			var help = AppHarness.WaitFor<InitialHelpPage>();
			AppHarness.Press(help, "ActionButton");
			var select = AppHarness.WaitFor<SelectMFDPage>();
			// Waits until the page lists as many MFDs as the running boat has.
			AppHarness.Until(() => select.MFDs.Count == app.Boat.MFDs.Count, "the MFDs listed");
			return select;
		}

		static VesselActionOptionsContentView ReachOptions(AppHarness app, string user, string password)
		{
			app.StartSignedIn(user, password);
			var connect = AppHarness.WaitFor<ConnectPage>();
			AppHarness.Until(() => connect.Content is DeviceDetectedView, "the detected view");
			// Confirming the detected boat replaces the tab content with the options.
			AppHarness.Press(connect.Content, "ConfirmButton");
			AppHarness.Until(() => connect.Content is VesselActionOptionsContentView, "the vessel options");
			return (VesselActionOptionsContentView)connect.Content;
		}

		static void Tap(SelectMFDPage select, string name)
		{
			// Taps the very object from select.MFDs, which AppHarness.Tap looks up in the list's
			// ItemsSource.
			AppHarness.Tap(select.FindByName<ListView>("listView"), select.MFDs.Single(m => m.Name == name));
		}

		// Types into an entry and takes the focus away as the platform renderer does, which raises Unfocused.
		static void Enter(Entry entry, string text)
		{
			// Setting IsFocused through its key raises Focused and then Unfocused, which is where
			// the page reacts to the text, for example by upper-casing it.
			entry.SetValue(VisualElement.IsFocusedPropertyKey, true);
			entry.Text = text;
			entry.SetValue(VisualElement.IsFocusedPropertyKey, false);
		}

		/// <summary>
		/// A 200 ms pump lets queued dialog callbacks and navigation run before the next assertion.
		/// </summary>
		static void Pump() => Android.Host.AndroidHost.RunFor(TimeSpan.FromMilliseconds(200));
	}
}
