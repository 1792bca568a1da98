/*
 * Pager page for a vehicle details image. Bind loads the URI with Picasso over a placeholder and
 * skips the caches when the view model asks for a forced refresh. SafeDispose cancels the load and
 * clears the bitmap.
 */
using Android.Views;
using Android.Widget;
using RenleMex.BuyerApp.Core.Extensions;
using RenleMex.BuyerApp.Core.Helpers;
using RenleMex.BuyerApp.Core.ViewModels.VehicleDetails;
using RenleMex.BuyerApp.Droid.Adapters;
using Square.Picasso;
using Picasso = Square.Picasso.Picasso;

namespace RenleMex.BuyerApp.Droid.ViewHolders.VehicleDetails;

public class VehicleDetailsImageCellViewHolder : PagerAdapterViewHolder<VehicleDetailsImageViewModel>, ISafeDisposable
{
    private readonly ImageView _imageView;

    public VehicleDetailsImageCellViewHolder(View itemView)
        : base(itemView)
    {
        _imageView = itemView.FindViewById<ImageView>(Resource.Id.VehicleDetails__image);
    }

    public override void Bind(VehicleDetailsImageViewModel viewModel)
    {
        string? imageUri = viewModel.VehicleDetailsUri;
        if (imageUri.IsValidUri())
        {
            RequestCreator requestCreator = Picasso.Get()
                .Load(imageUri);

            if (viewModel.ShouldForceRefreshImage)
            {
                // OnRefresh is called as soon as the uncached request is set up, before the image
                // has loaded.
                viewModel.OnRefresh();
                // NoCache on both policies skips the disk and memory caches for this request.
                // RequestCreator methods update the same builder, so the placeholder call below
                // still carries them.
                requestCreator.NetworkPolicy(NetworkPolicy.NoCache)
                    .MemoryPolicy(MemoryPolicy.NoCache);
            }

            requestCreator.Placeholder(Resource.Drawable.Image_Placeholder)
                .Into(_imageView);
        }
        else
        {
            _imageView.SetImageResource(Resource.Drawable.Image_Placeholder);
        }
    }

    public void SafeDispose()
    {
        Picasso.Get()!.CancelRequest(_imageView);
        _imageView.SetImageBitmap(null);
    }
}
