// Stand-in for Android.Database.DataSetObserver (see stubs/Android/README.md).
namespace Android.Database
{
    public abstract partial class DataSetObserver : Java.Lang.Object
    {
        public virtual void OnChanged()
        {
        }
    }
}
