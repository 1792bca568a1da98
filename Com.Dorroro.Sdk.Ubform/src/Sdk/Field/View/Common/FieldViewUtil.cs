/*
 * Wraps a Java utility class whose one static method sets the cursor color of an EditText,
 * forwarding context, widget and color through JNI. A public no-argument constructor can also
 * create a Java instance, though the static method needs none.
 */
using System;

namespace Com.Dorroro.Sdk.Ubform.Sdk.Field.View.Common
{
    [global::Android.Runtime.Register("com/dorroro/sdk/ubform/sdk/field/view/common/FieldViewUtil", DoNotGenerateAcw = true)]
    public class FieldViewUtil : global::Java.Lang.Object
    {
        private static readonly global::Java.Interop.JniPeerMembers _members = new global::Android.Runtime.XAPeerMembers("com/dorroro/sdk/ubform/sdk/field/view/common/FieldViewUtil", typeof(FieldViewUtil));

        internal static global::System.IntPtr class_ref
        {
            get
            {
                return _members.JniPeerType.PeerReference.Handle;
            }
        }

        public override global::Java.Interop.JniPeerMembers JniPeerMembers
        {
            get
            {
                return _members;
            }
        }

        protected override global::System.IntPtr ThresholdClass
        {
            get
            {
                return _members.JniPeerType.PeerReference.Handle;
            }
        }

        protected override global::System.Type ThresholdType
        {
            get
            {
                return _members.ManagedPeerType;
            }
        }

        /// <summary>
        /// Wrap-only constructor for an existing Java reference.
        /// </summary>
        protected FieldViewUtil(global::System.IntPtr javaReference, global::Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        [global::Android.Runtime.Register(".ctor", "()V", "")]
        public unsafe FieldViewUtil() : base(global::System.IntPtr.Zero, global::Android.Runtime.JniHandleOwnership.DoNotTransfer)
        {
            // Skips creation if a Java peer is already attached, as when Java built this object
            // first.
            if (Handle != global::System.IntPtr.Zero)
            {
                return;
            }
            // Creates the Java object, registers the handle, then runs the Java constructor. This
            // order lets the Java constructor reach this managed object.
            global::Java.Interop.JniObjectReference instance = _members.InstanceMethods.StartCreateInstance("()V", GetType(), null);
            SetHandle(instance.Handle, global::Android.Runtime.JniHandleOwnership.TransferLocalRef);
            _members.InstanceMethods.FinishCreateInstance("()V", this, null);
        }

        [global::Android.Runtime.Register("setCursorDrawableColor", "(Landroid/content/Context;Landroid/widget/EditText;I)V", "")]
        public static unsafe void SetCursorDrawableColor(global::Android.Content.Context context, global::Android.Widget.EditText editText, int color)
        {
            // Three stack slots, filled in the JNI signature order context, editText, color.
            // Reordering them would no longer match the signature string.
            global::Java.Interop.JniArgumentValue* args = stackalloc global::Java.Interop.JniArgumentValue[3];
            // A null context or editText becomes a null JNI reference, with no check on the
            // managed side.
            args[0] = new global::Java.Interop.JniArgumentValue(context == null ? global::System.IntPtr.Zero : context.Handle);
            args[1] = new global::Java.Interop.JniArgumentValue(editText == null ? global::System.IntPtr.Zero : editText.Handle);
            // color is passed as a raw 32-bit int, with no conversion on the managed side.
            args[2] = new global::Java.Interop.JniArgumentValue(color);
            _members.StaticMethods.InvokeVoidMethod("setCursorDrawableColor.(Landroid/content/Context;Landroid/widget/EditText;I)V", args);
        }
    }
}
