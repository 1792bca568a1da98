/*
 * Renders a tracked vehicle card in a sectioned list, with swipe-out buttons to untrack the
 * vehicle or open its notes. The constructor looks up every view, attaches a swipe listener and
 * wires all click handlers once. Bind stores the VehicleCellViewModel, closes any open swipe and
 * runs a series of setup steps, each writing one part of the card from the model. Taps go to the
 * model's commands or to ItemSelectedListener, reading the model bound at tap time. SafeDispose
 * cancels a pending Picasso load and clears the vehicle image.
 */
using System;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using RenleMex.BuyerApp.Core.Extensions;
using RenleMex.BuyerApp.Core.Helpers;
using RenleMex.BuyerApp.Core.ViewModels.VehicleLists;
using RenleMex.BuyerApp.Core.Views;
using RenleMex.BuyerApp.Droid.Adapters;
using RenleMex.BuyerApp.Droid.Extensions;
using RenleMex.BuyerApp.Droid.Helpers;
using RenleMex.BuyerApp.Droid.ItemDecoration;
using Com.Daimajia.Swipe;
using GalaSoft.MvvmLight.Helpers;
using static Org.Ixretix.Stickyheaders.SectioningAdapter;
using Square.Picasso;
using Task = System.Threading.Tasks.Task;

namespace RenleMex.BuyerApp.Droid.ViewHolders.VehicleLists
{
    public class TrackedVehicleViewHolder : ItemViewHolder, ISwipeableCell, ISelectableViewHolder<VehicleCellViewModel>, IVerticalDecoratedViewHolder, ISafeDisposable
    {
        /// <summary>
        /// Coloured indicator; SetupBasicInfo sets its visibility from the model and its colour
        /// from the lot status.
        /// </summary>
        View _timelineSeparatorView;

        TextView _headerTextView;
        ImageView _headerImageView;
        View _headerSeparator;
        RelativeLayout _vehicleRoot;

        ImageView _vehicleImageView;

        TextView _registrationNumberTextView;
        TextView _lotNumberTextView;
        TextView _descriptionTextView;
        TextView _saleTextView;

        RelativeLayout _capPriceLayout;
        TextView _capPriceTextView;
        TextView _capPriceValueTextView;

        RelativeLayout _mileageLayout;
        TextView _mileageTextView;
        TextView _mileageValueTextView;
        TextView _mileageStatusTextView;


        RelativeLayout _notesLayout;
        TextView _notesTextView;

        Button _enterSaleButton;

        SwipeLayout _swipeLayout;
        RelativeLayout _swipeUntrackLayout;
        TextView _swipeUntrackTextView;
        RelativeLayout _swipeNotesLayout;
        TextView _swipeNotesTextView;

        /// <summary>
        /// Card background host; SetupBorder swaps its drawable.
        /// </summary>
        LinearLayout _cardSubChild;

        /// <summary>
        /// The model currently shown; every click handler reads it when tapped, so a reused card
        /// acts on its latest model.
        /// </summary>
        VehicleCellViewModel _viewModel;
        readonly Android.Content.Context _context;

        /// <summary>
        /// swipeableCellLifecycleListener is handed on, together with this holder, to the
        /// SwipeListener attached below.
        /// </summary>
        public TrackedVehicleViewHolder(View view, ISwipeableCellLifecycleListener swipeableCellLifecycleListener) : base(view)
        {
            _vehicleRoot = view.FindViewById<RelativeLayout>(Resource.Id.WatchListVehicleCell_Root);

            _timelineSeparatorView = view.FindViewById(Resource.Id.WatchListVehicleCell_TimelineIndicator);

            _headerTextView = view.FindViewById<TextView>(Resource.Id.WatchListVehicleCell_HeaderTextView);
            _headerImageView = view.FindViewById<ImageView>(Resource.Id.WatchListVehicleCell_HeaderImageView);
            _headerSeparator = view.FindViewById<View>(Resource.Id.WatchListVehicleCell_HeaderSeparator);

            _vehicleImageView = view.FindViewById<ImageView>(Resource.Id.WatchListVehicleCell_VehicleImageView);

            _registrationNumberTextView = view.FindViewById<TextView>(Resource.Id.WatchListVehicleCell_RegistrationNumberTextView);
            _lotNumberTextView = view.FindViewById<TextView>(Resource.Id.WatchListVehicleCell_LotNumberTextView);
            _descriptionTextView = view.FindViewById<TextView>(Resource.Id.WatchListVehicleCell_DescriptionTextView);
            _capPriceTextView = view.FindViewById<TextView>(Resource.Id.WatchListVehicleCell_CapPriceTextView);
            _capPriceValueTextView = view.FindViewById<TextView>(Resource.Id.WatchListVehicleCell_CapPriceValueTextView);
            _mileageTextView = view.FindViewById<TextView>(Resource.Id.WatchListVehicleCell_MileageTextView);
            _mileageStatusTextView = view.FindViewById<TextView>(Resource.Id.WatchListVehicleCell_MileageStatusTextView);
            _mileageValueTextView = view.FindViewById<TextView>(Resource.Id.WatchListVehicleCell_MileageValueTextView);
            _saleTextView = view.FindViewById<TextView>(Resource.Id.WatchListVehicleCell_SaleTypeTextView);
            _notesTextView = view.FindViewById<TextView>(Resource.Id.WatchListVehicleCell_NoteTextView);

            _capPriceLayout = view.FindViewById<RelativeLayout>(Resource.Id.WatchListVehicleCell_CapPriceLabelLayout);
            _mileageLayout = view.FindViewById<RelativeLayout>(Resource.Id.WatchListVehicleCell_MileageLabelLayout);
            _notesLayout = view.FindViewById<RelativeLayout>(Resource.Id.WatchListVehicleCell_NoteLabelLayout);
            _enterSaleButton = view.FindViewById<Button>(Resource.Id.WatchListVehicleCell_EnterSaleButton);

            _swipeLayout = view.FindViewById<SwipeLayout>(Resource.Id.WatchListVehicleCell_SwipeLayout);

            _swipeUntrackLayout = view.FindViewById<RelativeLayout>(Resource.Id.WatchListVehicleCell_SwipeRemove);
            _swipeUntrackTextView = view.FindViewById<TextView>(Resource.Id.WatchListVehicleCell_SwipeRemoveText);

            _swipeNotesLayout = view.FindViewById<RelativeLayout>(Resource.Id.WatchListVehicleCell_SwipeNotes);
            _swipeNotesTextView = view.FindViewById<TextView>(Resource.Id.WatchListVehicleCell_SwipeNotesText);

            _cardSubChild = view.FindViewById<LinearLayout>(Resource.Id.WatchListVehicleCell_CardSubChild);

            _swipeLayout.AddSwipeListener(new SwipeListener(this, swipeableCellLifecycleListener));

            // Handlers are attached once here rather than in Bind, so rebinding a recycled card
            // never adds duplicate subscriptions.
            _swipeUntrackLayout.Click += SwipeUntrackClicked;
            _swipeNotesLayout.Click += SwipeNotesClicked;
            // The notes row and the swipe notes button share one handler, so either one closes the
            // swipe and runs NotesCommand.
            _notesLayout.Click += SwipeNotesClicked;
            _vehicleRoot.Click += ItemSelected;
            _enterSaleButton.Click += EnterSaleButtonClicked;

            _context = view.Context;
        }

        public IItemSelectedListener<VehicleCellViewModel> ItemSelectedListener { get; set; }

        /// <summary>
        /// Top and bottom separators read the same caption height dimension, converted to whole
        /// pixels for the screen density.
        /// </summary>
        public int TopSeparatorHeightInPixels => ItemView.Resources
            .GetDimensionPixelSize(Resource.Dimension.watchlistVehicle_CellCaptionHeight_28dp);

        public int BottomSeparatorHeightInPixels => ItemView.Resources
            .GetDimensionPixelSize(Resource.Dimension.watchlistVehicle_CellCaptionHeight_28dp);

        public void Bind(VehicleCellViewModel viewModel)
        {
            _viewModel = viewModel;
            // Passing false closes without animation, so a card that was swiped open while showing
            // another vehicle appears closed at once.
            _swipeLayout.Close(false);

            // Most setup steps below set a value in both branches of their condition, because a
            // recycled card keeps whatever the previous vehicle left.
            LoadImage();
            SetupHeader();
            SetupBorder();
            SetupBasicInfo();
            FormatCapClean();
            FormatMileage();
            FormatSale();
            SetupNotes();
            SetupSwipeLayout();
            SetupEnterSaleButton();
        }

        /// <summary>
        /// Used by the untrack and notes handlers before they run their commands, so the revealed
        /// buttons close.
        /// </summary>
        public void Close(bool animated = true)
        {
            _swipeLayout.Close();
        }

        public void SafeDispose()
        {
            // Cancelling first stops a load still in flight from writing into the view after it
            // has been cleared.
            Picasso.Get().CancelRequest(_vehicleImageView);
            _vehicleImageView.SetImageBitmap(null);
        }

        #region Setup Cell

        void LoadImage()
        {
            // Clips drawing to the view's outline, which Android takes from the background by
            // default.
            _vehicleImageView.ClipToOutline = true;

            if (_viewModel.ImageLink.IsValidUri())
            {
                // Fit and CenterInside scale the image to the view's bounds, and hero_default
                // shows until the image arrives. A new Into on the same view replaces any earlier
                // request for it.
                Picasso
                    .Get()
                    .Load(_viewModel.ImageLink)
                    .Fit()
                    .CenterInside()
                    .Placeholder(Resource.Drawable.hero_default)
                    .Into(_vehicleImageView);
            }
            else
            {
                // With no valid link, any request left over from this view's previous vehicle is
                // cancelled so its image can't land on this card, and the default picture is shown
                // instead.
                Picasso.Get().CancelRequest(_vehicleImageView);
                _vehicleImageView.SetImageResource(Resource.Drawable.hero_default);
            }
        }

        void SetupHeader()
        {
            // GetDrawableId maps the model's header image value to a drawable resource.
            _headerImageView.SetImageResource(_viewModel.HeaderImage.GetDrawableId());
            _headerTextView.Text = _viewModel.HeaderText;
        }

        void SetupBorder()
        {
            // When ShouldDisplayBorder is set, the card gets the dark background; otherwise it
            // gets the plain one.
            if (_viewModel.ShouldDisplayBorder)
            {
                _cardSubChild.SetBackgroundResource(Resource.Drawable.watchlistItemDark);
            }
            else
            {
                _cardSubChild.SetBackgroundResource(Resource.Drawable.watchlistItem);
            }
        }

        void SetupBasicInfo()
        {
            _timelineSeparatorView.Visibility = _viewModel.ShouldDisplayTimelineIndicator ? ViewStates.Visible : ViewStates.Gone;
            _registrationNumberTextView.Text = _viewModel.RegistrationNumber;
            _descriptionTextView.Text = _viewModel.VehicleDescription;
            _timelineSeparatorView.SetBackgroundColor(_viewModel.LotStatus.GetTimelineColor(_context));

            // Both branches reset text, size, colour and typeface, since a reused view would
            // otherwise keep the other branch's styling. GetDimension already returns pixels for
            // the screen density, so the size is applied as Px to avoid scaling it twice: a 10dp
            // dimension at density 3 returns 30, which is set as 30 pixels.
            if (_viewModel.HasLotNumber)
            {
                _lotNumberTextView.Text = _viewModel.LotNumber;
                _lotNumberTextView.SetTextSize(Android.Util.ComplexUnitType.Px, _context.Resources.GetDimension(Resource.Dimension.watchlistVehicle_LotNumberLabelText_15dp));
                _lotNumberTextView.SetTextColor(_context.GetColorCompat(Resource.Color.text100));
                _lotNumberTextView.Typeface = Typeface.DefaultFromStyle(TypefaceStyle.Bold);
            }
            else
            {
                _lotNumberTextView.Text = _viewModel.MissingLotNumberLabel;
                _lotNumberTextView.SetTextSize(Android.Util.ComplexUnitType.Px, _context.Resources.GetDimension(Resource.Dimension.watchlistVehicle_MissingLotNumberLabelText_12dp));
                _lotNumberTextView.SetTextColor(_context.GetColorCompat(Resource.Color.text50));
                _lotNumberTextView.Typeface = Typeface.DefaultFromStyle(TypefaceStyle.Normal);
            }
        }

        void FormatCapClean()
        {
            // Invisible keeps the cap price area's space so neighbouring views don't move; while
            // hidden, its texts keep their old values.
            if (!_viewModel.ShouldDisplayCapPrice)
            {
                _capPriceLayout.Visibility = ViewStates.Invisible;
            }
            else
            {
                _capPriceLayout.Visibility = ViewStates.Visible;
                _capPriceTextView.Text = _viewModel.CapPriceLabel;
                _capPriceValueTextView.Text = _viewModel.CapPriceValue;
            }
        }

        private void FormatMileage()
        {
            // Mileage has no visibility rule here; all three texts are set on every bind.
            _mileageTextView.Text = _viewModel.MileageLabel;
            _mileageValueTextView.Text = _viewModel.MileageValue;
            _mileageStatusTextView.Text = _viewModel.MileageWarrantyStatus;
        }

        void FormatSale()
        {
            // A null or empty sale type gives Gone, so the sale label takes no space.
            _saleTextView.Visibility = string.IsNullOrEmpty(_viewModel.SaleTypeName) ? ViewStates.Gone : ViewStates.Visible;
            _saleTextView.Text = _viewModel.SaleTypeName;
        }

        void SetupNotes()
        {
            // The note text is set even when the notes row is hidden.
            _notesLayout.Visibility = _viewModel.ShouldDisplayNotes ? ViewStates.Visible : ViewStates.Gone;
            _notesTextView.Text = _viewModel.VehicleNote;
        }

        void SetupSwipeLayout()
        {
            // Titles for the two buttons that swiping reveals.
            _swipeUntrackTextView.Text = _viewModel.UntrackButtonTitle;
            _swipeNotesTextView.Text = _viewModel.NotesButtonTitle;
        }

        void SetupEnterSaleButton()
        {
            _enterSaleButton.Text = _viewModel.EnterSaleButtonTitle;
            // Gone when ShouldDisplayEnterSale is false, so the button takes no space.
            _enterSaleButton.Visibility = _viewModel.ShouldDisplayEnterSale ? ViewStates.Visible : ViewStates.Gone;
        }

        #endregion

        void EnterSaleButtonClicked(object sender, EventArgs e)
        {
            // This command and the two below run with a null parameter; what they do is decided by
            // the model.
            _viewModel.EnterSaleCommand.Execute(null);
        }

        void SwipeUntrackClicked(object sender, EventArgs e)
        {
            // Closing first starts the swipe buttons closing before the command runs.
            Close();
            _viewModel.UntrackCommand.Execute(null);
        }

        void SwipeNotesClicked(object sender, EventArgs e)
        {
            Close();
            _viewModel.NotesCommand.Execute(null);
        }

        private void ItemSelected(object sender, EventArgs e)
        {
            // Hands the model bound at tap time to the listener.
            ItemSelectedListener.OnItemSelected(_viewModel);
        }
    }
}
