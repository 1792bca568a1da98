/*
 * Builds display text for a live-sale clerk message by mapping its subject code through a
 * translation list and appending the message body. The list is fetched from the API on first use
 * and cached in a field for later calls. Any failure except cancellation reaches the caller as
 * TranslateClerkMessageException.
 */
using RenleMex.ApiClient;
using RenleMex.BuyerApp.Api.Data.BuyerApi;
using RenleMex.BuyerApp.Api.Data.LiveOnlineApi;
using RenleMex.BuyerApp.Api.Requests.BuyerApi;
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace RenleMex.BuyerApp.Core.Services
{
    public class ClerkMessageTranslationService : IClerkMessageTranslationService
    {
        /// <summary>
        /// A subject still starting with this prefix after lookup counts as an untranslated code
        /// and is rejected.
        /// </summary>
        const string PreCannedPattern = "PRE_CANNED_";
        IApiClient _apiClient;
        /// <summary>
        /// Stays null until the first fetch, and is refetched only while it is null.
        /// </summary>
        ClerkMessageTranslations _clerkMessageTranslations;

        public ClerkMessageTranslationService(IApiClient apiClient)
        {
            _apiClient = apiClient;
        }

        public async Task<string> FormatDisplayMessageAsync(LiveSaleClerkMessage liveSaleClerkMessage, CancellationToken cancellationToken)
        {
            try
            {
                await UpdateMessageTranslationsIfNeededAsync(cancellationToken);

                // If no entry matches the code, the raw subject is used instead.
                var subject = _clerkMessageTranslations.Messages.FirstOrDefault(it => it.Code == liveSaleClerkMessage.Subject)?.Text;

                subject ??= liveSaleClerkMessage.Subject ?? string.Empty;
                if (subject.StartsWith(PreCannedPattern))
                {
                    throw new TranslateClerkMessageException($"Unmapped key found: {subject}");
                }

                // Trim removes the joining space when either part is empty: subject "Sold" with a
                // null body gives "Sold".
                var displayMessage = $"{subject} {liveSaleClerkMessage.MessageBody}".Trim();

                return displayMessage;
            }
            catch (OperationCanceledException)
            {
                // Cancellation passes through unwrapped, while the unmapped-key exception above is
                // caught below and wrapped.
                throw;
            }
            catch (Exception ex)
            {
                throw new TranslateClerkMessageException("Unable to translate message", ex);
            }
        }

        async Task UpdateMessageTranslationsIfNeededAsync(CancellationToken cancellationToken)
        {
            if (_clerkMessageTranslations is null)
            {
                var apiResponse = await _apiClient.ExecuteAsync(new PredefinedClerkMessageTranslationsRequest(), cancellationToken);
                _clerkMessageTranslations = apiResponse.DeserializedResponse;
            }
        }
    }
}
