/*
 * A saved search row inside a swipe view; a tap opens the search, and a swipe shows a delete
 * action. The holder acts as the SwipeView's listener and passes its open, close and swipe-start
 * events to the lifecycle listener given to the constructor, which may be null. Bind sets the name
 * and the delete label, then collapses the swipe view without animation, so a recycled row never
 * shows as still open. A full swipe and a tap on the delete text both end the same way: the row
 * collapses, then the view model's delete command runs.
 */
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using RenleMex.BuyerApp.Core.ViewModels.Search;
using RenleMex.BuyerApp.Core.Views;
using RenleMex.BuyerApp.Droid.Adapters;
using RenleMex.BuyerApp.Droid.Views;

namespace RenleMex.BuyerApp.Droid.ViewHolders.Search
{
    public class SavedSearchCellViewHolder : RecyclerView.ViewHolder, ISelectableViewHolder<SavedSearchCellViewModel>, ISwipeableCell, SwipeView.IOnSwipeListener
    {
        private readonly TextView _nameTextView;
        private readonly SwipeView _swipeView;
        private TextView _deleteSearchText;
        private SavedSearchCellViewModel _viewModel;
        private readonly ISwipeableCellLifecycleListener _swipeableCellLifecycleListener;

        public SavedSearchCellViewHolder(View view, ISwipeableCellLifecycleListener swipeableCellLifecycleListener) : base(view)
        {
            _swipeView = view.FindViewById<SwipeView>(Resource.Id.swipeView);
            _nameTextView = view.FindViewById<TextView>(Resource.Id.name_text_view);
            _deleteSearchText = view.FindViewById<TextView>(Resource.Id.delete_search_text);
            // The handler is subscribed only once, here; it reads _viewModel when the tap happens,
            // so it always acts on the item that Bind set last.
            _deleteSearchText.Click += OnDeleteTapped;

            _swipeableCellLifecycleListener = swipeableCellLifecycleListener;
            _swipeView.Listener = this;
            // Taps on the swipe view's content are routed here, not through a Click handler on the
            // item view.
            _swipeView.OnViewTapped = OnItemTapped;
        }

        public IItemSelectedListener<SavedSearchCellViewModel> ItemSelectedListener { get; set; }

        public void Bind(SavedSearchCellViewModel element)
        {
            _nameTextView.Text = element.Name;
            _viewModel = element;
            _deleteSearchText.Text = _viewModel.DeleteText;
            _swipeView.Collapse(false);
        }

        public void AnimateTranslation()
        {
            _swipeView.Nudge();
        }

        public void OnClosed()
        {
            _swipeableCellLifecycleListener?.OnCellClosed(this);
        }

        public void OnOpened()
        {
            _swipeableCellLifecycleListener?.OnCellOpened(this);
        }

        public void OnSwipeStarted()
        {
            _swipeableCellLifecycleListener?.OnCellSwiping(this);
        }

        /// <summary>
        /// The collapse is animated by default; Bind passes false so that a reused row closes at
        /// once.
        /// </summary>
        public void Close(bool animated = true)
        {
            _swipeView.Collapse(animated);
        }

        public void OnFullySwiped()
        {
            Close();
            // The row is collapsed first, then DeleteCommand runs with a null parameter, the same
            // order as in OnDeleteTapped.
            _viewModel.DeleteCommand.Execute(null);
        }

        private void OnItemTapped()
        {
            ItemSelectedListener?.OnItemSelected(_viewModel);
        }

        private void OnDeleteTapped(object sender, System.EventArgs e)
        {
            Close();
            _viewModel.DeleteCommand.Execute(null);
        }
    }
}
