/*
 * Exposes a toolbar, app bar, child count and top fragment, and presents fragments with an
 * optional tag or pops one, to a tag, or to root.
 */
using AndroidX.AppCompat.Widget;
using RenleMex.BuyerApp.Droid.Fragments;

namespace RenleMex.BuyerApp.Droid.Views
{
    public interface INavigationParent
    {
        Toolbar Toolbar { get; }
        Google.Android.Material.AppBar.AppBarLayout AppBarLayout { get; }
        int NumberOfChildren { get; }
        NavigationChildFragment TopFragment { get; }
        void PresentFragment(NavigationChildFragment fragment, string tag = null);
        void PopToRoot();
        void PopToTag(string tag);
        void Pop();
    }
}
