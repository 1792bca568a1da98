/*
 * Builds a horizontal row of image buttons, one for each VehicleTypeFilter value, and reports taps
 * through OnVehicleTypeSelected. Initialize creates and adds the buttons, then links them with a
 * ConstraintSet into one horizontal chain centred vertically. Each button keeps its enum value in
 * its Tag, and OnButtonClick and UpdateButtonsIcon read it back from there. A tap only raises the
 * callback; the highlight and the remembered filter change only when SetSelectedButton is called.
 */
namespace RenleMex.BuyerApp.Droid.Views
{
    using Android.Content;
    using Android.Views;
    using Android.Widget;
    using System;
    using System.Collections.Generic;
    using AndroidX.ConstraintLayout.Widget;
    using RenleMex.BuyerApp.Core.ViewModels.Home;
    using RenleMex.BuyerApp.Droid.Extensions;
    using Android.Util;
    using Android.Graphics;
    using Android.Runtime;

    public class VehicleTypeView : ConstraintLayout
    {
        /// <summary>
        /// Last type passed to SetSelectedButton. OnButtonClick compares taps against it, so
        /// tapping the already selected type raises nothing.
        /// </summary>
        private VehicleTypeFilter _currentFilter;
        /// <summary>
        /// The value 48 run through the ToPx extension, used as both the width and the height of
        /// every button.
        /// </summary>
        private readonly int _buttonSize = 48f.ToPx();
        private readonly List<ImageButton> _buttons = new List<ImageButton>();

        public VehicleTypeView(Context context)
            : base(context)
        {
            Initialize(context);
        }

        public VehicleTypeView(Context context, IAttributeSet? attrs)
            : base(context, attrs)
        {
            Initialize(context);
        }

        public VehicleTypeView(Context context, IAttributeSet? attrs, int defStyleAttr)
            : base(context, attrs, defStyleAttr)
        {
            Initialize(context);
        }

        public VehicleTypeView(Context context, IAttributeSet? attrs, int defStyleAttr, int defStyleRes)
            : base(context, attrs, defStyleAttr, defStyleRes)
        {
            Initialize(context);
        }

        public VehicleTypeView(nint handle, JniHandleOwnership owner)
            : base(handle, owner)
        { }

        public Action<VehicleTypeFilter>? OnVehicleTypeSelected { get; set; }

        /// <summary>
        /// A selection becomes visible only through this call, which records the type and refreshes
        /// the icon on every button.
        /// </summary>
        public void SetSelectedButton(VehicleTypeFilter type)
        {
            _currentFilter = type;

            UpdateButtonsIcon(type);
        }

        private void Initialize(Context context)
        {
            // Enum.GetValues returns the values sorted by their underlying value, and that order
            // sets the left-to-right order of the buttons.
            var buttonTypes = System.Enum.GetValues<VehicleTypeFilter>();

            // All ids are computed up front because each button's constraints refer to the id of
            // the next button, which has not been created yet when the current button is.
            var buttonIds = new int[buttonTypes.Length];

            for (var i = 0; i < buttonTypes.Length; i++)
            {
                buttonIds[i] = GetButtonId(buttonTypes[i]);
            }

            for (var i = 0; i < buttonTypes.Length; i++)
            {
                var button = new ImageButton(context)
                {
                    Id = buttonIds[i],
                    LayoutParameters = new LayoutParams(_buttonSize, _buttonSize)
                };

                button.SetImageResource(GetButtonIconResId(buttonTypes[i]));
                button.SetBackgroundColor(Color.Transparent);
                button.HapticFeedbackEnabled = true;

                button.Click -= OnButtonClick;
                button.Click += OnButtonClick;
                // Stores the enum as an int so the click handler and UpdateButtonsIcon can cast it
                // back to VehicleTypeFilter.
                button.Tag = (int)buttonTypes[i];

                AddView(button);

                _buttons.Add(button);
            }

            // Clone copies the layout params of the children already added, so it must run after
            // the AddView loop; ApplyTo then writes the new constraints back onto them.
            var constraintSet = new ConstraintSet();
            constraintSet.Clone(this);

            for (var i = 0; i < buttonTypes.Length; i++)
            {
                // Target id 0 in these Connect calls is the parent (ConstraintSet.PARENT_ID). For
                // example, with buttons A, B and C, A runs from the parent's start to B, B runs
                // from A to C, and C runs from B to the parent's end.
                var buttonId = buttonIds[i];

                // Set vertical constraints (parent-based)
                constraintSet.Connect(buttonId, ConstraintSet.Top, 0, ConstraintSet.Top);
                constraintSet.Connect(buttonId, ConstraintSet.Bottom, 0, ConstraintSet.Bottom);

                // Set horizontal constraints
                if (i == 0)
                {
                    // First item connects to parent left
                    constraintSet.Connect(buttonId, ConstraintSet.Start, 0, ConstraintSet.Start);
                    constraintSet.Connect(buttonId, ConstraintSet.End, buttonIds[i + 1], ConstraintSet.Start);
                }
                else if (i == buttonTypes.Length - 1)
                {
                    // Last item connects to parent right
                    constraintSet.Connect(buttonId, ConstraintSet.Start, buttonIds[i - 1], ConstraintSet.End);
                    constraintSet.Connect(buttonId, ConstraintSet.End, 0, ConstraintSet.End);
                }
                else
                {
                    // Middle items connect to previous and next
                    constraintSet.Connect(buttonId, ConstraintSet.Start, buttonIds[i - 1], ConstraintSet.End);
                    constraintSet.Connect(buttonId, ConstraintSet.End, buttonIds[i + 1], ConstraintSet.Start);
                }

                // Set equal widths (chains)
                constraintSet.SetHorizontalWeight(buttonId, 1f);
            }

            constraintSet.ApplyTo(this);
        }

        private void OnButtonClick(object sender, EventArgs e)
        {
            // The sender is the ImageButton this handler was attached to in Initialize; its Tag
            // holds the filter value as an int.
            var button = (ImageButton)sender;

            var selectedType = (VehicleTypeFilter)(int)button.Tag;

            // _currentFilter is not changed here, so repeated taps on the same unselected button
            // each raise the callback until SetSelectedButton is called.
            if (selectedType != _currentFilter)
            {
                // IgnoreGlobalSetting makes the feedback happen even when haptic feedback is
                // turned off in the system settings.
                button.PerformHapticFeedback(FeedbackConstants.VirtualKey, FeedbackFlags.IgnoreGlobalSetting);

                OnVehicleTypeSelected?.Invoke(selectedType);
            }
        }

        /// <summary>
        /// Maps each filter to a fixed resource id so that the ConstraintSet can address the
        /// buttons; any other value gets 0.
        /// </summary>
        private int GetButtonId(VehicleTypeFilter type)
        {
            return type switch
            {
                VehicleTypeFilter.Car => Resource.Id.fragment_main_vehicle_types_car_button,
                VehicleTypeFilter.Motorbike => Resource.Id.fragment_main_vehicle_types_motorbike_button,
                VehicleTypeFilter.Lcv => Resource.Id.fragment_main_vehicle_types_lcv_button,
                VehicleTypeFilter.CaravanAndMotorhome => Resource.Id.fragment_main_vehicle_types_caravan_and_motorhome_button,
                _ => 0,
            };
        }

        private int GetButtonIconResId(VehicleTypeFilter type)
        {
            return type switch
            {
                VehicleTypeFilter.Car => Resource.Drawable.ic_main_vehicle_type_car,
                VehicleTypeFilter.Motorbike => Resource.Drawable.ic_main_vehicle_type_motorbike,
                VehicleTypeFilter.Lcv => Resource.Drawable.ic_main_vehicle_type_lcv,
                VehicleTypeFilter.CaravanAndMotorhome => Resource.Drawable.ic_main_vehicle_type_caravan_and_motorhome,
                _ => 0,
            };
        }

        private int GetButtonSelectedIconResId(VehicleTypeFilter type)
        {
            return type switch
            {
                VehicleTypeFilter.Car => Resource.Drawable.ic_main_vehicle_type_car_selected,
                VehicleTypeFilter.Motorbike => Resource.Drawable.ic_main_vehicle_type_motorbike_selected,
                VehicleTypeFilter.Lcv => Resource.Drawable.ic_main_vehicle_type_lcv_selected,
                VehicleTypeFilter.CaravanAndMotorhome => Resource.Drawable.ic_main_vehicle_type_caravan_and_motorhome_selected,
                _ => 0,
            };
        }

        /// <summary>
        /// The button whose Tag matches selectedType gets its selected icon and every other button
        /// gets its normal icon. The nullable int is unwrapped again by GetValueOrDefault.
        /// </summary>
        private void UpdateButtonsIcon(VehicleTypeFilter selectedType)
        {
            _buttons.ForEach(button =>
            {
                var buttonType = (VehicleTypeFilter)(int)button.Tag;

                var iconId = buttonType == selectedType
                    ? GetButtonSelectedIconResId(buttonType)
                    : (int?)GetButtonIconResId(buttonType);

                button.SetImageResource(iconId.GetValueOrDefault());
            });
        }
    }
}
