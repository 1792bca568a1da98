/*
 * Hands an action to a dispatcher to run.
 */
namespace RenleMex.BuyerApp.Core.Threading;

public interface IDispatcher
{
	void Dispatch(Action action);
}
