/*
 * Holds a screen's current display state and exposes one bindable boolean per state, raising
 * change notifications for all four whenever the state changes.
 */
using GalaSoft.MvvmLight;

namespace RenleMex.BuyerApp.Core.Views
{
    public class ViewState : ObservableObject
    {
        public enum State { NoContent, Loading, Error, Content }

        private State _currentState;
        public State CurrentState
        {
            get => _currentState;
            set
            {
                // Set returns true only when the value really changes. Assigning the same state
                // raises nothing, while a real change also updates every binding to the derived
                // booleans below.
                if (Set(ref _currentState, value))
                {
                    RaisePropertyChanged(nameof(Loading));
                    RaisePropertyChanged(nameof(Error));
                    RaisePropertyChanged(nameof(NoContent));
                    RaisePropertyChanged(nameof(HasContent));
                }
            }
        }

        public bool Loading => CurrentState == State.Loading;
        public bool Error => CurrentState == State.Error;
        public bool NoContent => CurrentState == State.NoContent;
        public bool HasContent => CurrentState == State.Content;
    }
}
