// Stands in for Xamarin.Forms' Android platform start-up (the Forms class of Xamarin.Forms.Platform.Android).
using System;
using System.Linq;
using System.Reflection;
using Android.Content;
using Android.Host;
using Android.OS;
using Xamarin.Forms.Internals;

namespace Xamarin.Forms
{
	public static class Forms
	{
		static readonly AndroidPlatformServices platformServices = new AndroidPlatformServices();

		/// <summary>The activity Forms was initialised with.</summary>
		public static Context Context { get; private set; }

		public static bool IsInitialized { get; private set; }

		/// <summary>
		/// Sets up Xamarin.Forms for the activity: platform services, the phone idiom, app properties
		/// and system styles, the renderers exported with [assembly: ExportRenderer] and the
		/// [assembly: Dependency] classes of the activity's assembly.
		/// </summary>
		public static void Init(Context activity, Bundle bundle)
		{
			Context = activity;
			Device.PlatformServices = platformServices;
			Device.SetIdiom(TargetIdiom.Phone);
			DependencyService.Register<IDeserializer, PropertiesFile>();
			DependencyService.Register<ISystemResourcesProvider, SystemResources>();
			var register = typeof(DependencyService).GetMethods().First(m => m.Name == nameof(DependencyService.Register) && m.GetGenericArguments().Length == 1);
			foreach (var dependency in activity.GetType().Assembly.GetCustomAttributesData())
			{
				if (dependency.AttributeType == typeof(DependencyAttribute))
					register.MakeGenericMethod((Type)dependency.ConstructorArguments[0].Value).Invoke(null, null);
			}
			Registrar.RegisterAll(new[] { typeof(ExportRendererAttribute) });
			IsInitialized = true;
		}

		/// <summary>Forgets the ended app: its activity, Application.Current, its animation ticker and its MessagingCenter subscriptions.</summary>
		internal static void Reset()
		{
			Context = null;
			IsInitialized = false;
			Application.ClearCurrent();
			Ticker.SetDefault(null);
			typeof(MessagingCenter).GetMethod("ClearSubscribers", BindingFlags.NonPublic | BindingFlags.Static | BindingFlags.Instance).Invoke(MessagingCenter.Instance, null);
		}
	}
}
