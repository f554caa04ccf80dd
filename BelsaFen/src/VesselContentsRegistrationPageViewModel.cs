namespace BelsaFen
{
	/// <summary>
	/// Holds the contents shown on VesselContentsRegistrationPage; replacing them after a rescan
	/// raises a change so the bound list follows.
	/// </summary>
	public class VesselContentsRegistrationPageViewModel : BaseViewModel
	{
		VesselContentsViewModel vesselContentsViewModel;

		public VesselContentsViewModel VesselContentsViewModel
		{
			get { return vesselContentsViewModel; }
			set
			{
				vesselContentsViewModel = value;
				OnPropertyChanged();
			}
		}

		public VesselContentsRegistrationPageViewModel(VesselContentsViewModel vesselContentsViewModel)
		{
			VesselContentsViewModel = vesselContentsViewModel;
		}

		public bool DoesOnlyContainLowranceDevices()
		{
			return VesselContentsViewModel.DoesOnlyContainLowranceDevices();
		}
	}
}
