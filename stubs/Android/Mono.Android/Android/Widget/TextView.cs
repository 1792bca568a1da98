// Stand-in for Android.Widget.TextView, EditText and Button: text kept, change events raised when it changes (see stubs/Android/README.md).
using Android.Content;
using Android.Graphics;
using Android.Content.Res;
using Android.Graphics.Drawables;
using Android.Runtime;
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

        protected TextView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public event EventHandler<TextChangedEventArgs> BeforeTextChanged;

        public event EventHandler<TextChangedEventArgs> TextChanged;

        public event EventHandler<AfterTextChangedEventArgs> AfterTextChanged;

        public event EventHandler<EditorActionEventArgs> EditorAction;

        /// <summary>Setting the text raises BeforeTextChanged, TextChanged and AfterTextChanged (and the text watchers) as Android does.</summary>
        public string Text
        {
            get => _text.ToString();
            set => TextFormatted = new Java.Lang.String(value);
        }

        public ICharSequence TextFormatted
        {
            get => _text;
            set => ReplaceText(value ?? new Java.Lang.String(string.Empty));
        }

        public int Length() => _text.Length();

        void ReplaceText(ICharSequence text)
        {
            var old = _text;
            int before = old.Length(), after = text.Length();
            foreach (var watcher in _watchers.ToArray())
                watcher.BeforeTextChanged(old, 0, before, after);
            BeforeTextChanged?.Invoke(this, new TextChangedEventArgs(old, 0, before, after));
            _text = this is EditText ? new Editable(text) : text;
            OnTextChanged(_text, 0, before, after);
            foreach (var watcher in _watchers.ToArray())
                watcher.OnTextChanged(_text, 0, before, after);
            TextChanged?.Invoke(this, new TextChangedEventArgs(_text, 0, before, after));
            var editable = _text as IEditable ?? new Editable(_text);
            foreach (var watcher in _watchers.ToArray())
                watcher.AfterTextChanged(editable);
            AfterTextChanged?.Invoke(this, new AfterTextChangedEventArgs(editable));
        }

        readonly List<ITextWatcher> _watchers = new List<ITextWatcher>();

        public void AddTextChangedListener(ITextWatcher watcher) => _watchers.Add(watcher);

        public void RemoveTextChangedListener(ITextWatcher watcher) => _watchers.Remove(watcher);

        public void SetText(ICharSequence text, BufferType type) => TextFormatted = text;

        public void SetText(int resid) => Text = Context.GetString(resid);

        public void SetHint(int resid) => Hint = Context.GetString(resid);

        public ColorStateList TextColors { get; private set; }

        public void SetTextColor(ColorStateList colors)
        {
            TextColors = colors;
            CurrentTextColor = colors?.DefaultColor ?? CurrentTextColor;
        }

        public IMovementMethod MovementMethod { get; set; }

        public ITransformationMethod TransformationMethod { get; set; }

        public TextUtils.TruncateAt Ellipsize { get; set; }

        internal override void ApplyAttributes(XmlAttributeSet attrs)
        {
            base.ApplyAttributes(attrs);
            if (attrs.Android("text") is string text)
                Text = XmlAttributeSet.Text(Context.Resources, text);
            if (attrs.Android("hint") is string hint)
                Hint = XmlAttributeSet.Text(Context.Resources, hint);
        }

        protected virtual void OnTextChanged(IEnumerable<char> text, int start, int lengthBefore, int lengthAfter)
        {
        }

        public void SetText(string text, BufferType type) => Text = text;

        public void SetText(char[] text, int start, int len) => Text = new string(text, start, len);

        public virtual string Hint { get; set; }

        public int CurrentTextColor { get; private set; } = Color.Black;

        public void SetTextColor(Color color) => CurrentTextColor = color;

        public int CurrentHintTextColor { get; private set; }

        public void SetHintTextColor(Color color) => CurrentHintTextColor = color;

        public virtual GravityFlags Gravity { get; set; } = GravityFlags.Top | GravityFlags.Start;

        public float TextSize { get; set; } = 14;

        public void SetTextSize(ComplexUnitType unit, float size) => TextSize = size;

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

        public virtual void SetTypeface(Typeface tf) => Typeface = tf;

        public virtual void SetTypeface(Typeface tf, TypefaceStyle style) => Typeface = Typeface.Create(tf, style);

        public virtual int MinWidth { get; set; }

        public void SetMinWidth(int minPixels) => MinWidth = minPixels;

        public virtual int MaxLines { get; set; } = int.MaxValue;

        public void SetMaxLines(int maxLines) => MaxLines = maxLines;

        public void SetLines(int lines) => MaxLines = lines;

        public void SetSingleLine(bool singleLine) => MaxLines = singleLine ? 1 : int.MaxValue;

        public virtual bool AllCaps { get; set; }

        public void SetAllCaps(bool allCaps) => AllCaps = allCaps;

        public virtual Android.Text.InputTypes InputType { get; set; }

        public virtual ImeAction ImeOptions { get; set; }

        public int LineCount => string.IsNullOrEmpty(Text) ? 0 : Text.Split('\n').Length;

        public Drawable[] CompoundDrawablesRelative { get; private set; } = new Drawable[4];

        public void SetCompoundDrawablesRelativeWithIntrinsicBounds(Drawable start, Drawable top, Drawable end, Drawable bottom) =>
            CompoundDrawablesRelative = new[] { start, top, end, bottom };

        public void SetCompoundDrawablesRelativeWithIntrinsicBounds(int start, int top, int end, int bottom) =>
            CompoundDrawablesRelative = new[] { start, top, end, bottom }.Select(id => id == 0 ? null : Context.GetDrawable(id)).ToArray();

        public void SetCompoundDrawablesWithIntrinsicBounds(int left, int top, int right, int bottom) =>
            SetCompoundDrawablesRelativeWithIntrinsicBounds(left, top, right, bottom);

        public void SetCompoundDrawablesWithIntrinsicBounds(Drawable left, Drawable top, Drawable right, Drawable bottom) =>
            SetCompoundDrawablesRelativeWithIntrinsicBounds(left, top, right, bottom);

        public virtual int CompoundDrawablePadding { get; set; }

        /// <summary>The keyboard's action key (the host's user pressing it): the listener, then the EditorAction handlers hear of it.</summary>
        public virtual void OnEditorAction(ImeAction actionCode)
        {
            if (_editorActionListener?.OnEditorAction(this, actionCode, null) == true)
                return;
            EditorAction?.Invoke(this, new EditorActionEventArgs(true, actionCode, null));
        }

        IOnEditorActionListener _editorActionListener;

        public void SetOnEditorActionListener(IOnEditorActionListener l) => _editorActionListener = l;

        public enum BufferType
        {
            Normal = 0,
            Spannable = 1,
            Editable = 2,
        }

        public partial interface IOnEditorActionListener : IJavaObject
        {
            bool OnEditorAction(TextView v, ImeAction actionId, KeyEvent e);
        }

        public partial class EditorActionEventArgs : EventArgs
        {
            public EditorActionEventArgs(bool handled, ImeAction actionId, KeyEvent e)
            {
                Handled = handled;
                ActionId = actionId;
                Event = e;
            }

            public bool Handled { get; set; }

            public ImeAction ActionId { get; private set; }

            public KeyEvent Event { get; private set; }
        }
    }

    public partial class EditText : TextView
    {
        public EditText(Context context) : this(context, null)
        {
        }

        public EditText(Context context, IAttributeSet attrs) : this(context, attrs, 0)
        {
        }

        public EditText(Context context, IAttributeSet attrs, int defStyleAttr) : this(context, attrs, defStyleAttr, 0)
        {
        }

        public EditText(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : base(context, attrs, defStyleAttr, defStyleRes)
        {
            Focusable = true;
            Clickable = true;
        }

        protected EditText(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public int SelectionStart { get; private set; }

        public int SelectionEnd { get; private set; }

        public void SetSelection(int index) => SelectionStart = SelectionEnd = index;

        public void SetSelection(int start, int stop) => (SelectionStart, SelectionEnd) = (start, stop);

        public void SelectAll() => (SelectionStart, SelectionEnd) = (0, Length());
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
            Focusable = true;
        }

        protected Button(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }
    }
}
