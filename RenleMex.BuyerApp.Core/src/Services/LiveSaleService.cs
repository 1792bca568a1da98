/*
 * Keeps a bidder's view of one live online sale up to date and lets the bidder place the minimum
 * bid on the current lot. ConnectAsync checks the user, loads their inventory interest and opens a
 * sale socket whose events drive the bindable properties through Set. Each change of LotId starts
 * a cancellable background fetch of lot details and proxy-bid data. Clerk message ids from the
 * socket are turned into placeholder, content or error entries in Messages. Most operations share
 * the cancellation token from the latest connect, so DisconnectAsync or a new ConnectAsync cancels
 * work that is still running.
 */
using RenleMex.ApiClient;
using RenleMex.ApiClient.OAuth;
using RenleMex.BuyerApp.Api;
using RenleMex.BuyerApp.Api.Data.BuyerApi;
using RenleMex.BuyerApp.Api.Data.LiveOnlineApi;
using RenleMex.BuyerApp.Api.Data.LiveOnlineApi.ConnectToSale;
using LotStatus = RenleMex.BuyerApp.Api.Data.LiveOnlineApi.ConnectToSale.LotStatus;
using RenleMex.BuyerApp.Api.Requests.BuyerApi;
using RenleMex.BuyerApp.Api.Requests.LiveOnlineApi;
using RenleMex.BuyerApp.Api.WebSockets;
using RenleMex.BuyerApp.Core.Analytics;
using RenleMex.BuyerApp.Core.Configuration;
using RenleMex.BuyerApp.Core.Data;
using RenleMex.BuyerApp.Core.Extensions;
using GalaSoft.MvvmLight;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reactive.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace RenleMex.BuyerApp.Core.Services;

public class LiveSaleService : ObservableObject, ILiveSaleService
{
    private readonly string _saleCode;
    private readonly IBidderSaleSocketFactory _bidderSaleSocketFactory;
    private readonly IApiClient _apiClient;
    private readonly ILiveOnlineUserService _liveOnlineUserService;
    private readonly IAppConfiguration _appConfiguration;
    private readonly IOAuthTokenRepository _tokenRepository;
    private readonly IClerkMessageTranslationService _translationService;
    private readonly IBiddingService _biddingService;
    private readonly IAnalyticsLogger _analyticsLogger;
    private readonly ILogger _logger;

    /// <summary>
    /// Set while connected; cleared by DisconnectSocketAsync or when the socket fails or closes, so
    /// it can be null between sessions.
    /// </summary>
    private IBidderSaleSocket _bidderSaleSocket;
    /// <summary>
    /// Replaced on each ConnectAsync and also used by message fetching and translation, so
    /// cancelling it stops those as well.
    /// </summary>
    private CancellationTokenSource _connectCts;
    /// <summary>
    /// Replaced on each lot change so only the latest lot-details fetch can finish and publish its
    /// result.
    /// </summary>
    private CancellationTokenSource _inventoryDetailsCts;

    private long? _lotId;
    private LiveInventoryDetailsWithUserInformation _liveInventoryDetailsWithUserInformation;
    private ProxyBid _proxyBid;
    private SaleState _saleState = SaleState.Closed;
    private LotStatus _lotStatus = LotStatus.NotStarted;
    private ReserveStatus _reserveStatus;
    private HammerStatus _hammerStatus;
    private Bid? _bid;
    private long? _amount;
    private long? _minimumBidAmount;
    private LiveOnlineVideInformation _videoInformation;
    private bool _fetchingVehicleDetailsInProgress;
    /// <summary>
    /// Null when the interest request failed; lookups then fall back to an empty
    /// InventoriesInterestItemInformation.
    /// </summary>
    private InventoryInterest _inventoryInterest;
    /// <summary>
    /// Message ids from the first message status after connecting; these are never loaded into
    /// Messages.
    /// </summary>
    private List<long> initialMessages;
    /// <summary>
    /// Flips to true on the first message status and is never reset here, so later connects reuse
    /// the first baseline.
    /// </summary>
    private bool fetchedInitialMessages;

    public LiveSaleService(
        string saleCode,
        IBidderSaleSocketFactory bidderSaleSocketFactory,
        IApiClient apiClient,
        ILiveOnlineUserService liveOnlineUserService,
        IAppConfiguration appConfiguration,
        IOAuthTokenRepository tokenRepository,
        IClerkMessageTranslationService translationService,
        IBiddingService biddingService,
        IAnalyticsLogger analyticsLogger,
        ILogger logger = null)
    {
        _saleCode = saleCode;
        _bidderSaleSocketFactory = bidderSaleSocketFactory;
        _apiClient = apiClient;
        _liveOnlineUserService = liveOnlineUserService;
        _appConfiguration = appConfiguration;
        _tokenRepository = tokenRepository;
        _translationService = translationService;
        _biddingService = biddingService;
        _analyticsLogger = analyticsLogger;
        _logger = logger;
    }

    public event EventHandler<AuctionWarningEventArgs> AuctionWarningReceived;
    public event EventHandler<ConnectionLostEventArgs> ConnectionLost;
    public event EventHandler<LotEndedEventArgs> LotEnded;
    public event EventHandler LotDetailsFailed;
    public event EventHandler<MessageReceivedEventArgs> MessageReceived;

    public SaleState SaleState
    {
        get => _saleState;
        private set => Set(ref _saleState, value);
    }

    public LiveInventoryDetailsWithUserInformation LiveInventoryDetailsWithUserInformation
    {
        get => _liveInventoryDetailsWithUserInformation;
        private set => Set(ref _liveInventoryDetailsWithUserInformation, value);
    }

    public ProxyBid ProxyBid
    {
        get => _proxyBid;
        private set => Set(ref _proxyBid, value);
    }

    public LotStatus LotStatus
    {
        get => _lotStatus;
        private set => Set(ref _lotStatus, value);
    }

    public ReserveStatus ReserveStatus
    {
        get => _reserveStatus;
        private set => Set(ref _reserveStatus, value);
    }

    public HammerStatus HammerStatus
    {
        get => _hammerStatus;
        private set => Set(ref _hammerStatus, value);
    }

    public Bid? Bid
    {
        get => _bid;
        private set => Set(ref _bid, value);
    }

    public long? Amount
    {
        get => _amount;
        private set => Set(ref _amount, value);
    }

    public long? MinimumBidAmount
    {
        get => _minimumBidAmount;
        private set => Set(ref _minimumBidAmount, value);
    }

    public bool FetchingVehicleDetailsInProgress
    {
        get => _fetchingVehicleDetailsInProgress;
        private set => Set(ref _fetchingVehicleDetailsInProgress, value);
    }

    public LiveOnlineVideInformation VideoInformation
    {
        get => _videoInformation;
        private set => Set(ref _videoInformation, value);
    }

    public ObservableCollection<LiveOnlineMessage> Messages { get; } = [];

    public long? LotId
    {
        get => _lotId;
        // Only a real change starts a details fetch, so repeated status updates for the same lot
        // do not restart it.
        private set
        {
            if (_lotId == value)
            {
                return;
            }

            _lotId = value;
            UpdateLiveInventoryDetailsInBackground();
        }
    }

    /// <summary>
    /// Starts from a clean state by tearing down any earlier session before the new token source is
    /// created.
    /// </summary>
    public async Task ConnectAsync()
    {
        await DisconnectAsync();

        _connectCts = new CancellationTokenSource();

        try
        {
            // Any step can end with cancellation or a failed reauth. Those are swallowed, and the
            // method returns without a socket.
            var liveOnlineUser = await _liveOnlineUserService.FetchUserInfoAsync(cancellationToken: _connectCts.Token);
            ValidateUserIsBidder(liveOnlineUser);

            // Loaded before the socket opens so that lot details built from socket events can be
            // matched to the user's interests.
            _inventoryInterest = await FetchInventoryInterestAsync(_connectCts.Token);

            CreateBidderSaleSocket();
            await _bidderSaleSocket.OpenAsync();
        }
        catch (RequestCanceledDueToNoReauthException)
        {
        }
        catch (OperationCanceledException)
        {
        }
        catch (ApiResponseException e) when ((int)e.HttpResponse.StatusCode == 403)
        {
            throw new LiveOnlineUserIsNotBidderException();
        }
    }

    /// <summary>
    /// Throws InvalidBiddingParametersException unless a lot and a minimum bid amount are known. It
    /// uses the socket directly, so it needs an open connection.
    /// </summary>
    public async Task PlaceMinimumBidAmountAsync()
    {
        ValidateCurrentLotIdAndMinimumBidAmount();
        await _bidderSaleSocket.PlaceBidAsync((long)LotId, (long)MinimumBidAmount);
    }

    public async Task DisconnectAsync()
    {
        // Cancelling before the socket is closed stops pending user, interest, message and
        // lot-detail requests from the old session.
        _connectCts?.Cancel();
        _inventoryDetailsCts?.Cancel();

        await DisconnectSocketAsync();
    }

    private void ValidateUserIsBidder(LiveOnlineUser liveOnlineUser)
    {
        if (liveOnlineUser.Privilege != LiveOnlineUserPrivilege.Bidder)
        {
            throw new LiveOnlineUserIsNotBidderException();
        }
    }

    private void ValidateCurrentLotIdAndMinimumBidAmount()
    {
        if (!LotId.HasValue || !MinimumBidAmount.HasValue)
        {
            throw new InvalidBiddingParametersException();
        }
    }

    /// <summary>
    /// Builds the socket for this sale code and wires every socket event to this service before
    /// OpenAsync is called.
    /// </summary>
    private void CreateBidderSaleSocket()
    {
        var connectToSaleUri = _appConfiguration.BuildLiveOnlineConnectToSaleUri(_saleCode);
        _bidderSaleSocket = _bidderSaleSocketFactory.CreateBidderSaleSocket(connectToSaleUri, _tokenRepository, _logger);
        _bidderSaleSocket.SaleStatusReceived += OnSaleStatusReceived;
        _bidderSaleSocket.BiddingStatusReceived += OnBiddingStatusReceived;
        _bidderSaleSocket.BidScaleReceived += OnBidScaleReceived;
        _bidderSaleSocket.AuctionWarningReceived += OnAuctionWarningReceived;
        _bidderSaleSocket.MessageStatusReceived += OnMessageStatusReceived;
        _bidderSaleSocket.VideoInformationReceived += OnVideoContextReceived;
        _bidderSaleSocket.Failed += OnSocketFailed;
        _bidderSaleSocket.Closed += OnSocketClosed;
    }

    private void OnVideoContextReceived(object sender, LiveOnlineVideInformationEventArgs e)
    {
        VideoInformation = e.VideoInformation.VideoInformation;
    }

    private void OnSaleStatusReceived(object sender, SaleStatusEventArgs e)
    {
        // The sale status reports lot id 0 when no lot is running; mapping that to null clears the
        // lot details via the LotId setter.
        LotId = e.SaleStatus.CurrentLotId != 0
            ? e.SaleStatus.CurrentLotId
            : null;

        SaleState = e.SaleStatus.State;
    }

    private void OnBiddingStatusReceived(object sender, BiddingStatusEventArgs e)
    {
        LotStatus = e.BiddingStatus.LotStatus;
        // Hammer status is derived from the lot status together with the provisional flag rather
        // than being sent directly.
        HammerStatus = HammerStatusFactory.From(e.BiddingStatus.LotStatus, e.BiddingStatus.IsProvisional);
        ReserveStatus = e.BiddingStatus.ReserveStatus;

        LotId = e.BiddingStatus.LotId != 0
            ? e.BiddingStatus.LotId
            : null;

        Bid = e.BiddingStatus.CurrentBid != null
            ? new Bid(e.BiddingStatus.CurrentBid.BidSource, e.BiddingStatus.CurrentBid.Amount)
            : null;

        // With a current bid, Amount is that bid, and otherwise the asking price. For example, a
        // bid of 1000 gives 1000, and no bid with asking 800 gives 800.
        Amount = e.BiddingStatus.CurrentBid?.Amount ?? e.BiddingStatus.AskingPrice;

        // A standing bid must be beaten by the lot's minimum increment, while an opening bid can
        // match the asking price. Bid 1000 and increment 50 give 1050, and no bid with asking 800
        // gives 800.
        MinimumBidAmount = e.BiddingStatus.CurrentBid != null
            ? Amount + e.BiddingStatus.BidScale.LotMinBidIncrement
            : Amount;

        // Ended lots pass along the last known details and the fetch-in-progress flag, because the
        // details may still be loading.
        if (e.BiddingStatus.LotStatus is LotStatus.Sold or LotStatus.NotSold or LotStatus.Cancelled)
        {
            LotEnded?.Invoke(this, new LotEndedEventArgs(e.BiddingStatus, LiveInventoryDetailsWithUserInformation, LotId, FetchingVehicleDetailsInProgress));
        }
    }

    private void OnBidScaleReceived(object sender, BidScaleEventArgs e)
    {
        // Without a standing bid the minimum stays at the asking price, so a new bid scale only
        // matters once a bid exists.
        if (Bid.HasValue)
        {
            MinimumBidAmount = Amount + e.BidScale.LotMinBidIncrement;
        }
    }

    private void OnAuctionWarningReceived(object sender, AuctionWarningEventArgs e) =>
        AuctionWarningReceived?.Invoke(this, e);

    private void OnSocketFailed(object sender, WebSocketFailureEventArgs e)
    {
        HandleSocketFailedOrClosedEvents(e.Exception);
    }

    private void OnSocketClosed(object sender, WebSocketCloseEventArgs e)
    {
        HandleSocketFailedOrClosedEvents();
    }

    /// <summary>
    /// Runs as async void from the LotId setter, so every failure must be handled here. Each call
    /// cancels the previous fetch first.
    /// </summary>
    private async void UpdateLiveInventoryDetailsInBackground()
    {
        try
        {
            _inventoryDetailsCts?.Cancel();
            _inventoryDetailsCts = new CancellationTokenSource();

            // The lot id is captured once so later lot changes do not alter which lot this run
            // requests.
            var currentLotId = LotId;
            if (!currentLotId.HasValue)
            {
                LiveInventoryDetailsWithUserInformation = null;
                return;
            }

            // The old lot's proxy bid is cleared before loading so it is not shown against the new
            // lot.
            ProxyBid = null;

            FetchingVehicleDetailsInProgress = true;

            var stopWatch = new System.Diagnostics.Stopwatch();
            stopWatch.Start();
            var response = await _apiClient.ExecuteAsync(new LiveOnlineLotHeaderDetailsRequest(currentLotId.Value), _inventoryDetailsCts.Token);
            var liveOnlineVehicleDetails = response.DeserializedResponse;
            // The header gives the registration number needed for the full inventory lookup.
            // Proxy-bid info is fetched only after the details are set, because its URL comes from
            // them.
            await UpdateLiveInventoryDetailsUsingLotHeaderAsync(liveOnlineVehicleDetails);

            stopWatch.Stop();
            _analyticsLogger.LogExecutionTime("Update_Vehicle_Details", stopWatch.ElapsedMilliseconds);

            FetchingVehicleDetailsInProgress = false;

            await GetProxyBiddingInfo();
        }
        catch (RequestCanceledDueToNoReauthException)
        {
            // A failed reauth ends the whole session, not just this lookup.
            await DisconnectAsync();
        }
        catch (ApiException)
        {
            // Resetting LotId re-enters the setter, which starts another background run that
            // clears the lot details because the id is now null.
            LotId = null;
            LotDetailsFailed?.Invoke(this, new EventArgs());
            FetchingVehicleDetailsInProgress = false;
        }
        catch (OperationCanceledException)
        {
        }
    }

    private async Task GetProxyBiddingInfo()
    {
        try
        {
            // This depends on lot details already being set. Any failure here, including a missing
            // URL, leaves ProxyBid null instead of surfacing an error.
            var proxyBiddingInfoUrl = LiveInventoryDetailsWithUserInformation.LiveInventoryDetails.ProxyBiddingInfoUrl;

            var result = await _biddingService.FetchProxyBiddingInfoAsync(proxyBiddingInfoUrl);

            ProxyBid = result.ProxyBid;
        }
        catch
        {
            ProxyBid = null;
        }
    }

    /// <summary>
    /// A failed detail lookup falls back to a minimal record built from the header, so the lot
    /// still shows its registration, lot number and description.
    /// </summary>
    private async Task UpdateLiveInventoryDetailsUsingLotHeaderAsync(LiveOnlineLotHeaderDetails lotHeaderDetails)
    {
        try
        {
            var response = await _apiClient.ExecuteAsync(new LiveInventoryDetailsByRegistrationNumberRequest(lotHeaderDetails.RegistrationNumber), _inventoryDetailsCts.Token);
            var liveInventoryDetails = response.DeserializedResponse;
            var itemInformationForVrm = _inventoryInterest?.GetItemInformationForVrm(liveInventoryDetails.Vrm);

            LiveInventoryDetailsWithUserInformation = new LiveInventoryDetailsWithUserInformation(liveInventoryDetails, itemInformationForVrm ?? new InventoriesInterestItemInformation());
        }
        catch (ApiException e) when (e is not RequestCanceledDueToNoReauthException)
        {
            var liveInventoryDetails = new LiveInventoryDetails
            {
                Vrm = lotHeaderDetails.RegistrationNumber,
                LotNumber = lotHeaderDetails.DisplayId,
                PrimaryVehicleDescription = lotHeaderDetails.FormatDescription()
            };

            // Interest information is matched by registration number in both the success and
            // fallback paths.
            var itemInformationForVrm = _inventoryInterest?.GetItemInformationForVrm(liveInventoryDetails.Vrm);

            LiveInventoryDetailsWithUserInformation = new LiveInventoryDetailsWithUserInformation(liveInventoryDetails, itemInformationForVrm ?? new InventoriesInterestItemInformation());
        }
    }

    /// <summary>
    /// Handlers are detached before closing, so a deliberate close does not raise ConnectionLost
    /// through OnSocketClosed.
    /// </summary>
    private async Task DisconnectSocketAsync()
    {
        if (_bidderSaleSocket == null)
        {
            return;
        }

        UnregisterSocketEvents();
        await _bidderSaleSocket.CloseAsync();
        _bidderSaleSocket = null;
    }

    /// <summary>
    /// Used when the socket fails or closes on its own. The socket is dropped without CloseAsync,
    /// and listeners are told via ConnectionLost, with the exception when there is one.
    /// </summary>
    private void HandleSocketFailedOrClosedEvents(Exception e = null)
    {
        UnregisterSocketEvents();
        _bidderSaleSocket = null;
        ConnectionLost?.Invoke(this, new ConnectionLostEventArgs(e));
    }

    private void UnregisterSocketEvents()
    {
        if (_bidderSaleSocket == null)
        {
            return;
        }

        _bidderSaleSocket.SaleStatusReceived -= OnSaleStatusReceived;
        _bidderSaleSocket.BiddingStatusReceived -= OnBiddingStatusReceived;
        _bidderSaleSocket.BidScaleReceived -= OnBidScaleReceived;
        _bidderSaleSocket.AuctionWarningReceived -= OnAuctionWarningReceived;
        _bidderSaleSocket.MessageStatusReceived -= OnMessageStatusReceived;
        _bidderSaleSocket.Failed -= OnSocketFailed;
        _bidderSaleSocket.Closed -= OnSocketClosed;
    }

    /// <summary>
    /// Inventory interest is optional. Any API error other than a reauth failure gives null, and
    /// the connection still goes ahead.
    /// </summary>
    private async Task<InventoryInterest> FetchInventoryInterestAsync(CancellationToken token)
    {
        try
        {
            var response = await _apiClient.ExecuteAsync(new InventoryInterestRequest(), token).ConfigureAwait(false);
            return response.DeserializedResponse;
        }
        catch (ApiException e) when (e is not RequestCanceledDueToNoReauthException)
        {
            return null;
        }
    }

    /// <summary>
    /// Retries every message in the error state with one request for all clerk messages of the
    /// sale, instead of one request per message.
    /// </summary>
    public async void FetchAllErrorMessagesContent()
    {
        // Indexes are collected before any entry is replaced, because the replacements are new
        // objects and could no longer be found by state.
        var errorMessageIndexes = Messages.Where(message => message.MessageState == MessageState.Error)
            .Select(message => Messages.IndexOf(message))
            .ToList();

        try
        {
            // Marking entries as loading first lets the UI show the retry while the request runs.
            foreach (var index in errorMessageIndexes)
            {
                var existingMessage = Messages[index];
                Messages[index] = NewLoadingMessage(existingMessage.MessageId, existingMessage.LotNumber);
            }

            var response = await _apiClient.ExecuteAsync(new LiveSaleClerkMessagesRequest(_saleCode), _connectCts.Token);
            var allClerkMessages = response.DeserializedResponse;

            foreach (var index in errorMessageIndexes)
            {
                // Each retried message is matched to the bulk response by id. A missing id throws,
                // which falls into the general handler and marks all retried entries as errors
                // again.
                var clerkMessage = allClerkMessages.First(response => response.Id == Messages[index].MessageId);
                try
                {
                    Messages[index] = await NewContentMessage(clerkMessage, Messages[index].MessageId, Messages[index].LotNumber);
                }
                catch (TranslateClerkMessageException)
                {
                    Messages[index] = NewErrorMessage(Messages[index].MessageId, Messages[index].LotNumber);
                }
            }
        }
        catch (OperationCanceledException)
        {

        }
        catch (Exception)
        {
            foreach (var index in errorMessageIndexes)
            {
                Messages[index] = NewErrorMessage(Messages[index].MessageId, Messages[index].LotNumber);
            }
        }
    }

    private void OnMessageStatusReceived(object sender, MessageStatusEventArgs e)
    {
        // The first status only records the existing ids as a baseline, so messages sent before
        // joining are not loaded.
        if (!fetchedInitialMessages)
        {
            this.initialMessages = e.MessageStatus.MessageIds;
            fetchedInitialMessages = true;
            return;
        }

        var currentMessageIds = Messages.Select(clerkMessage => clerkMessage.MessageId).ToList();

        // Only ids that are neither in the baseline nor already listed are loaded, in ascending
        // order. For example, baseline [1,2], listed [3] and status [1,2,3,4,5] load 4 and 5.
        var allNewMessageIds = e.MessageStatus.MessageIds
            .Except(this.initialMessages)
            .Except(currentMessageIds)
            .OrderBy(id => id)
            .ToList();

        FetchMessages(allNewMessageIds);
    }

    private void FetchMessages(List<long> messageIds)
    {
        // The lot number is read once, so all messages in this batch are tagged with the lot shown
        // when the status arrived.
        var lotNumber = _liveInventoryDetailsWithUserInformation?.LiveInventoryDetails?.LotNumber;
        foreach (var item in messageIds)
        {
            LoadMessage(item, lotNumber);
        }
    }

    /// <summary>
    /// Async void, started per message without awaiting, so several loads can run at once and each
    /// handles its own failures.
    /// </summary>
    private async void LoadMessage(long messageId, string lotNumber)
    {
        try
        {
            var loadingMessage = NewLoadingMessage(messageId, lotNumber);
            // A placeholder is added first and its index is remembered so the content can replace
            // it in place.
            Messages.Add(loadingMessage);
            var loadingMessageIndex = Messages.IndexOf(loadingMessage);

            // The request and the translation run on the thread pool, while the Messages update
            // afterwards happens back in this method.
            var response = await Task.Run(
                () => _apiClient.ExecuteAsync(new LiveSaleClerkMessageRequest(messageId, _saleCode), _connectCts.Token));
            var messageContent = response.DeserializedResponse;
            var contentMessage = await Task.Run(() => NewContentMessage(messageContent, messageId, lotNumber));

            Messages[loadingMessageIndex] = contentMessage;

            MessageReceived?.Invoke(this, new MessageReceivedEventArgs(contentMessage));
        }
        catch (OperationCanceledException)
        {

        }
        catch (Exception)
        {
            var errorMessage = NewErrorMessage(messageId, lotNumber);

            // The placeholder is found again by id and loading state rather than by the stored
            // index, because the failure may happen before that index is assigned.
            var loadingMessageIndex = Messages.IndexOf(Messages.First(message => message.MessageState == MessageState.Loading && message.MessageId == messageId));
            Messages[loadingMessageIndex] = errorMessage;

            MessageReceived?.Invoke(this, new MessageReceivedEventArgs(errorMessage));
        }
    }

    private LiveOnlineMessage NewLoadingMessage(long messageId, string lotNumber)
    {
        return new LiveOnlineMessage
        {
            MessageState = MessageState.Loading,
            MessageId = messageId,
            LotNumber = lotNumber
        };
    }

    /// <summary>
    /// Formatting is done by the translation service with the session token, so disconnecting
    /// cancels pending translations.
    /// </summary>
    private async Task<LiveOnlineMessage> NewContentMessage(LiveSaleClerkMessage messageContent, long messageId, string lotNumber)
    {
        LiveOnlineMessage contentMessage = new LiveOnlineMessage();
        contentMessage.MessageState = MessageState.Content;

        string newMessageContent = await _translationService.FormatDisplayMessageAsync(messageContent, _connectCts.Token);

        contentMessage.MessageContent = newMessageContent;

        contentMessage.MessageId = messageId;
        contentMessage.LotNumber = lotNumber;

        return contentMessage;
    }

    private LiveOnlineMessage NewErrorMessage(long messageId, string lotNumber)
    {
        return new LiveOnlineMessage
        {
            MessageState = MessageState.Error,
            MessageId = messageId,
            LotNumber = lotNumber
        };
    }
}
