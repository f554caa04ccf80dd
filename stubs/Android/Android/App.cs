// Stands in for Android.App: activities, the application context, AlertDialog, alarms, notifications and pending intents.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Android.Content;
using Android.Content.PM;
using Android.Host;
using Android.OS;
using Android.Views;
using Android.Widget;

namespace Android.App
{
	/// <summary>Declares an activity; MainLauncher marks the one the launcher starts.</summary>
	[AttributeUsage(AttributeTargets.Class)]
	public sealed class ActivityAttribute : Attribute
	{
		public string Label { get; set; }
		public bool MainLauncher { get; set; }
	}

	/// <summary>Declares the broadcast actions a receiver listens for.</summary>
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class IntentFilterAttribute : Attribute
	{
		public IntentFilterAttribute(string[] actions)
		{
			Actions = actions;
		}

		public string[] Actions { get; }
	}

	/// <summary>One screen of the app, taken through create, start, resume and pause by the host.</summary>
	public abstract class Activity : Context
	{
		internal string Label => GetType().GetCustomAttribute<ActivityAttribute>()?.Label ?? GetType().Name;

		internal bool IsResumed { get; private set; }

		protected virtual void OnCreate(Bundle savedInstanceState)
		{
			AndroidHost.Screen.Print("Activity " + Label + " created");
		}

		internal void Create() => OnCreate(null);

		internal virtual void Start() => AndroidHost.Screen.Print("Activity " + Label + " started");

		internal virtual void Resume()
		{
			IsResumed = true;
			AndroidHost.Screen.Print("Activity " + Label + " resumed");
		}

		internal virtual void Pause()
		{
			IsResumed = false;
			AndroidHost.Screen.Print("Activity " + Label + " paused");
		}
	}

	/// <summary>The application context: the installed package (from its manifest) and the system services, one each per process.</summary>
	public sealed class Application : Context
	{
		internal Application(Assembly app)
		{
			Package = new PackageInfo(Path.Combine(Path.GetDirectoryName(app.Location), "AndroidManifest.xml"));
			Services = new Dictionary<string, object>
			{
				[WifiService] = new Android.Net.Wifi.WifiManager(),
				[NotificationService] = new NotificationManager(),
				[AlarmService] = new AlarmManager(),
			};
		}

		public static Context Context => Current;

		internal static Application Current { get; set; }

		internal PackageInfo Package { get; }

		internal Dictionary<string, object> Services { get; }

		internal List<PendingIntent> PendingIntents { get; } = new List<PendingIntent>();
	}

	/// <summary>A dialog with a title, a message, an optional view (an EditText) and up to two buttons.</summary>
	public class AlertDialog
	{
		readonly string title, message;
		readonly View view;
		readonly Dictionary<DialogButtonType, Button> buttons = new Dictionary<DialogButtonType, Button>();
		ScreenDialog shown;

		AlertDialog(Builder builder)
		{
			title = builder.Title;
			message = builder.Message;
			view = builder.View;
			foreach (var (which, text, handler) in builder.Buttons)
			{
				var button = new Button(builder.Context) { Text = text };
				button.DefaultClick = () =>
				{
					handler?.Invoke(this, new DialogClickEventArgs());
					Dismiss();
				};
				buttons[which] = button;
			}
		}

		public void Show()
		{
			var order = new[] { DialogButtonType.Negative, DialogButtonType.Positive }.Where(buttons.ContainsKey).ToList();
			shown = new ScreenDialog("AlertDialog", title, message, order.Select(w => buttons[w].Text), text => buttons[order.First(w => buttons[w].Text == text)].PerformClick(), view as EditText);
			AndroidHost.Screen.Show(shown);
		}

		/// <summary>The button for a DialogButtonType value; a Click handler added to it replaces the dismissing default.</summary>
		public Button GetButton(int whichButton) => buttons.TryGetValue((DialogButtonType)whichButton, out var button) ? button : null;

		public void Dismiss()
		{
			if (shown == null || !shown.IsOpen)
				return;
			shown.IsOpen = false;
			AndroidHost.Screen.Print("AlertDialog \"" + title + "\" dismissed");
		}

		public class Builder
		{
			internal readonly Context Context;
			internal string Title, Message;
			internal View View;
			internal readonly List<(DialogButtonType, string, EventHandler<DialogClickEventArgs>)> Buttons = new List<(DialogButtonType, string, EventHandler<DialogClickEventArgs>)>();

			public Builder(Context context)
			{
				Context = context;
			}

			public Builder SetTitle(string title)
			{
				Title = title;
				return this;
			}

			public Builder SetMessage(string message)
			{
				Message = message;
				return this;
			}

			public Builder SetView(View view)
			{
				View = view;
				return this;
			}

			public Builder SetPositiveButton(string text, EventHandler<DialogClickEventArgs> handler)
			{
				Buttons.Add((DialogButtonType.Positive, text, handler));
				return this;
			}

			public Builder SetNegativeButton(string text, EventHandler<DialogClickEventArgs> handler)
			{
				Buttons.Add((DialogButtonType.Negative, text, handler));
				return this;
			}

			public AlertDialog Create() => new AlertDialog(this);
		}
	}

	public enum AlarmType
	{
		RtcWakeup = 0
	}

	/// <summary>Alarms on the wall clock; when one is due its PendingIntent's broadcast is delivered on the main thread.</summary>
	public sealed class AlarmManager
	{
		/// <summary>Sets the alarm, replacing any alarm for a matching PendingIntent.</summary>
		public void Set(AlarmType type, long triggerAtMillis, PendingIntent operation)
		{
			Cancel(operation);
			var alarm = new ScreenAlarm { TriggerAt = DateTimeOffset.FromUnixTimeMilliseconds(triggerAtMillis), Operation = operation };
			alarm.Timer = AndroidHost.Queue.PostDelayed(alarm.TriggerAt - DateTimeOffset.UtcNow, () =>
			{
				AndroidHost.Screen.Alarms.Remove(alarm);
				AndroidHost.Screen.Print("Alarm fired: " + alarm.Intent);
				alarm.Operation.SendBroadcast();
			});
			AndroidHost.Screen.Alarms.Add(alarm);
			AndroidHost.Screen.Print(alarm.ToString());
		}

		/// <summary>Removes the alarms whose PendingIntent matches (same request code, action, data and component).</summary>
		public void Cancel(PendingIntent operation)
		{
			foreach (var alarm in AndroidHost.Screen.Alarms.Where(a => a.Operation.Matches(operation)).ToList())
			{
				alarm.Timer.Dispose();
				AndroidHost.Screen.Alarms.Remove(alarm);
				AndroidHost.Screen.Print("Alarm cancelled: " + alarm.Intent);
			}
		}
	}

	[Flags]
	public enum PendingIntentFlags
	{
		UpdateCurrent = 0x08000000
	}

	/// <summary>A broadcast to send later, identified by request code and intent (extras aside).</summary>
	public sealed class PendingIntent
	{
		readonly int requestCode;

		PendingIntent(int requestCode, Intent intent)
		{
			this.requestCode = requestCode;
			Intent = intent;
		}

		internal Intent Intent { get; private set; }

		/// <summary>The existing matching PendingIntent (its extras replaced with UpdateCurrent) or a new one.</summary>
		public static PendingIntent GetBroadcast(Context context, int requestCode, Intent intent, PendingIntentFlags flags)
		{
			var known = Application.Current.PendingIntents;
			var existing = known.FirstOrDefault(p => p.requestCode == requestCode && p.Intent.FilterEquals(intent));
			if (existing == null)
			{
				existing = new PendingIntent(requestCode, intent);
				known.Add(existing);
			}
			else if (flags.HasFlag(PendingIntentFlags.UpdateCurrent))
			{
				existing.Intent = intent;
			}
			return existing;
		}

		internal bool Matches(PendingIntent other) => requestCode == other.requestCode && Intent.FilterEquals(other.Intent);

		/// <summary>Delivers the intent to a new instance of its receiver component.</summary>
		internal void SendBroadcast()
		{
			var receiver = (BroadcastReceiver)Activator.CreateInstance(Intent.Component);
			receiver.OnReceive(Application.Context, Intent);
		}
	}

	[Flags]
	public enum NotificationDefaults
	{
		Sound = 1,
		Vibrate = 2
	}

	/// <summary>A notification as built; NotificationManager shows it.</summary>
	public sealed class Notification
	{
		internal string Title, Text;
		internal int SmallIcon, Number;
		internal NotificationDefaults Defaults;

		public class Builder
		{
			readonly Notification notification = new Notification();

			public Builder(Context context)
			{
				if (context == null)
					throw new ArgumentNullException(nameof(context));
			}

			public Builder SetContentTitle(string title)
			{
				notification.Title = title;
				return this;
			}

			public Builder SetContentText(string text)
			{
				notification.Text = text;
				return this;
			}

			public Builder SetSmallIcon(int icon)
			{
				notification.SmallIcon = icon;
				return this;
			}

			public Builder SetDefaults(NotificationDefaults defaults)
			{
				notification.Defaults = defaults;
				return this;
			}

			public Builder SetNumber(int number)
			{
				notification.Number = number;
				return this;
			}

			public Notification Build() => notification;
		}
	}

	/// <summary>The notification shade: one notification per tag and id.</summary>
	public sealed class NotificationManager
	{
		public void Notify(string tag, int id, Notification notification)
		{
			var shown = AndroidHost.Screen.Notifications.FirstOrDefault(n => n.Tag == tag && n.Id == id);
			if (shown == null)
			{
				shown = new ScreenNotification { Tag = tag, Id = id };
				AndroidHost.Screen.Notifications.Add(shown);
			}
			shown.Title = notification.Title;
			shown.Text = notification.Text;
			shown.Number = notification.Number;
			AndroidHost.Screen.Print(shown + " icon " + Android.Runtime.ResourceIdManager.NameOf(notification.SmallIcon) + (notification.Defaults == 0 ? " silent" : " alerting: " + notification.Defaults));
		}

		public void Cancel(string tag, int id)
		{
			if (AndroidHost.Screen.Notifications.RemoveAll(n => n.Tag == tag && n.Id == id) > 0)
				AndroidHost.Screen.Print("Notification [" + tag + "/" + id + "] cancelled");
		}
	}
}
