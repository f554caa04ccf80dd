/*
 * Hosts the vessel action options view. Its view model is stored before InitializeComponent runs,
 * so it is already set while the XAML-defined content is built.
 */
using BelsaFen.ViewModels;
using Xamarin.Forms;

namespace BelsaFen.Views
{
	public partial class VesselActionOptionsContentView : ContentView
	{
		public VesselActionOptionsContentView(VesselActionOptionsPageViewModel vesselActionOptionsPageViewModel)
		{
			VesselActionOptionsPageViewModel = vesselActionOptionsPageViewModel;

			InitializeComponent();
		}

		public VesselActionOptionsPageViewModel VesselActionOptionsPageViewModel { get; set; }
	}
}
