/*
 * Models one step in a progress sequence whose text depends on whether the step is past, present
 * or future. Missing past or future messages fall back to the default message, and every state
 * change re-raises CurrentTextMessage so bound text updates.
 */
using GalaSoft.MvvmLight;
namespace RenleMex.BuyerApp.Core.ViewModels.RalteMex
{
    public class StepViewModel: ViewModelBase
    {
        string _presentTextMessage;
        string _futureTextMessage;
        string _pastTextMessage;
        /// <summary>
        /// A new instance starts in Past, the enum's zero value, so it shows the past message until
        /// a state is assigned.
        /// </summary>
        StepState _stepState;

        public StepViewModel(string defaultMessage, string futureMessage = null, string pastMessage = null)
        {
            _presentTextMessage = defaultMessage;
            _futureTextMessage = futureMessage ?? defaultMessage;
            _pastTextMessage = pastMessage ?? defaultMessage;
        }

        public StepState CurrentStepState 
        { 
            get { return _stepState;} 
            set 
            { 
                Set(ref _stepState, value);
                // Raised on every assignment, since the result of Set is not checked.
                RaisePropertyChanged(nameof(CurrentTextMessage));
            } 
        }
        public string CurrentTextMessage
        {
            get
            {
                switch (CurrentStepState)
                {
                    case StepState.Past: return _pastTextMessage;
                    case StepState.Present: return _presentTextMessage;
                    case StepState.Future: return _futureTextMessage;
                    default: return _presentTextMessage;
                }
            }
        }

        public enum StepState
        {
            Past,
            Present,
            Future
        }
    }
}
