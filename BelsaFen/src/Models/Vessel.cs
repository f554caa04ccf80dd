using System.Collections.Generic;
using System.Linq;
using System;

namespace BelsaFen.Models
{
	public class Vessel
	{
		/* Public Variables */

		///<summary>
		///The list of all the MFD's associated with this vessel.
		///</summary>
		public List<MFD> MFDs {get; set;}

		///<summary>
		///The contents of this vessel.
		///</summary>
		public VesselContents Contents {get; set;}

		/* Initializers */

		public Vessel(List<MFD> mfds)
		{
			MFDs = mfds;
		}

		/* Public Functions */

		///<summary>
		///Checks to see if this vessel contains only Lowrance multifunctional displays.
		///</summary>
		public bool ContainsOnlyLowranceMultifunctionalDisplay()
		{
			// Any exception yields false. With an empty MFDs list, First throws; with a null list,
			// GroupBy throws.
			try
			{
				// Split the MFD's into brand arrays
				var brand = MFDs.GroupBy(x => { return x.Brand; });

				// Check to see if there is more than one brand of MFD
				if (brand.Count() > 1)
				{
					return false;
				}

				// Check to see if the only brand is Lowrance, if so this check has passed
				if (brand.First().First().Brand == "Lowrance")
				{
					return true;
				}
			}
			catch { }

			return false;
		}
	}
}
