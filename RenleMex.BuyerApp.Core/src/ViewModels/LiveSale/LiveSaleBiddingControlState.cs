/*
 * Holds whether the bidding control shows a warning or the bid slider, and exposes each mode as a
 * bool for binding. Set returns false for an unchanged value, so the two flags are re-announced
 * only on a real switch.
 */
using GalaSoft.MvvmLight;

namespace RenleMex.BuyerApp.Core.ViewModels.LiveSale
{
    public class LiveSaleBiddingControlState : ObservableObject
    {
        public enum State
        {
            Warning,
            Bid
        }

        private State _currentState;
        public State CurrentState
        {
            get => _currentState;
            set
            {
                if (Set(ref _currentState, value))
                {
                    RaisePropertyChanged(nameof(Warning));
                    RaisePropertyChanged(nameof(Bid));
                }
            }
        }

        public bool Warning => CurrentState == State.Warning;
        public bool Bid => CurrentState == State.Bid;
    }
}
