/*
 * Base page holder that keeps the view given at construction; subclasses implement Bind to fill it
 * from one element.
 */
using System;
using Android.Views;

namespace RenleMex.BuyerApp.Droid.Adapters
{
    public abstract class PagerAdapterViewHolder<TElement> : Java.Lang.Object
    {
        public abstract void Bind(TElement element);

        public PagerAdapterViewHolder(View itemView) => ItemView = itemView;

        public View ItemView { get; }
    }
}
