/*
 * Shows stored vessel registrations as a grouped list, with an Outbox group and a Processed group,
 * and shows a banner at the top while a remote host can't be reached. OnAppearing subscribes to
 * connectivity changes and three MessagingCenter messages, then builds the list. OnDisappearing
 * removes each of those subscriptions, so a hidden page neither reloads nor touches its layout.
 * Every reload reads all registrations from SQLite again and replaces the whole list source.
 */
using System;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using Xamarin.Forms;
using BelsaFen.Localization;
using Xamarin.Forms.Xaml;
using Plugin.Connectivity;
using BelsaFen.Utilities;

namespace BelsaFen
{
	public partial class PendingPage : ContentPage
	{
		/// <summary>
		/// When null, no banner is shown; when set, it is the label inserted at index 0 of
		/// stackLayout, and the two reachability branches use it to add or remove the banner
		/// exactly once.
		/// </summary>
		Label networkLabel;
		ObservableCollection<PendingGroupViewModel> ListViewDataGroup{get;set;}

		public PendingPage ()
		{
			InitializeComponent ();
			Setup ();
		}

		protected override void OnAppearing()
		{
			base.OnAppearing ();
			SetVisibilityOfNetworkLabel ();
			// Added on each appearance and removed in OnDisappearing, so repeated visits to the
			// page do not stack up handlers.
			CrossConnectivity.Current.ConnectivityChanged += ConnectivityChanged;
			MessagingCenter.Subscribe<App> (this, "OnResume", (App obj) =>
				{
					SetVisibilityOfNetworkLabel();
				});
			SetupDataSource ();
			MessagingCenter.Subscribe<MFDManager> (this, "VesselCertificationUploaded", VesselCertificationUploaded);

			MessagingCenter.Subscribe<SuccessPage> (this, "CertifyVesselCompletetd", (SuccessPage obj) =>
				{
					SetupDataSource();
				});

		}

		protected override void OnDisappearing()
		{
			base.OnDisappearing ();
			CrossConnectivity.Current.ConnectivityChanged -= ConnectivityChanged;
			MessagingCenter.Unsubscribe<App> (this, "OnResume");
			MessagingCenter.Unsubscribe<MFDManager> (this, "VesselCertificationUploaded");
			MessagingCenter.Unsubscribe<SuccessPage> (this, "CertifyVesselCompletetd");
		}

		void ConnectivityChanged (object sender, Plugin.Connectivity.Abstractions.ConnectivityChangedEventArgs e)
		{
			SetVisibilityOfNetworkLabel ();
		}

		void SetVisibilityOfNetworkLabel()
		{
			// The reachability task completes off the UI thread, so both branches marshal their
			// layout changes through BeginInvokeOnMainThread.
			DependencyService.Get<INetworkManager>().IsRemoteHostReachable("https://aws.amazon.com", 80, 5000).ContinueWith( arg => {
				if(!arg.Result)
				{
					Device.BeginInvokeOnMainThread(() => {
						// Several failed checks in a row would otherwise insert several banners;
						// the field check keeps it to one.
						if(networkLabel != null)
						{
							return;
						}

						networkLabel = new Label {
							FontSize = 13,
							HeightRequest = 34,
							TextColor = Color.White,
							BackgroundColor = Color.FromHex(ColorConstants.NoInternetBarColor),
							VerticalTextAlignment = TextAlignment.Center,
							HorizontalTextAlignment = TextAlignment.Center
						};
						networkLabel.Text = AppStrings.NoInternetConnection;
						stackLayout.Children.Insert(0, networkLabel);}
					);
				}
				else
				{
					Device.BeginInvokeOnMainThread(() => {
						if(networkLabel == null)
						{
							return;
						}

						stackLayout.Children.Remove(networkLabel);
						networkLabel = null;
					});
				}
			});
		}

		void Setup()
		{
			Title = AppStrings.PendingPageTitle;
			this.listView.ItemTapped += (sender, e) => {
				// Clearing the selection after a tap stops the row from staying highlighted, so
				// the same row can be tapped again.
				this.listView.ClearValue(ListView.SelectedItemProperty);
			};
		}

		void SetupDataSource()
		{
			// A new collection is built on every call and swapped in as ItemsSource, so old groups
			// are dropped rather than merged with the new ones.
			ListViewDataGroup = new ObservableCollection<PendingGroupViewModel>();
			this.listView.ItemsSource = ListViewDataGroup;

			var unprocessed = new PendingGroupViewModel();
			var processed = new PendingGroupViewModel();

			unprocessed.Header = AppStrings.Outbox;
			processed.Header = AppStrings.Processed;

			var registrations = SQLiteObject<VesselRegistration>.FetchAll();

			registrations.Sort((x, y) =>
				{ 
					// Comparing y to x sorts newest first: a registration created later comes
					// before one created earlier.
					return DateTime.Compare(y.CreatedDate, x.CreatedDate);
				}
			);

			foreach(var registration in registrations)
			{
				PendingItemViewModel model = new PendingItemViewModel();
				model.Type = registration.TypeString;
				model.TypeNumber = registration.TypeNumber;

				string firstPart = "";

				// The title uses the vessel name, or the vessel type if there is no name; with
				// neither, the title stays empty and Message shows "TypeString: TypeNumber", with
				// Type and TypeNumber cleared so they don't appear twice.
				if(!string.IsNullOrEmpty(registration.VesselName))
				{
					firstPart = registration.VesselName;  
				}
				else if(!string.IsNullOrEmpty(registration.VesselType))
				{
					firstPart = registration.VesselType;              
				}
				else
				{
					model.Message = registration.TypeString + ": " + registration.TypeNumber;  
					model.TypeNumber = "";
					model.Type = "";
				}

				model.Title = firstPart;

				// Dirty registrations go to the Outbox group with the upload icon, and all others
				// go to Processed.
				if(registration.Dirty)
				{
					model.ImageName = "ic_upload";
					unprocessed.Add(model);
				}
				else
				{
					model.ImageName = "done";
					processed.Add(model);
				}
			}
			// A placeholder row keeps an empty group visible with an explanatory message.
			if(unprocessed.Count == 0)
			{
				unprocessed.Add(new PendingItemViewModel { Message = AppStrings.NothingPending});
			}

			if(processed.Count == 0)
			{
				processed.Add(new PendingItemViewModel { Message = AppStrings.NothingProcessed});
			}

			ListViewDataGroup.Add(unprocessed);
			ListViewDataGroup.Add(processed);
		}

		void VesselCertificationUploaded(object obj)
		{
			SetupDataSource();
		}
	}
}
