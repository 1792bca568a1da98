/*
 * Exposes a Java enum to C# through JNI: each static property reads the matching static field of
 * the Java class, and the lookup methods call Java static methods by name-and-signature strings.
 * All access goes through the shared _members table, which is bound to the Java class path and
 * this managed type. Every returned local reference is passed with TransferLocalRef, so the
 * wrapping call takes ownership of it. String arguments become Java strings whose local references
 * are deleted in a finally block.
 */
using System;
using Android.Runtime;
using Java.Interop;

namespace Com.Dorroro.Sdk.Ubform.Sdk.Page
{
    /// <summary>
    /// <para>An enum to store different types of pages used in the SDK. 
    /// The different types are FORM, END, TOAST and BANNER type.</para>
    /// <para>Each type has a String identifier.</para>
    /// </summary>
    [global::Android.Runtime.Register("com/dorroro/sdk/ubform/sdk/page/PageType", DoNotGenerateAcw=true)]
    public sealed class PageType : global::Java.Lang.Enum
    {
        [Register ("BANNER")]
        public static global::Com.Dorroro.Sdk.Ubform.Sdk.Page.PageType Banner {
            get {
                // The key is the Java field name followed by its JNI type descriptor, so both
                // parts must match the Java declaration exactly.
                return GetObject<global::Com.Dorroro.Sdk.Ubform.Sdk.Page.PageType> (_members.StaticFields.GetObjectValue ("BANNER.Lcom/dorroro/sdk/ubform/sdk/page/PageType;").Handle, JniHandleOwnership.TransferLocalRef);
            }
        }

        [Register ("END")]
        public static global::Com.Dorroro.Sdk.Ubform.Sdk.Page.PageType End {
            get {
                // Same pattern as Banner, reading the END static field.
                return GetObject<global::Com.Dorroro.Sdk.Ubform.Sdk.Page.PageType> (_members.StaticFields.GetObjectValue ("END.Lcom/dorroro/sdk/ubform/sdk/page/PageType;").Handle, JniHandleOwnership.TransferLocalRef);
            }
        }

        [Register ("FORM")]
        public static global::Com.Dorroro.Sdk.Ubform.Sdk.Page.PageType Form {
            get {
                // Reads the FORM static field with the same name-plus-descriptor key.
                return GetObject<global::Com.Dorroro.Sdk.Ubform.Sdk.Page.PageType> (_members.StaticFields.GetObjectValue ("FORM.Lcom/dorroro/sdk/ubform/sdk/page/PageType;").Handle, JniHandleOwnership.TransferLocalRef);
            }
        }

        [Register ("TOAST")]
        public static global::Com.Dorroro.Sdk.Ubform.Sdk.Page.PageType Toast {
            get {
                // Reads the TOAST static field with the same name-plus-descriptor key.
                return GetObject<global::Com.Dorroro.Sdk.Ubform.Sdk.Page.PageType> (_members.StaticFields.GetObjectValue ("TOAST.Lcom/dorroro/sdk/ubform/sdk/page/PageType;").Handle, JniHandleOwnership.TransferLocalRef);
            }
        }

        /// <summary>
        /// Hides the base member with this class's own JNI class handle, taken from the shared peer
        /// type.
        /// </summary>
        internal static new IntPtr class_ref {
            get { return _members.JniPeerType.PeerReference.Handle; }
        }

        public override global::Java.Interop.JniPeerMembers JniPeerMembers {
            get { return _members; }
        }

        /// <summary>
        /// This property and ThresholdType both come from _members, so the base class sees
        /// PageType's Java class and managed type rather than those of java.lang.Enum.
        /// </summary>
        protected override IntPtr ThresholdClass {
            get { return _members.JniPeerType.PeerReference.Handle; }
        }

        protected override global::System.Type ThresholdType {
            get { return _members.ManagedPeerType; }
        }

        /// <summary>
        /// Every member depends on this static table, and its class path must match the Java class
        /// exactly.
        /// </summary>
        static readonly global::Java.Interop.JniPeerMembers _members = new XAPeerMembers ("com/dorroro/sdk/ubform/sdk/page/PageType", typeof (PageType));


        /// <summary>
        /// Wraps an existing Java reference; transfer states whether this wrapper takes over the
        /// handle.
        /// </summary>
        internal PageType (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}


        public unsafe string Type {
            // Metadata.xml XPath method reference: path="/api/package[@name='com.dorroro.sdk.ubform.sdk.page']/class[@name='PageType']/method[@name='getType' and count(parameter)=0]"
            [Register ("getType", "()Ljava/lang/String;", "")]
            get {
                // Calls getType on this instance and converts the result to a managed string,
                // releasing the local reference.
                return JNIEnv.GetString (_members.InstanceMethods.InvokeAbstractObjectMethod ("getType.()Ljava/lang/String;", this, null).Handle, JniHandleOwnership.TransferLocalRef);
            }
        }

        // Metadata.xml XPath method reference: path="/api/package[@name='com.dorroro.sdk.ubform.sdk.page']/class[@name='PageType']/method[@name='getByType' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
        [Register ("getByType", "(Ljava/lang/String;)Lcom/dorroro/sdk/ubform/sdk/page/PageType;", "")]
        public unsafe static global::Com.Dorroro.Sdk.Ubform.Sdk.Page.PageType GetByType (string name)
        {
            // NewString makes a local reference that the finally block deletes, even when the Java
            // call throws.
            IntPtr native_name = JNIEnv.NewString (name);
            try {
                // A one-element argument array on the stack; it is valid only while this method
                // runs.
                JniArgumentValue* __args = stackalloc JniArgumentValue [1];
                __args [0] = new JniArgumentValue (native_name);
                var __rm = _members.StaticMethods.InvokeObjectMethod ("getByType.(Ljava/lang/String;)Lcom/dorroro/sdk/ubform/sdk/page/PageType;", __args);
                return global::Java.Lang.Object.GetObject<global::Com.Dorroro.Sdk.Ubform.Sdk.Page.PageType> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
            } finally {
                JNIEnv.DeleteLocalRef (native_name);
            }
        }

        // Metadata.xml XPath method reference: path="/api/package[@name='com.dorroro.sdk.ubform.sdk.page']/class[@name='PageType']/method[@name='valueOf' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
        [Register ("valueOf", "(Ljava/lang/String;)Lcom/dorroro/sdk/ubform/sdk/page/PageType;", "")]
        public unsafe static global::Com.Dorroro.Sdk.Ubform.Sdk.Page.PageType ValueOf (string name)
        {
            // Java's standard valueOf expects the constant name such as "FORM" and throws
            // IllegalArgumentException for an unknown name.
            IntPtr native_name = JNIEnv.NewString (name);
            try {
                JniArgumentValue* __args = stackalloc JniArgumentValue [1];
                __args [0] = new JniArgumentValue (native_name);
                var __rm = _members.StaticMethods.InvokeObjectMethod ("valueOf.(Ljava/lang/String;)Lcom/dorroro/sdk/ubform/sdk/page/PageType;", __args);
                return global::Java.Lang.Object.GetObject<global::Com.Dorroro.Sdk.Ubform.Sdk.Page.PageType> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
            } finally {
                JNIEnv.DeleteLocalRef (native_name);
            }
        }

        // Metadata.xml XPath method reference: path="/api/package[@name='com.dorroro.sdk.ubform.sdk.page']/class[@name='PageType']/method[@name='values' and count(parameter)=0]"
        [Register ("values", "()[Lcom/dorroro/sdk/ubform/sdk/page/PageType;", "")]
        public unsafe static global::Com.Dorroro.Sdk.Ubform.Sdk.Page.PageType[] Values ()
        {
            // The returned Java array is converted into a managed PageType array, and each element
            // is wrapped as a PageType.
            return (global::Com.Dorroro.Sdk.Ubform.Sdk.Page.PageType[]) JNIEnv.GetArray (_members.StaticMethods.InvokeObjectMethod ("values.()[Lcom/dorroro/sdk/ubform/sdk/page/PageType;", null).Handle, JniHandleOwnership.TransferLocalRef, typeof (global::Com.Dorroro.Sdk.Ubform.Sdk.Page.PageType));
        }

    }
}
