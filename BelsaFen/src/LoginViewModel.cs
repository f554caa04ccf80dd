/*
 * Backs a sign-in screen: it holds user name and password and enables login only when both are
 * non-empty. It runs LoginManager.Login behind a progress spinner. On success it navigates to
 * MainViewModel and starts DataManager's network tasks, and a failed or refused result shows an
 * alert. It also builds the terms sentence with the character range of its link, and opens a legal
 * web page.
 */
using BelsaFen.Localization;
using BelsaFen.Models;
using Newtonsoft.Json;
using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Windows.Input;
using Xamarin.Forms;

namespace BelsaFen
{
	public class LoginViewModel: BaseViewModel
	{
		public string UserName { get; set; }
		public string Password { get; set; }

		public string TermsAndConditions
		{	
			get 
			{
				return AppStrings.SignInAgree + " " + AppStrings.TermsAndConditions;
			}
		}

		public int TermsAndConditionsHyperTextStartIndex
		{
			get 
			{
				return TermsAndConditions.IndexOf(AppStrings.TermsAndConditions);
			}
		}

		public int TermsAndConditionsHyperTextLength
		{
			get 
			{
				return AppStrings.TermsAndConditions.Length;
			}
		}

		/// <summary>
		/// The public setter raises a change notification on every assignment, even when the value
		/// is unchanged.
		/// </summary>
		bool isLoginButtonEnabled { get; set; }
		public bool IsLoginButtonEnabled 
		{ 
			get { return isLoginButtonEnabled; }
			set
			{ 
				isLoginButtonEnabled = value;
				OnPropertyChanged ("IsLoginButtonEnabled");
			}
		}

		public ICommand ValidateCommand
		{
			get 
			{
				// Each read returns a new Command, and re-checking here keeps the button state
				// current, because UserName and Password raise no notifications themselves.
				return new Command(() => 
				{	
					ValidateUserNameAndPassword();
				});
			}
		}

		public ICommand LoginButtonCommand
		{
			get 
			{
				return new Command(async() => 
				{	
					DependencyService.Get<IProgressHUD> ().ShowSpinner();

					try
					{
						var loginResult = await LoginManager.Login(UserName, Password);

						switch (loginResult)
						{
							case LoginManager.LoginResult.Success:
								DependencyService.Get<IProgressHUD>().Dismiss();
								NavigationManager.PushAsync<MainViewModel> ();

								DataManager.SharedInstance.ExcuteNetworkTasks();

								break;

							case LoginManager.LoginResult.Failed:
								DependencyService.Get<IProgressHUD>().Dismiss();
								await Application.Current.MainPage.DisplayAlert ("",
									AppStrings.WrongCredentials, AppStrings.AlertCancelButtonOK);
								break;

							case LoginManager.LoginResult.NotPermittedToUseGandalf:
								DependencyService.Get<IProgressHUD>().Dismiss();
								await Application.Current.MainPage.DisplayAlert ("",
									AppStrings.LogginResultAccountNotPermitted, AppStrings.AlertCancelButtonOK);
								break;
						
							default:
								break;
						}
					}
					catch (Exception)
					{
						// An exception from login, navigation or an alert lands here and shows a
						// network error through the progress display.
						DependencyService.Get<IProgressHUD>().ShowError (AppStrings.NetworkRequestError);
					}
				});
			}
		}

		public ICommand TermsAndConditionsClickCommand
		{
			get 
			{
				return new Command(() => 
				{	
					// The legal page's language follows the ISO code of the user's selected
					// language.
					var viewModel = new LegalViewModel(AppSettings.UserSelectedLanguage.IsoCode);

					var page = new WebViewPage();
					page.BindingContext = viewModel;
					
					NavigationManager.PushToPage(page);
				});
			}
		}

		void ValidateUserNameAndPassword()
		{
			IsLoginButtonEnabled = !string.IsNullOrEmpty(UserName) && !string.IsNullOrEmpty(Password);
		}

		/// <summary>
		/// Sets the button state once before any input arrives, so it starts disabled while both
		/// fields are empty.
		/// </summary>
		public LoginViewModel()
		{
			ValidateUserNameAndPassword();
		}
	}
}
