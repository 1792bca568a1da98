// Stand-in for Android.Text.IInputFilter and InputFilterLengthFilter: the maximum length a TextView cuts the text set on it to.
namespace Android.Text
{
    public partial interface IInputFilter
    {
    }

    public partial class InputFilterLengthFilter : Java.Lang.Object, IInputFilter
    {
        public InputFilterLengthFilter(int max) => Max = max;

        public int Max { get; }
    }
}
