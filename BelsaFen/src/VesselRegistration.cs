/*
 * A vessel registration record stored with SQLite, plus helpers that query its table with SQL
 * built from strings. One flag yields the IMO or HIN label, and MFDs returns an assigned list or
 * else loads the MFD rows linked by VesselRegistrationID. Static helpers return recent technician
 * IDs and vessel types, and test whether a WLANBSSID was already used for certification or
 * enrolment. Insert stamps the creation time, stores the row, then links each MFD to it.
 */
using System;
using System.Collections.Generic;
using BelsaFen.Localization;
using BelsaFen.Models;
using SQLite;
using System.Reflection;

namespace BelsaFen
{
	public class VesselRegistration: SQLiteObject<VesselRegistration>
	{
		[PrimaryKey, AutoIncrement]
		public int ID { get; set; }

		public bool TypeIMO { get; set; }
		/// <summary>
		/// Type gives the fixed code and TypeString the localized label, both computed from
		/// TypeIMO.
		/// </summary>
		public string Type { get { return (TypeIMO) ? "IMO" : "HIN"; } }
		public string TypeString { get { return (TypeIMO) ? AppStrings.IMO : AppStrings.HIN; } }
		public string TypeNumber { get; set; }
		public string TechnicianID { get; set; }
		public string VesselType { get; set; }
		public string VesselName { get; set; }
		public string Notes { get; set; }
		public string WLANBSSID { get; set; }
		public string OwnerName { get; set; }
		public string OwnerEmail { get; set; }
		public string OwnerPhone { get; set; }
		public string OwnerAddress { get; set; }
		public DateTime CreatedDate { get; set; }
		public bool Dirty { get; set; }

		[Ignore]
		public WiFi TargetWiFi { get; set; }

		[Ignore]
		List<MFD> mfds { get; set; }

		[Ignore]
		public List<MFD> MFDs
		{
			get 
			{
				// An assigned list is returned as is; otherwise every read runs a new query on the
				// MFD table with this record's ID.
				if (mfds != null)
					return mfds;
				
				string queryString = 
					"select * from " + typeof(MFD).Name +
					" where " + "VesselRegistrationID = " + ID.ToString();
				return SQLiteObject<MFD>.Query(queryString);
			}
			set 
			{
				mfds = value;
			}
		}

		public string RegistrationContext { get; set; }

		public static List<string> RecentTenTechnicians() 
		{
			return RecentTen("TechnicianID");
		}

		public static List<string> RecentTenVesselTypes()
		{
			return RecentTen("VesselType");
		}

		/// <summary>
		/// propertyName serves as the selected column and as the property read back by reflection,
		/// so it must name a string property that matches a column. Values that are null or empty
		/// are dropped after the limit of ten, so fewer than ten can come back.
		/// </summary>
		private static List<string> RecentTen(string propertyName)
		{
			var ret = new List<string>();

			string queryString = 
				"select distinct " + propertyName + " from " + typeof(VesselRegistration).Name +
				" order by CreatedDate desc limit 10";
			
			var registrations = Query(queryString);

			foreach (var registration in registrations)
			{
				var stringValue = registration.GetType().GetRuntimeProperty(propertyName).GetValue(registration) as string;
				if(!string.IsNullOrEmpty(stringValue))
				{
					ret.Add(stringValue);
				}
			}

			return ret;
		}

		public static bool HasBeenCertifiedWithSameWLAN(string wlanBSSID)
		{
			var regContext = "Certification";
			// Quotes are doubled so that a value like ab'c stays inside the SQL string literal,
			// and a null value becomes empty.
			var safeBSSID = (wlanBSSID ?? string.Empty).Replace("'", "''");

			string queryString = 
				"select * from " + typeof(VesselRegistration).Name +
				" where " + "WLANBSSID = '" + safeBSSID + 
				"' AND RegistrationContext = '" + regContext + "'";

			int queryCount = Query(queryString).Count;

			return (queryCount > 0);
		}

		public static bool HasBeenEnrolledWithSameWLAN(string wlanBSSID)
		{
			var regContext = "Enrolment";
			var safeBSSID = (wlanBSSID ?? string.Empty).Replace("'", "''");

			string queryString = 
				"select * from " + typeof(VesselRegistration).Name +
				" where " + "WLANBSSID = '" + safeBSSID + "' AND RegistrationContext = '" + regContext + "'";

			int queryCount = Query(queryString).Count;

			return (queryCount > 0);
		}

		public override int Insert()
		{
			this.CreatedDate = DateTime.UtcNow;
			var ret = base.Insert();

			// MFDs are linked only after base.Insert, so each one gets the ID as it stands once
			// the row is stored, and is then updated.
			foreach(var mfd in MFDs)
			{
				mfd.VesselRegistrationID = this.ID;
				mfd.Update();
			}

			return ret;
		}
	}
}
