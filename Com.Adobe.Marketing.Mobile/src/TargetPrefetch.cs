/*
 * Wraps a Java TargetPrefetch object. SetTargetParameters forwards to the Java method of that name
 * and wraps the returned reference, while Equals and GetHashCode forward to Java equals and
 * hashCode. Each of those two has a cached delegate and an n_ method, named in its Register
 * attribute, through which Java can reach the managed override by looking up the managed wrapper
 * and calling it. All lookups go through _members.
 */
using System;
using Android.Runtime;
using Java.Interop;

namespace Com.Adobe.Marketing.Mobile {
	/// <summary>
        /// <para> Encapsulates a single prefetch object for getting the content of locations </para>
        /// </summary>
        /// <java-name>
        /// com/adobe/marketing/mobile/TargetPrefetch
        /// </java-name>
        [global::Android.Runtime.Register("com/adobe/marketing/mobile/TargetPrefetch", DoNotGenerateAcw = true)]
	public class TargetPrefetch : global::Java.Lang.Object {

		/// <summary>
        /// <para> Sets the <see cref="global::Com.Adobe.Marketing.Mobile.TargetParameters" /> used for this prefetch. </para>
        /// </summary>
        /// <java-name>
        /// setTargetParameters
        /// </java-name>
        [global::Android.Runtime.Register ("setTargetParameters", "(Lcom/adobe/marketing/mobile/TargetParameters;)Ljava/lang/Object;", "")]
		public unsafe global::Java.Lang.Object SetTargetParameters (global::Com.Adobe.Marketing.Mobile.TargetParameters targetParameters)
		{
			// The Java method returns Object rather than TargetPrefetch, so the result comes back
			// as a plain Java.Lang.Object wrapper.
			const string __id = "setTargetParameters.(Lcom/adobe/marketing/mobile/TargetParameters;)Ljava/lang/Object;";
			try {
				global::Java.Interop.JniArgumentValue* __args = stackalloc global::Java.Interop.JniArgumentValue [1];
				__args [0] = new global::Java.Interop.JniArgumentValue ((targetParameters == null) ? global::System.IntPtr.Zero : ((global::Java.Lang.Object) targetParameters).Handle);
				var __rm = _members.InstanceMethods.InvokeAbstractObjectMethod (__id, this, __args);
				// TransferLocalRef hands the returned local reference to the new wrapper, so
				// nothing is deleted in the finally block.
				return global::Java.Lang.Object.GetObject<global::Java.Lang.Object> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			} finally {
				GC.KeepAlive (targetParameters);
			}
		}

		internal static	new IntPtr class_ref {
			get {
				return _members.JniPeerType.PeerReference.Handle;
			}
		}

		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			get { return _members; }
		}

		protected override IntPtr ThresholdClass {
			get { return _members.JniPeerType.PeerReference.Handle; }
		}

		protected override global::System.Type ThresholdType {
			get { return _members.ManagedPeerType; }
		}

		/// <summary>
		/// Wraps an existing Java reference; with no public constructor, managed code can only
		/// obtain an instance from Java or through a subclass.
		/// </summary>
		protected TargetPrefetch (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}

		static global::System.Delegate cb_equals_Ljava_lang_Object_;
#pragma warning disable 0169
		/// <summary>
		/// Builds the marshalling delegate on the first request and returns the cached one
		/// afterwards.
		/// </summary>
		static global::System.Delegate GetEquals_Ljava_lang_Object_Handler ()
		{
			if (cb_equals_Ljava_lang_Object_ == null)
				cb_equals_Ljava_lang_Object_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_Z) n_Equals_Ljava_lang_Object_);
			return cb_equals_Ljava_lang_Object_;
		}

		static bool n_Equals_Ljava_lang_Object_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			// DoNotTransfer because both references belong to the JNI caller, so the wrappers must
			// not release them.
			global::Com.Adobe.Marketing.Mobile.TargetPrefetch __this = global::Java.Lang.Object.GetObject<global::Com.Adobe.Marketing.Mobile.TargetPrefetch> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			global::Java.Lang.Object? p0 = global::Java.Lang.Object.GetObject<global::Java.Lang.Object> (native_p0, JniHandleOwnership.DoNotTransfer);
			var __ret = __this.Equals (p0);
			return __ret;
		}
#pragma warning restore 0169

		[global::Android.Runtime.Register ("equals", "(Ljava/lang/Object;)Z", "GetEquals_Ljava_lang_Object_Handler")]
		public override unsafe bool Equals (global::Java.Lang.Object? p0)
		{
			const string __id = "equals.(Ljava/lang/Object;)Z";
			try {
				global::Java.Interop.JniArgumentValue* __args = stackalloc global::Java.Interop.JniArgumentValue [1];
				__args [0] = new global::Java.Interop.JniArgumentValue ((p0 == null) ? global::System.IntPtr.Zero : ((global::Java.Lang.Object) p0).Handle);
				// Equality is decided by Java equals, not by comparing managed references; a null
				// argument is sent as a null Java reference.
				var __rm = _members.InstanceMethods.InvokeVirtualBooleanMethod (__id, this, __args);
				return __rm;
			} finally {
				GC.KeepAlive (p0);
			}
		}

		static global::System.Delegate cb_hashCode;
#pragma warning disable 0169
		static global::System.Delegate GetGetHashCodeHandler ()
		{
			if (cb_hashCode == null)
				cb_hashCode = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_I) n_GetHashCode);
			return cb_hashCode;
		}

		static int n_GetHashCode (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Adobe.Marketing.Mobile.TargetPrefetch __this = global::Java.Lang.Object.GetObject<global::Com.Adobe.Marketing.Mobile.TargetPrefetch> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			return __this.GetHashCode ();
		}
#pragma warning restore 0169

		[global::Android.Runtime.Register ("hashCode", "()I", "GetGetHashCodeHandler")]
		public override unsafe int GetHashCode ()
		{
			const string __id = "hashCode.()I";
			try {
				// The hash comes from Java hashCode, so it stays consistent with the Java-side
				// equals that Equals uses.
				var __rm = _members.InstanceMethods.InvokeVirtualInt32Method (__id, this, null);
				return __rm;
			} finally {
			}
		}

		/// <summary>
		/// Lookup for com/adobe/marketing/mobile/TargetPrefetch, used by every method and property
		/// above.
		/// </summary>
		static readonly JniPeerMembers _members =  new XAPeerMembers ("com/adobe/marketing/mobile/TargetPrefetch", typeof (TargetPrefetch));
	}
}
