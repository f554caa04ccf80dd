/*
 * Decides which registration actions the vessel options page offers and what tapping each one
 * does. The constructor copies six capability and history flags, then SetupActions builds a
 * certify cell and an enrol cell. Each cell uses the "re-" wording when the vessel was already
 * certified or enrolled. Only the actions the flags allow are listed, with enrolment first.
 * Tapping either cell pushes an InitialHelpPage carrying a new VesselRegistration, tagged with its
 * context and with the phone's current WLAN SSID as the target WiFi. ChangeVesselCommand posts a
 * "ChangeVessel" message through MessagingCenter.
 */
using System.Collections.Generic;
using BelsaFen.Pages;
using Xamarin.Forms;
namespace BelsaFen.ViewModels
{
    public class VesselActionOptionsPageViewModel: BaseViewModel
    {
        /// <summary>
        /// These flags are read only by SetupActions during construction. Changing them later does
        /// not rebuild the action list.
        /// </summary>
        public bool CanEnrollVessel { get; set; }
        public bool CanCertifyVessel { get; set; }
        public bool CanBackupVesselConfiguration { get; set; }
        public bool CanApplyVesselConfigurationPackages { get; set; }

        public bool HasVesselBeenEnroledAlready{ get; set; }
        public bool HasVesselBeenCertifiedAlready { get; set; }

        public List<ActionCellItemViewModel> AvailableActionOptionViewModels { get; set; }
        public ActionCellItemViewModel CertifyActionViewModel { get; set; }
        
        public ActionCellItemViewModel EnrollActionViewModel { get; set; }

        public Command ChangeVesselCommand { get; set; }

        NavigationManager _NavigationManager;

        /// <summary>
        /// True only when both certification and enrolment are allowed, which is exactly when
        /// AvailableActionOptionViewModels holds two entries.
        /// </summary>
        public bool AreMultipleRegistrationActionsAvailable
        {
            get
            {
                return CanCertifyVessel && CanEnrollVessel;
            }
        }

        public VesselActionOptionsPageViewModel( bool canEnrolVessel, 
                                                 bool canCertifyVessel, 
                                                 bool canBackupVesselToAVesselConfigurationPackage,
                                                 bool canApplyVesselConfigurationPackages,
                                                 bool hasVesselBeenEnroledAlready,
                                                 bool hasVesselBeenCertifiedAlready,
                                                 NavigationManager navigationManager)
        {
            ChangeVesselCommand = new Command(ChangeVessel);
            CanEnrollVessel = canEnrolVessel;
            CanCertifyVessel = canCertifyVessel;
            CanBackupVesselConfiguration = canBackupVesselToAVesselConfigurationPackage;
            CanApplyVesselConfigurationPackages = canApplyVesselConfigurationPackages;
            HasVesselBeenCertifiedAlready = hasVesselBeenCertifiedAlready;
            HasVesselBeenEnroledAlready = hasVesselBeenEnroledAlready;
            _NavigationManager = navigationManager;

            // SetupActions reads all the flags, so it must run after every one of them is
            // assigned.
            SetupActions();
        }

        void SetupActions()
        {
            var certifyActionTitle = HasVesselBeenCertifiedAlready? Localization.AppStrings.ReCertifyVesselActionButtonTitle : Localization.AppStrings.CertifyVesselActionButtonTitle;
            var certifyDescription =  HasVesselBeenCertifiedAlready? Localization.AppStrings.ReCertifyVesselActionBodyDescription : Localization.AppStrings.CertifyVesselActionBodyDescription;
            // Both cells are built even when they are not listed, so CertifyActionViewModel and
            // EnrollActionViewModel are never null after construction.
            CertifyActionViewModel = new ActionCellItemViewModel(certifyActionTitle, certifyDescription, "vesselCertified");
            CertifyActionViewModel.OnTappedCommand = new Command(()=> {
                PushToInitialHelpPage("Certification");
            });

            var enrolmentActionTitle =   HasVesselBeenEnroledAlready? Localization.AppStrings.ReEnrollVesselActionButtonTitle : Localization.AppStrings.EnrollVesselActionButtonTitle;
            var enrolDescription = HasVesselBeenEnroledAlready? Localization.AppStrings.ReEnrollVesselActionBodyDescription : Localization.AppStrings.EnrollVesselActionBodyDescription;
             EnrollActionViewModel = new ActionCellItemViewModel(enrolmentActionTitle, enrolDescription, "vesselEnroll");
            EnrollActionViewModel.OnTappedCommand = new Command(()=> {
                PushToInitialHelpPage("Enrolment");
            });
            AvailableActionOptionViewModels = new List<ActionCellItemViewModel>();
            // Adding enrolment before certification fixes the display order. When both flags are
            // false, the list is empty.
            if(CanEnrollVessel){AvailableActionOptionViewModels.Add(EnrollActionViewModel);};
            if(CanCertifyVessel){AvailableActionOptionViewModels.Add(CertifyActionViewModel);};
        }

        public void BackUpVesselSelected()
        {
        }

        public void ApplyVesselConfigurationSelected()
        {

        }

        void PushToInitialHelpPage(string registrationContext)
        {
            // The SSID is read when the cell is tapped, so it is whichever network the phone is on
            // at that moment.
            var initialHelpPage = new InitialHelpPage(new VesselRegistration()
            {
                RegistrationContext = registrationContext,
                TargetWiFi = new Models.WiFi()
                {
                    SSID = DependencyService.Get<INetworkManager>().WLANSSID()
                }
            });
            // The cast on the next line needs the page's Parent to be a MainNavigationPage once
            // PushToPage returns. Otherwise it throws.
            _NavigationManager.PushToPage(initialHelpPage);
            ((MainNavigationPage)initialHelpPage.Parent).PageTitle = Localization.AppStrings.Configuration;
        }

        void ChangeVessel()
        {
            // Subscribers must register for this exact sender type and message name to receive the
            // message.
            Xamarin.Forms.MessagingCenter.Send<VesselActionOptionsPageViewModel>(this, "ChangeVessel");
        }
    }
}
