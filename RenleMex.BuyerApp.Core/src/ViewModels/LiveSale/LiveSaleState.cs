/*
 * Tracks the live-sale screen's phase as one of four values and exposes a bool for each value for
 * binding. The setter re-announces all four only on a real change, so exactly one flag is true at
 * a time.
 */
using GalaSoft.MvvmLight;

namespace RenleMex.BuyerApp.Core.ViewModels.LiveSale
{
    public class LiveSaleState : ObservableObject
    {
        public enum State
        {
            Loading,
            Opened,
            Error,
            Closed
        }

        private State _currentState;
        public State CurrentState
        {
            get => _currentState;
            set
            {
                if (Set(ref _currentState, value))
                {
                    RaisePropertyChanged(nameof(Loading));
                    RaisePropertyChanged(nameof(Opened));
                    RaisePropertyChanged(nameof(Error));
                    RaisePropertyChanged(nameof(Closed));
                }
            }
        }

        public bool Loading => CurrentState == State.Loading;
        public bool Opened => CurrentState == State.Opened;
        public bool Error => CurrentState == State.Error;
        public bool Closed => CurrentState == State.Closed;
    }
}
