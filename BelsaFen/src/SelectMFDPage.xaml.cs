/*
 * Lists the MFDs on the network and lets the user pick one, which becomes the primary MFD for
 * fetching the vessel's contents. MFDs are found through MFDManager.MFDDetected events plus a
 * device at a manually entered IP. Two timers take turns: a 10-second collection window, then a
 * 5-second pause. When a window ends, the visible list is matched to what was seen in it. Tapping
 * a row puts the primary MFD first in the registration's list, fetches the vessel contents and
 * moves on, or reports failures.
 */
using Xamarin.Forms;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Reflection;
using System.Linq;
using System.Threading.Tasks;

using BelsaFen.Utilities;
using Xamarin.Forms.Xaml;
using BelsaFen.Models;
using BelsaFen.Localization;
using BelsaFen.Pages;
using Plugin.Connectivity;

namespace BelsaFen
{
	public partial class SelectMFDPage : MFDInteractionPage
	{
		MFDManager mfdManager; 
		public ObservableCollection<MFD> MFDs { get; set;}

		/// <summary>
		/// Null until the first refresh tick; until then, detections go straight into MFDs. After
		/// that, it collects the devices seen in the current window.
		/// </summary>
		ObservableCollection<MFD> newMFDs;
		/// <summary>
		/// Kept as a reference so the refresh pass never removes it, even when it sends no
		/// detection events.
		/// </summary>
		MFD manuallyConnectedMFD;
		Timer refreshTimer;
		Timer restartRefreshTimer;

		public SelectMFDPage (VesselRegistration vesselRegistration) : base(vesselRegistration){
			InitializeComponent ();
			Setup ();
		}

		protected override void OnAppearing()
		{
			base.OnAppearing ();
			mfdManager.MFDDetected += MFDDetected;
			SetupRefreshTimer ();
		}

		protected override void OnDisappearing()
		{
			base.OnDisappearing();
			MFDManager.SharedInstance.MFDDetected -= MFDDetected;
			StopTimers ();
		}

		private void Setup()
		{
			mfdManager = MFDManager.SharedInstance;
			SetupDataSource ();
		}

		private void SetupDataSource()
		{
			MFDs = new ObservableCollection<MFD> ();
			listView.ItemsSource = MFDs;
			AddManuallyConnectedMFD ();
		}

		private void AddManuallyConnectedMFD()
		{
			// Runs in the background because RequestDeviceInfo goes over the network; the Add
			// happens on the main thread because MFDs is bound to the list view.
			Task.Run( async () => {
				if(!string.IsNullOrEmpty(mfdManager.ManuallyConnectedIP))
				{
					try
					{
						manuallyConnectedMFD = await MFD.RequestDeviceInfo(mfdManager.ManuallyConnectedIP);
						if(!ContainsMFD(MFDs, manuallyConnectedMFD))
						{
							Device.BeginInvokeOnMainThread(() => {
								MFDs.Add(manuallyConnectedMFD);
							});
						}
					}
					catch(Exception e)
					{
						// Could not connect to manually entered MFD.
					}
				}
			});
		}

		private void SetupRefreshTimer()
		{
			// When a window ends, MFDs is cut to the devices seen in newMFDs (the manual MFD is
			// always kept) and new ones are added. Example: MFDs holds A and B, and only B and C
			// were seen, so A is removed and C is added. The pause timer then starts.
			refreshTimer = new Timer(TimeSpan.FromSeconds(10), () => {
				refreshIndicator.IsVisible = false;

				// The first tick only creates the collecting list; the devices found so far stay
				// in MFDs untouched.
				if(newMFDs == null)
				{
					newMFDs = new ObservableCollection<MFD>();
				}
				else
				{
					var mfdsToRemove = new List<MFD>();

					foreach(var mfd in MFDs)
					{
						if(!ContainsMFD(newMFDs, mfd) && mfd != manuallyConnectedMFD)
						{
							mfdsToRemove.Add(mfd);
						}
					}

					foreach(var mfd in mfdsToRemove)
					{
						MFDs.Remove(mfd);
					}

					foreach(var newMFD in newMFDs)
					{
						if(!ContainsMFD(MFDs, newMFD))
						{
							MFDs.Add(newMFD);
						}
					}
				}

				RestartRefreshTimer();
				return false;
			});
			refreshTimer.Start();
		}

		private void RestartRefreshTimer()
		{
			// After a 5-second pause, the spinner shows again and the collecting list is emptied,
			// so every window starts fresh.
			restartRefreshTimer = new Timer(TimeSpan.FromSeconds(5), () => {
				refreshIndicator.IsVisible = true;
				newMFDs.Clear();
				SetupRefreshTimer();
				return false;
			});
			restartRefreshTimer.Start();
		}
		private void StopTimers()
		{
			refreshTimer?.Stop();
			restartRefreshTimer?.Stop();
		}


		private void MFDDetected(object sender, MFDDetectedEventArgs e)
		{
			// Before the first refresh tick, detections update the visible list at once; after it,
			// they are held in newMFDs until the window ends.
			var mfds = newMFDs == null ? MFDs : newMFDs;
		
			var contained = false;

			if(ContainsMFD(mfds, e.NewMFD))
			{
				contained = true;
			}

			if(!contained)
			{
				mfds.Add (e.NewMFD);
				// Keeps the list in ordinal name order, so "Z" sorts before "a".
				Comparison<MFD> comparison = (x, y) => String.Compare(x.Name, y.Name, StringComparison.Ordinal);
				mfds.Sort(comparison);
			}
		}

		/// <summary>
		/// Matches by UUID. If reading or comparing UUIDs throws, the code falls back to the first
		/// identifier both devices have: serial number, then name, then model. Only that one
		/// identifier is compared, so two devices with different serials never match on name.
		/// </summary>
		private bool ContainsMFD(ObservableCollection<MFD> mfds, MFD mfd)
		{
			foreach(var listMfd in mfds)
				{
				try
				{
					if(listMfd.UUID == mfd.UUID)
					{
						return true;
					}

				}
				catch
				{
					if(!string.IsNullOrEmpty(listMfd.SerialNumber) && !string.IsNullOrEmpty(mfd.SerialNumber))
					{
						if(listMfd.SerialNumber.Equals(mfd.SerialNumber))
						{
							return true;
						}
					}

					else if(!string.IsNullOrEmpty(listMfd.Name) && !string.IsNullOrEmpty(mfd.Name))
					{
						if(listMfd.Name.Equals(mfd.Name))
						{
							return true;
						}
					}
					else if(!string.IsNullOrEmpty(listMfd.Model) && !string.IsNullOrEmpty(mfd.Model))
					{
						if(listMfd.Model.Equals(mfd.Model))
						{
							return true;
						}
					}
				}
			}
			return false;
		}

		async void CellSelected(object sender, ItemTappedEventArgs e)
		{
			// The fetch is wrapped in a Command and handed to the base page's
			// DispatchMFDOperation, not run directly.
			var command = new Command(FetchVesselsContents);
			DispatchMFDOperation(command);
		}

		protected async void FetchVesselsContents()
		{
			AddMFDs ();
			listView.ClearValue (ListView.SelectedItemProperty);
			DependencyService.Get<IProgressHUD> ().ShowSpinner (AppStrings.EnumeratingVesselContents);
			// The Vessel is built from the page's MFDs list; the primary-first order built by
			// AddMFDs is stored in VesselRegistration.
			var command = new FetchVesselContentsTask (new Vessel(MFDs.ToList()));
			var result = await command.execute ();
			PopulateMissingMFDBrandsFromVesselContentsResult(result);
			HandleVesselEnumerationResults(result);
		}

		private void PopulateMissingMFDBrandsFromVesselContentsResult(FetchVesselContentsTaskResponse result)
		{
			// Looks up the MFD's Brand from the local product registry found in this assembly.
			MFDProductRegistry registry = new MFDProductRegistry(typeof(SelectMFDPage).GetTypeInfo().Assembly);
			var localRegistry = registry.LoadProductsFromLocalRegistry();
			foreach (MultiFunctionalDevice device in result.VesselContents.MultiFunctionalDevices) 
			{
				if (device.Brand == null) 
				{
					// When a model appears in several registry items, the first item wins. If no
					// item lists the model, Brand stays null.
					MFDProductRegistryItem item = localRegistry.FirstOrDefault(product => product.Models.Contains(device.Model));
					if(item != null)
					{
						device.Brand = item.Brand;
					}
				}
			}
		}

		private async void HandleVesselEnumerationResults(FetchVesselContentsTaskResponse result)
		{
			
			// There are three outcomes: no errors goes straight on; errors with empty contents
			// shows an alert and stays here; partial success lets the user choose.
			if (result.Errors.Count == 0) 
			{
				var viewModel = new VesselContentsViewModel (result.VesselContents);
				PushToVesselContentsPage (viewModel);
				DependencyService.Get<IProgressHUD> ().Dismiss ();

			} 
			else if (result.VesselContents.IsEmpty())
			{
				DependencyService.Get<IProgressHUD> ().Dismiss ();
				await this.DisplayAlert (AppStrings.FailedToEnumerateVesselsContentsDialogueTitle, AppStrings.FailedToEnumerateVesselsContentsDetailBody, AppStrings.OK);
			} 
			else 
			{
				DependencyService.Get<IProgressHUD> ().Dismiss ();
				// Failing devices are joined with "\r" and put in place of the "{devices}" token
				// in the localized message.
				var devices = string.Join ("\r", result.Errors.ToArray());
				var alertMessage = AppStrings.FailedToEnumerateSomeVesselContentsDetailBody.Replace ("{devices}", devices);
				// DisplayAlert returns true for its accept button, which here is Cancel, so true
				// pops this page; Continue goes on with the partial contents.
				var shouldCancel = await this.DisplayAlert (AppStrings.FailedToEnumerateSomeVesselsContentsDialogueTitle, alertMessage, AppStrings.Cancel, AppStrings.FailedToEnumerateSomeVesselsContentsDialogueContinueAction);
				if (shouldCancel) 
				{
					await this.Navigation.PopAsync ();
				} 
				else 
				{
					var viewModel = new VesselContentsViewModel (result.VesselContents);
					PushToVesselContentsPage (viewModel);
					DependencyService.Get<IProgressHUD> ().Dismiss ();
				}
			}
		}		
		private void AddMFDs()
		{
			// The tapped row is read before FetchVesselsContents clears the selection; AddMFDs
			// must run first.
			MFD primaryMFD = (MFD)listView.SelectedItem;
			var mfds = new List<MFD> ();

			foreach (var mfd in MFDs)
			{ //The primary mfd is going to be first
				if (mfd == primaryMFD) 
				{
					mfd.Primary = true;
					mfds.Insert (0, mfd);
				} 
				else 
				{
					mfd.Primary = false;
					mfds.Add (mfd);
				}
			}
			// The whole MFD list is stored with the primary first and every Primary flag set, so
			// flags from an earlier pick are cleared.
			this.VesselRegistration.MFDs = mfds;
		}



		private void PushToVesselContentsPage(VesselContentsViewModel vesselContentsViewModel)
		{
			try
			{
				var contentsReview = new VesselContentsRegistrationPage (this.VesselRegistration, vesselContentsViewModel);
				this.Navigation.PushAsync (contentsReview);
			}
			catch(Exception)
			{
			}
		}

		private void SkipContentsConfirmationAndPushToRegistrationStartScreen()
		{
			RegisterationTypePage typePage = new RegisterationTypePage (this.VesselRegistration);
			this.Navigation.PushAsync (typePage);
		}
	}
}
