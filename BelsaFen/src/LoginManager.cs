/*
 * Signs a user in against the identity service, checks their permission list, and records the
 * login state in the persisted Xamarin.Forms application properties. Login first posts the
 * credentials, then calls ValidateUser, which reads the user's permissions and writes the certify
 * and enroll flags to Account through SetRegistrationPermissions. The login flag is set true and
 * saved only when both steps pass. Logout sets it false, and LoggedIn reads it back.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using BelsaFen.Localization;
using Newtonsoft.Json.Linq;
using Xamarin.Forms;

namespace BelsaFen
{
	public class LoginManager
	{
		/// <summary>
		/// Property key for the persisted login flag. Login writes true, Logout writes false and
		/// LoggedIn reads it, so all three depend on this one key.
		/// </summary>
		private const string ApplicationPropertiesKeyLogin = "ApplicationPropertiesKeyLogin";
		/// <summary>
		/// The plain and the G_ prefixed names grant the same right: ValidateUser sets canCertify
		/// for either certify name and canEnroll for either enroll name.
		/// </summary>
		private const string ApplicationPropertyKeyPermissionCanCertify = "LinkPro_Certify";
		private const string ApplicationPropertyKeyPermissionCanEnroll = "LinkPro_Enroll";
		private const string ApplicationPropertyKeyG_PermissionCanCertify = "G_LinkPro_Certify";
		private const string ApplicationPropertyKeyG_PermissionCanEnroll = "G_LinkPro_Enroll";

		public enum LoginResult
		{
			Success,
			Failed,
			NotPermittedToUseGandalf,
		}

		public LoginManager()
		{
		}

		public static async Task<bool> ValidateUser(string username)
		{
			bool valid = false;

			//get user details with roles
			Dictionary<string, string> parameter = new Dictionary<string, string>()
			{
				{ "username", username },
			};

			var url = System.IO.Path.Combine(Models.AppSettings.IdentityServiceUrl, "GetUserDetails?code=YOUR_GET_USER_DETAILS_KEY");

			try
			{
				var userResult = await HTTPManager.GET<Dictionary<string, object>>(url, parameter);
				// A Status of 0 returns true at once, before the permission list is read, so the
				// Account flags keep whatever values they already had.
				if ((dynamic)userResult["Status"] == 0)
				{
					return true;
				}

				// A reply without Permissions leaves valid false and also leaves the Account flags
				// untouched.
				if (userResult.ContainsKey("Permissions"))
				{
					//check if user has permissions - gandalf/linkpro_certify or gandalf/linkpro_enroll
					var userPermissions = userResult["Permissions"] as JArray;

					var canCertify = false;
					var canEnroll = false;

					// Each entry is cast to string as it is read, and the comparisons are exact
					// and case-sensitive. A list of ["G_LinkPro_Enroll"] gives canCertify false,
					// canEnroll true and valid true.
					foreach (string item in userPermissions)
					{

						if (item.Equals(ApplicationPropertyKeyPermissionCanCertify))
						{
							canCertify = true;
						}
						if (item.Equals(ApplicationPropertyKeyPermissionCanEnroll))
						{
							canEnroll = true;
						}

						if (item.Equals(ApplicationPropertyKeyG_PermissionCanCertify))
						{
							canCertify = true;
						}
						if (item.Equals(ApplicationPropertyKeyG_PermissionCanEnroll))
						{
							canEnroll = true;
						}
					}

					valid = canCertify || canEnroll;

					if (valid)
					{
						SetRegistrationPermissions(canCertify: canCertify, canEnroll: canEnroll);
					}
					else {
						SetRegistrationPermissions(canCertify: false, canEnroll: false);
					}
				}
			}
			catch (Exception)
			{
				//if the request fails or its reply has no permission list the user gets no access
				valid = false;
			}

			return valid;
		}

		public static async Task<LoginResult> Login(string username, string password)
		{
			var parameter = new Dictionary<string, object>
			{
				{ "username", username },
				{ "password", password },
			};

			var validateClientURL = Path.Combine(Models.AppSettings.IdentityServiceUrl, "ValidateUser?code=YOUR_VALIDATE_USER_KEY");

			//validate username and password
			var clientValidationResult = await HTTPManager.Post(validateClientURL, parameter);

			// Any reply other than exactly "true" gives Failed, including "True" with a capital
			// letter, since Equals here is case-sensitive.
			if (clientValidationResult.Equals("true"))
			{
				//check if gandalf use is permitted to gandalf
				var canAccessGandalf = await ValidateUser(username);
				if (canAccessGandalf)
				{
					//set logged in application property
					Application.Current.Properties[ApplicationPropertiesKeyLogin] = true;

					Account.UserName = username;
					Account.EmailRecipient = username;

					// Saving persists the flag, so LoggedIn still reports true after the app
					// restarts.
					await Application.Current.SavePropertiesAsync();

					return LoginResult.Success;
				}
				else {
					return LoginResult.NotPermittedToUseGandalf;
				}
			}

			return LoginResult.Failed;
		}

		public static void Logout()
		{
			// While the app is in the background nothing changes, so the user stays logged in.
			if ((Application.Current as App).isInForeground == false)
			{
				return;
			}

			Device.BeginInvokeOnMainThread(async () =>
			{
				//set logged in application property
				Application.Current.Properties[ApplicationPropertiesKeyLogin] = false;

				Account.UserName = null;

				await Application.Current.SavePropertiesAsync();

				// Passing null as the accept text gives a one-button alert. Because the call is
				// awaited, the login page is pushed only after the alert is dismissed.
				await Application.Current.MainPage.DisplayAlert(AppStrings.AlertTitleNoPermission, AppStrings.AlertMessageNoPermission, null, AppStrings.OK);

				NavigationManager.SharedInstance.PushAsync<LoginViewModel>();
			});
		}

		private static void SetRegistrationPermissions(bool canCertify, bool canEnroll)
		{
			Account.canEnrolVessels = canEnroll;
			Account.canCertifyVessels = canCertify;
		}

		public static bool LoggedIn()
		{
			var loggedIn = false;

			// Before any login has been saved the key is absent, which reads as logged out.
			if (Xamarin.Forms.Application.Current.Properties.ContainsKey(ApplicationPropertiesKeyLogin))
			{
				loggedIn = (bool)Xamarin.Forms.Application.Current.Properties[ApplicationPropertiesKeyLogin];
			}

			return loggedIn;
		}
	}
}
