/*
 * Sticky-header section header that shows a message group's lot name. Bind detaches the previous
 * binding, stores the new view model and binds DisplayName one way to the header text, so later
 * name changes reach the view. SafeDispose detaches the binding when the holder is discarded.
 */
using Android.Widget;
using RenleMex.BuyerApp.Core.Helpers;
using RenleMex.BuyerApp.Core.ViewModels.LiveSale.Messages;
using RenleMex.BuyerApp.Droid.Extensions;
using GalaSoft.MvvmLight.Helpers;
using static Org.Ixretix.Stickyheaders.SectioningAdapter;
using System.Collections.Generic;

namespace RenleMex.BuyerApp.Droid.ViewHolders.LiveSale.Messages
{
    public class LiveSaleMessageGroupViewHolder : HeaderViewHolder, ISafeDisposable
    {
        private TextView _lotTextView;
        private LiveSaleMessagesGroupViewModel _viewModel;
        private readonly List<Binding> _bindings = new List<Binding>();

        public LiveSaleMessageGroupViewHolder(Android.Views.View view) : base(view)
        {
            _lotTextView = view.FindViewById<TextView>(Resource.Id.liveSaleMessageAdapter_lotHeader_LotTextView);
        }

        public void SafeDispose()
        {
            Unbind();
        }

        public void Bind(LiveSaleMessagesGroupViewModel viewModel)
        {
            Unbind();
            // Stored before the binding is created, because the binding's source expression reads
            // _viewModel.
            _viewModel = viewModel;
            Bind();
        }

        private void Unbind()
        {
            _bindings.DetachAll();
        }

        private void Bind()
        {
            _bindings.Add(this.SetBinding(() => _viewModel.DisplayName, () => _lotTextView.Text));
        }
    }
}
