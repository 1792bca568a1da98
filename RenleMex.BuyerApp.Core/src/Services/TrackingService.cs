/*
 * Keeps a local observable list of tracked lots in step with the buyer API, and decides whether an
 * "up next" push notification should be shown. Track and untrack calls raise triggered, successful
 * and error weak events around the API request. Untrack removes the lot from the list before the
 * request and, on failure, reinserts it at the position given by the SortOrderIndex stamped when
 * the inventory was last fetched. Some HTTP statuses count as success (409 on track, 400 on
 * untrack), and 400 track errors with known codes become their own exception types. The list is
 * cleared on logout and picks up note edits from the note service.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using RenleMex.ApiClient;
using RenleMex.ApiClient.Data;
using RenleMex.BuyerApp.Api.Data.BuyerApi;
using RenleMex.BuyerApp.Api.Requests.BuyerApi;
using RenleMex.BuyerApp.Core.Collections;
using WeakEvent;

namespace RenleMex.BuyerApp.Core.Services
{
    public class TrackingService : ITrackingService
    {
        /// <summary>
        /// Used in the 400 api exception thrown when the vehicle is not in the auction view. MUST NOT be changed.
        /// </summary>
        public const string NotInAuctionViewCode = "InvalidVRM";

        /// <summary>
        /// Used in the 400 api exception thrown when the vehicle is not in a physical or live online sale. MUST NOT be changed.
        /// </summary>
        public const string NotInPhysicalOrLiveOnlineSaleCode = "IsInvalidForTracking";

        /// <summary>
        /// Subscribers are held through WeakEventSource, so a page that subscribes is not kept
        /// alive by this service alone.
        /// </summary>
        private readonly WeakEventSource<UntrackEventArgs> _untrackTriggeredSource = new WeakEventSource<UntrackEventArgs>();
        private readonly WeakEventSource<UntrackEventArgs> _untrackSuccessfulSource = new WeakEventSource<UntrackEventArgs>();
        private readonly WeakEventSource<UntrackEventArgs> _untrackErrorSource = new WeakEventSource<UntrackEventArgs>();

        private readonly WeakEventSource<TrackEventArgs> _trackTriggeredSource = new WeakEventSource<TrackEventArgs>();
        private readonly WeakEventSource<TrackEventArgs> _trackSuccessfulSource = new WeakEventSource<TrackEventArgs>();
        private readonly WeakEventSource<TrackEventArgs> _trackErrorSource = new WeakEventSource<TrackEventArgs>();

        public event EventHandler<UntrackEventArgs> UntrackTriggered
        {
            add => _untrackTriggeredSource.Subscribe(value);
            remove => _untrackTriggeredSource.Unsubscribe(value);
        }

        public event EventHandler<UntrackEventArgs> UntrackSuccessful
        {
            add => _untrackSuccessfulSource.Subscribe(value);
            remove => _untrackSuccessfulSource.Unsubscribe(value);
        }

        public event EventHandler<UntrackEventArgs> UntrackError
        {
            add => _untrackErrorSource.Subscribe(value);
            remove => _untrackErrorSource.Unsubscribe(value);
        }

        public event EventHandler<TrackEventArgs> TrackTriggered
        {
            add => _trackTriggeredSource.Subscribe(value);
            remove => _trackTriggeredSource.Unsubscribe(value);
        }

        public event EventHandler<TrackEventArgs> TrackSuccessful
        {
            add => _trackSuccessfulSource.Subscribe(value);
            remove => _trackSuccessfulSource.Unsubscribe(value);
        }

        public event EventHandler<TrackEventArgs> TrackError
        {
            add => _trackErrorSource.Subscribe(value);
            remove => _trackErrorSource.Unsubscribe(value);
        }

        /// <summary>
        /// FetchInventoryAsync replaces the whole list, untrack edits it in place, note updates
        /// replace single items, and logout empties it.
        /// </summary>
        public SmartObservableCollection<InventorySummary> TrackedLots { get; } = new SmartObservableCollection<InventorySummary>();

        private readonly IApiClient _apiClient;

        /// <summary>
        /// Both subscriptions are made here, so the list reacts to note edits and logout from
        /// construction on.
        /// </summary>
        public TrackingService(IApiClient apiClient, IUserService userService, IVehicleNoteService noteService)
        {
            _apiClient = apiClient;

            noteService.NoteUpdated += OnNoteUpdated;
            userService.LoggedOut += ClearCache;
        }

        /// <summary>
        /// Indices are stamped before the list is filled, so every item in TrackedLots carries its
        /// server position, which RestoreElementInList later depends on.
        /// </summary>
        public async Task<Inventory> FetchInventoryAsync()
        {
            var response = await _apiClient.ExecuteAsync(new TrackedInventoryRequest());
            var inventory = response.DeserializedResponse;

            SetSortOrderIndexForPositionRollback(inventory);

            PopulateList(inventory);

            return inventory;
        }

        /// <summary>
        /// Tracking does not add anything to TrackedLots; the list only gains lots through
        /// FetchInventoryAsync.
        /// </summary>
        public async Task TrackVehicleAsync(string registrationNumber, string inventoryId)
        {
            var args = new TrackEventArgs
            {
                RegistrationNumber = registrationNumber,
            };

            try
            {
                _trackTriggeredSource.Raise(this, args);

                // Only ApiException is caught; HandleTrackVehicleException either swallows it as
                // success or rethrows the original or a more specific exception.
                await _apiClient.ExecuteAsync(new TrackVehicleRequest(registrationNumber, inventoryId));

                _trackSuccessfulSource.Raise(this, args);
            }
            catch (ApiException exception)
            {
                HandleTrackVehicleException(exception, args);
            }
        }

        /// <summary>
        /// The lot leaves the list before the request, so the list shows the removal at once. A
        /// no-reauth cancellation is caught on its own and swallowed: the lot stays removed, no
        /// error event fires and nothing is thrown to the caller.
        /// </summary>
        public async Task UntrackVehicleAsync(string registrationNumber, string saleCode, string inventoryId)
        {
            var args = new UntrackEventArgs
            {
                RegistrationNumber = registrationNumber,
            };

            // removedElement is null when no lot has this registration; RestoreElementInList
            // ignores null.
            var removedElement = RemoveLocalElement(registrationNumber);

            try
            {
                _untrackTriggeredSource.Raise(this, args);

                await _apiClient.ExecuteAsync(new UntrackVehicleRequest(registrationNumber, saleCode, inventoryId));

                _untrackSuccessfulSource.Raise(this, args);
            }
            catch (RequestCanceledDueToNoReauthException)
            {
            }
            catch (ApiException exception)
            {
                // Any other ApiException decides whether the removed lot comes back.
                HandleUntrackVehicleApiException(exception, removedElement, args);
            }
        }

        /// <summary>
        /// Runs on logout so a later user never sees the previous user's tracked lots.
        /// </summary>
        private void ClearCache(object sender, EventArgs e)
        {
            TrackedLots.Clear();
        }

        private void PopulateList(Inventory inventory)
        {
            TrackedLots.Reset(inventory.InventorySummaries);
        }

        /// <summary>
        /// The order matters: a no-reauth cancellation is rethrown before any event fires, a 409
        /// raises success and returns without throwing, and only then is the error event raised.
        /// The error event therefore fires even when a 400 is turned into one of the specific
        /// exceptions below.
        /// </summary>
        private void HandleTrackVehicleException(ApiException exception, TrackEventArgs args)
        {
            if (exception is RequestCanceledDueToNoReauthException)
            {
                throw exception;
            }

            // Handle 409 exception as a success
            if (exception is ApiResponseException conflictException && (int)conflictException.HttpResponse.StatusCode == 409)
            {
                _trackSuccessfulSource.Raise(this, args);
                return;
            }

            _trackErrorSource.Raise(this, args);

            if (exception is ApiResponseException badRequestException && (int)badRequestException.HttpResponse.StatusCode == 400)
            {
                // Returns normally when the 400 carries no known code, and the original exception
                // is then rethrown.
                HandleTrackVehicleBadRequest(badRequestException);
            }

            throw exception;
        }

        /// <summary>
        /// ResponseObject may be null, in which case neither comparison matches. Each specific
        /// exception has an empty message and keeps the API exception as its inner exception.
        /// </summary>
        private void HandleTrackVehicleBadRequest(ApiResponseException exception)
        {
            if (exception.ResponseObject?.Error == NotInAuctionViewCode)
            {
                throw new VehicleNotInAuctionViewException(string.Empty, exception);
            }

            if (exception.ResponseObject?.Error == NotInPhysicalOrLiveOnlineSaleCode)
            {
                throw new VehicleNotInPhysicalOrLiveOnlineSaleException(string.Empty, exception);
            }
        }

        private void HandleUntrackVehicleApiException(ApiException exception, InventorySummary removedElement, UntrackEventArgs args)
        {
            // A 400 response counts as a successful removal.
            if (exception is ApiResponseException responseException && (int)responseException.HttpResponse.StatusCode == 400)
            {
                // The lot stays out of the list, matching the removal done before the request.
                _untrackSuccessfulSource.Raise(this, args);
                return;
            }

            // Put the element back and trigger the error event when it is not successfully removed
            RestoreElementInList(removedElement);
            _untrackErrorSource.Raise(this, args);

            // The lot is reinserted before the error event and the rethrow, so handlers already
            // see it back in the list.
            throw exception;
        }

        /// <summary>
        /// Indices follow the server order at fetch time: for lots A, B, C they become 0, 1, 2.
        /// They are not renumbered after a removal, so gaps are expected.
        /// </summary>
        private void SetSortOrderIndexForPositionRollback(Inventory inventory)
        {
            for (int i = 0; i < inventory.InventorySummaries.Count; i++)
            {
                inventory.InventorySummaries[i].SortOrderIndex = i;
            }
        }

        private InventorySummary RemoveLocalElement(string registrationNumber)
        {
            // Only the first lot with this registration is found and removed; null is returned
            // when none matches.
            var element = TrackedLots.FirstOrDefault(item => item.VehicleSummary.RegistrationNumber == registrationNumber);

            TrackedLots.Remove(element);

            return element;
        }

        private void RestoreElementInList(InventorySummary element)
        {
            // Return if it is already in the list or if it is null
            if (TrackedLots.Contains(element) || element is null)
            {
                return;
            }

            // A sorted copy with the element added gives the slot it should occupy. With A(0) and
            // C(2) in the list, restoring B(1) sorts to A, B, C, so B is inserted at index 1.
            var list = TrackedLots.ToList();
            list.Add(element);
            list.Sort((InventorySummary left, InventorySummary right) =>
            {
                return left.SortOrderIndex.CompareTo(right.SortOrderIndex);
            });
            var index = list.IndexOf(element);

            // Inserting into the live collection instead of resetting it raises a single add
            // notification and leaves other items in place.
            TrackedLots.Insert(index, element);
        }

        /// <summary>
        /// Only the first lot with the updated registration is changed; notes for untracked
        /// vehicles are ignored.
        /// </summary>
        private void OnNoteUpdated(object sender, NoteUpdateEventArgs e)
        {
            var item = TrackedLots.FirstOrDefault(item => item.VehicleSummary.RegistrationNumber == e.RegistrationNumber);

            if (!(item is null))
            {
                UpdateNoteAndForceReplaceEventTrigger(item, e.Note);
            }
        }

        private void UpdateNoteAndForceReplaceEventTrigger(InventorySummary item, string note)
        {
            item.LotSummary.LotNote = note;
            TrackedLots[TrackedLots.IndexOf(item)] = item; // Since the object is passed by reference, the note needs to be updated and have the collection event manually invoked
        }
    }

    /// <summary>
    /// Thrown by TrackVehicleAsync for a 400 whose error code equals NotInAuctionViewCode.
    /// </summary>
    public class VehicleNotInAuctionViewException : Exception
    {
        public VehicleNotInAuctionViewException() : base()
        {

        }

        public VehicleNotInAuctionViewException(string message) : base(message)
        {

        }

        public VehicleNotInAuctionViewException(string message, Exception innerException) : base(message, innerException)
        {

        }
    }

    /// <summary>
    /// Thrown by TrackVehicleAsync for a 400 whose error code equals
    /// NotInPhysicalOrLiveOnlineSaleCode.
    /// </summary>
    public class VehicleNotInPhysicalOrLiveOnlineSaleException : Exception
    {
        public VehicleNotInPhysicalOrLiveOnlineSaleException() : base()
        {

        }

        public VehicleNotInPhysicalOrLiveOnlineSaleException(string message) : base(message)
        {

        }

        public VehicleNotInPhysicalOrLiveOnlineSaleException(string message, Exception innerException) : base(message, innerException)
        {

        }
    }

    public class UpNextNotificationService : IUpNextNotificationService
    {
        private const string SaleStartSource = "salestartupdate";
        private const string LotSequenceSource = "lotsequenceupdate";

        private IUserService _userService;

        public UpNextNotificationService(IUserService userService)
        {
            _userService = userService;
        }

        /// <summary>
        /// A notification can only show for a logged-in user with notifications enabled and a title
        /// and body. With the user setting at 3, a sale-start notice shows for 0 to 2 lots away but
        /// not 3, a lot-sequence notice shows only at exactly 3, and any other source never shows.
        /// </summary>
        public bool ShouldDisplayNotification(UpNextNotificationData notificationData)
        {
            if (!_userService.IsUserLoggedIn || !_userService.HasEnabledNotifications || !notificationData.IsValid)
            {
                return false;
            }

            // Source was lowercased on construction, so the lowercase constants match whatever
            // casing the payload used.
            if (notificationData.Source == SaleStartSource)
            {
                return notificationData.LotsAway < _userService.UpNextNotificationsLotsAway;
            }

            if (notificationData.Source == LotSequenceSource)
            {
                return notificationData.LotsAway == _userService.UpNextNotificationsLotsAway;
            }

            return false;
        }
    }

    public class UpNextNotificationData
    {
        public UpNextNotificationData(IDictionary<string, string> notificationData)
        {
            // TryGetValue leaves a missing key's value null. Missing title or body only makes
            // IsValid false, but a missing or non-integer lotsAway makes int.Parse throw, and a
            // missing source makes ToLowerInvariant throw, so construction fails.
            notificationData.TryGetValue("title", out var title);
            notificationData.TryGetValue("body", out var body);
            notificationData.TryGetValue("lotsAway", out var lotsAway);
            notificationData.TryGetValue("source", out var source);
            Title = title;
            Body = body;
            LotsAway = int.Parse(lotsAway);
            Source = source.ToLowerInvariant();
        }

        public string Title { get; }
        public string Body { get; }
        public int LotsAway { get; }
        public string Source { get; }
        /// <summary>
        /// Only title and body are checked; LotsAway and Source were already required to parse in
        /// the constructor.
        /// </summary>
        public bool IsValid => !string.IsNullOrEmpty(Title) && !string.IsNullOrEmpty(Body);
    }
}
