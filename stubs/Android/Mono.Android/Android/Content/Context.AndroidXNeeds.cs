// Stand-in members the AndroidX stand-in needs until the owning area lands them (see stubs/Android/README.md).
using Android.Content.PM;
using Android.Content.Res;
using Android.Graphics.Drawables;
using Android.Runtime;

namespace Android.Content
{
    public abstract partial class Context
    {
        public virtual Resources Resources => null;
        public virtual Resources.Theme Theme => null;
        public string GetString(int resId) => null;
        public Drawable GetDrawable(int id) => null;
        public virtual void StartActivity(Intent intent) { }
        public virtual Permission CheckSelfPermission(string permission) => Permission.Granted;
    }

    public partial class Intent : Java.Lang.Object
    {
        public const string ActionSend = "android.intent.action.SEND";
        public const string ExtraEmail = "android.intent.extra.EMAIL";
        public const string ExtraSubject = "android.intent.extra.SUBJECT";
        public Intent(string action) { }
        public virtual Intent SetType(string type) => this;
        public virtual Intent PutExtra(string name, string value) => this;
        public virtual Intent PutExtra(string name, string[] value) => this;
        public static Intent CreateChooser(Intent target, string title) => target;
    }

    public partial interface IDialogInterface : IJavaObject
    {
    }

    public partial interface IDialogInterfaceOnClickListener : IJavaObject
    {
        void OnClick(IDialogInterface dialog, int which);
    }

    public partial interface IDialogInterfaceOnDismissListener : IJavaObject
    {
        void OnDismiss(IDialogInterface dialog);
    }

    public partial interface IDialogInterfaceOnCancelListener : IJavaObject
    {
        void OnCancel(IDialogInterface dialog);
    }

    public enum DialogButtonType
    {
        Neutral = -3,
        Negative = -2,
        Positive = -1,
    }
}

namespace Android.Content.PM
{
    public enum Permission
    {
        Denied = -1,
        Granted = 0,
    }
}

namespace Android.Content.Res
{
    public partial class Resources : Java.Lang.Object
    {
        public virtual int GetColor(int id, Theme theme) => 0;
        public virtual ColorStateList GetColorStateList(int id, Theme theme) => null;
        public virtual Drawable GetDrawable(int id, Theme theme) => null;
        public virtual string GetString(int id) => null;

        public sealed partial class Theme : Java.Lang.Object
        {
        }
    }

    public partial class ColorStateList : Java.Lang.Object
    {
    }
}
