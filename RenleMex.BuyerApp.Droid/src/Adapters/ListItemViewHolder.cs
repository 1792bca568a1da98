/*
 * Base view holder for list rows. It keeps the row's root view, and each subclass fills that view
 * from one element every time Bind is called.
 */
using System;
using Android.Views;
using RenleMex.BuyerApp.Core.Collections;
using static Android.Views.View;

namespace RenleMex.BuyerApp.Droid.Adapters
{
    public abstract class ListItemViewHolder<TElement> : Java.Lang.Object
    {
        public View ItemView { get; }

        public ListItemViewHolder(View itemView)
        {
            ItemView = itemView;
        }

        public abstract void Bind(TElement element);
    }
}
