// Stands in for the Android platform services of Xamarin.Forms: main thread, timers, hashes, named sizes, app properties and system styles.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Reflection;
using System.Runtime.Serialization;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace Android.Host
{
	/// <summary>Device.PlatformServices for the headless Android screen.</summary>
	internal sealed class AndroidPlatformServices : IPlatformServices
	{
		static readonly HttpClient http = new HttpClient();

		public string RuntimePlatform => Device.Android;

		public bool IsInvokeRequired => AndroidHost.Queue?.IsMainThread != true;

		public OSAppTheme RequestedTheme => OSAppTheme.Light;

		public void BeginInvokeOnMainThread(Action action) => AndroidHost.Queue?.Post(action);

		/// <summary>Calls back on the main thread every interval while the callback returns true.</summary>
		public void StartTimer(TimeSpan interval, Func<bool> callback)
		{
			AndroidHost.Queue?.PostDelayed(interval, () =>
			{
				if (callback())
					StartTimer(interval, callback);
			});
		}

		public Ticker CreateTicker() => new MainQueueTicker();

		public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();

		public string GetHash(string input) => Hex(SHA1.HashData(Encoding.UTF8.GetBytes(input)));

		public string GetMD5Hash(string input) => Hex(MD5.HashData(Encoding.UTF8.GetBytes(input)));

		static string Hex(byte[] bytes) => Convert.ToHexString(bytes).ToLowerInvariant();

		/// <summary>Android's text sizes in scaled pixels.</summary>
		public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes)
		{
			switch (size)
			{
				case NamedSize.Micro: return 10;
				case NamedSize.Small: return 14;
				case NamedSize.Medium: return 17;
				case NamedSize.Large: return 22;
				case NamedSize.Body: return 16;
				case NamedSize.Caption: return 12;
				case NamedSize.Header: return 96;
				case NamedSize.Subtitle: return 16;
				case NamedSize.Title: return 24;
				default: return 14;
			}
		}

		/// <summary>No Android color resources exist here, so every name is unknown (Color.Default).</summary>
		public Color GetNamedColor(string name) => Color.Default;

		/// <summary>Nothing is drawn, so a native view takes no room.</summary>
		public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint) => new SizeRequest(Size.Zero);

		public Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken) => http.GetStreamAsync(uri, cancellationToken);

		public IIsolatedStorageFile GetUserStoreForApplication() => new FilesFolderStore();

		/// <summary>Opening a link starts an ActionView intent for it.</summary>
		public void OpenUriAction(Uri uri)
		{
			Android.App.Application.Context.StartActivity(new Android.Content.Intent(Android.Content.Intent.ActionView, uri.ToString()));
		}

		/// <summary>Application.Quit ends the app as the OS would.</summary>
		public void QuitApplication() => AndroidHost.Queue?.Post(AndroidHost.Stop);
	}

	/// <summary>The animation ticker: one signal per 16 ms frame, on the main queue.</summary>
	internal sealed class MainQueueTicker : Ticker
	{
		IDisposable next;

		protected override void EnableTimer() => Schedule();

		protected override void DisableTimer()
		{
			next?.Dispose();
			next = null;
		}

		void Schedule()
		{
			next = AndroidHost.Queue?.PostDelayed(TimeSpan.FromMilliseconds(16), () =>
			{
				Schedule();
				SendSignals();
			});
		}
	}

	/// <summary>The app's isolated store: files under the app's files folder.</summary>
	internal sealed class FilesFolderStore : IIsolatedStorageFile
	{
		static string Full(string path) => Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), path);

		public Task CreateDirectoryAsync(string path) => Task.FromResult(Directory.CreateDirectory(Full(path)));

		public Task<bool> GetDirectoryExistsAsync(string path) => Task.FromResult(Directory.Exists(Full(path)));

		public Task<bool> GetFileExistsAsync(string path) => Task.FromResult(File.Exists(Full(path)));

		public Task<DateTimeOffset> GetLastWriteTimeAsync(string path) => Task.FromResult(new DateTimeOffset(File.GetLastWriteTimeUtc(Full(path))));

		public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access) => Task.FromResult<Stream>(File.Open(Full(path), mode, access));

		public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access, FileShare share) => Task.FromResult<Stream>(File.Open(Full(path), mode, access, share));
	}

	/// <summary>Application.Properties, kept in PropertyStore.forms in the app's files folder.</summary>
	internal sealed class PropertiesFile : IDeserializer
	{
		internal static string FilePath => Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "PropertyStore.forms");

		static readonly DataContractSerializer serializer = new DataContractSerializer(typeof(Dictionary<string, object>));

		public Task<IDictionary<string, object>> DeserializePropertiesAsync()
		{
			var properties = new Dictionary<string, object>();
			if (File.Exists(FilePath))
			{
				using (var stream = File.OpenRead(FilePath))
				{
					if (stream.Length > 0)
						properties = (Dictionary<string, object>)serializer.ReadObject(stream);
				}
			}
			return Task.FromResult<IDictionary<string, object>>(properties);
		}

		public Task SerializePropertiesAsync(IDictionary<string, object> properties)
		{
			var temporary = FilePath + ".tmp";
			using (var stream = File.Create(temporary))
				serializer.WriteObject(stream, new Dictionary<string, object>(properties));
			File.Move(temporary, FilePath, true);
			return Task.CompletedTask;
		}
	}

	/// <summary>The platform's Device.Styles, sized with Android's text sizes.</summary>
	internal sealed class SystemResources : ISystemResourcesProvider
	{
		public IResourceDictionary GetSystemResources()
		{
			var services = Device.PlatformServices;
			var resources = new ResourceDictionary();
			void Add(string key, NamedSize size) => resources[key] = new Style(typeof(Label)) { Setters = { new Setter { Property = Label.FontSizeProperty, Value = services.GetNamedSize(size, typeof(Label), false) } } };
			Add(Device.Styles.TitleStyleKey, NamedSize.Title);
			Add(Device.Styles.SubtitleStyleKey, NamedSize.Subtitle);
			Add(Device.Styles.BodyStyleKey, NamedSize.Body);
			Add(Device.Styles.CaptionStyleKey, NamedSize.Caption);
			Add(Device.Styles.ListItemTextStyleKey, NamedSize.Default);
			Add(Device.Styles.ListItemDetailTextStyleKey, NamedSize.Small);
			return resources;
		}
	}
}
