/*
 * Unit tests for the model and helper rules: vessel contents deduplication and emptiness,
 * device-list JSON parsing, NIF file naming, RFC 2047 file-name encoding, email validation,
 * hyperlink label taps, the grouped contents view model, the single-brand check, and fetching
 * contents from a running test boat. Test parallelization is switched off for the whole assembly,
 * so tests that change process-wide state, such as the current culture or the static account in
 * SignInTests, never overlap.
 */
using System.Linq;
using System.Text;
using BelsaFen.Localization;
using BelsaFen.Models;
using BelsaFen.Utilities;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace BelsaFen.Tests
{
	// The first commit's rules that run without the Android head.
	public class RuleTests
	{
		/// <summary>
		/// The keys differ per list. Displays match on Serial and CanId, N2K devices on Serial,
		/// WiFi devices on IPAddress and sonars on IP. In each case the earliest entry wins.
		/// </summary>
		[Fact]
		public void DeduplicateContentsKeepsFirstOfEachKeyAndLeavesSourceAlone()
		{
			var contents = new VesselContents();
			contents.MultiFunctionalDevices.Add(new MultiFunctionalDevice { Serial = "1", CanId = 1, Name = "first" });
			contents.MultiFunctionalDevices.Add(new MultiFunctionalDevice { Serial = "1", CanId = 1, Name = "second" });
			// This entry has the same Serial but a different CanId, so it survives and three
			// displays become two.
			contents.MultiFunctionalDevices.Add(new MultiFunctionalDevice { Serial = "1", CanId = 2, Name = "other can" });
			contents.N2KDevices.Add(new N2KDevice { Serial = "n", ModelId = "a" });
			contents.N2KDevices.Add(new N2KDevice { Serial = "n", ModelId = "b" });
			contents.RadarDevices.Add(new RadarDevice { Serial = "r", Name = "x" });
			contents.RadarDevices.Add(new RadarDevice { Serial = "r", Name = "y" });
			contents.WifiDevices.Add(new WiFiDevice { IPAddress = "10.0.0.1", ID = "a" });
			contents.WifiDevices.Add(new WiFiDevice { IPAddress = "10.0.0.1", ID = "b" });
			contents.SonarDevices.Add(new SonarDevice { IP = "10.0.0.2", UnitName = "a" });
			contents.SonarDevices.Add(new SonarDevice { IP = "10.0.0.2", UnitName = "b" });
			contents.WeatherDevices.Add(new WeatherDevice { Manufacturer = "SkyLink Marine" });

			var result = contents.DeduplicateContents();

			Assert.Equal(new[] { "first", "other can" }, result.MultiFunctionalDevices.Select(x => x.Name));
			Assert.Equal("a", Assert.Single(result.N2KDevices).ModelId);
			// Both radars share a Serial and both are kept, so Serial alone does not make radars
			// duplicates.
			Assert.Equal(2, result.RadarDevices.Count);
			Assert.Equal("a", Assert.Single(result.WifiDevices).ID);
			Assert.Equal("a", Assert.Single(result.SonarDevices).UnitName);
			Assert.Equal("SkyLink Marine", Assert.Single(result.WeatherDevices).Manufacturer);
			// The source still holds all three displays, so the result is built separately and the
			// input is left unchanged.
			Assert.Equal(3, contents.MultiFunctionalDevices.Count);
		}

		[Fact]
		public void IsEmptyOnlyWithEveryListEmpty()
		{
			var contents = new VesselContents();
			Assert.True(contents.IsEmpty());
			contents.WeatherDevices.Add(new WeatherDevice());
			Assert.False(contents.IsEmpty());
		}

		/// <summary>
		/// The same payload is given once wrapped in a DeviceList root and once bare; both must
		/// parse to the same lists.
		/// </summary>
		[Theory]
		[InlineData("{\"DeviceList\":{\"MFDs\":[{\"Name\":\"Helm\"}],\"N2K\":[{\"ModelId\":\"GPS\"}]}}")]
		[InlineData("{\"MFDs\":[{\"Name\":\"Helm\"}],\"N2K\":[{\"ModelId\":\"GPS\"}]}")]
		public void DeviceListReadsWithAndWithoutRoot(string json)
		{
			var list = WebsocketDeviceListRequestResponse.FromJsonString(json);

			Assert.Equal("Helm", Assert.Single(list.MFDDevices).Name);
			Assert.Equal("GPS", Assert.Single(list.N2KDevices).ModelId);
			// A list absent from the JSON must come back empty, not null, or Assert.Empty would
			// throw.
			Assert.Empty(list.RadarDevices);
		}

		/// <summary>
		/// Spaces inside a part become hyphens and the parts are joined by underscores. For
		/// example, "RV 9 Pro" becomes "RV-9-Pro". A missing part becomes Unknown, and a timestamp
		/// with hyphens in place of colons ends the name.
		/// </summary>
		[Fact]
		public void NIFFileNameJoinsPartsAndFillsUnknown()
		{
			var named = MFDFileManager.NIFFileName(new MFD { Brand = "Ralvitor", Model = "RV 9 Pro", UUID = "ab cd" });
			var unnamed = MFDFileManager.NIFFileName(new MFD());

			Assert.Matches(@"^Ralvitor_RV-9-Pro_ab-cd_\d{4}-\d{2}-\d{2}T\d{2}-\d{2}-\d{2}Z\.nif$", named);
			Assert.Matches(@"^Unknown_Unknown_Unknown_\d{4}-\d{2}-\d{2}T\d{2}-\d{2}-\d{2}Z\.nif$", unnamed);
		}

		/// <summary>
		/// A plain ASCII name passes through untouched. A non-ASCII name becomes an encoded word
		/// holding the Base64 of its UTF-8 bytes. A name containing '=' is encoded too, even though
		/// it is ASCII.
		/// </summary>
		[Fact]
		public void RFC2047EncodesOnlyWhatNeedsIt()
		{
			Assert.Equal("Helm_1.nif", RFC2047Encoder.GetBase64String("Helm_1.nif"));
			Assert.Equal("=?UTF-8?B?" + System.Convert.ToBase64String(Encoding.UTF8.GetBytes("é.nif")) + "?=", RFC2047Encoder.GetBase64String("é.nif"));
			Assert.StartsWith("=?UTF-8?B?", RFC2047Encoder.GetBase64String("a=b"));
		}

		[Theory]
		[InlineData("first.last@boat-yard.co.nz", true)]
		[InlineData("ann@mail.sea-marina.info", true)]
		[InlineData("", false)]
		public void EmailValidation(string email, bool valid)
		{
			Assert.Equal(valid, Validator.IsValidEmail(email));
		}

		// Any ICommand bound to the link runs on a tap, not only a Command.
		[Fact]
		public void HyperTextLabelTapRunsTheBoundCommand()
		{
			var command = new CountingCommand();
			var label = new HyperTextLabel { ClickCommand = command };

			// The label must carry exactly one tap recognizer, and running it must run the bound
			// command once.
			var tap = Assert.Single(label.GestureRecognizers.OfType<Xamarin.Forms.TapGestureRecognizer>());
			tap.Command.Execute(null);
			Assert.Equal(1, command.Runs);
		}

		/// <summary>
		/// This counts Execute calls. CanExecute is always true and the event is never raised, so
		/// its accessors do nothing.
		/// </summary>
		class CountingCommand : System.Windows.Input.ICommand
		{
			public int Runs;
			public event System.EventHandler CanExecuteChanged { add { } remove { } }
			public bool CanExecute(object parameter) => true;
			public void Execute(object parameter) => Runs++;
		}

		/// <summary>
		/// Exactly five headings appear in a fixed order, and weather devices get no group.
		/// </summary>
		[Fact]
		public void ContentsGroupsInOrderWithPlaceholders()
		{
			var contents = new VesselContents();
			// With an empty Name the row title falls back to Model.
			contents.MultiFunctionalDevices.Add(new MultiFunctionalDevice { Name = "", Model = "RV-9 Pro" });
			contents.MultiFunctionalDevices.Add(new MultiFunctionalDevice { Name = "Helm" });
			contents.RadarDevices.Add(new RadarDevice { Name = "Dome R20" });

			var groups = new VesselContentsViewModel(contents).GroupedDeviceListViewModelList;

			Assert.Equal(new[]
			{
				AppStrings.VesselConfigurationCheckMFDDeviceListTitle,
				AppStrings.VesselConfigurationCheckN2KDeviceListTitle,
				AppStrings.VesselConfigurationCheckSonarDeviceListTitle,
				AppStrings.VesselConfigurationCheckRadarDeviceListTitle,
				AppStrings.VesselConfigurationCheckWifiDeviceListTitle,
			}, groups.Select(g => g.Heading));
			Assert.Equal(new[] { "RV-9 Pro", "Helm" }, groups[0].Select(i => i.Title));
			Assert.False(groups[0][0].IsEmptyItemPlaceholder);
			// An empty list still shows one row: a placeholder carrying the not-found text.
			Assert.Equal(AppStrings.VesselConfigurationCheckNoN2kDevicesFound, Assert.Single(groups[1]).Title);
			Assert.True(groups[1][0].IsEmptyItemPlaceholder);
			// Index 3 is the radar group in the heading order above.
			Assert.Equal("Dome R20", Assert.Single(groups[3]).Title);
		}

		/// <summary>
		/// The check is true only with at least one display and every display of the same brand. A
		/// mixed list and an empty list are both false.
		/// </summary>
		[Fact]
		public void OnlyLowranceNeedsEveryDisplayOfThatOneBrand()
		{
			Assert.True(ContentsOf("Lowrance", "Lowrance").DoesOnlyContainLowranceDevices());
			Assert.False(ContentsOf("Lowrance", "Ralvitor").DoesOnlyContainLowranceDevices());
			Assert.False(ContentsOf("Ralvitor").DoesOnlyContainLowranceDevices());
			Assert.False(ContentsOf().DoesOnlyContainLowranceDevices());
		}

		[Fact]
		public async System.Threading.Tasks.Task FetchReadsEachMFDAndNamesThoseThatFail()
		{
			using (var boat = Stubs.Boat.Boat.Start(System.IO.Path.Combine(System.AppContext.BaseDirectory, "boat.json")))
			{
				var mfds = boat.MFDs.Select(m => new MFD { Name = m.Name, IP = m.IP }).ToList();
				mfds.Add(new MFD { Name = "Switched off", IP = "127.0.0.1" });

				var response = await new FetchVesselContentsTask(new Vessel(mfds)).execute();

				Assert.Equal(new[] { "Switched off" }, response.Errors);
				Assert.Equal(2, response.VesselContents.MultiFunctionalDevices.Count);
				Assert.Equal(2, response.VesselContents.WifiDevices.Count);
				Assert.Empty(response.VesselContents.SonarDevices);
			}
		}

		/// <summary>
		/// This builds one display per brand, named "MFD 0", "MFD 1" and so on, and wraps it in the
		/// view model under test.
		/// </summary>
		static VesselContentsViewModel ContentsOf(params string[] brands)
		{
			var contents = new VesselContents();
			contents.MultiFunctionalDevices.AddRange(brands.Select((b, i) => new MultiFunctionalDevice { Name = "MFD " + i, Brand = b }));
			return new VesselContentsViewModel(contents);
		}
	}
}
