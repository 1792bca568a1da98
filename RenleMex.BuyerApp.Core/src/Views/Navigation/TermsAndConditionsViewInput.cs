/*
 * Passes a terms-and-conditions URL to its screen. IsAsync defaults to true in the two-argument
 * constructor but is false when the parameterless one is used.
 */
namespace RenleMex.BuyerApp.Core.Views.Navigation
{
    public class TermsAndConditionsViewInput
    {
        public TermsAndConditionsViewInput()
        {

        }

        public TermsAndConditionsViewInput(string termsAndConditionsUrl, bool isAsync = true)
        {
            TermsAndConditionsUrl = termsAndConditionsUrl;
            IsAsync = isAsync;
        }

        public string TermsAndConditionsUrl { get; set; }
        public bool IsAsync { get; set; }
    }
}
