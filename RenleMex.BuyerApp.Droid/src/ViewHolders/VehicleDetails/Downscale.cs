/*
 * Picasso transformation that limits bitmap width to 2048 pixels and keeps the aspect ratio.
 */
using Android.Graphics;
using Square.Picasso;

namespace RenleMex.BuyerApp.Droid.ViewHolders.VehicleDetails;

internal class Downscale : Java.Lang.Object, ITransformation
{
    public string Key => "scale";

    public Bitmap Transform(Bitmap source)
    {
        const int maxImageSize = 2048;
        if (source.Width <= maxImageSize)
        {
            return source;
        }

        // Only the width is compared. For example, 4096x3072 gives a ratio of 0.75 and a 2048x1536
        // result.
        float aspectRatio = (float)source.Height / (float)source.Width;
        int scaledHeight = (int)(maxImageSize * aspectRatio);
        Bitmap result = Bitmap.CreateScaledBitmap(source, maxImageSize, scaledHeight, false);
        // Picasso expects the source to be recycled when the transformation returns a different
        // bitmap.
        source.Recycle();

        return result;
    }
}
