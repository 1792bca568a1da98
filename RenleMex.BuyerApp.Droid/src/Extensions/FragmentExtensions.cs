/*
 * Walks up the parent-fragment chain and returns the nearest ancestor that is a
 * NavigationChildFragment. It returns null if the top is reached without one; the starting
 * fragment itself is never tested.
 */
using RenleMex.BuyerApp.Droid.Fragments;
using AndroidX.Fragment.App;

namespace RenleMex.BuyerApp.Droid.Extensions
{
	public static class FragmentExtensions
	{
		public static NavigationChildFragment FindNavigationRootFragment(this Fragment fragment)
		{
			if (fragment.ParentFragment is NavigationChildFragment navigationFragment)
			{
				return navigationFragment;
			}

			if (fragment.ParentFragment == null)
			{
				return null;
			}

			return fragment.ParentFragment.FindNavigationRootFragment();
		}
	}
}
