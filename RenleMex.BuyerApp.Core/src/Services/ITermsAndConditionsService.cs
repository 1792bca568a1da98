/*
 * Contract for reading the terms and conditions status and for accepting the terms, both
 * cancellable.
 */
using RenleMex.BuyerApp.Api.Data.BuyerApi;

namespace RenleMex.BuyerApp.Core.Services;

public interface ITermsAndConditionsService
{
	Task<TermsAndConditionsStatus> FetchTermsAndConditionsStatusAsync(CancellationToken cancellationToken = default);
	Task AcceptTermsAndConditionsAsync(CancellationToken cancellationToken = default);
}
