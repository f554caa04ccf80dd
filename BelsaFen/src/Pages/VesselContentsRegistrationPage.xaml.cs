/*
 * VesselContentsRegistrationPage.cs
 * 
 * Purpose: This page allows the user to confirm the contents of their vessel after a vessel enumeration.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using BelsaFen.Models;
using BelsaFen.Localization;

namespace BelsaFen.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class VesselContentsRegistrationPage : MFDInteractionPage
    {
        /// <summary>
        /// Wraps the enumerated contents; a successful rescan swaps in a new
        /// VesselContentsViewModel on this same object.
        /// </summary>
        public VesselContentsRegistrationPageViewModel VesselContentsRegistrationPageViewModel { get; set; }

        /// <summary>
        /// The view model is built before InitializeComponent, so it already exists when the XAML
        /// part loads.
        /// </summary>
        public VesselContentsRegistrationPage(VesselRegistration vesselRegistration, VesselContentsViewModel vesselContentsViewModel)
            : base(vesselRegistration)
        {
            VesselRegistration = vesselRegistration;
            VesselContentsRegistrationPageViewModel = new VesselContentsRegistrationPageViewModel(vesselContentsViewModel);
            InitializeComponent();
        }

        async void OnConfirmedVesselContents(object sender, EventArgs e)
        {
            // Validation is not called directly: it is wrapped in a Command and handed to the base
            // class's DispatchMFDOperation.
            DispatchMFDOperation(new Command(ValidateRegistrationContextAgainstKnownDevices));
        }

        /// <summary>
        /// Matches the exact strings "Certification" or "Enrolment"; any other value, including a
        /// different case or spelling, does nothing.
        /// </summary>
        async void ValidateRegistrationContextAgainstKnownDevices() {
			if (VesselRegistration.RegistrationContext.Equals("Certification"))
			{
				CheckIfVesselIsEligibleForCertification();
			}
			else if (VesselRegistration.RegistrationContext.Equals("Enrolment"))
			{
				DownloadNIFs();
			}
        }

        void CheckIfVesselIsEligibleForCertification()
        {
            // A vessel that holds only the device kind the view model checks for cannot be
            // certified. Account.canEnrolVessels decides whether it can be offered enrolment
            // instead or must be abandoned.
            if (VesselContentsRegistrationPageViewModel.DoesOnlyContainLowranceDevices())
            {
				if (Account.canEnrolVessels)
				{
					// Can not certify a vessel which consists of lowrance devices only and is available for enrollment
                    PromptUserToContinueRegistrationAsEnrollment(); 
				} 
				else 
				{
					// Can not certify a vessel which only consists of lowrances which can't be enrolled for
                    ShowCannotCertifyLowranceOnlyVesselAlert();
				}
            }
            else {
                // Mixed vessels keep the Certification context and go straight to the NIF
                // download.
                DownloadNIFs();
            }
        }

        async void PromptUserToContinueRegistrationAsEnrollment()
        {
            // DisplayAlert returns true only for the enrol-instead button.
            bool shouldRegisterAsVesselEnrolment = await DisplayAlert("", AppStrings.RalvitorVesselsCanNotBeCertifiedAlert, AppStrings.RalvitorEnrollInsteadOfCertifyAction, AppStrings.Cancel);
            if (shouldRegisterAsVesselEnrolment) {
                // The context is switched before DownloadNIFs, so the registration passed to later
                // pages carries "Enrolment".
                VesselRegistration.RegistrationContext = "Enrolment";
                DownloadNIFs();
            }
            else {
                // Cancelling drops the whole registration flow and returns to the root page.
                await Navigation.PopToRootAsync();
            }
        }

        async void ShowCannotCertifyLowranceOnlyVesselAlert()
        {
            // The only button is OK, so this path always ends at the root page.
            await DisplayAlert("", AppStrings.RalvitorVesselsCanNotBeCertifiedAlertAndAbandon, AppStrings.OK);
            await Navigation.PopToRootAsync();
        }

        void PushToRegistrationTypePage() {
            RegisterationTypePage registerationTypePage = new RegisterationTypePage(VesselRegistration);
            // The push is not awaited. The next page gets the same VesselRegistration, including
            // the BSSID that DownloadNIFs has just set.
            Navigation.PushAsync(registerationTypePage);
        }

        async void DownloadNIFs() {
			DependencyService.Get<IProgressHUD>().ShowSpinner(AppStrings.DownloadingNIFMessage);
            string alertTitle = "";
            // alertTitle stays empty only when no exception is caught, and its length is the
            // success test below.
            string alertMessage = "";
			try
			{
				await MFDManager.DownloadNIFFiles(VesselRegistration);
            }
            catch (FileManagerNotEnoughStorageException) {
                alertTitle = AppStrings.AlertTitleSaveNIFFailure;
                alertMessage = AppStrings.AlertMessageNotEnoughStorage;
            }
            catch (FileManagerSaveFileException) {
                alertTitle = AppStrings.AlertTitleSaveNIFFailure;
                alertMessage = AppStrings.AlertMessageSaveNIFFailure;
            }
			catch (Exception)
			{
                alertTitle = AppStrings.AlertTitleRequestNIFFailure;
                // A failed request shows only a title, with an empty message.
                alertMessage = "";
			}
			// The spinner is dismissed after the try/catch, so it closes on success and on every
			// caught failure before any alert appears.
			DependencyService.Get<IProgressHUD>().Dismiss();
            // Show alert if download NIF File fails
			if (alertTitle.Length > 0) {
				await DisplayAlert(alertTitle, alertMessage, AppStrings.AlertCancelButtonOK);
			}
			else
			{
				// The WLAN BSSID is read and recorded only on success, just before moving to the
				// registration type page.
				VesselRegistration.WLANBSSID = DependencyService.Get<INetworkManager>().WLANBSSID();
				PushToRegistrationTypePage();
			}
        }

		void OnRescan(object sender, EventArgs e)
		{
			// Rescans go through DispatchMFDOperation in the same way as confirmation.
			DispatchMFDOperation(new Command(PeformScan));
		}

		async void PeformScan()
		{
			DependencyService.Get<IProgressHUD>().ShowSpinner(AppStrings.EnumeratingVesselContents);
			try
			{
                // The scan covers the MFDs already held by the registration.
                FetchVesselContentsTask getVesselContentsList = new FetchVesselContentsTask(new Models.Vessel(VesselRegistration.MFDs));
                FetchVesselContentsTaskResponse response = await getVesselContentsList.execute();

                if (response.Errors.Count == 0)
                {
                    // On failure the previous contents stay in place.
                    VesselContentsRegistrationPageViewModel.VesselContentsViewModel = new VesselContentsViewModel(response.VesselContents);
                }
                else
                {
                    DependencyService.Get<IProgressHUD>().Dismiss();
                    // Device errors are joined with carriage returns; for example, errors "A" and
                    // "B" give "A\rB", which replaces {devices} in the message body.
                    var vesselsErrorList = String.Join("\r", response.Errors.ToArray());
                    var errorMessage = AppStrings.FailedToEnumerateSomeVesselContentsDetailBody.Replace("{devices}", vesselsErrorList);

                    await DisplayAlert(AppStrings.FailedToEnumerateSomeVesselsContentsDialogueTitle, errorMessage, AppStrings.OK);
                }

                // On the error path the spinner was already dismissed before the alert, so this
                // call repeats it.
                DependencyService.Get<IProgressHUD>().Dismiss();
			}
			catch (Exception)
			{
				// Catches exceptions from the scan itself and from the error alert, and shows a
				// general failure message.
				DependencyService.Get<IProgressHUD>().Dismiss();
				await DisplayAlert(AppStrings.FailedToEnumerateVesselsContentsDialogueTitle, AppStrings.FailedToEnumerateVesselsContentsDetailBody, AppStrings.OK);
			}
		}
    }
}
