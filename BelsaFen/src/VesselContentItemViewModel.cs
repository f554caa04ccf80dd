/*
 * An item view model with a placeholder flag, and a list of such items that carries a heading.
 */
using System.Collections.Generic;
using Xamarin.Forms;

namespace BelsaFen
{
	public class VesselContentItemViewModel : BaseViewModel
	{
		public bool IsEmptyItemPlaceholder { get; set; }
	}

	public class VesselContentsViewModelList : List<VesselContentItemViewModel>
	{
		public string Heading { get; set; }
	}
}
