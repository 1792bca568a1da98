// Stand-in for Android.Widget.ProgressBar: progress kept within its range (see stubs/Android/README.md).
using Android.Content;
using Android.Util;
using Android.Views;

namespace Android.Widget
{
    public partial class ProgressBar : View
    {
        int _progress;

        public ProgressBar(Context context, IAttributeSet attrs) : this(context, attrs, 0)
        {
        }

        public ProgressBar(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {
        }

        /// <summary>
        /// Unlike Android, lowering Max here leaves a larger Progress uncut.
        /// </summary>
        public virtual int Max { get; set; } = 100;

        public virtual int Progress
        {
            get => _progress;
            set => _progress = Math.Clamp(value, 0, Max);
        }

        public virtual Android.Content.Res.ColorStateList ProgressTintList { get; set; }
    }
}
