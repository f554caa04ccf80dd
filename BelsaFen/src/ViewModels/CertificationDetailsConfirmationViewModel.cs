/*
 * Exposes one flag for each owner and vessel field of a VesselRegistration, true when that field
 * is non-empty, so a confirmation view can show only the details that were filled in. The flags
 * are worked out from the registration on every read. They raise no change notification of their
 * own.
 */
namespace BelsaFen.ViewModels
{
    public class CertificationDetailsConfirmationViewModel: BaseViewModel
    {
        public VesselRegistration VesselRegistration { get; set; }

        public bool IsOwnersNameConfirmationViewVisible{
            get{
                // Null and empty both count as absent. Whitespace-only text counts as present and
                // shows the view.
                return !string.IsNullOrEmpty(VesselRegistration.OwnerName); 
            } 
        }
     
        public bool IsOwnersEmailConfirmationViewVisible{
            get{  
                return   !string.IsNullOrEmpty(VesselRegistration.OwnerEmail);
            } 
        }

        public bool IsOwnersPhoneConfirmationViewVisible{
            get{  
                return !string.IsNullOrEmpty(VesselRegistration.OwnerPhone);
            } 
        }

        public bool IsOwnersAddressConfirmationViewVisible{
            get{  
                return !string.IsNullOrEmpty(VesselRegistration.OwnerAddress); 
            }
        }
    
        public bool IsVesselTypeConfirmationViewVisible{
            get{
                return !string.IsNullOrEmpty(VesselRegistration.VesselType);
            } 
        }

         public bool IsVesselNameConfirmationViewVisible{
            get{
               return !string.IsNullOrEmpty(VesselRegistration.VesselName);
            } 
        }

        public bool IsNotesConfirmationViewVisible{
            get{
                return !string.IsNullOrEmpty(VesselRegistration.Notes);
            } 
        }


        /// <summary>
        /// The registration must not be null, because every flag reads from it.
        /// </summary>
        public CertificationDetailsConfirmationViewModel(VesselRegistration vesselRegistration)
        {
            VesselRegistration = vesselRegistration;
        }

    }
}
