/*
 * Inflates its layout into itself, then works through the EditText found there: Placeholder and
 * Enabled pass through to that field, a focus change on it raises PropertyChanged for
 * IsEditTextFocused, and a Search or Done editor action raises DoneButtonPressed.
 */
using System.ComponentModel;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views.InputMethods;
using Android.Widget;

namespace RenleMex.BuyerApp.Droid.Views
{
    /// <summary>
    /// The search box: an EditText with a placeholder, an error state, and DoneButtonPressed when
    /// the keyboard's done or search key is pressed. IsEditTextFocused follows the field's focus
    /// and tells of changes through PropertyChanged, so it can be bound both ways.
    /// </summary>
    public class SearchVehicleView : ErrorStateRelativeLayout, INotifyPropertyChanged
    {
        public event EventHandler DoneButtonPressed;

        public event PropertyChangedEventHandler PropertyChanged;

        public SearchVehicleView(Context context) : base(context) { Init(); }
        public SearchVehicleView(Context context, IAttributeSet attrs) : base(context, attrs) { Init(); }
        /// <summary>
        /// Init is not run here, so EditText stays unset on an instance built through this
        /// constructor.
        /// </summary>
        protected SearchVehicleView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public EditText EditText { get; private set; }

        public string Placeholder
        {
            get => EditText.Hint;
            set => EditText.Hint = value;
        }

        public bool IsEditTextFocused
        {
            get => EditText.IsFocused;
            // The setter raises no event itself; PropertyChanged comes from the FocusChange
            // handler once focus really moves, and RequestFocus can fail, for example on a
            // disabled field, leaving the value unchanged.
            set
            {
                if (value == EditText.IsFocused)
                {
                    return;
                }

                if (value)
                {
                    EditText.RequestFocus();
                }
                else
                {
                    EditText.ClearFocus();
                }
            }
        }

        public override bool Enabled
        {
            get => base.Enabled;
            set
            {
                base.Enabled = value;
                // Passed on to the field as well, or the text box would stay editable inside a
                // disabled view.
                EditText.Enabled = value;
            }
        }

        private void Init()
        {
            Inflate(Context, Resource.Layout.view_search_vehicle, this);
            EditText = FindViewById<EditText>(Resource.Id.search_vehicle_edit_text);
            EditText.ImeOptions = ImeAction.Search;
            EditText.FocusChange += (sender, e) => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(IsEditTextFocused)));
            EditText.EditorAction += (sender, e) =>
            {
                // Any other action id stays unhandled, so the EditText's default handling runs for
                // it.
                e.Handled = e.ActionId == ImeAction.Search || e.ActionId == ImeAction.Done;
                if (e.Handled)
                {
                    DoneButtonPressed?.Invoke(this, EventArgs.Empty);
                }
            };
        }
    }
}
