// Stands in for the phone's display: what the app shows, printed and kept for a driver to read and answer.
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;

namespace Android.Host
{
	/// <summary>
	/// Everything the app has shown since AndroidHost.Start. Each entry is also printed to the console.
	/// Read and answer it from the main thread (the thread that called Start).
	/// </summary>
	public sealed class Screen
	{
		/// <summary>The top visible leaf page (inside navigation pages, tabs and modal pages).</summary>
		public Page CurrentPage { get; internal set; }

		/// <summary>Every line printed.</summary>
		public List<string> Log { get; } = new List<string>();

		/// <summary>Alerts, action sheets and AlertDialogs, in the order shown.</summary>
		public List<ScreenDialog> Dialogs { get; } = new List<ScreenDialog>();

		/// <summary>The last dialog still open, or null.</summary>
		public ScreenDialog OpenDialog => Dialogs.LastOrDefault(d => d.IsOpen);

		/// <summary>HUD states in order: "Spinner: msg" ("Spinner" without one), "Success: msg", "Error: msg", "Dismiss".</summary>
		public List<string> Hud { get; } = new List<string>();

		/// <summary>The notifications now in the shade, one per tag and id.</summary>
		public List<ScreenNotification> Notifications { get; } = new List<ScreenNotification>();

		/// <summary>Every intent the app started (StartActivity, and Device.OpenUri as ActionView).</summary>
		public List<Android.Content.Intent> StartedIntents { get; } = new List<Android.Content.Intent>();

		/// <summary>Alarms set and not yet fired or cancelled.</summary>
		public List<ScreenAlarm> Alarms { get; } = new List<ScreenAlarm>();

		internal void Print(string line)
		{
			lock (Log)
			{
				Log.Add(line);
				Console.WriteLine(line);
			}
		}

		internal void Show(ScreenDialog dialog)
		{
			Dialogs.Add(dialog);
			Print(dialog.ToString());
		}
	}

	/// <summary>
	/// An alert ("Alert"), action sheet ("ActionSheet") or AlertDialog ("AlertDialog") on screen.
	/// </summary>
	public sealed class ScreenDialog
	{
		readonly Action<string> press;
		readonly Android.Widget.EditText editText;

		internal ScreenDialog(string kind, string title, string message, IEnumerable<string> buttons, Action<string> press, Android.Widget.EditText editText = null)
		{
			Kind = kind;
			Title = title;
			Message = message;
			Buttons = buttons.Where(b => b != null).ToList();
			this.press = press;
			this.editText = editText;
			IsOpen = true;
		}

		public string Kind { get; }
		public string Title { get; }
		public string Message { get; }
		public List<string> Buttons { get; }
		public bool IsOpen { get; internal set; }

		/// <summary>The text of the dialog's EditText (AlertDialog only); setting it types into the field.</summary>
		public string Input
		{
			get => editText?.Text;
			set => editText.Text = value;
		}

		/// <summary>Presses the button with this text. Call on the main thread; pump the queue afterwards.</summary>
		public void Press(string button)
		{
			if (!IsOpen)
				throw new InvalidOperationException(Kind + " \"" + Title + "\" is not open");
			if (!Buttons.Contains(button))
				throw new ArgumentException(Kind + " \"" + Title + "\" has no button \"" + button + "\"; it has: " + string.Join(", ", Buttons));
			AndroidHost.Screen.Print("Pressed \"" + button + "\" on " + Kind + " \"" + Title + "\"");
			press(button);
		}

		public override string ToString()
		{
			var input = editText == null ? "" : " input [" + editText.Text + "] (" + editText.InputType + ")";
			return Kind + ": \"" + Title + "\" \"" + Message + "\"" + input + " buttons: " + string.Join(" | ", Buttons.Select(b => "[" + b + "]"));
		}
	}

	/// <summary>A notification in the shade, keyed by Tag and Id.</summary>
	public sealed class ScreenNotification
	{
		public string Tag { get; internal set; }
		public int Id { get; internal set; }
		public string Title { get; internal set; }
		public string Text { get; internal set; }
		public int Number { get; internal set; }

		public override string ToString() => "Notification [" + Tag + "/" + Id + "]: \"" + Title + "\" \"" + Text + "\" number " + Number;
	}

	/// <summary>An alarm waiting to fire the broadcast of its PendingIntent.</summary>
	public sealed class ScreenAlarm
	{
		/// <summary>When it fires (wall-clock time).</summary>
		public DateTimeOffset TriggerAt { get; internal set; }
		/// <summary>The broadcast it will send (its receiver component and extras).</summary>
		public Android.Content.Intent Intent => Operation.Intent;
		internal Android.App.PendingIntent Operation;
		internal IDisposable Timer;

		public override string ToString() => "Alarm set for " + TriggerAt.ToLocalTime().ToString("yyyy-MM-dd HH:mm:ss") + ": " + Intent;
	}
}
