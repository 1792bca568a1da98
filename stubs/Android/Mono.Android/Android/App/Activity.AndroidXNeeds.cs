// Stand-in members the AndroidX stand-in needs until the owning area lands them (see stubs/Android/README.md).
using Android.Views;

namespace Android.App
{
    public partial class Activity
    {
        public virtual LayoutInflater LayoutInflater => LayoutInflater.From(this);

        public virtual View FindViewById(int id) => null;
    }
}
