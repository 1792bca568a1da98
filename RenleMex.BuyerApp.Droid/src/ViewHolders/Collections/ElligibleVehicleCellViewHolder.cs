/*
 * Shows one vehicle that can be collected, as an item of a sticky-header sectioned list with a
 * selection checkbox and a booking button. A tap on the card or on the checkbox overlay toggles
 * the view model's IsSelected. A binding on that property then updates the checkbox and the card
 * border, so the look of the selection changes only through the view model. Bind detaches the
 * previous binding and command, fills the texts and starts a Picasso image load. SafeDispose
 * cancels that load, drops the bitmap and detaches everything when the holder is released.
 */
using System.ComponentModel;
using Android.Content;
using Android.Views;
using Android.Widget;
using RenleMex.BuyerApp.Core.Extensions;
using RenleMex.BuyerApp.Core.Helpers;
using RenleMex.BuyerApp.Core.ViewModels.Collections;
using RenleMex.BuyerApp.Droid.Extensions;
using GalaSoft.MvvmLight.Helpers;
using Google.Android.Material.Card;
using static Org.Ixretix.Stickyheaders.SectioningAdapter;
using Square.Picasso;
using static RenleMex.BuyerApp.Droid.Extensions.BindingsExtensions;

namespace RenleMex.BuyerApp.Droid.ViewHolders.Collections;

public class ElligibleVehicleCellViewHolder : ItemViewHolder, ISafeDisposable
{
    // UI components
    private readonly FrameLayout _cardView;
    private readonly ImageView _elligibleVehicleImageView;
    private readonly TextView _registrationNumberTextView;
    private readonly TextView _elligibleVehicleDescriptionTextView;
    /// <summary>
    /// Set only from HandleSelectionState; taps are handled on the overlay view, so the checked
    /// state always follows IsSelected.
    /// </summary>
    private CheckBox _elligibleVehicleCheckbox;
    private View _elligibleVehicleCheckboxOverlayView;
    private readonly TextView _elligibleVehicleInfoTextView;
    private readonly TextView _bookingButton;

    private readonly Context _context;

    // Data
    private EligibleForCollectionVehicleCellViewModel _viewModel;

    // (un)Binding
    private readonly List<GalaSoft.MvvmLight.Helpers.Binding> _bindings = new List<GalaSoft.MvvmLight.Helpers.Binding>();

    private readonly List<EventToCommandInfo> _eventToCommandInfo = new List<EventToCommandInfo>();
    
    public ElligibleVehicleCellViewHolder(View view) : base(view)
    {
        // UI components

        _cardView = view.FindViewById<FrameLayout>(Resource.Id.eligible_vehicle_cell_card_view);
        _elligibleVehicleImageView = view.FindViewById<ImageView>(Resource.Id.eligibleVehicleImageView);
        _registrationNumberTextView = view.FindViewById<TextView>(Resource.Id.registrationNumberTextView);
        _elligibleVehicleDescriptionTextView = view.FindViewById<TextView>(Resource.Id.elligibleVehicleDescriptionTextView);
        _elligibleVehicleInfoTextView = view.FindViewById<TextView>(Resource.Id.elligibleVehicleInfoTextView);
        _elligibleVehicleCheckbox = view.FindViewById<CheckBox>(Resource.Id.elligibleVehicleCheckbox);
        _elligibleVehicleCheckboxOverlayView = view.FindViewById<View>(Resource.Id.elligibleVehicleCheckboxOverlay);
        _bookingButton = view.FindViewById<TextView>(Resource.Id.eligibleVehicleCellBookingButton);
        
        // Attached once per holder rather than per bind; the handler reads whatever _viewModel is
        // current when tapped, so it needs no detaching on rebind.
        _cardView.Click += ElligibleVehicleSelected;
        _elligibleVehicleCheckboxOverlayView.Click += ElligibleVehicleSelected;

        _context = view.Context;

    }
    public void SafeDispose()
    {
        Picasso.Get().CancelRequest(_elligibleVehicleImageView); // if we're loading, stop it because now we're done.
        _elligibleVehicleImageView.SetImageBitmap(null); // do our best to clear out references to the image (Note: SetImageBitmap does not recycle the old one.)

        Unbind();
    }

    public void Bind(EligibleForCollectionVehicleCellViewModel viewModel)
    {
        Unbind(); // if we have existing bindings unbind
        _viewModel = viewModel;
        Bind(); // bind to new view model
    }

    private void Bind()
    {
        _elligibleVehicleDescriptionTextView.Text = _viewModel.Description;
        _registrationNumberTextView.Text = _viewModel.RegistrationNumber;
        _elligibleVehicleInfoTextView.Text = _viewModel.SaleDate;
        _bookingButton.Text = _viewModel.BookCollectionButtonTitle;

        // Bind selection state
        _bindings.Add(this.SetBinding(() => _viewModel.IsSelected).WhenSourceChanges(HandleSelectionState));

        // Load in images with Picasso
        LoadImage();

        // Bind command to button
        _eventToCommandInfo.Add(_bookingButton.SetDetachableClickCommand(_viewModel.BookCollectionCommand));
    }

    private void Unbind()
    {
        _bindings.DetachAll();
        _eventToCommandInfo.DetachAll();
    }

    /// <summary>
    /// Runs when the binding reports a change of IsSelected. Both branches set the checkbox and the
    /// background, so a recycled card never keeps the border of a previously selected vehicle.
    /// </summary>
    private void HandleSelectionState()
    {
        if (_viewModel.IsSelected)
        {
            _elligibleVehicleCheckbox.Checked = true;
            _cardView.Background = ItemView.Context.GetDrawableCompat(Resource.Drawable.shape_card_view_border);
        }
        else
        {
            _elligibleVehicleCheckbox.Checked = false;
            _cardView.Background = ItemView.Context.GetDrawableCompat(Resource.Drawable.shape_card_view_white);
        }
    }

    /// <summary>
    /// Toggles rather than sets, so a second tap on the same card deselects it: false becomes true,
    /// then true becomes false.
    /// </summary>
    private void ElligibleVehicleSelected(object sender, EventArgs e)
    {
        _viewModel.IsSelected = !_viewModel.IsSelected;
    }

    private void LoadImage()
    {
        // Clips the image to the view's outline, so the picture takes the shape of that outline
        // rather than drawing past it.
        _elligibleVehicleImageView.ClipToOutline = true;

        // On an invalid link any pending request for this view is cancelled first, so a load
        // started for the previous vehicle cannot later overwrite the placeholder.
        if (!_viewModel.ImageLink.IsValidUri())
        {
            Picasso.Get().CancelRequest(_elligibleVehicleImageView);
            _elligibleVehicleImageView.SetImageResource(Resource.Drawable.empty_image);
            return;
        }

        // Fit with CenterInside scales the picture to lie wholly inside the view's measured size
        // without cropping; empty_image is shown until it arrives.
        Picasso.Get()
            .Load(_viewModel.ImageLink)
            .Fit()
            .CenterInside()
            .Placeholder(Resource.Drawable.empty_image)
            .Into(_elligibleVehicleImageView);
    }
}
