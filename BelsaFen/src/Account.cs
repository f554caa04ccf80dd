/*
 * Exposes the user name, email recipient and two vessel permission flags as static properties.
 * Each one reads and writes ApplicationPropertyManager under its own fixed key, so the values live
 * in that store rather than in any instance.
 */
using BelsaFen.Utilities;

namespace BelsaFen
{
	public class Account
	{
		public static string UserName
		{
			get
			{
				return ApplicationPropertyManager.GetValue("ApplicationPropertiesKeyUsername") as string;
			}
			set
			{
				ApplicationPropertyManager.SetValue("ApplicationPropertiesKeyUsername", value);
			}
		}

		public static string EmailRecipient
		{
			get
			{
				return ApplicationPropertyManager.GetValue("ApplicationPropertiesKeyEmailRecipient") as string;
			}
			set
			{
				ApplicationPropertyManager.SetValue("ApplicationPropertiesKeyEmailRecipient", value);
			}
		}

		public static bool canCertifyVessels
		{
			get
			{
				// An unset or non-bool stored value makes the unboxing cast throw, and the catch
				// turns that into false, so the permission defaults to denied.
				try
				{
					return (bool)ApplicationPropertyManager.GetValue("ApplicationPropertiesKeyIsEligibleToCertifyVessels");
				}
				catch
				{
					return false;
				}
			}
			set
			{
				ApplicationPropertyManager.SetValue("ApplicationPropertiesKeyIsEligibleToCertifyVessels", value);
			}
		}
		public static bool canEnrolVessels
		{
			get
			{
				// Same fallback as canCertifyVessels: any cast failure reads as not allowed.
				try
				{
					return (bool)ApplicationPropertyManager.GetValue("ApplicationPropertiesKeyIsEligibleToEnrolVessels");
				}
				catch
				{
					return false;
				}
			}
			set
			{
				ApplicationPropertyManager.SetValue("ApplicationPropertiesKeyIsEligibleToEnrolVessels", value);
			}
		}
	}
}
