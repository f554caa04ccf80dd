/*
 * Builds the three tabs of the main tabbed page and decides whether the shared MFD manager listens
 * for devices. Listening runs only while the tabbed page is the app's main page and the current
 * tab's root page is the connect page. StartStopListeningMFD is re-evaluated on appearing,
 * disappearing, tab change, resume and foreground connectivity changes. Sleep stops listening
 * outright. The constructor also checks for dirty vessel registrations and, when the remote host
 * is unreachable, shows an alert on the main thread.
 */
using System;
using Xamarin.Forms;
using BelsaFen.Localization;
using System.Collections.Generic;
using Rg.Plugins.Popup.Services;
using BelsaFen.Views;
using Plugin.Badge.Abstractions;
using System.Linq;
using Plugin.Connectivity;
using Plugin.Connectivity.Abstractions;

namespace BelsaFen
{
	public class MainViewModel: BaseViewModel
	{
        /// <summary>
        /// Created by GetTabbedPageChildren; until then OnAppearing and OnDisappearing skip its
        /// event subscription.
        /// </summary>
        private PendingNaviViewModel pendingNaviVM;
		
		public MainViewModel ()
        {
            ShowFilesUploadsAlert();
		}

        public List<MainNavigationPage> GetTabbedPageChildren()
        {
            List<MainNavigationPage> result = new List<MainNavigationPage>();
            

            MainNavigationPage connectVC = new MainNavigationPage(NavigationManager.GetPage<ConnectViewModel>(), AppStrings.Connect, "connect");
            MainNavigationPage pendingVC = new MainNavigationPage(NavigationManager.GetPage<PendingViewModel>(), AppStrings.PendingPageTitle, "pending");
            MainNavigationPage settingsVC = new MainNavigationPage(NavigationManager.GetPage<SettingsViewModel>(), AppStrings.SettingsPageTitle, "settings");

            // The pending tab's badge shows Count from pendingNaviVM, which becomes its binding
            // context below.
            pendingVC.SetBinding(TabBadge.BadgeTextProperty, new Binding("Count"));

            pendingNaviVM = new PendingNaviViewModel();

            pendingVC.BindingContext = pendingNaviVM;
            
            result.Add(connectVC);
            result.Add(pendingVC);
            result.Add(settingsVC);

            return result;
        }

        void ShowFilesUploadsAlert()
        {
            var dirtyItems = SQLiteObject<VesselRegistration>.DirtyItems();
            // With no dirty registrations there is nothing to warn about, so no network check is
            // made.
            if (dirtyItems.Count == 0)
                return;
            // The reachability check runs off the UI thread. The alert is marshalled back with
            // BeginInvokeOnMainThread because it touches the page.
            System.Threading.Tasks.Task.Run(async () => {
                if(!await DependencyService.Get<INetworkManager>().IsRemoteHostReachable("http://google.com", 80, 5000))
                {
                    Device.BeginInvokeOnMainThread(() => {
                        (Application.Current as App).MainTabbedPage.DisplayAlert(AppStrings.AlertTitleFilesWaitingToBeUploaded, AppStrings.AlertMessageFilesWaitingToBeUploaded, AppStrings.AlertCancelButtonOK);
                    });
                }
            });
        }

		public void OnAppearing()
        {
            if(pendingNaviVM != null)
                pendingNaviVM.SubscribeEvents();

            MessagingCenter.Subscribe<App>(this, "OnResume", AppOnResume);
            MessagingCenter.Subscribe<App>(this, "OnSleep", AppOnSleep);

            CrossConnectivity.Current.ConnectivityChanged += ConnectivityChanged;

            StartStopListeningMFD();
        }
        public void OnDisappearing()
        {
            if(pendingNaviVM != null)
                pendingNaviVM.UnsubscribeEvents();
            
            MessagingCenter.Unsubscribe<App>(this, "OnResume");
            MessagingCenter.Unsubscribe<App>(this, "OnSleep");

            CrossConnectivity.Current.ConnectivityChanged -= ConnectivityChanged;

            // Re-evaluated rather than simply stopped, so the result depends on the page current
            // at that moment.
            StartStopListeningMFD();
        }

        public void CurrentPageChanged(Page currentPage)
        {
            StartStopListeningMFD();
        }

        void ConnectivityChanged(object sender, ConnectivityChangedEventArgs e)
        {
            // Changes while in the background are ignored; AppOnResume re-evaluates on return.
            if((Application.Current as App).isInForeground)
                StartStopListeningMFD();
        }
        void AppOnResume(App app)
        {
            StartStopListeningMFD();
        }
        void AppOnSleep(App app)
        {
            MFDManager.SharedInstance.StopListeningUDP();
        }

        void StartStopListeningMFD()
        {
            var mainTabbedPage = Application.Current.MainPage as MainTabbedPage;
            // Any main page other than the tabbed page stops listening.
            if(mainTabbedPage == null)
            {
                MFDManager.SharedInstance.StopListeningUDP();
                return;
            }
            var currentMainNavigationPage = mainTabbedPage.CurrentPage as MainNavigationPage;
            // The first stack entry is the tab's root. So a page pushed on top of the connect page
            // keeps listening, while the settings or pending tab stops it.
            var rootPage = currentMainNavigationPage.Navigation.NavigationStack.First();
            if(rootPage is ConnectPage)
            {
                MFDManager.SharedInstance.StartListeningMFD();
            }
            else
            {
                MFDManager.SharedInstance.StopListeningUDP();
            }
        }
		
	}
}
