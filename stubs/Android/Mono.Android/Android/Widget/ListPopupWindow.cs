// Stand-in for Android.Widget.ListPopupWindow: a shown popup holds a ListView of its adapter's rows (see stubs/Android/README.md).
using Android.Content;
using Android.Runtime;
using Android.Views;

namespace Android.Widget
{
    public partial class ListPopupWindow : Java.Lang.Object
    {
        static readonly List<ListPopupWindow> _showing = new List<ListPopupWindow>();

        readonly Context _context;
        IListAdapter _adapter;
        AdapterView.IOnItemClickListener _itemClickListener;

        public ListPopupWindow(Context context)
        {
            _context = context;
        }

        protected ListPopupWindow(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        /// <summary>Host: the popups shown now, the last on top.</summary>
        public static IReadOnlyList<ListPopupWindow> Showing => _showing;

        public View AnchorView { get; set; }

        public int Width { get; set; }

        public int Height { get; set; }

        public bool Modal { get; set; }

        /// <summary>Nothing is laid out, so the gravity is not kept.</summary>
        public void SetDropDownGravity(int gravity)
        {
        }

        /// <summary>The list of rows while shown; tap a row with ListView.PerformItemClick or the row's PerformClick.</summary>
        public ListView ListView { get; private set; }

        public void SetAdapter(IListAdapter adapter)
        {
            _adapter = adapter;
            if (ListView != null)
                ListView.Adapter = adapter;
        }

        public void SetOnItemClickListener(AdapterView.IOnItemClickListener clickListener)
        {
            _itemClickListener = clickListener;
            if (ListView != null)
                ListView.OnItemClickListener = clickListener;
        }

        public virtual void Show()
        {
            if (ListView == null)
            {
                ListView = new ListView(_context ?? AnchorView?.Context) { OnItemClickListener = _itemClickListener };
                ListView.Adapter = _adapter;
            }
            if (!_showing.Contains(this))
                _showing.Add(this);
        }

        public virtual void Dismiss()
        {
            _showing.Remove(this);
        }
    }
}
