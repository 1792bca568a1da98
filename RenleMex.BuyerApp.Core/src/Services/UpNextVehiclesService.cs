/*
 * Keeps two observable lists of upcoming lots, the timeline and the waiting list, in step with the
 * up-next inventory fetched from the API. It also patches those lists in place when the tracking,
 * note and logout events it subscribes to are raised. A fetch stamps each summary with its
 * position and splits the summaries by lot state. It replaces a list only when its contents differ
 * under the field-by-field comparer. Untracking removes a summary at once and keeps it in the
 * event's AdditionalInformation, so a later untrack error can put it back at its earlier position.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using RenleMex.ApiClient;
using RenleMex.BuyerApp.Api.Data.BuyerApi;
using RenleMex.BuyerApp.Api.Requests.BuyerApi;
using RenleMex.BuyerApp.Core.Collections;
using RenleMex.BuyerApp.Core.Extensions;

namespace RenleMex.BuyerApp.Core.Services
{
    public class UpNextVehiclesService : IUpNextVehiclesService
    {
        /// <summary>
        /// Key under which OnUntrackTriggered stores the removed summary so that OnUntrackError can
        /// read it back from the same event arguments.
        /// </summary>
        private const string InventorySummaryKey = "UpNextUntrackedInventorySummary";

        /// <summary>
        /// Lists of up to 50 items are replaced with transition events, and larger ones with a
        /// plain Reset; for example, 50 items animate and 51 do not.
        /// </summary>
        private const int MaximumNumberOfVehiclesThatCanBeAnimated = 50;

        public SmartObservableCollection<InventorySummary> TimelineLots { get; } = new SmartObservableCollection<InventorySummary>();
        public SmartObservableCollection<InventorySummary> LotsWaiting { get; } = new SmartObservableCollection<InventorySummary>();
        private IApiClient _apiClient;

        public UpNextVehiclesService(
            IApiClient apiClient,
            IUserService userService,
            ITrackingService trackingService,
            IVehicleNoteService vehicleNoteService)
        {
            // The service holds these subscriptions for its lifetime, and a logout empties both
            // lists through CleareCache.
            _apiClient = apiClient;
            trackingService.UntrackTriggered += OnUntrackTriggered;
            trackingService.UntrackError += OnUntrackError;
            vehicleNoteService.NoteUpdated += OnNoteUpdated;
            userService.LoggedOut += CleareCache;
        }

        public async Task<List<RecommendedVehicle>?> FetchRecommendationVehiclesAsync(CancellationToken cancellationToken = default)
        {
            // The request is cancelled after five seconds or when the caller's token fires,
            // whichever comes first, because the linked token observes both.
            var cts = new CancellationTokenSource();
            cts.CancelAfter(TimeSpan.FromSeconds(5));

            var sharedToken = cts.Token;
            using var linkedCts = CancellationTokenSource.CreateLinkedTokenSource(cancellationToken, sharedToken);

            var response = await _apiClient.ExecuteAsync(new RecommendationsRequest(), linkedCts.Token);

            return response.DeserializedResponse;
        }

        public async Task<Inventory?> FetchUpNextInventoryAsync(CancellationToken cancellationToken = default)
        {
            var response = await _apiClient.ExecuteAsync(new UpNextInventoryRequest(), cancellationToken);
            var inventory = response.DeserializedResponse;
            // This must run before UpdateListsAsync, since RestoreElementInList later orders items
            // by SortOrderIndex to find where a restored item belongs.
            SetSortOrderIndexForPositionRollback(inventory);

            await UpdateListsAsync(inventory);

            return inventory;
        }

        private void CleareCache(object sender, EventArgs e)
        {
            TimelineLots.Clear();
            LotsWaiting.Clear();
        }

        private void SetSortOrderIndexForPositionRollback(Inventory inventory)
        {
            // Indices follow the server order of the whole inventory, so both lists share one
            // numbering; for example, summaries A, B and C get 0, 1 and 2 even if B lands in the
            // other list.
            for (int i = 0; i < inventory.InventorySummaries.Count; i++)
            {
                inventory.InventorySummaries[i].SortOrderIndex = i;
            }
        }

        private async Task UpdateListsAsync(Inventory inventory)
        {
            var newTimelineLots = new List<InventorySummary>();
            var newLotsWaiting = new List<InventorySummary>();

            // The waiting check is tried first, so a summary that qualifies for both lists goes
            // only to LotsWaiting, and one that qualifies for neither is dropped.
            inventory.InventorySummaries.ToList().ForEach(inventorySummary =>
            {
                if (inventorySummary.LotSummary.ShouldBeAddedToLotsWaiting())
                {
                    newLotsWaiting.Add(inventorySummary);
                }
                else if (inventorySummary.LotSummary.ShouldBeAddedToTimeline())
                {
                    newTimelineLots.Add(inventorySummary);
                }
            });

            // SequenceEqual with the comparer checks both order and the listed fields, so a
            // reordering or a changed field triggers a replacement, while identical data leaves
            // the bound collection untouched.
            if (!TimelineLots.SequenceEqual(newTimelineLots, new InventorySummaryComparer()))
            {
                await UpdateList(TimelineLots, newTimelineLots);
            }

            if (!LotsWaiting.SequenceEqual(newLotsWaiting, new InventorySummaryComparer()))
            {
                await UpdateList(LotsWaiting, newLotsWaiting);
            }
        }

        private async Task UpdateList(SmartObservableCollection<InventorySummary> currentList, List<InventorySummary> newList)
        {
            if (newList.Count <= MaximumNumberOfVehiclesThatCanBeAnimated)
            {
                await currentList.ResetWithTransitionEventsAsync(newList);
            }
            else
            {
                currentList.Reset(newList);
            }
        }

        private class InventorySummaryComparer : IEqualityComparer<InventorySummary>
        {
            public bool Equals(InventorySummary? left, InventorySummary? right)
            {
                // Two summaries count as equal only when the registration number and every listed
                // lot and sale field match.
                return left.VehicleSummary.RegistrationNumber == right.VehicleSummary.RegistrationNumber &&
                       left.LotSummary.LotsAway == right.LotSummary.LotsAway &&
                       left.LotSummary.LotAwayType == right.LotSummary.LotAwayType &&
                       left.LotSummary.LotNumber == right.LotSummary.LotNumber &&
                       left.LotSummary.LotNote == right.LotSummary.LotNote &&
                       left.LotSummary.LotStatusRaw == right.LotSummary.LotStatusRaw &&
                       left.LotSummary.MasterImage == right.LotSummary.MasterImage &&
                       left.SaleSummary.SaleCode == right.SaleSummary.SaleCode &&
                       left.SaleSummary.LolSaleCode == right.SaleSummary.LolSaleCode &&
                       left.SaleSummary.SaleDate == right.SaleSummary.SaleDate &&
                       left.SaleSummary.SaleEndDate == right.SaleSummary.SaleEndDate &&
                       left.SaleSummary.SaleLocation == right.SaleSummary.SaleLocation &&
                       left.SaleSummary.SaleStatus == right.SaleSummary.SaleStatus &&
                       left.SaleSummary.SaleChannelRaw == right.SaleSummary.SaleChannelRaw &&
                       left.SaleSummary.HallName == right.SaleSummary.HallName;
            }

            public int GetHashCode(InventorySummary inventorySummary)
            {
                // Hashing only the registration number is consistent with Equals, since equal
                // summaries always share it.
                return inventorySummary.VehicleSummary.RegistrationNumber.GetHashCode();
            }
        }

        private void OnUntrackTriggered(object sender, UntrackEventArgs e)
        {
            // Takes the first match, searching the timeline before the waiting list, and may find
            // nothing; a null stored here makes OnUntrackError return early through its type
            // check.
            var inventorySummary = TimelineLots.Concat(LotsWaiting).FirstOrDefault(item => item.VehicleSummary.RegistrationNumber == e.RegistrationNumber);
            e.AdditionalInformation[InventorySummaryKey] = inventorySummary;
            TimelineLots.Remove(inventorySummary);
            LotsWaiting.Remove(inventorySummary);
        }

        private void OnUntrackError(object sender, UntrackEventArgs e)
        {
            // Vehicle is not trackable if is not in progress neither waiting next
            if (!(e.AdditionalInformation[InventorySummaryKey] is InventorySummary untrackedInventorySummary))
            {
                return;
            }

            // The summary is classified again by its current lot state, with the same precedence
            // as UpdateListsAsync, before it is restored.
            if (untrackedInventorySummary.LotSummary.ShouldBeAddedToLotsWaiting())
            {
                RestoreElementInList(untrackedInventorySummary, LotsWaiting);
            }
            else if (untrackedInventorySummary.LotSummary.ShouldBeAddedToTimeline())
            {
                RestoreElementInList(untrackedInventorySummary, TimelineLots);
            }
        }

        private void RestoreElementInList(InventorySummary untrackedInventorySummary, System.Collections.ObjectModel.ObservableCollection<InventorySummary> list)
        {
            // This guard stops a summary that is already present from being inserted twice.
            if (list.Contains(untrackedInventorySummary))
            {
                return;
            }

            // The insertion point is found by sorting a copy; for example, a list with indices 0,
            // 2 and 5 that restores index 3 sorts to 0, 2, 3, 5, giving position 2, between 2 and
            // 5. This assumes the list is already in SortOrderIndex order.
            var lotList = list.ToList();
            lotList.Add(untrackedInventorySummary);
            lotList.Sort((left, right) => left.SortOrderIndex.CompareTo(right.SortOrderIndex));
            var index = lotList.IndexOf(untrackedInventorySummary);
            list.Insert(index, untrackedInventorySummary);
        }

        private void OnNoteUpdated(object sender, NoteUpdateEventArgs e)
        {
            // Both lists are searched, and in each only the first item with the matching
            // registration number is updated.
            UpdateNoteIfNeeded(e, TimelineLots);
            UpdateNoteIfNeeded(e, LotsWaiting);
        }

        private void UpdateNoteIfNeeded(NoteUpdateEventArgs e, System.Collections.ObjectModel.ObservableCollection<InventorySummary> collection)
        {
            var inventorySummary = collection.FirstOrDefault(item => item.VehicleSummary.RegistrationNumber == e.RegistrationNumber);
            if (inventorySummary != null)
            {
                UpdateNoteAndForceReplaceEventTrigger(inventorySummary, e.Note, collection);
            }
        }

        private void UpdateNoteAndForceReplaceEventTrigger(InventorySummary inventorySummary, string note, System.Collections.ObjectModel.ObservableCollection<InventorySummary> collection)
        {
            // Changing the note alone raises no collection change. Assigning the same item back to
            // its own index raises a Replace notification, so bound views redraw with the new
            // note.
            inventorySummary.LotSummary.LotNote = note;
            collection[collection.IndexOf(inventorySummary)] = inventorySummary;
        }
    }
}
