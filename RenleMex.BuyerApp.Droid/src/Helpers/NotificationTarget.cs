/*
 * Loads an image into a bitmap through Picasso and turns its target callbacks into an awaitable
 * task. LoadImage starts the load, waits until OnBitmapLoaded or OnBitmapFailed completes the task
 * source, then runs the caller's action.
 */
using System;
using System.Threading.Tasks;
using Android.Graphics;
using Android.Graphics.Drawables;
using Microsoft.AppCenter.Crashes;
using Square.Picasso;

namespace RenleMex.BuyerApp.Droid.Helpers;

public class NotificationTarget : Java.Lang.Object, ITarget
{
    private TaskCompletionSource _taskCompletionSource;
    public Bitmap? ImageBitmap { get; private set; }

    public NotificationTarget()
    {
        ImageBitmap = null;
    }
    
    public async Task LoadImage(string imageUrl, Action action)
    {
        // Created before Into, because Picasso may report a memory-cached bitmap during that call.
        _taskCompletionSource = new TaskCompletionSource();

        try
        {
            Picasso.Get()
                .Load(imageUrl)
                .Placeholder(Resource.Drawable.car_default)
                .Into(this);

            await _taskCompletionSource.Task;
        }
        catch (Exception e)
        {
            Crashes.TrackError(e);
        }

        // Runs whether or not loading succeeded; ImageBitmap is not cleared first, so after a
        // failure it holds null or an earlier bitmap.
        action();
    }

    public void OnBitmapFailed(Java.Lang.Exception? exception, Drawable? errorDrawable)
    {
        _taskCompletionSource.TrySetException(exception);
    }

    public void OnBitmapLoaded(Bitmap? bitmap, Picasso.LoadedFrom loadedFrom)
    {
        ImageBitmap = bitmap;

        _taskCompletionSource.TrySetResult();
    }

    public void OnPrepareLoad(Drawable? placeHolderDrawable)
    {
    }
}
