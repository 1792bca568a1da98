/*
 * Pager page for the image gallery. Bind loads the image into a zoomable view through Picasso, and
 * zoom-end events are forwarded to the bound view model. SafeDispose cancels the pending load and
 * drops the listener and bitmap when the page is torn down.
 */
using Android.Views;
using Android.Widget;
using RenleMex.BuyerApp.Core.Extensions;
using RenleMex.BuyerApp.Core.Helpers;
using RenleMex.BuyerApp.Core.ViewModels.VehicleDetails;
using RenleMex.BuyerApp.Droid.Adapters;
using RenleMex.BuyerApp.Droid.Views;
using Square.Picasso;
using Picasso = Square.Picasso.Picasso;

namespace RenleMex.BuyerApp.Droid.ViewHolders.VehicleDetails;

public class ImageGalleryCellViewHolder : PagerAdapterViewHolder<VehicleImageGalleryCellViewModel>, ISafeDisposable,
    ZoomImageView.IOnZoomEndedListener
{
    private readonly RenleMex.BuyerApp.Droid.Views.ZoomImageView _imageView;
    private VehicleImageGalleryCellViewModel _viewModel;

    public ImageGalleryCellViewHolder(View itemView)
        : base(itemView)
    {
        _imageView = itemView.FindViewById<RenleMex.BuyerApp.Droid.Views.ZoomImageView>(Resource.Id.gallery_zoomimageview);
        // OnZoomEnded dereferences _viewModel, so it relies on Bind having run before any zoom
        // ends.
        _imageView.OnZoomEndedListener = this;
    }

    public override void Bind(VehicleImageGalleryCellViewModel viewModel)
    {
        _viewModel = viewModel;

        string? imageUri = viewModel.ImageUri;
        if (imageUri.IsValidUri())
        {
            // NoStore keeps the response out of the disk cache, and Downscale limits the width to
            // 2048 pixels before display.
            Picasso.Get()!.Load(imageUri)
                .NetworkPolicy(NetworkPolicy.NoStore)
                .Placeholder(Resource.Drawable.Loading_ImageView)
                .Transform(new Downscale())
                .Into(_imageView);
        }
        else
        {
            // Missing or invalid URIs show the loading drawable instead of an image.
            _imageView.SetImageResource(Resource.Drawable.Loading_ImageView);
        }
    }

    public void OnZoomEnded()
    {
        _viewModel!.OnZoomEnded();
    }

    public void SafeDispose()
    {
        Picasso.Get()!.CancelRequest(_imageView);
        _imageView.OnZoomEndedListener = null;
        _imageView.SetImageBitmap(null);
    }
}
