/*
 * Tests the Pending tab, the tab badge and the app badge, and the upload of saved vessel
 * registrations to the services app. Save writes rows straight into the database with a NIF file
 * under $HOME/NIF, and the app is then started or restarted to read them. A Dirty row waits for
 * upload and lists under Outbox; a clean row lists under Processed. After an upload the tests read
 * the files the services app wrote under ServicesData/uploads/<n>, and they check that both badges
 * follow the number of dirty rows.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using Android.Host;
using BelsaFen.Localization;
using Plugin.Badge.Abstractions;
using Xamarin.Forms;
using Xunit;

namespace BelsaFen.Tests
{
	// The Pending tab, its badge and the app's, and the upload of saved registrations.
	public class PendingTests
	{
		/// <summary>
		/// A non-ASCII file name checks that the upload keeps both the name and the content of the
		/// NIF file.
		/// </summary>
		const string NonAsciiNIF = "Hélm_Corvel-12.nif";

		[Fact]
		public void PendingTabListsEachRegistrationInItsGroupWithBothBadgesAndOneOfflineBanner()
		{
			using (var app = new AppHarness())
			{
				// The services stop after the sign-in, so the later start is signed in but
				// offline.
				SignInThenStopServices(app);
				Save(true, "9074729", "Sea Lark", null, true, NonAsciiNIF);
				// Clean row with no vessel name: its title comes from VesselType.
				Save(false, "ABC12345D404", null, "Sloop", false, "Flybridge.nif");
				AndroidHost.Stop();
				app.Start();

				// Signed in with a dirty row and no internet: the warning at start.
				AppHarness.Dialog(AppStrings.AlertTitleFilesWaitingToBeUploaded).Press(AppStrings.AlertCancelButtonOK);
				// The warning dialog is gone, so the tabs are the main page.
				var tabs = (MainTabbedPage)Application.Current.MainPage;
				var page = ShowPending(tabs);
				var groups = Groups(page);
				Assert.Equal(new[] { AppStrings.Outbox, AppStrings.Processed }, groups.Select(g => g.Header));
				// Outbox holds only the dirty row, and Processed only the clean one.
				var outbox = Assert.Single(groups[0]);
				Assert.Equal(("Sea Lark", AppStrings.IMO, "9074729"), (outbox.Title, outbox.Type, outbox.TypeNumber));
				var processed = Assert.Single(groups[1]);
				Assert.Equal(("Sloop", AppStrings.HIN, "ABC12345D404"), (processed.Title, processed.Type, processed.TypeNumber));
				// The badges count dirty rows only, which is one of the two rows.
				Assert.Equal("1", TabBadge.GetBadgeText(tabs.Children[1]));
				Assert.Equal(1, AppBadge());

				// The banner shows once, whatever number of appearances and resumes follow.
				AppHarness.Until(() => Banners(page) == 1, "the offline banner");
				// Switching tabs makes the page appear again, and Sleep with Resume fires a
				// resume. A banner added on each of these events would leave more than one.
				tabs.CurrentPage = tabs.Children[2];
				AndroidHost.RunFor(TimeSpan.FromMilliseconds(300));
				tabs.CurrentPage = tabs.Children[1];
				AndroidHost.Sleep();
				AndroidHost.Resume();
				AndroidHost.RunFor(TimeSpan.FromSeconds(1));
				Assert.Equal(1, Banners(page));
				// The banner is inserted at the top of the page's stack layout.
				Assert.Same(page.FindByName<StackLayout>("stackLayout").Children[0], Banner(page));
			}
		}

		// The reachability check behind the offline banner closes the connection it opens.
		[Fact]
		public async System.Threading.Tasks.Task ReachabilityCheckClosesItsConnection()
		{
			// Port 0 picks a free loopback port.
			var listener = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
			listener.Start();
			try
			{
				var port = ((System.Net.IPEndPoint)listener.LocalEndpoint).Port;
				Assert.True(await new BelsaFen.Droid.NetworkManager_Android().IsRemoteHostReachable("http://127.0.0.1", port, 5000));
				using (var peer = await listener.AcceptTcpClientAsync())
				{
					// A read returning 0 bytes means the check closed its end. A connection left
					// open would make WaitAsync time out instead.
					Assert.Equal(0, await peer.GetStream().ReadAsync(new byte[1]).AsTask().WaitAsync(AppHarness.Wait));
				}
			}
			finally
			{
				listener.Stop();
			}
		}

		[Fact]
		public void SignInAndALaterStartUploadTheDirtyRegistrationAndClearTheBadges()
		{
			using (var app = new AppHarness())
			{
				app.Start();
				// The NIF path is kept to check below that the upload removes the file.
				var nif = Save(true, "9074729", "Sea Lark", "Trawler", true, NonAsciiNIF);
				// This clean row must not be uploaded, which the missing uploads/2 folder
				// confirms.
				Save(false, "1234567", "Old Boat", null, true, "Old.nif");

				var tabs = app.SignIn();

				// The services app writes each upload into a numbered folder, and the first one is
				// 1.
				var upload = Path.Combine(app.ServicesData, "uploads", "1");
				// Waiting for the folder and for no dirty rows means the fields below come from a
				// finished upload.
				AppHarness.Until(() => Directory.Exists(upload) && VesselRegistration.DirtyItems().Count == 0, "the upload");
				var fields = JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(Path.Combine(upload, "registration.json")));
				Assert.Equal("IMO", fields["Type"]);
				Assert.Equal("9074729", fields["TypeNumber"]);
				Assert.Equal("Sea Lark", fields["VesselName"]);
				Assert.Equal("Trawler", fields["VesselType"]);
				// Sign-in makes the user the recipient.
				Assert.Equal("certifier@example.com", fields["EmailRecipient"]);
				// MFDs arrives as a JSON string holding an array; its first entry carries the name
				// Save gave.
				Assert.Equal("Helm Display", JsonDocument.Parse(fields["MFDs"]).RootElement[0].GetProperty("Name").GetString());
				Assert.Equal("NIF of " + NonAsciiNIF, File.ReadAllText(Path.Combine(upload, NonAsciiNIF)));
				// The NIF file is deleted once it has been uploaded.
				Assert.False(File.Exists(nif));
				Assert.False(Directory.Exists(Path.Combine(app.ServicesData, "uploads", "2")));

				var page = ShowPending(tabs);
				// Both rows are now under Processed, and Outbox shows a single placeholder row.
				AppHarness.Until(() => Groups(page)[1].Count == 2, "the row in Processed");
				Assert.Equal(AppStrings.NothingPending, Assert.Single(Groups(page)[0]).Message);
				// Newest first: Old Boat was saved last.
				Assert.Equal(new[] { "Old Boat", "Sea Lark" }, Groups(page)[1].Select(i => i.Title));
				AppHarness.Until(() => TabBadge.GetBadgeText(tabs.Children[1]) == null && AppBadge() == null, "both badges cleared");

				// A start while signed in uploads what was saved since.
				Save(true, "7654321", "Second", null, true, "Second.nif");
				// The new recipient must appear in the next upload.
				Account.EmailRecipient = "office@example.com";
				AndroidHost.Stop();
				app.Start();
				var second = Path.Combine(app.ServicesData, "uploads", "2");
				// Clean once the service has answered, so registration.json is written in full.
				AppHarness.Until(() => File.Exists(Path.Combine(second, "Second.nif")) && VesselRegistration.DirtyItems().Count == 0, "the upload at start");
				Assert.Contains("office@example.com", File.ReadAllText(Path.Combine(second, "registration.json")));
				AppHarness.Until(() => VesselRegistration.DirtyItems().Count == 0 && AppBadge() == null, "the badge cleared");
			}
		}

		/// <summary>
		/// Three cases: the service is down, the service refuses the row, or there is nothing to
		/// upload.
		/// </summary>
		[Theory]
		[InlineData("service down")]
		[InlineData("rejected")]
		[InlineData("nothing pending")]
		public void UploadsThatFailOrHaveNothingToSendChangeNothing(string situation)
		{
			using (var app = new AppHarness())
			{
				if (situation == "service down")
				{
					// Signed in while the service is up, then stopped, so the later start is
					// signed in but cannot reach the service.
					SignInThenStopServices(app);
				}
				else
				{
					app.Start();
				}
				if (situation != "nothing pending")
				{
					// The stand-in refuses an upload with no TypeNumber.
					Save(true, situation == "rejected" ? null : "9074729", "Sea Lark", null, true, "Helm.nif");
				}
				if (situation == "service down")
				{
					AndroidHost.Stop();
					app.Start();
				}
				else
				{
					// Sign-in with the service up runs an upload, which is refused or has nothing
					// to send.
					app.SignIn();
				}
				// Runs the upload task once more and waits for it, so the checks below follow a
				// finished attempt.
				var run = DataManager.SharedInstance.ExcuteNetworkTasks();
				AppHarness.Until(() => run.IsCompleted, "the upload run");
				AndroidHost.RunFor(TimeSpan.FromMilliseconds(300));

				var uploads = Path.Combine(app.ServicesData, "uploads");
				// A missing or empty uploads folder means nothing reached the service.
				Assert.False(Directory.Exists(uploads) && Directory.EnumerateFileSystemEntries(uploads).Any());
				if (situation == "nothing pending")
				{
					Assert.Empty(VesselRegistration.FetchAll());
					Assert.Null(AppBadge());
					return;
				}
				Assert.Single(VesselRegistration.DirtyItems());
				// A failed upload keeps the NIF file on disk for a later retry.
				Assert.True(File.Exists(Path.Combine(Environment.GetEnvironmentVariable("HOME"), "NIF", "Helm.nif")));
				var tabs = (MainTabbedPage)Application.Current.MainPage;
				Assert.Equal("Sea Lark", Assert.Single(Groups(ShowPending(tabs))[0]).Title);
				Assert.Equal("1", TabBadge.GetBadgeText(tabs.Children[1]));
				Assert.Equal(1, AppBadge());

				if (situation == "service down")
				{
					// Back up on a new port: a later start uploads it.
					app.StartServices();
					AndroidHost.Stop();
					app.Start();
					// The first upload into the fresh services data lands in folder 1.
					AppHarness.Until(() => File.Exists(Path.Combine(uploads, "1", "Helm.nif")), "the upload at the later start");
					AppHarness.Until(() => VesselRegistration.DirtyItems().Count == 0 && AppBadge() == null, "the row processed");
				}
			}
		}

		static void SignInThenStopServices(AppHarness app)
		{
			app.Start();
			app.SignIn();
			app.StopServices();
		}

		/// <summary>
		/// Saves a registration as the app does: its MFD row with a NIF file under $HOME/NIF, then
		/// the registration, which links the MFD. Returns the NIF file's path.
		/// </summary>
		static string Save(bool dirty, string typeNumber, string vesselName, string vesselType, bool imo, string nifName)
		{
			// HOME is the harness's temporary folder, so each test gets its own NIF files.
			var folder = Path.Combine(Environment.GetEnvironmentVariable("HOME"), "NIF");
			Directory.CreateDirectory(folder);
			var path = Path.Combine(folder, nifName);
			File.WriteAllText(path, "NIF of " + nifName);
			// The display name set here is the one the upload test reads back from the MFDs field.
			var mfd = new MFD { Name = "Helm Display", Brand = "Ralvitor", Model = "Corvel 12", SerialNumber = "S1", UUID = "U1", IP = "127.0.0.2", Primary = true, NIFFilePath = path };
			mfd.Insert();
			new VesselRegistration
			{
				Dirty = dirty, TypeIMO = imo, TypeNumber = typeNumber, VesselName = vesselName, VesselType = vesselType,
				TechnicianID = "T1", OwnerName = "Ann", OwnerEmail = "ann@example.com", RegistrationContext = "Certification",
				MFDs = new List<MFD> { mfd },
			}.Insert();
			return path;
		}

		static PendingPage ShowPending(MainTabbedPage tabs)
		{
			tabs.CurrentPage = tabs.Children[1];
			return AppHarness.WaitFor<PendingPage>();
		}

		static List<PendingGroupViewModel> Groups(PendingPage page)
		{
			// One group per header, Outbox before Processed, as the list binds them.
			return ((IEnumerable<PendingGroupViewModel>)page.FindByName<ListView>("listView").ItemsSource).ToList();
		}

		static Label Banner(PendingPage page)
		{
			// Finds the banner label by its text, or returns null when there is none.
			return page.FindByName<StackLayout>("stackLayout").Children.OfType<Label>().FirstOrDefault(l => l.Text == AppStrings.NoInternetConnection);
		}

		static int Banners(PendingPage page)
		{
			return page.FindByName<StackLayout>("stackLayout").Children.OfType<Label>().Count(l => l.Text == AppStrings.NoInternetConnection);
		}

		static int? AppBadge()
		{
			// The app badge is the Number of the notification tagged AppBadge. Null means there is
			// no such notification, which the tests treat as a cleared badge.
			return AndroidHost.Screen.Notifications.FirstOrDefault(n => n.Tag == "AppBadge")?.Number;
		}
	}
}
