/*
 * Exposes the Java enum constants TOP and BOTTOM to managed code by forwarding each member through
 * JNI to the Java class. The managed side caches nothing except the peer-member table in _members.
 * Each constant getter reads the Java static field anew, and ValueOf, Values and the Position
 * getter each make one JNI call and wrap the reference it returns. The nested Companion wraps a
 * separate Java class whose one method maps a position string back to a constant. Companion has no
 * public constructor, so an instance can only come from wrapping an existing Java reference.
 */
using System;
using System.Text;

namespace Com.Dorroro.Sdk.Ubform.Sdk.Banner
{
    [global::Android.Runtime.Register("com/dorroro/sdk/ubform/sdk/banner/BannerPosition", DoNotGenerateAcw = true)]
    public sealed class BannerPosition : global::Java.Lang.Enum
    {
        /// <summary>
        /// Resolves the Java class by its JNI name and holds the field and method lookups that
        /// every member of this class goes through.
        /// </summary>
        private static readonly global::Java.Interop.JniPeerMembers _members = new global::Android.Runtime.XAPeerMembers("com/dorroro/sdk/ubform/sdk/banner/BannerPosition", typeof(BannerPosition));

        [global::Android.Runtime.Register("BOTTOM")]
        public static global::Com.Dorroro.Sdk.Ubform.Sdk.Banner.BannerPosition Bottom
        {
            get
            {
                // Reads the static field on each access. TransferLocalRef hands the fresh local
                // reference to the wrapper, so it is released exactly once rather than leaked or
                // freed twice.
                return global::Java.Lang.Object.GetObject<global::Com.Dorroro.Sdk.Ubform.Sdk.Banner.BannerPosition>(_members.StaticFields.GetObjectValue("BOTTOM.Lcom/dorroro/sdk/ubform/sdk/banner/BannerPosition;").Handle, global::Android.Runtime.JniHandleOwnership.TransferLocalRef);
            }
        }

        [global::Android.Runtime.Register("TOP")]
        public static global::Com.Dorroro.Sdk.Ubform.Sdk.Banner.BannerPosition Top
        {
            get
            {
                // Same pattern as Bottom, reading the TOP field instead.
                return global::Java.Lang.Object.GetObject<global::Com.Dorroro.Sdk.Ubform.Sdk.Banner.BannerPosition>(_members.StaticFields.GetObjectValue("TOP.Lcom/dorroro/sdk/ubform/sdk/banner/BannerPosition;").Handle, global::Android.Runtime.JniHandleOwnership.TransferLocalRef);
            }
        }

        /// <summary>
        /// Raw JNI class handle, the same value that ThresholdClass returns.
        /// </summary>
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

        /// <summary>
        /// ThresholdClass and ThresholdType tell the base Java.Lang.Object which Java class and
        /// managed type this wrapper stands for. Both come from _members, so they stay in step.
        /// </summary>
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
        /// Only wraps an existing Java object, and transfer says whether the wrapper takes over the
        /// reference. There is no public constructor because Java enum constants can only be
        /// created on the Java side.
        /// </summary>
        internal BannerPosition(global::System.IntPtr javaReference, global::Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public unsafe string Position
        {
            [global::Android.Runtime.Register("getPosition", "()Ljava/lang/String;", "")]
            get
            {
                // Non-virtual call of getPosition on this constant. The Java string's local
                // reference is converted to a managed string and released in the same step.
                return global::Android.Runtime.JNIEnv.GetString(_members.InstanceMethods.InvokeNonvirtualObjectMethod("getPosition.()Ljava/lang/String;", this, null).Handle, global::Android.Runtime.JniHandleOwnership.TransferLocalRef);
            }
        }

        [global::Android.Runtime.Register("valueOf", "(Ljava/lang/String;)Lcom/dorroro/sdk/ubform/sdk/banner/BannerPosition;", "")]
        public static unsafe global::Com.Dorroro.Sdk.Ubform.Sdk.Banner.BannerPosition ValueOf(string p0)
        {
            // Copies p0 into a new Java string local reference. The finally block deletes it
            // whether or not the call succeeds, so repeated lookups don't fill the JNI
            // local-reference table.
            global::System.IntPtr native_p0 = global::Android.Runtime.JNIEnv.NewString(p0);
            try
            {
                // A one-slot argument array on the stack carries the string handle and lives only
                // for this call.
                global::Java.Interop.JniArgumentValue* args = stackalloc global::Java.Interop.JniArgumentValue[1];
                args[0] = new global::Java.Interop.JniArgumentValue(native_p0);
                global::Java.Interop.JniObjectReference result = _members.StaticMethods.InvokeObjectMethod("valueOf.(Ljava/lang/String;)Lcom/dorroro/sdk/ubform/sdk/banner/BannerPosition;", args);
                return global::Java.Lang.Object.GetObject<global::Com.Dorroro.Sdk.Ubform.Sdk.Banner.BannerPosition>(result.Handle, global::Android.Runtime.JniHandleOwnership.TransferLocalRef);
            }
            finally
            {
                global::Android.Runtime.JNIEnv.DeleteLocalRef(native_p0);
            }
        }

        [global::Android.Runtime.Register("values", "()[Lcom/dorroro/sdk/ubform/sdk/banner/BannerPosition;", "")]
        public static unsafe global::Com.Dorroro.Sdk.Ubform.Sdk.Banner.BannerPosition[] Values()
        {
            // GetArray copies the elements of the returned Java array into a managed
            // BannerPosition[] and releases the Java array reference. Changing the result
            // therefore does not touch the Java array.
            return (global::Com.Dorroro.Sdk.Ubform.Sdk.Banner.BannerPosition[])global::Android.Runtime.JNIEnv.GetArray(_members.StaticMethods.InvokeObjectMethod("values.()[Lcom/dorroro/sdk/ubform/sdk/banner/BannerPosition;", null).Handle, global::Android.Runtime.JniHandleOwnership.TransferLocalRef, typeof(global::Com.Dorroro.Sdk.Ubform.Sdk.Banner.BannerPosition));
        }

        /// <summary>
        /// Wraps the nested Java class BannerPosition$Companion, which has its own _members lookup
        /// table, separate from the outer class.
        /// </summary>
        [global::Android.Runtime.Register("com/dorroro/sdk/ubform/sdk/banner/BannerPosition$Companion", DoNotGenerateAcw = true)]
        public sealed class Companion : global::Java.Lang.Object
        {
            private static readonly global::Java.Interop.JniPeerMembers _members = new global::Android.Runtime.XAPeerMembers("com/dorroro/sdk/ubform/sdk/banner/BannerPosition$Companion", typeof(Companion));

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
            /// Wrap-only constructor, as in the outer class, so the Companion object itself must
            /// come from Java.
            /// </summary>
            internal Companion(global::System.IntPtr javaReference, global::Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
            {
            }

            [global::Android.Runtime.Register("getEnumFromPosition", "(Ljava/lang/String;)Lcom/dorroro/sdk/ubform/sdk/banner/BannerPosition;", "")]
            public unsafe global::Com.Dorroro.Sdk.Ubform.Sdk.Banner.BannerPosition GetEnumFromPosition(string pos)
            {
                global::System.IntPtr native_pos = global::Android.Runtime.JNIEnv.NewString(pos);
                try
                {
                    global::Java.Interop.JniArgumentValue* args = stackalloc global::Java.Interop.JniArgumentValue[1];
                    args[0] = new global::Java.Interop.JniArgumentValue(native_pos);
                    // Called non-virtually on this Companion instance with pos as the only
                    // argument. The result is wrapped as a BannerPosition, a zero handle yields
                    // null, and native_pos is freed in finally as in ValueOf.
                    global::Java.Interop.JniObjectReference result = _members.InstanceMethods.InvokeNonvirtualObjectMethod("getEnumFromPosition.(Ljava/lang/String;)Lcom/dorroro/sdk/ubform/sdk/banner/BannerPosition;", this, args);
                    return global::Java.Lang.Object.GetObject<global::Com.Dorroro.Sdk.Ubform.Sdk.Banner.BannerPosition>(result.Handle, global::Android.Runtime.JniHandleOwnership.TransferLocalRef);
                }
                finally
                {
                    global::Android.Runtime.JNIEnv.DeleteLocalRef(native_pos);
                }
            }
        }
    }
}
