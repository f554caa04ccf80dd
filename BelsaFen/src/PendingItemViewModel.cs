namespace BelsaFen
{
	/// <summary>
	/// One row of the pending list; a placeholder row only has Message.
	/// </summary>
	public class PendingItemViewModel : BaseViewModel
	{
		public string Type { get; set; }

		public string TypeNumber { get; set; }

		public string Message { get; set; }

		public string ImageName { get; set; }
	}
}
