/*
 * Shows a vessel registration for the user to confirm. On confirm it marks the registration dirty,
 * inserts it, resets the upload reminder notification and moves on to a success page that gets the
 * same registration.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using BelsaFen.Localization;

namespace BelsaFen
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ConfirmationPage : ContentPage
    {
        private VesselRegistration VesselRegistration;

        public ConfirmationPage(VesselRegistration vesselRegistration)
        {
            VesselRegistration = vesselRegistration;
            InitializeComponent();
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
        }

        void ConfirmButtonClicked(object sender, EventArgs e)
        {
            VesselRegistration.Dirty = true;
            VesselRegistration.Insert();

            // The reminder is cancelled and then scheduled again under the same tag, so each
            // confirmation restarts the wait.
            DependencyService.Get<INotificationManager>().CancelLocalNotification("NotificationTypeRegisterVessel");
            // 12 × 60 × 60 = 43,200 seconds.
            int numSecondsInTwelveHours = 12 * 60 * 60;
            DependencyService.Get<INotificationManager>().ScheduleLocalNotification(AppStrings.MFDNotificationTitleReportsWaitToBeUploaded, AppStrings.MFDNotificationBodyReportsWaitToBeUploaded, numSecondsInTwelveHours, "NotificationTypeRegisterVessel");

            SuccessPage successPage = new SuccessPage(VesselRegistration);
            Navigation.PushAsync(successPage);
        }
    }
}
