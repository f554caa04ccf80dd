/*
 * Keeps a count of dirty vessel registrations for a badge. UpdateBadges counts
 * VesselRegistration.DirtyItems, publishes the count as text and sets the app badge. It runs at
 * construction and, between SubscribeEvents and UnsubscribeEvents, whenever either certification
 * message arrives.
 */
using System;
using Xamarin.Forms;
using BelsaFen.Localization;

namespace BelsaFen
{
	public class PendingNaviViewModel : BaseViewModel
	{
		public string Count { get; set; }

		void UpdateBadges()
		{
			int dirtyCount = VesselRegistration.DirtyItems().Count;
			// A count of zero becomes null rather than "0", so a bound badge shows no text; a
			// count of 3 becomes "3".
			Count = (dirtyCount != 0) ? dirtyCount.ToString() : null;
			OnPropertyChanged("Count");

			DependencyService.Get<IAppManager>().SetAppBadge (dirtyCount);
		}

		public PendingNaviViewModel ()
		{
			UpdateBadges();
		}

		public void SubscribeEvents()
		{
			MessagingCenter.Subscribe<SuccessPage>(this, "CertifyVesselCompletetd", CertifyVesselCompletetd);
			MessagingCenter.Subscribe<MFDManager>(this, "VesselCertificationUploaded", VesselCertificationUploaded);
		}

		public void UnsubscribeEvents()
		{
			MessagingCenter.Unsubscribe<SuccessPage>(this, "CertifyVesselCompletetd");
			MessagingCenter.Unsubscribe<MFDManager>(this, "VesselCertificationUploaded");
		}

		void CertifyVesselCompletetd(SuccessPage successPage)
		{
			UpdateBadges();
		}

		void VesselCertificationUploaded(MFDManager mfdManager)
		{
			UpdateBadges();
		}
	}
}
