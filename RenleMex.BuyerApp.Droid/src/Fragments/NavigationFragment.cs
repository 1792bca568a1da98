/*
 * Hosts a stack of NavigationChildFragment screens in one container through the child fragment
 * manager, under a shared toolbar and app bar. On attach, the root fragment is presented only if
 * no child exists yet. Each later presentation goes on the back stack, and the Pop methods and the
 * toolbar's navigation button remove it again. Toolbar menu clicks go to TopFragment.
 */
using System.Diagnostics;
using Android.Content;
using Android.OS;
using Android.Views;
using AndroidX.AppCompat.Widget;
using AndroidX.Fragment.App;
using RenleMex.BuyerApp.Droid.Views;
using Google.Android.Material.AppBar;
using Microsoft.AppCenter.Crashes;
using System.Linq;
using System;
using System.Collections.Generic;

namespace RenleMex.BuyerApp.Droid.Fragments
{
	public class NavigationFragment : Fragment, INavigationParent
	{
		const int RootFragmentCount = 1;

		public AndroidX.AppCompat.Widget.Toolbar Toolbar { get; private set; }

		public AppBarLayout AppBarLayout { get; private set; }

		/// <summary>
		/// The root is never on the back stack, so it adds one. For example, a root plus two
		/// presented screens gives 2 + 1 = 3.
		/// </summary>
		public int NumberOfChildren { get { return ChildFragmentManager.BackStackEntryCount + RootFragmentCount; } }

		public NavigationChildFragment RootFragment { get; private set; }

		/// <summary>
		/// First() needs at least one child fragment to exist.
		/// </summary>
		public NavigationChildFragment TopFragment => ChildFragmentManager.Fragments.First() as NavigationChildFragment;

		public static NavigationFragment NewInstance(NavigationChildFragment rootFragment)
		{
			return new NavigationFragment()
			{
				RootFragment = rootFragment
			};
		}

		public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			var view = inflater.Inflate(Resource.Layout.layout_activity_mytrips, container, false);

			AppBarLayout = view.FindViewById<AppBarLayout>(Resource.Id.layout_appBar);
			Toolbar = view.FindViewById<AndroidX.AppCompat.Widget.Toolbar>(Resource.Id.toolbar);
			Toolbar.NavigationClick += HandleNavigationPressed;
			Toolbar.MenuItemClick += MenuItemClick;

			return view;
		}

		public override void OnAttach(Context context)
		{
			base.OnAttach(context);
			// Skipping this when children exist keeps a reattach after recreation from presenting
			// a second root.
			if (!ChildFragmentManager.Fragments.Any() && RootFragment != null)
			{
				PresentFragment(RootFragment);
			}
		}

		public void PresentFragment(NavigationChildFragment fragment, string tag = null)
		{
			// The trace is captured before committing, so an error report shows who asked for the
			// presentation.
			var stackTrace = new System.Diagnostics.StackTrace().ToString();
			var transaction = ChildFragmentManager.BeginTransaction();
			transaction.Replace(Resource.Id.layout_fragmentContainer, fragment);
			transaction.SetTransition(FragmentTransaction.TransitFragmentOpen);

			// The first fragment is left off the back stack, so popping can never remove the root.
			if (ChildFragmentManager.Fragments.Any())
			{
				transaction.AddToBackStack(tag);
			}

			try
			{
				transaction.Commit();
			}
			catch (Exception ex)
			{
				var properties = new Dictionary<string, string>
				{
					{ "fragmentTitle", fragment.GetType().ToString() },
				};

				Crashes.TrackError(ex, properties, ErrorAttachmentLog.AttachmentWithText(stackTrace, "additionalStacktrace.txt"));
				throw;
			}
		}

		public void PopToRoot()
		{
			// A null name with the inclusive flag pops every back stack entry, leaving only the
			// root.
			ChildFragmentManager.PopBackStackImmediate(null, FragmentManager.PopBackStackInclusive);
		}

		public void PopToTag(string tag)
		{
			// With flag 0, entries above the tagged one are popped and the tagged entry stays.
			ChildFragmentManager.PopBackStackImmediate(tag, 0);
		}

		public void Pop()
		{
			ChildFragmentManager.PopBackStackImmediate();
		}

		void HandleNavigationPressed(object sender, AndroidX.AppCompat.Widget.Toolbar.NavigationClickEventArgs e)
		{
			ChildFragmentManager.PopBackStackImmediate();
		}

		void MenuItemClick(object sender, AndroidX.AppCompat.Widget.Toolbar.MenuItemClickEventArgs e)
		{
			TopFragment?.MenuItemClick(sender, e);
		}
	}
}
