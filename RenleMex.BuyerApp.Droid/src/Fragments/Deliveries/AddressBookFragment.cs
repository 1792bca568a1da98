/*
 * Hosts the address-book flow in a bottom sheet dialog, with a child fragment in containerLayout
 * chosen by the opening reason: an address list or the add-address form. The child and the view
 * model report back through public methods. CancelAddAddress either closes the sheet or returns to
 * the list, and DismissWithAddress hands the result to the parent fragment before closing. The
 * view model can navigate only between OnStart and OnStop, and OnResume forces the sheet fully
 * open.
 */
using System;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Text;
using Android.Views;
using Android.Widget;
using AndroidX.Fragment.App;
using RenleMex.BuyerApp.Core;
using RenleMex.BuyerApp.Core.ViewModels.Deliveries;
using RenleMex.BuyerApp.Droid.Adapters;
using RenleMex.BuyerApp.Droid.Extensions;
using RenleMex.BuyerApp.Droid.Helpers;
using RenleMex.BuyerApp.Droid.ItemDecoration;
using RenleMex.BuyerApp.Droid.ViewHolders.Deliveries;
using Google.Android.Material.BottomSheet;
using static RenleMex.BuyerApp.Core.ViewModels.Deliveries.AddressBookViewModel;

namespace RenleMex.BuyerApp.Droid.Fragments.Deliveries
{
	public class AddressBookFragment : Google.Android.Material.BottomSheet.BottomSheetDialogFragment, SelectAddressFragment.ISelectAddressFragmentListener, INavigationService
	{
		const string InputKey = "AddressBookInput";

		private Input _input;

		AddressBookViewModel _viewModel;

		/// <summary>
		/// This reads from the view model, so it is only usable after OnCreate has run.
		/// </summary>
		private Reason OpeningReason => _viewModel.OpeningReason;

		public static AddressBookFragment NewInstance(Input input)
		{
			var fragment = new AddressBookFragment {
				Arguments = new Bundle()
			};

			fragment.Arguments.PutAsSerializedJson(InputKey, input);

			return fragment;
		}

		/// <summary>
		/// When the form was the sheet's first screen there is nothing under it, so the whole sheet
		/// closes. Otherwise the form is popped, and the list it replaced comes back.
		/// </summary>
		public void CancelAddAddress()
		{
			if (OpeningReason == Reason.CreateAddress)
			{
				Dismiss();
			}
			else
			{
				ChildFragmentManager.PopBackStackImmediate();
			}
		}

		/// <summary>
		/// The cast is not checked, so the parent fragment must implement
		/// IAddressBookFragmentListener.
		/// </summary>
		public void DismissWithAddress(AddressResult addressResult)
		{
			(ParentFragment as IAddressBookFragmentListener).OnAddressSelected(addressResult);
			Dismiss();
		}

		public void OnAddNewAddressTapped(Input input)
		{
			var transaction = ChildFragmentManager.BeginTransaction();
			var addFragment = AddAddressFragment.NewInstance(input);
			// The form replaces the list and is added to the back stack, which is what lets
			// CancelAddAddress pop back to the list.
			transaction.Replace(Resource.Id.containerLayout, addFragment, nameof(AddAddressFragment));
			transaction.AddToBackStack(null);
			transaction.Commit();
		}

		public void OnAddressSelected(AddressResult addressResult)
		{
			// The result goes to the view model, which decides what happens next through its
			// navigation service.
			_viewModel?.UpdateWithAddress(addressResult);
		}

		public void OnSelectAddressCanceled()
		{
			Dismiss();
		}

		public override void OnCreate(Bundle savedInstanceState)
		{
			base.OnCreate(savedInstanceState);

			_input = Arguments.GetFromSerializedJson<Input>(InputKey);

			_viewModel = ViewModelProviders.Of(this).Get(() => DependencyLocator.Current.CreateAddressBookViewModel(_input));
		}

		public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			var view = inflater.Inflate(Resource.Layout.layout_new_overlay_bottom_sheet, null);

			// On recreation the ChildFragmentManager restores the existing child itself. Adding
			// another one here would put a second child in the container.
			if (savedInstanceState != null)
			{
				return view;
			}

			AndroidX.Fragment.App.Fragment childFragment = OpeningReason switch
			{
				Reason.SelectAddress => SelectAddressFragment.NewInstance(_input),
				Reason.CreateAddress => AddAddressFragment.NewInstance(_input),
				_ => null
			};

			var transaction = ChildFragmentManager.BeginTransaction();
			// The tag is SelectAddressFragment's name for either child.
			transaction.Replace(Resource.Id.containerLayout, childFragment, nameof(SelectAddressFragment));
			transaction.Commit();

			return view;
		}

		public override void OnStart()
		{
			base.OnStart();
			_viewModel.NavigationService = this;
		}

		public override void OnStop()
		{
			base.OnStop();
			_viewModel.NavigationService = null;
		}

		public interface IAddressBookFragmentListener
		{
			void OnAddressSelected(AddressResult result);
		}

		public override void OnResume()
		{
			base.OnResume();
			// Walks up from this fragment's view to the ancestor whose CoordinatorLayout params
			// carry a BottomSheetBehavior.
			var parentLayout = FindBottomSheetBehaviorView(this.View);
			var behavior = BottomSheetBehavior.From(parentLayout);
			// With SkipCollapsed set, dragging the expanded sheet down hides it instead of
			// stopping at the collapsed height.
			behavior.SkipCollapsed = true;
			behavior.State = BottomSheetBehavior.StateExpanded;
			behavior.MaxWidth = Resources.GetDimensionPixelSize(Resource.Dimension.topSheetDialogMaxWidth);
		}

		/// <summary>
		/// Each call checks one view and then recurses to its parent. It returns null once it runs
		/// out of parents without finding a match.
		/// </summary>
		private Android.Views.View FindBottomSheetBehaviorView(Android.Views.View view)
		{
			if (view == null)
			{
				return null;
			}

			if ((view.LayoutParameters as AndroidX.CoordinatorLayout.Widget.CoordinatorLayout.LayoutParams)?.Behavior is BottomSheetBehavior)
			{
				return view;
			}
			return FindBottomSheetBehaviorView(view.Parent as Android.Views.View);
		}
	}
}
