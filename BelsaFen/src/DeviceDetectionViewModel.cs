namespace BelsaFen
{
	/// <summary>
	/// Tells DeviceDetectionHeaderView whether to show the detected or the not-detected state.
	/// </summary>
	public class DeviceDetectionViewModel : BaseViewModel
	{
		public bool DeviceFound { get; set; }
	}
}
