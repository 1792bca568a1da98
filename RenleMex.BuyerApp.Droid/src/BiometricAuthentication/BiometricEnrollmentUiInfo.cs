/*
 * Supplies the biometric enrollment screen with its availability state and texts. Each text
 * property reads AuthenticationType again, so each read asks the biometric manager anew. If
 * availability changes between reads, the title, description and button text can disagree.
 */
using AndroidX.Biometric;
using RenleMex.BuyerApp.Core.Resx;
using RenleMex.BuyerApp.Core.Services;
using RenleMex.BuyerApp.Core.ViewModels.Startup;
using RenleMex.BuyerApp.Droid.Extensions;

namespace RenleMex.BuyerApp.Droid.BiometricAuthentication
{
    /// <summary>
    /// Holds no state of its own. Every value is worked out at the moment it is read.
    /// </summary>
    public class BiometricEnrollmentUiInfo : BiometricEnrollmentViewModel.IBiometricEnrollmentUiInfo
    {
        /// <summary>
        /// Only two states exist: strong biometrics usable right now, or not available.
        /// </summary>
        public BiometricEnrollmentViewModel.AuthenticationType AuthenticationType
        {
            get
            {
                // A missing manager makes the left side null, and null != BiometricSuccess is
                // true, so a device without a manager reports None rather than throwing.
                if (BuyerApp.Current.GetBiometricManager()?.CanAuthenticate(BiometricManager.Authenticators.BiometricStrong) != BiometricManager.BiometricSuccess)
                {
                    return BiometricEnrollmentViewModel.AuthenticationType.None;
                }

                return BiometricEnrollmentViewModel.AuthenticationType.AtLeastOne;
            }
        }

        public string TitleMessage
        {
            get
            {
                // The same availability check as the other text properties decides between the
                // localized resource and the fixed fallback.
                if (AuthenticationType == BiometricEnrollmentViewModel.AuthenticationType.AtLeastOne)
                {
                    return AppResources.BiometricEnrollmentAtLeastOneTitle;
                }

                // The unavailable case returns a fixed English text for the title, description and
                // button alike, not a localized resource.
                return "Biometric authentication is not available";
            }
        }

        public string DescriptionMessage
        {
            get
            {
                if (AuthenticationType == BiometricEnrollmentViewModel.AuthenticationType.AtLeastOne)
                {
                    return AppResources.BiometricEnrollmentAtLeastOneDescription;
                }

                return "Biometric authentication is not available";
            }
        }

        /// <summary>
        /// The button text follows the same two cases, so an unavailable device shows one identical
        /// sentence in all three places.
        /// </summary>
        public string ConfirmButtonText
        {
            get
            {
                if (AuthenticationType == BiometricEnrollmentViewModel.AuthenticationType.AtLeastOne)
                {
                    return AppResources.BiometricEnrollmentAtLeastOneConfirmationTitle;
                }

                return "Biometric authentication is not available";
            }
        }

        /// <summary>
        /// These retry texts do not depend on availability.
        /// </summary>
        public string SavePasswordRetryAlertTitle => AppResources.BiometricEnrollmentSavePasswordFailedTitleAndroid;

        public string SavePasswordRetryAlertMessage => AppResources.BiometricEnrollmentSavePasswordFailedMessageAndroid;
    }
}
