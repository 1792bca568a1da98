/*
 * Keeps a per-lot grouped copy of the live sale service's flat message list for display. Assigning
 * LiveSaleService attaches two handlers: a lot change creates that lot's group or moves it to the
 * end and marks it current, and list changes are turned into row view models that are added,
 * removed or replaced in the group with the matching lot number. After every list change the retry
 * flag moves to the newest error row. The scroll event asks the view to show the final row.
 */
using System;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using RenleMex.BuyerApp.Core.Collections;
using RenleMex.BuyerApp.Core.Helpers;
using RenleMex.BuyerApp.Core.Services;
using GalaSoft.MvvmLight.Command;

namespace RenleMex.BuyerApp.Core.ViewModels.LiveSale.Messages
{
    /// <summary>
    /// SafeDispose only detaches the service handlers and keeps the service reference.
    /// </summary>
    public class LiveSaleMessagesViewModel : ISafeDisposable
    {
        private ILiveSaleService _liveSaleService;
        /// <summary>
        /// The error row that currently has ShouldDisplayRetryButton set, kept so the flag can be
        /// cleared when a newer error appears or the row goes away.
        /// </summary>
        private LiveSaleErrorMessageViewModel? _retryErrorMessageViewModel;
        private ObservableGroupCollection<LiveSaleMessagesGroupViewModel, ILiveSaleMessageViewModel>? _currentMessageGroup;
        
        /// <summary>
        /// Groups in display order; the group of the lot most recently made current is always moved
        /// to the end.
        /// </summary>
        public SmartObservableCollection<ObservableGroupCollection<LiveSaleMessagesGroupViewModel, ILiveSaleMessageViewModel>> Messages { get; } = new();

        public LiveSaleMessagesViewModel(Action closeMessages)
        {
            CloseMessagesCommand = new RelayCommand(closeMessages);
        }

        public event EventHandler<ScrollMessagesEventArgs> ShouldScrollMessagesList;
        
        public RelayCommand CloseMessagesCommand { get; }
        
        public ILiveSaleService LiveSaleService 
        { 
            get => _liveSaleService;
            // Detaches from the old service before attaching to the new one, so a replaced service
            // no longer updates this list and setting the same service twice does not add its
            // handlers twice. Assigning null only detaches.
            set
            {
                UnsubscribeFromLiveServiceEvents();
                _liveSaleService = value;
                SubscribeToLiveServiceEvents();
            }
        }

        private ObservableGroupCollection<LiveSaleMessagesGroupViewModel, ILiveSaleMessageViewModel>? CurrentMessageGroup
        {
            get => _currentMessageGroup;
            // Clears IsCurrentLot on the previous group before setting it on the new one, so at
            // most one group is flagged. The value must be non-null with a key, which holds for
            // the single caller.
            set
            {
                if (_currentMessageGroup?.Key is not null)
                {
                    _currentMessageGroup.Key.IsCurrentLot = false;
                }
            
                _currentMessageGroup = value;
                _currentMessageGroup.Key.IsCurrentLot = true;
            }
        }

        public void InvokeScrollEvent()
        {
            // Points the view at the last row of the last group, e.g. 3 groups with 5 messages in
            // the last give (2, 4). With no groups, nothing is raised.
            if (Messages.Count == 0)
            {
                return;
            }

            ShouldScrollMessagesList?.Invoke(
                this,
                new ScrollMessagesEventArgs(
                    Messages.Count - 1,
                    Messages.Last().Count - 1
                )
            );
        }

        /// <summary>
        /// Must be called so the service's events stop holding this view model.
        /// </summary>
        public void SafeDispose()
        {
            UnsubscribeFromLiveServiceEvents();
        }

        private void SubscribeToLiveServiceEvents()
        {
            if (_liveSaleService is null)
            {
                return;
            }
            
            _liveSaleService.PropertyChanged += OnLiveSaleServicePropertyChanged;
            _liveSaleService.Messages.CollectionChanged += OnMessageListChanged;
        }

        private void UnsubscribeFromLiveServiceEvents()
        {
            if (_liveSaleService is null)
            {
                return;
            }
            
            _liveSaleService.PropertyChanged -= OnLiveSaleServicePropertyChanged;
            _liveSaleService.Messages.CollectionChanged -= OnMessageListChanged;
        }

        /// <summary>
        /// Only Add, Remove and Replace are handled; any other action changes no rows, but the
        /// retry check still runs.
        /// </summary>
        private void OnMessageListChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    // Groups are created only when a lot becomes current, so a message whose lot
                    // has no group yet is mapped but never stored.
                    foreach (LiveOnlineMessage message in e.NewItems!)
                    {
                        var messageGroup = Messages.FirstOrDefault(
                            messageGroup => messageGroup.Key.LotNumber == message.LotNumber
                        );
                        var messageViewModel = MapMessage(message);

                        messageGroup?.Add(messageViewModel);
                    }
                    
                    // One scroll request per batch, raised even if every message in it was
                    // dropped.
                    InvokeScrollEvent();
                    break;
                case NotifyCollectionChangedAction.Remove:
                    foreach (LiveOnlineMessage message in e.OldItems!)
                    {
                        var messageGroup = Messages.FirstOrDefault(
                            messageGroup => messageGroup.Key.LotNumber == message.LotNumber
                        );
                        // A message dropped on add has no group or row here, so it is skipped.
                        var messageIndex = messageGroup?.IndexOf(
                            messageGroup.FirstOrDefault(x => x.MessageId == message.MessageId)
                        ) ?? -1;
                        if (messageIndex < 0)
                        {
                            continue;
                        }
 
                        messageGroup!.RemoveAt(messageIndex);
                    }

                    break;
                case NotifyCollectionChangedAction.Replace:
                    // Rows are matched by MessageId, so a replacement must keep its id. The state
                    // can differ, for example Loading to Content.
                    foreach (LiveOnlineMessage message in e.NewItems!)
                    {
                        var messageGroup = Messages.FirstOrDefault(
                            messageGroup => messageGroup.Key.LotNumber == message.LotNumber
                        );
                        var messageIndex = messageGroup?.IndexOf(
                            messageGroup.FirstOrDefault(x => x.MessageId == message.MessageId)
                        ) ?? -1;
                        if (messageIndex < 0)
                        {
                            continue;
                        }
                        var messageViewModel = MapMessage(message);

                        // The whole row is swapped because the view model type depends on the
                        // message state.
                        messageGroup![messageIndex] = messageViewModel;
                    }
                    
                    break;
            }

            // Runs after each change, since adds, removals and replacements can all change which
            // error row is the newest.
            AddRetryButtonToMostRecentErrorMessageIfNeeded();
        }

        private void OnLiveSaleServicePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only reacts when the lot details themselves change and are set.
            if (_liveSaleService.LiveInventoryDetailsWithUserInformation is not null &&
                e.PropertyName == nameof(ILiveSaleService.LiveInventoryDetailsWithUserInformation))
            {
                var lotId = _liveSaleService.LiveInventoryDetailsWithUserInformation.LiveInventoryDetails.LotNumber;
                var messageGroup = Messages.FirstOrDefault(
                    messageGroup => messageGroup.Key.LotNumber == lotId
                );

                if (messageGroup is null)
                {
                    messageGroup = new ObservableGroupCollection<LiveSaleMessagesGroupViewModel, ILiveSaleMessageViewModel>(
                        new LiveSaleMessagesGroupViewModel()
                        {
                            LotNumber = lotId!
                        }
                    );
                    // A new lot's group is appended as the last section and the view is scrolled
                    // to it.
                    Messages.Add(messageGroup);
                    
                    InvokeScrollEvent();
                }
                else
                {
                    // An existing lot is moved to the end without scrolling; for example, with
                    // three groups, the group at index 0 moves to index 2.
                    Messages.Move(Messages.IndexOf(messageGroup), Messages.Count - 1);
                }

                CurrentMessageGroup = messageGroup;
            }
        }

        /// <summary>
        /// Searches all groups in order, so the last error row of the last group that has one wins.
        /// The tracked row is updated only when that result changes.
        /// </summary>
        private void AddRetryButtonToMostRecentErrorMessageIfNeeded()
        {
            var lastErrorMessageViewModel = Messages.SelectMany(messageGroup => messageGroup.ToList())
                .LastOrDefault(message => message is LiveSaleErrorMessageViewModel) as LiveSaleErrorMessageViewModel;

            if (_retryErrorMessageViewModel != lastErrorMessageViewModel)
            {
                if (_retryErrorMessageViewModel is not null)
                {
                    _retryErrorMessageViewModel.ShouldDisplayRetryButton = false;
                    // The old error row may already have been removed, in which case only its flag
                    // is cleared.
                    var messageGroup = Messages.FirstOrDefault(messageGroup => messageGroup.Contains(_retryErrorMessageViewModel));
                    if (messageGroup is not null)
                    {
                        Messages[Messages.IndexOf(messageGroup)][messageGroup.IndexOf(_retryErrorMessageViewModel)] = _retryErrorMessageViewModel;
                    }
                }

                if (lastErrorMessageViewModel is not null)
                {
                    lastErrorMessageViewModel.ShouldDisplayRetryButton = true;
                    // This row was just found in Messages, so its group exists.
                    var messageGroup = Messages.FirstOrDefault(messageGroup => messageGroup.Contains(lastErrorMessageViewModel));
                    Messages[Messages.IndexOf(messageGroup)][messageGroup.IndexOf(lastErrorMessageViewModel)] = lastErrorMessageViewModel;
                }

                // Becomes null once no error rows remain, so the next error row to appear gets the
                // flag.
                _retryErrorMessageViewModel = lastErrorMessageViewModel;
            }
        }

        /// <summary>
        /// Each message state maps to its own row type, and any state not listed shows as a loading
        /// row.
        /// </summary>
        private ILiveSaleMessageViewModel MapMessage(LiveOnlineMessage message)
        {
            return message.MessageState switch
            {
                MessageState.Loading => new LiveSaleLoadingMessageViewModel()
                {
                    MessageId = message.MessageId
                },
                MessageState.Content => new LiveSaleClerkMessageViewModel
                {
                    MessageId = message.MessageId,
                    MessageContent = message.MessageContent!
                },
                MessageState.Error => new LiveSaleErrorMessageViewModel(FetchErrorMessageContent)
                {
                    MessageId = message.MessageId
                },
                _ => new LiveSaleLoadingMessageViewModel()
                {
                    MessageId = message.MessageId
                }
            };
        }

        /// <summary>
        /// Error rows call this to ask the service to fetch the content of every errored message
        /// again.
        /// </summary>
        private void FetchErrorMessageContent() => _liveSaleService!.FetchAllErrorMessagesContent();
    }
}
