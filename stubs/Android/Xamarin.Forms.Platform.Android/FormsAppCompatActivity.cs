// Stands in for Xamarin.Forms.Platform.Android.FormsAppCompatActivity: the activity that shows a Forms Application.
using Android.Host;

namespace Xamarin.Forms.Platform.Android
{
	public class FormsAppCompatActivity : global::Android.App.Activity
	{
		Application application;
		bool slept;

		public global::Android.Support.V7.App.ActionBar SupportActionBar { get; } = new global::Android.Support.V7.App.ActionBar();

		/// <summary>Follows the application's pages; its MainPage shows once the activity is resumed.</summary>
		protected void LoadApplication(Application application)
		{
			this.application = application;
			AndroidHost.Pages = new PageFollower(application);
		}

		internal override void Start()
		{
			base.Start();
			application?.SendStart();
		}

		internal override void Resume()
		{
			base.Resume();
			if (slept)
			{
				slept = false;
				application?.SendResume();
			}
			AndroidHost.Pages?.Show();
		}

		internal override void Pause()
		{
			base.Pause();
			slept = true;
			application?.SendSleep();
		}
	}
}
