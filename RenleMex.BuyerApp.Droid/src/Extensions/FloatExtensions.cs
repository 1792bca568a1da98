/*
 * Float helpers for clamping, inclusive range checks, and converting dp values to pixels with the
 * application's display metrics.
 */
using Android.App;
using Android.OS;
using Android.Util;

namespace RenleMex.BuyerApp.Droid.Extensions
{
	public static class FloatExtensions
	{
		/// <summary>
		/// Clamps into [minValue, maxValue]. For example, 5 with bounds 0 and 3 gives 3, and -1
		/// gives 0.
		/// </summary>
		public static float InInterval(this float value, float minValue, float maxValue)
		{
			if (value < minValue)
			{
				return minValue;
			}
			else if (value > maxValue)
			{
				return maxValue;
			}
			return value;
		}

		/// <summary>
		/// Both bounds are inclusive, so a value equal to minValue or maxValue counts as inside.
		/// </summary>
		public static bool IsInInterval(this float value, float minValue, float maxValue)
		{
			if (value >= minValue && value <= maxValue)
			{
				return true;
			}
			return false;
		}

		public static int ToPx(this float value)
		{
			// The cast truncates rather than rounds: at density 1.5, 10 dp gives 15 px, while 1 dp
			// gives 1.5 and becomes 1.
			return (int) value.ToFloatPx();
		}

		public static float ToFloatPx(this float value)
		{
			// Uses the application context's display metrics, so no activity or view is needed.
			return TypedValue.ApplyDimension(ComplexUnitType.Dip, value, Application.Context.Resources.DisplayMetrics);
		}
	}
}
