// Stand-in for AndroidX RecyclerView's Adapter and ViewHolder: notifications reach the RecyclerViews the adapter is set on.
using Android.Runtime;
using Android.Views;
using Java.Interop;

namespace AndroidX.RecyclerView.Widget
{
    public partial class RecyclerView
    {
        [Register("androidx/recyclerview/widget/RecyclerView$Adapter", DoNotGenerateAcw = true)]
        public abstract partial class Adapter : Java.Lang.Object
        {
            static readonly JniPeerMembers _members = new XAPeerMembers("androidx/recyclerview/widget/RecyclerView$Adapter", typeof(Adapter));

            internal readonly List<RecyclerView> RecyclerViews = new List<RecyclerView>();

            public Adapter()
            {
            }

            protected Adapter(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
            {
            }

            public override JniPeerMembers JniPeerMembers => _members;

            protected override IntPtr ThresholdClass => _members.JniPeerType.PeerReference.Handle;

            protected override Type ThresholdType => _members.ManagedPeerType;

            public abstract int ItemCount { get; }

            public abstract ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType);

            public abstract void OnBindViewHolder(ViewHolder holder, int position);

            /// <summary>0 unless the adapter's Java class (a bound library's) answers it.</summary>
            [Register("getItemViewType", "(I)I", "GetGetItemViewType_IHandler")]
            public virtual int GetItemViewType(int position) => JavaClass.TryInvoke(this, "getItemViewType.(I)I", out var viewType, position) ? (int)viewType : 0;

            public virtual void OnAttachedToRecyclerView(RecyclerView recyclerView)
            {
            }

            public virtual void OnDetachedFromRecyclerView(RecyclerView recyclerView)
            {
            }

            [Register("notifyDataSetChanged", "()V", "")]
            public void NotifyDataSetChanged() => RecyclerViews.ToList().ForEach(r => r.DataSetChanged());

            [Register("notifyItemChanged", "(I)V", "")]
            public void NotifyItemChanged(int position) => NotifyItemRangeChanged(position, 1);

            [Register("notifyItemRangeChanged", "(II)V", "")]
            public void NotifyItemRangeChanged(int positionStart, int itemCount) => RecyclerViews.ToList().ForEach(r => r.ItemRangeChanged(positionStart, itemCount));

            [Register("notifyItemInserted", "(I)V", "")]
            public void NotifyItemInserted(int position) => NotifyItemRangeInserted(position, 1);

            [Register("notifyItemRangeInserted", "(II)V", "")]
            public void NotifyItemRangeInserted(int positionStart, int itemCount) => RecyclerViews.ToList().ForEach(r => r.ItemRangeInserted(positionStart, itemCount));

            [Register("notifyItemRemoved", "(I)V", "")]
            public void NotifyItemRemoved(int position) => NotifyItemRangeRemoved(position, 1);

            [Register("notifyItemRangeRemoved", "(II)V", "")]
            public void NotifyItemRangeRemoved(int positionStart, int itemCount) => RecyclerViews.ToList().ForEach(r => r.ItemRangeRemoved(positionStart, itemCount));

            [Register("notifyItemMoved", "(II)V", "")]
            public void NotifyItemMoved(int fromPosition, int toPosition) => RecyclerViews.ToList().ForEach(r => r.ItemMoved(fromPosition, toPosition));
        }

        [Register("androidx/recyclerview/widget/RecyclerView$ViewHolder", DoNotGenerateAcw = true)]
        public abstract partial class ViewHolder : Java.Lang.Object
        {
            static readonly JniPeerMembers _members = new XAPeerMembers("androidx/recyclerview/widget/RecyclerView$ViewHolder", typeof(ViewHolder));

            public ViewHolder(View itemView)
            {
                // A null view throws ArgumentNullException here, where AndroidX throws
                // IllegalArgumentException.
                ItemView = itemView ?? throw new ArgumentNullException(nameof(itemView), "itemView may not be null");
            }

            protected ViewHolder(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
            {
            }

            public override JniPeerMembers JniPeerMembers => _members;

            protected override IntPtr ThresholdClass => _members.JniPeerType.PeerReference.Handle;

            protected override Type ThresholdType => _members.ManagedPeerType;

            public View ItemView { get; set; }

            public int ItemViewType { get; internal set; }
        }
    }
}
