// Stand-in for Android.Widget.TextView, EditText and Button: text kept, TextChanged raised when it is set (see stubs/Android/README.md).
using Android.Content;
using Android.Graphics;
using Android.Content.Res;
using Android.Graphics.Drawables;
using Android.Text;
using Android.Text.Method;
using Java.Lang;
using Android.Util;
using Android.Views;
using Android.Views.InputMethods;

namespace Android.Widget
{
    public partial class TextView : View
    {
        ICharSequence _text = new Java.Lang.String(string.Empty);
        IInputFilter[] _filters = [];

        public TextView(Context context) : this(context, null)
        {
        }

        public TextView(Context context, IAttributeSet attrs) : this(context, attrs, 0)
        {
        }

        public TextView(Context context, IAttributeSet attrs, int defStyleAttr) : this(context, attrs, defStyleAttr, 0)
        {
        }

        public TextView(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : base(context, attrs, defStyleAttr, defStyleRes)
        {
        }

        public event EventHandler<TextChangedEventArgs> TextChanged;

        public event EventHandler<EditorActionEventArgs> EditorAction;

        /// <summary>Setting the text raises TextChanged, as Android does; a length filter cuts it to its maximum first.</summary>
        public string Text
        {
            get => _text.ToString();
            set => TextFormatted = new Java.Lang.String(value);
        }

        public ICharSequence TextFormatted
        {
            get => _text;
            set
            {
                _text = value ?? new Java.Lang.String(string.Empty);
                // Only length filters run here, while Android's setText passes the new text
                // through every input filter.
                foreach (var filter in _filters.OfType<InputFilterLengthFilter>())
                    if (_text.Length() > filter.Max)
                        _text = _text.SubSequence(0, filter.Max);
                TextChanged?.Invoke(this, new TextChangedEventArgs());
            }
        }

        public virtual string Hint { get; set; }

        public void SetFilters(IInputFilter[] filters) => _filters = filters;

        /// <summary>
        /// This starts as a fixed black, while Android takes the default text color from the theme.
        /// </summary>
        public int CurrentTextColor { get; private set; } = Color.Black;

        public void SetTextColor(Color color) => CurrentTextColor = color;

        /// <summary>
        /// A null list keeps the current color here, while Android throws.
        /// </summary>
        public void SetTextColor(ColorStateList colors) => CurrentTextColor = colors?.DefaultColor ?? CurrentTextColor;

        /// <summary>Nothing is drawn, so the size is not kept.</summary>
        public void SetTextSize(ComplexUnitType unit, float size)
        {
        }

        public Paint Paint { get; } = new Paint(PaintFlags.AntiAlias);

        public PaintFlags PaintFlags
        {
            get => Paint.Flags;
            set => Paint.Flags = value;
        }

        public Typeface Typeface
        {
            get => Paint.Typeface;
            set => Paint.Typeface = value;
        }

        /// <summary>
        /// Android also sets fake bold and text skew on the paint when the created typeface lacks
        /// the asked style, and this stub does not.
        /// </summary>
        public virtual void SetTypeface(Typeface tf, TypefaceStyle style) => Typeface = Typeface.Create(tf, style);

        /// <summary>Nothing is laid out, so the width is not kept.</summary>
        public void SetMinWidth(int minPixels)
        {
        }

        public virtual ImeAction ImeOptions { get; set; }

        public IMovementMethod MovementMethod { get; set; }

        /// <summary>Nothing is drawn, so the drawables are not kept.</summary>
        public void SetCompoundDrawablesRelativeWithIntrinsicBounds(Drawable start, Drawable top, Drawable end, Drawable bottom)
        {
        }

        /// <summary>The keyboard's action key (the host's user pressing it): the EditorAction handlers hear of it.</summary>
        public virtual void OnEditorAction(ImeAction actionCode) => EditorAction?.Invoke(this, new EditorActionEventArgs(true, actionCode));

        internal override void ApplyAttributes(XmlAttributeSet attrs)
        {
            base.ApplyAttributes(attrs);
            if (attrs.Android("text") is string text)
                Text = XmlAttributeSet.Text(Context.Resources, text);
            if (attrs.Android("hint") is string hint)
                Hint = XmlAttributeSet.Text(Context.Resources, hint);
        }

        public partial class EditorActionEventArgs : EventArgs
        {
            public EditorActionEventArgs(bool handled, ImeAction actionId)
            {
                Handled = handled;
                ActionId = actionId;
            }

            public bool Handled { get; set; }

            public ImeAction ActionId { get; private set; }
        }
    }

    public partial class EditText : TextView
    {
        public EditText(Context context, IAttributeSet attrs) : this(context, attrs, 0)
        {
        }

        public EditText(Context context, IAttributeSet attrs, int defStyleAttr) : this(context, attrs, defStyleAttr, 0)
        {
        }

        public EditText(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : base(context, attrs, defStyleAttr, defStyleRes)
        {
            Clickable = true;
        }
    }

    public partial class Button : TextView
    {
        public Button(Context context) : this(context, null)
        {
        }

        public Button(Context context, IAttributeSet attrs) : this(context, attrs, 0)
        {
        }

        public Button(Context context, IAttributeSet attrs, int defStyleAttr) : this(context, attrs, defStyleAttr, 0)
        {
        }

        public Button(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : base(context, attrs, defStyleAttr, defStyleRes)
        {
            Clickable = true;
        }
    }
}
