/*
 * Holds the current state of a proxy-bidding view and exposes one boolean per State for binding;
 * changing CurrentState raises change notifications for all six flags so bound visibility switches
 * together.
 */
using GalaSoft.MvvmLight;

namespace RenleMex.BuyerApp.Core.Views
{
    public class ProxyBiddingViewState : ObservableObject
    {
        public enum State
        {
            NoContent,
            Loading,
            Error,
            ViewProxyBid,
            PlaceProxyBid,
	        UpdateProxyBid
        }

        State _currentState = State.NoContent;
        public State CurrentState
        {
	        get => _currentState;
	        set
	        {
		        // Set returns false for an unchanged value, so the flags are only re-announced on
		        // a real transition.
		        if (Set(ref _currentState, value))
		        {
			        RaisePropertyChanged(nameof(Loading));
			        RaisePropertyChanged(nameof(Error));
			        RaisePropertyChanged(nameof(NoContent));

					RaisePropertyChanged(nameof(ViewProxyBid));
                    RaisePropertyChanged(nameof(PlaceProxyBid));
					RaisePropertyChanged(nameof(UpdateProxyBid));
				}
	        }
        }

        public bool Loading => CurrentState == State.Loading;
        public bool Error => CurrentState == State.Error;
        public bool NoContent => CurrentState == State.NoContent;
	    public bool ViewProxyBid => CurrentState == State.ViewProxyBid;
	    public bool PlaceProxyBid => CurrentState == State.PlaceProxyBid;
	    public bool UpdateProxyBid => CurrentState == State.UpdateProxyBid;
    }
}
