// Stand-in for Google.Android.Material.BottomNavigation's BottomNavigationView and LabelVisibilityMode (see stubs/Android/README.md).
using Android.Content;
using Android.Util;
using Google.Android.Material.Navigation;

namespace Google.Android.Material.BottomNavigation
{
    public partial class BottomNavigationView : NavigationBarView
    {
        /// <summary>
        /// There is no five-item cap here, while the library's BottomNavigationView throws past
        /// five items.
        /// </summary>
        public BottomNavigationView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }
    }

    public static partial class LabelVisibilityMode
    {
        public const int LabelVisibilityLabeled = 1;
    }
}
