// Stands in for Android.Content and Android.Content.PM: Context, Intent, BroadcastReceiver, dialog button types and the package manager.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Android.Host;

namespace Android.Content
{
	/// <summary>The app's window on the system: its services, its package and starting activities.</summary>
	public abstract class Context
	{
		public const string WifiService = "wifi";
		public const string NotificationService = "notification";
		public const string AlarmService = "alarm";

		public string PackageName => Android.App.Application.Current.Package.Name;

		public PM.PackageManager PackageManager => new PM.PackageManager();

		/// <summary>The system service of this name (one instance each per process), or null.</summary>
		public object GetSystemService(string name) => Android.App.Application.Current.Services.TryGetValue(name, out var service) ? service : null;

		/// <summary>Starting an activity is recorded on the screen (no other activities exist here).</summary>
		public void StartActivity(Intent intent)
		{
			AndroidHost.Screen.StartedIntents.Add(intent);
			AndroidHost.Screen.Print("Started activity: " + intent);
		}
	}

	/// <summary>A message to start an activity or deliver a broadcast: an action or a component, flags and string extras.</summary>
	public class Intent
	{
		public const string ActionView = "android.intent.action.VIEW";

		readonly Dictionary<string, string> extras = new Dictionary<string, string>();

		public Intent(string action)
		{
			Action = action;
		}

		internal Intent(string action, string data)
		{
			Action = action;
			Data = data;
		}

		/// <summary>An explicit intent for the component (activity or receiver) of this type.</summary>
		public Intent(Context packageContext, Type type)
		{
			Component = type;
		}

		public string Action { get; }

		/// <summary>The data URI, if any.</summary>
		public string Data { get; }

		public Type Component { get; }

		public ActivityFlags Flags { get; private set; }

		public Intent AddFlags(ActivityFlags flags)
		{
			Flags |= flags;
			return this;
		}

		public Intent PutExtra(string name, string value)
		{
			extras[name] = value;
			return this;
		}

		public string GetStringExtra(string name) => extras.TryGetValue(name, out var value) ? value : null;

		/// <summary>Two intents match when action, data and component are the same (extras do not count).</summary>
		internal bool FilterEquals(Intent other) => other != null && Action == other.Action && Data == other.Data && Component == other.Component;

		public override string ToString()
		{
			var parts = new List<string>();
			if (Action != null) parts.Add("act=" + Action);
			if (Data != null) parts.Add("dat=" + Data);
			if (Component != null) parts.Add("cmp=" + Component.FullName);
			if (Flags != 0) parts.Add("flg=" + Flags);
			if (extras.Count > 0) parts.Add("extras={" + string.Join(", ", extras.Select(e => e.Key + "=" + e.Value)) + "}");
			return "Intent { " + string.Join(" ", parts) + " }";
		}
	}

	[Flags]
	public enum ActivityFlags
	{
		NewTask = 0x10000000
	}

	/// <summary>Receives the broadcasts sent to it (here: alarms that fire).</summary>
	public abstract class BroadcastReceiver
	{
		public abstract void OnReceive(Context context, Intent intent);
	}

	/// <summary>Declares a broadcast receiver in the manifest.</summary>
	[AttributeUsage(AttributeTargets.Class)]
	public sealed class BroadcastReceiverAttribute : Attribute
	{
		public bool Enabled { get; set; }
	}

	public enum DialogButtonType
	{
		Positive = -1,
		Negative = -2
	}

	public sealed class DialogClickEventArgs : EventArgs
	{
	}
}

namespace Android.Content.PM
{
	/// <summary>Answers for the one installed package: the app, from its AndroidManifest.xml.</summary>
	public sealed class PackageManager
	{
		public PackageInfo GetPackageInfo(string packageName, PackageInfoFlags flags) => Android.App.Application.Current.Package;
	}

	[Flags]
	public enum PackageInfoFlags
	{
	}

	/// <summary>The manifest's package name, versionName and versionCode.</summary>
	public sealed class PackageInfo
	{
		const string AndroidNamespace = "http://schemas.android.com/apk/res/android";

		internal PackageInfo(string manifestPath)
		{
			var manifest = XDocument.Load(manifestPath).Root;
			Name = (string)manifest.Attribute("package");
			VersionName = (string)manifest.Attribute(XName.Get("versionName", AndroidNamespace));
			VersionCode = (int)manifest.Attribute(XName.Get("versionCode", AndroidNamespace));
		}

		internal string Name { get; }
		public string VersionName { get; }
		public int VersionCode { get; }
	}
}
