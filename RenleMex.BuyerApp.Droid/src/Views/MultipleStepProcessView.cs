/*
 * Draws a horizontal stepper: one icon per step, joined by straight lines, with a wrapped text
 * label under each icon. Bind stores a MultiStepProcessViewModel, reads its step count and asks
 * for a new layout. OnMeasure then sizes the view, derives the spacing between steps from the
 * width it gets, builds one text layout per step and places the step centers. OnDraw paints lines,
 * then icons, then labels, reading each step's state and the view model's CurrentIndex at draw
 * time. A change of CurrentIndex only triggers a redraw. All three icons must be set, since their
 * sizes fix the height of the icon row.
 */
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Text;
using Android.Util;
using Android.Views;
using RenleMex.BuyerApp.Core.ViewModels.RalteMex;
using RenleMex.BuyerApp.Droid.Extensions;
using GalaSoft.MvvmLight.Helpers;
using System;
using System.Collections.Generic;
using System.Linq;

namespace RenleMex.BuyerApp.Droid.Views
{
    public class MultipleStepProcessView : View
    {
        /// <summary>
        /// Widest spacing between two step centers; each step also asks for this much width when
        /// measured.
        /// </summary>
        private const int MaxLineLength = 300;
        /// <summary>
        /// Gap between the icon row and the labels, also taken off each label's wrap width.
        /// </summary>
        private const int DefaultTextPadding = 10;

        /// <summary>
        /// X coordinate of each step's center, one entry per step, filled by ComputeStepsPosition.
        /// </summary>
        private float[] _indicators;
        private int _stepCount;
        /// <summary>
        /// Distance between neighbouring step centers, set by ComputeLineLength; labels are wrapped
        /// to this width less the padding, and the label pass steps right by it.
        /// </summary>
        private int _lineLength;
        private float _lineWidth;
        private MultiStepProcessViewModel _viewModel;
        private readonly List<Binding> _bindings = new List<Binding>();
        private Paint _linePaint = new Paint(PaintFlags.AntiAlias);
        private TextPaint _stepTextPaint = new TextPaint(PaintFlags.AntiAlias);
        /// <summary>
        /// One prebuilt text layout per step, in step order, rebuilt on every measure pass.
        /// </summary>
        private List<StaticLayout> _staticLayoutList = new List<StaticLayout>();

        public MultipleStepProcessView(Context context)
            : base(context)
        {
            Initialize();
        }

        public MultipleStepProcessView(Context context, IAttributeSet attrs)
            : base(context, attrs)
        {
            Initialize();
        }

        public MultipleStepProcessView(Context context, IAttributeSet attrs, int defStyle)
            : base(context, attrs, defStyle)
        {
            Initialize();
        }

        public Drawable StepperPastIcon { get; set; }

        public Drawable StepperPresentIcon { get; set; }

        public Drawable StepperFutureIcon { get; set; }

        /// <summary>
        /// Height of the tallest icon, which is the height of the icon row; reading it needs all
        /// three icons to be non-null.
        /// </summary>
        private int MaximumDrawableHeight => Math.Max(StepperPastIcon.IntrinsicHeight, Math.Max(StepperPresentIcon.IntrinsicHeight, StepperFutureIcon.IntrinsicHeight));

        /// <summary>
        /// Icons and lines are centered on this y, so lines cross the middle of the tallest icon.
        /// </summary>
        private int LineYCoordinate => MaximumDrawableHeight / 2;

        /// <summary>
        /// Detaches the bindings of any earlier view model before taking the new one, so a reused
        /// view does not keep redrawing for an old source.
        /// </summary>
        public void Bind(MultiStepProcessViewModel viewModel)
        {
            Unbind();
            _viewModel = viewModel;

            Bind();
        }

        public void Unbind()
        {
            _bindings.DetachAll();
        }

        protected override void OnMeasure(int widthMeasureSpec, int heightMeasureSpec)
        {
            base.OnMeasure(widthMeasureSpec, heightMeasureSpec);
            var widthMode = MeasureSpec.GetMode(widthMeasureSpec);
            var widthSize = MeasureSpec.GetSize(widthMeasureSpec);
            // Each step asks for a full MaxLineLength slot; under AtMost the parent's size caps
            // this.
            int preferredWidth = _stepCount * MaxLineLength;
            // Exactly uses the parent's size as is, and Unspecified takes the full preferred
            // width, e.g. 3 steps give 900.
            int desiredWidth = widthMode == MeasureSpecMode.Exactly
                ? widthSize
                : widthMode == MeasureSpecMode.Unspecified
                    ? preferredWidth
                    : Math.Min(preferredWidth, widthSize);
            // Line length and labels depend on the chosen width, so they are rebuilt before the
            // height, which depends on the tallest label, can be worked out.
            CreateLabelLayouts(desiredWidth);
            // This reads Width, the size from the last layout pass, not desiredWidth;
            // OnSizeChanged repeats it once the new size is applied.
            ComputeStepsPosition();
            // With no view model steps no labels exist; returning here leaves the default size
            // already set by base.OnMeasure.
            if (_staticLayoutList.Count == 0)
            {
                return;
            }

            var heightMode = MeasureSpec.GetMode(heightMeasureSpec);
            var heightSize = MeasureSpec.GetSize(heightMeasureSpec);
            // Tallest wrapped label plus icon row plus the gap between them; any mode other than
            // Exactly, AtMost included, takes this value.
            var preferredHeight = _staticLayoutList.Max(x => x.Height) + MaximumDrawableHeight + DefaultTextPadding;
            int desiredHeight = heightMode == MeasureSpecMode.Exactly
                ? heightSize
                : preferredHeight;
            SetMeasuredDimension(desiredWidth, desiredHeight);
        }

        protected override void OnDraw(Canvas canvas)
        {
            base.OnDraw(canvas);
            // Lines are drawn first so the icons drawn next sit on top of their ends.
            DrawLines(canvas);
            DrawCircles(canvas);
            DrawLabels(canvas);
        }

        protected override void OnSizeChanged(int w, int h, int oldw, int oldh)
        {
            // Step centers depend on Width, so they are recomputed whenever the size changes.
            ComputeStepsPosition();
        }

        private void Bind()
        {
            // With null Steps nothing is bound and no layout is requested.
            if (_viewModel.Steps != null)
            {
                _stepCount = _viewModel.Steps.Count;
                // Only CurrentIndex is observed, and its change just redraws; the step count is
                // read once here, so a different number of steps takes another Bind.
                _bindings.Add(this.SetBinding(() => _viewModel.CurrentIndex)
                .WhenSourceChanges(Invalidate));
                // A new step count changes width, label layouts and step centers, so a full
                // measure pass is needed, not just a redraw.
                RequestLayout();
                Invalidate();
            }
        }

        private void ComputeStepsPosition()
        {
            _indicators = new float[_stepCount];
            float step;
            if (_stepCount == 0)
            {
                step = Width;
            }
            else
            {
                step = Width / _stepCount;
            }

            float position = step / 2;
            // When steps get the full spacing the group may be narrower than the view, so it is
            // centered: Width 1200 and 3 steps give (1200 - 600) / 2 = 300 and centers 300, 600,
            // 900. Otherwise each step gets an equal integer share: Width 600 and 3 steps give
            // share 200, start 100 and, with line length 200, centers 100, 300, 500.
            if (_lineLength == MaxLineLength)
            {
                position = (Width - (_lineLength * (_stepCount - 1))) / 2;
            }
            for (int i = 0; i < _indicators.Length; i++)
            {
                _indicators[i] = position + _lineLength * i;
            }
        }

        private void DrawCircles(Canvas canvas)
        {
            for (int i = 0; i < _stepCount; i++)
            {
                // Each icon is centered on the step's x and the line's y using its own intrinsic
                // size; a state other than Past, Present or Future draws no icon.
                if (_viewModel.Steps[i].CurrentStepState == StepViewModel.StepState.Past)
                {
                    StepperPastIcon.SetBounds((int)_indicators[i] - StepperPastIcon.IntrinsicWidth / 2, LineYCoordinate - StepperPastIcon.IntrinsicHeight / 2, (int)_indicators[i] + StepperPastIcon.IntrinsicWidth / 2, LineYCoordinate + StepperPastIcon.IntrinsicHeight / 2);
                    StepperPastIcon.Draw(canvas);
                }
                else if (_viewModel.Steps[i].CurrentStepState == StepViewModel.StepState.Present)
                {
                    StepperPresentIcon.SetBounds((int)_indicators[i] - StepperPresentIcon.IntrinsicWidth / 2, LineYCoordinate - StepperPresentIcon.IntrinsicHeight / 2, (int)_indicators[i] + StepperPresentIcon.IntrinsicWidth / 2, LineYCoordinate + StepperPresentIcon.IntrinsicHeight / 2);
                    StepperPresentIcon.Draw(canvas);
                }
                else if (_viewModel.Steps[i].CurrentStepState == StepViewModel.StepState.Future)
                {
                    StepperFutureIcon.SetBounds((int)_indicators[i] - StepperFutureIcon.IntrinsicWidth / 2, LineYCoordinate - StepperFutureIcon.IntrinsicHeight / 2, (int)_indicators[i] + StepperFutureIcon.IntrinsicWidth / 2, LineYCoordinate + StepperFutureIcon.IntrinsicHeight / 2);
                    StepperFutureIcon.Draw(canvas);
                }
            }
        }

        private void DrawLines(Canvas canvas)
        {
            _linePaint.StrokeWidth = _lineWidth;
            for (int i = 0; i < _stepCount - 1; i++)
            {
                // Segment i joins step i and step i + 1 and counts as past while i is below
                // CurrentIndex: with CurrentIndex 2 of 4 steps, segments 0 and 1 are past and
                // segment 2 inactive.
                if (i < _viewModel.CurrentIndex)
                {
                    _linePaint.Color = Context.GetColorCompat(Resource.Color.pastSectionColor);
                }
                else
                {
                    _linePaint.Color = Context.GetColorCompat(Resource.Color.inactiveSectionColor);
                }

                canvas.DrawLine(_indicators[i], LineYCoordinate, _indicators[i + 1], LineYCoordinate, _linePaint);
            }
        }

        private void DrawLabels(Canvas canvas)
        {
            // With no steps there is no first center to start from.
            if (_indicators.Count() == 0)
            {
                return;
            }

            canvas.Save();
            // Moves the origin to the first step's center, below the icon row; each label is drawn
            // at the current origin, and the origin then shifts by one line length, matching the
            // spacing of the step centers.
            canvas.Translate(_indicators[0], MaximumDrawableHeight + DefaultTextPadding);
            for (int i = 0; i < _stepCount; i++)
            {
                // Color and typeface are reset each iteration so one step's styling does not carry
                // into the next; Past steps keep these defaults, Present becomes bold and Future
                // becomes bold in the active color.
                _stepTextPaint.Color = Context.GetColorCompat(Resource.Color.stepLabelColor);
                _stepTextPaint.SetTypeface(Typeface.Create("sans-serif-medium", TypefaceStyle.Normal));
                if (_viewModel.Steps[i].CurrentStepState == StepViewModel.StepState.Present)
                {
                    _stepTextPaint.SetTypeface(Typeface.Create(Typeface.Default, TypefaceStyle.Bold));
                }

                if (_viewModel.Steps[i].CurrentStepState == StepViewModel.StepState.Future)
                {
                    _stepTextPaint.SetTypeface(Typeface.Create(Typeface.Default, TypefaceStyle.Bold));
                    _stepTextPaint.Color = Context.GetColorCompat(Resource.Color.activeSectionColor);
                }

                _staticLayoutList[i].Draw(canvas);
                canvas.Translate(_lineLength, 0);
            }

            // Restores the canvas saved above so the translations do not affect later drawing.
            canvas.Restore();
        }

        private void CreateLabelLayouts(int measuredWidth)
        {
            // Line length has to be set before the layouts, as it fixes their wrap width.
            ComputeLineLength(measuredWidth);
            _stepTextPaint.TextSize = Context.Resources.GetDimension(Resource.Dimension.default_text_size);
            _stepTextPaint.TextAlign = Paint.Align.Center;
            _staticLayoutList.Clear();
            // The list is cleared before this check, so without steps OnMeasure finds it empty and
            // skips its own sizing.
            if (_viewModel?.Steps == null)
            {
                return;
            }

            foreach (var item in _viewModel.Steps)
            {
                var staticLayout = StaticLayout.Builder.Obtain(item.CurrentTextMessage, 0, item.CurrentTextMessage.Length, _stepTextPaint, _lineLength - DefaultTextPadding)
                    .Build();
                _staticLayoutList.Add(staticLayout);
            }
        }

        /// <summary>
        /// Gives each gap the full 300 when all steps fit at that width. Otherwise it splits the
        /// width so that, with half a share left at each end, the centers stay inside it: 3 steps
        /// in 600 give (600 - 200) / 2 = 200. A single step takes the whole width, and zero steps
        /// pass the first test and get 300.
        /// </summary>
        private void ComputeLineLength(int measuredWidth)
        {
            if (_stepCount * MaxLineLength <= measuredWidth)
            {
                _lineLength = MaxLineLength;
                return;
            }

            if (_stepCount == 1)
            {
                _lineLength = measuredWidth;
                return;
            }

            var availableWidth = measuredWidth - (measuredWidth / _stepCount);
            _lineLength = availableWidth / (_stepCount - 1);
        }

        /// <summary>
        /// Sets the default line thickness and icons; the public icon properties can replace them
        /// afterwards.
        /// </summary>
        private void Initialize()
        {
            _lineWidth = 10;
            StepperPastIcon = Context.GetDrawable(Resource.Drawable.ic_past_step);
            StepperPresentIcon = Context.GetDrawable(Resource.Drawable.ic_present_step);
            StepperFutureIcon = Context.GetDrawable(Resource.Drawable.ic_next_step);
        }
    }
}
