// Stand-in for AndroidX.ConstraintLayout.Widget's ConstraintLayout and ConstraintSet (see stubs/Android/README.md): constraints are kept, not laid out.
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Widget;

namespace AndroidX.ConstraintLayout.Widget
{
    public partial class ConstraintLayout : FrameLayout
    {
        internal ConstraintSet Constraints;

        public ConstraintLayout(Context context) : base(context)
        {
        }

        public ConstraintLayout(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public ConstraintLayout(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {
        }

        public ConstraintLayout(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : base(context, attrs, defStyleAttr, defStyleRes)
        {
        }

        protected ConstraintLayout(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }
    }

    public partial class ConstraintSet : Java.Lang.Object
    {
        public const int Top = 3;
        public const int Bottom = 4;
        public const int Start = 6;
        public const int End = 7;

        readonly Dictionary<(int Id, int Side), (int EndId, int EndSide)> _connections = new Dictionary<(int, int), (int, int)>();
        readonly Dictionary<int, float> _horizontalWeights = new Dictionary<int, float>();

        public void Clone(ConstraintLayout constraintLayout)
        {
            _connections.Clear();
            _horizontalWeights.Clear();
            // Clone copies only what an earlier ApplyTo stored, while the library reads each
            // child's layout params, so constraints set in XML are missing here.
            if (constraintLayout.Constraints == null)
                return;
            foreach (var connection in constraintLayout.Constraints._connections)
                _connections[connection.Key] = connection.Value;
            foreach (var weight in constraintLayout.Constraints._horizontalWeights)
                _horizontalWeights[weight.Key] = weight.Value;
        }

        public void Connect(int startID, int startSide, int endID, int endSide) => _connections[(startID, startSide)] = (endID, endSide);

        public void SetHorizontalWeight(int viewId, float weight) => _horizontalWeights[viewId] = weight;

        /// <summary>
        /// ApplyTo only stores a copy of the connections and weights on the layout and asks for a
        /// layout pass; unlike the library's ConstraintLayout, this FrameLayout never positions
        /// children by them.
        /// </summary>
        public void ApplyTo(ConstraintLayout constraintLayout)
        {
            var copy = new ConstraintSet();
            foreach (var connection in _connections)
                copy._connections[connection.Key] = connection.Value;
            foreach (var weight in _horizontalWeights)
                copy._horizontalWeights[weight.Key] = weight.Value;
            constraintLayout.Constraints = copy;
            constraintLayout.RequestLayout();
        }
    }
}
