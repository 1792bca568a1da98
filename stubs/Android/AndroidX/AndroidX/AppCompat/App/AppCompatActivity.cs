// Stand-in for AndroidX.AppCompat.App.AppCompatActivity and ActionBar (see stubs/Android/README.md): the action bar is the toolbar it is given.
using AndroidX.AppCompat.Widget;
using AndroidX.Fragment.App;

namespace AndroidX.AppCompat.App
{
    public partial class AppCompatActivity : FragmentActivity
    {
        public AppCompatActivity()
        {
        }

        public ActionBar SupportActionBar { get; private set; }

        public void SetSupportActionBar(Toolbar toolbar)
        {
            SupportActionBar = toolbar == null ? null : new ToolbarActionBar(toolbar);
        }
    }

    public abstract partial class ActionBar : Java.Lang.Object
    {
        public abstract void SetDisplayHomeAsUpEnabled(bool showHomeAsUp);
    }

    internal sealed class ToolbarActionBar : ActionBar
    {
        readonly Toolbar _toolbar;

        internal ToolbarActionBar(Toolbar toolbar)
        {
            _toolbar = toolbar;
        }

        /// <summary>
        /// Only the button's visibility changes here; AndroidX also gives it the up arrow as its
        /// icon.
        /// </summary>
        public override void SetDisplayHomeAsUpEnabled(bool showHomeAsUp) => _toolbar.ShowsNavigation = showHomeAsUp;
    }
}
