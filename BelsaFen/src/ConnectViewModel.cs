/*
 * Chooses which device-detection view the connect screen shows: searching, not detected, detected
 * or vessel options. It moves between them as detection events, timer ticks and messages from
 * other screens arrive. Each new view goes out through ViewChanged, which ChangeViewTo raises only
 * when the view's type differs from the previous one. OnAppearing starts a five-second search
 * timeout and a ten-second detection check and subscribes to the manager's detection event.
 * OnDisappearing stops both timers, so it relies on OnAppearing having created them. The WLAN
 * BSSID stored when a search ends is compared later to restart the search after a network change.
 */
using System;
using Xamarin.Forms;
using BelsaFen.ViewModels;
using Rg.Plugins.Popup.Services;
using BelsaFen.Views;
using Plugin.Connectivity;

namespace BelsaFen
{
    public class ConnectViewModel: BaseViewModel
    {
        public delegate void ViewChangedHandler(View view);
        /// <summary>
        /// Raised by ChangeViewTo with each view whose type differs from the previous one.
        /// </summary>
        public event ViewChangedHandler ViewChanged;

        MFDManager mfdManager;

        /// <summary>
        /// Set by MFDDetected and cleared on each detection tick, so it means "detected since the
        /// last check".
        /// </summary>
        bool deviceDetected;

        Timer searchMFDTimer;
        Timer detectMFDsTimer;

        /// <summary>
        /// Type of the last view passed to ChangeViewTo; while null, no ViewChanged is raised.
        /// </summary>
        Type currentViewType;
        /// <summary>
        /// Becomes true once a search ends, by timeout or detection; after that OnAppearing
        /// searches again only when the WLAN changed.
        /// </summary>
        bool initialSetup;
        /// <summary>
        /// BSSID read when a search ends; WiFiChanged compares the current one against it.
        /// </summary>
        string bssid;
        public ConnectViewModel()
        {
            InitVariables();

            // Other screens report a confirmed vessel, a request to change vessel, and a manually
            // entered IP.
            MessagingCenter.Subscribe<DeviceDetectedView>(this, "VesselConfirmed", VesselConfirmed);
            MessagingCenter.Subscribe<VesselActionOptionsPageViewModel>(this, "ChangeVessel", VesselChanged);
            MessagingCenter.Subscribe<AddManuallyWebViewModel, string>(this, "MFDManuallyConnected", MFDManuallyConnected);
        }
        void InitVariables()
        {
            mfdManager = MFDManager.SharedInstance;

            bssid = DependencyService.Get<INetworkManager>().WLANBSSID();
        }
        void SearchMFDs()
        {
            ChangeViewTo(new SearchingDevicesView());

            // Stops the previous timeout so an earlier search cannot end the new one.
            searchMFDTimer?.Stop();
            searchMFDTimer = new Timer(TimeSpan.FromSeconds(5),
                () =>
                {
                    initialSetup = true;
                    // Unless MFDDetected stops this timer first, the search ends as not found
                    // after five seconds.
                    FinishedSearching(false);
                    return false;
                });
            searchMFDTimer.Start();
        }
        void DetectMFDs()
        {
            deviceDetected = false;
            detectMFDsTimer?.Stop();
            detectMFDsTimer = new Timer(TimeSpan.FromSeconds(10),
                () =>
                {
                    // Each tick shows the not-detected view only if no detection arrived since the
                    // last tick and no manual IP is set. It then clears the flag for the next
                    // window. Example: a detection at 3 s keeps the view at the 10 s tick; if
                    // nothing arrives by 20 s, not-detected is shown.
                    if(!deviceDetected && string.IsNullOrEmpty(mfdManager.ManuallyConnectedIP))
                    {
                        ChangeDeviceDetectionView(false);
                    }
                    deviceDetected = false;
                    return true;
                });
            detectMFDsTimer.Start();
        }
        void MFDDetected(object sender, MFDDetectedEventArgs e)
        {
            initialSetup = true;
            deviceDetected = true;
            // Stops the pending timeout so it cannot later report this search as not found.
            searchMFDTimer.Stop();
            FinishedSearching(true);
        }
        void FinishedSearching(bool isDeviceDetected)
        {
            ChangeDeviceDetectionView(isDeviceDetected);
            bssid = DependencyService.Get<INetworkManager>().WLANBSSID();
        }

        void VesselConfirmed(DeviceDetectedView obj)
        {
            bool canManageEnrollments = Account.canEnrolVessels;
            bool canCertifyVessels = Account.canCertifyVessels;
            // Switching and recertifying are never offered from here. The enrolment and
            // certification flags come from the account and from records for the current WLAN.
            bool canSwitchVessel = false;
            bool canRecertifyVessel = false;

            string currentBssid = DependencyService.Get<INetworkManager>().WLANBSSID();
            bool hasBeenCertified = VesselRegistration.HasBeenCertifiedWithSameWLAN(currentBssid);
            bool hasBeenEnrolled = VesselRegistration.HasBeenEnrolledWithSameWLAN(currentBssid);

            var viewModel = new VesselActionOptionsPageViewModel(canManageEnrollments, canCertifyVessels, canSwitchVessel, canRecertifyVessel, hasBeenEnrolled, hasBeenCertified, NavigationManager);
            var vesselActionOptionView = new VesselActionOptionsContentView(viewModel);
            vesselActionOptionView.BindingContext = viewModel;
            ChangeViewTo(vesselActionOptionView);
        }

        void MFDManuallyConnected(object obj, string ip)
        {
            // While this IP is set, the periodic check no longer switches to not detected. A new
            // search clears it.
            MFDManager.SharedInstance.ManuallyConnectedIP = ip;
            ChangeViewTo(new DeviceDetectedView());
        }

        void ChangeDeviceDetectionView(bool isDeviceDetected)
        {
            if(isDeviceDetected)
            {
                // A detection only replaces the searching or not-detected view. It leaves a vessel
                // options view or an already-detected view in place.
                if(currentViewType != null && (currentViewType == typeof(DeviceNotDetectedView) || currentViewType == typeof(SearchingDevicesView)))
                {
                    ChangeViewTo(new DeviceDetectedView());
                }
            }
            else
            {
                ChangeViewTo(new DeviceNotDetectedView());
            }
        }
        void ChangeViewTo(View view)
        {
            //Going from one view to another again. EX: back to back not detected view change.
            if(currentViewType != null && currentViewType != view.GetType() && ViewChanged != null)
            {
                ViewChanged(view);
            }
            // The type is recorded even when no event is raised, so the first view only sets the
            // baseline.
            currentViewType = view.GetType();
        }

        bool WiFiChanged()
        {
            var newBssid = DependencyService.Get<INetworkManager>().WLANBSSID();
            return !bssid.Equals(newBssid);
        }

        public void AppOnResume(App app)
        {
            if(WiFiChanged())
            {
                ConnectivityChanged();
            }
        }
        public void ConnectivityChanged()
        {
            // Ignored in the background; AppOnResume checks the WLAN again on return.
            if(!(Application.Current as App).isInForeground)
                return;
            // Clears the manual IP so the not-detected check applies to the new network.
            mfdManager.ManuallyConnectedIP = null;
            SearchMFDs();
        }

        public void OnAppearing()
        {
            if(!initialSetup)
            {
                SearchMFDs();
            }
            else
            {
                if(WiFiChanged())
                {
                    ConnectivityChanged();
                }
            }

            DetectMFDs();

            mfdManager.MFDDetected += MFDDetected;
        }

        public void OnDisappearing()
        {
            searchMFDTimer.Stop();
            detectMFDsTimer.Stop();

            mfdManager.MFDDetected -= MFDDetected;
        }

        void VesselChanged(VesselActionOptionsPageViewModel connectView)
        {
            mfdManager.ManuallyConnectedIP = null;
            SearchMFDs();
        }
    }
}
