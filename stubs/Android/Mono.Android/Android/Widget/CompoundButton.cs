// Stand-in for Android.Widget.CompoundButton and CheckBox: a tap toggles, checking raises CheckedChange (see stubs/Android/README.md).
using Android.Content;
using Android.Runtime;
using Android.Util;

namespace Android.Widget
{
    public abstract partial class CompoundButton : Button, ICheckable
    {
        bool _checked;
        bool _broadcasting;

        protected CompoundButton(Context context, IAttributeSet attrs) : this(context, attrs, 0)
        {
        }

        protected CompoundButton(Context context, IAttributeSet attrs, int defStyleAttr) : this(context, attrs, defStyleAttr, 0)
        {
        }

        protected CompoundButton(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : base(context, attrs, defStyleAttr, defStyleRes)
        {
        }

        public event EventHandler<CheckedChangeEventArgs> CheckedChange;

        public virtual bool Checked
        {
            get => _checked;
            set
            {
                if (_checked == value)
                    return;
                _checked = value;
                RefreshDrawableState();
                if (_broadcasting)
                    return;
                _broadcasting = true;
                // These arguments carry no IsChecked, unlike Xamarin.Android's
                // CheckedChangeEventArgs, so a handler reads Checked from the button.
                CheckedChange?.Invoke(this, new CheckedChangeEventArgs());
                _broadcasting = false;
            }
        }

        public virtual void Toggle() => Checked = !Checked;

        internal override void ApplyAttributes(XmlAttributeSet attrs)
        {
            base.ApplyAttributes(attrs);
            if (XmlAttributeSet.Boolean(attrs.Android("checked")) is bool isChecked)
                Checked = isChecked;
        }

        /// <summary>A tap toggles the button, then raises Click.</summary>
        public override bool PerformClick()
        {
            if (!Enabled)
                return false;
            Toggle();
            base.PerformClick();
            return true;
        }

        public partial class CheckedChangeEventArgs : EventArgs
        {
            internal CheckedChangeEventArgs()
            {
            }
        }
    }

    public partial interface ICheckable : IJavaObject
    {
        bool Checked { get; }
    }

    public partial class CheckBox : CompoundButton
    {
        public CheckBox(Context context, IAttributeSet attrs) : this(context, attrs, 0)
        {
        }

        public CheckBox(Context context, IAttributeSet attrs, int defStyleAttr) : this(context, attrs, defStyleAttr, 0)
        {
        }

        public CheckBox(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : base(context, attrs, defStyleAttr, defStyleRes)
        {
        }
    }
}
