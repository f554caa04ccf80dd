/*
 * A form page that edits a VesselRegistration: the IMO or HIN number, technician, vessel type,
 * name and notes. Fields are filled from the registration whenever the binding context changes.
 * Each field writes its text back to the registration when it loses focus. The Next button checks
 * that the number and technician ID are filled in before it pushes OwnerDetailsPage with the same
 * registration.
 */
using System;
using Xamarin.Forms; 
using Xamarin.Forms.Xaml;
using BelsaFen.Localization;

namespace BelsaFen
{
	public partial class VesselInformationPage : MFDInteractionPage
	{
		public VesselInformationPage (VesselRegistration vesselRegistration) : base(vesselRegistration)
		{
			InitializeComponent ();
			HandleEntriesCompletion ();
		}

		protected override void OnBindingContextChanged()
		{
			base.OnBindingContextChanged ();
			SetupDataSource ();
		}

		private void SetupDataSource()
		{
			// TypeIMO switches the labels between IMO and HIN wording.
			TitleLabel.Text = this.VesselRegistration.TypeIMO ? AppStrings.IMOTitle : AppStrings.HINTitle;
			TypeLabel.Text = this.VesselRegistration.TypeIMO ? AppStrings.IMO : AppStrings.HIN;
			NumberEntry.Text = this.VesselRegistration.TypeNumber;
			TechnicianIDEntry.Entry.Text = this.VesselRegistration.TechnicianID;
			// The picker offers the recent technicians that VesselRegistration supplies, and does
			// the same for vessel types below.
			TechnicianIDEntry.PickerItems = VesselRegistration.RecentTenTechnicians ();
			VesselTypeEntry.Entry.Text = this.VesselRegistration.VesselType;
			VesselTypeEntry.PickerItems = VesselRegistration.RecentTenVesselTypes ();
			VesselNameEntry.Text = this.VesselRegistration.VesselName;
			NotesEditor.Text = this.VesselRegistration.Notes;
		}

		private void HandleEntriesCompletion()
		{
			NumberEntry.Unfocused += (object sender, FocusEventArgs e) => {
				var entry = sender as Entry;
				// The number is upper-cased when the field loses focus, so "ab12" is stored as
				// "AB12"; a null text stays null.
				entry.Text = entry.Text?.ToUpper();
				this.VesselRegistration.TypeNumber = entry.Text;
			};

			TechnicianIDEntry.EntryUnfocused += (sender, e) => {
				// These custom controls raise EntryUnfocused with their inner Entry as sender,
				// which the cast relies on.
				this.VesselRegistration.TechnicianID = ((Entry)sender).Text;
			};

			VesselTypeEntry.EntryUnfocused += (object sender, EventArgs e) => {
				this.VesselRegistration.VesselType = ((Entry)sender).Text;
			};

			VesselNameEntry.Unfocused += (object sender, FocusEventArgs e) => {
				this.VesselRegistration.VesselName = ((Entry)sender).Text;
			};
			NotesEditor.Unfocused += (object sender, FocusEventArgs e) => {
				this.VesselRegistration.Notes = ((Editor)sender).Text;
			};
		}

		private void NextButtonClicked(object sender, EventArgs e)
		{
			if (!NecessaryFieldsAreValid()) 
			{
				return;
			}
			OwnerDetailsPage ownerDetailsController = new OwnerDetailsPage (this.VesselRegistration);
			this.Navigation.PushAsync (ownerDetailsController);
		}

		private bool NecessaryFieldsAreValid()
		{
			// The check reads the controls, not the registration, so typed text counts even if the
			// field has not yet lost focus.
			bool isEmptyVinHinForNumberEntry = string.IsNullOrEmpty(NumberEntry.Text);
			bool isEmptyTechnicianIDEntry = string.IsNullOrEmpty(TechnicianIDEntry.Entry.Text);
			string checkWarning = "";
			// Only the first empty field is reported, the number before the technician ID; if both
			// are empty, only the number warning shows.
			if (isEmptyVinHinForNumberEntry) 
			{
				checkWarning = WarningMessage (TypeLabel.Text, AppStrings.IsEmpty);
			}
			else if (isEmptyTechnicianIDEntry) {
				checkWarning = WarningMessage (AppStrings.TechnicianID, AppStrings.IsEmpty);
			}

			if (!string.IsNullOrEmpty (checkWarning)) 
			{
				DependencyService.Get<IProgressHUD> ().ShowError (checkWarning);
			}
			return !isEmptyVinHinForNumberEntry && !isEmptyTechnicianIDEntry;
		}

		private string WarningMessage(string fieldName, string invalidInfo)
		{
			// Joins the field name and the message with a space, for example the HIN label
			// followed by the localized "is empty" text.
			return fieldName +" "+invalidInfo;
		}
	}
}
