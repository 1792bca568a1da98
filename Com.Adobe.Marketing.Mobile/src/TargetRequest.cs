/*
 * Wraps a Java TargetRequest object, one location request. SetTargetParameters forwards to the
 * Java method and wraps the returned Object. Equals and GetHashCode forward to Java equals and
 * hashCode. Each of those two also has a lazily cached delegate and an n_ method, named in its
 * Register attribute, that let Java call into a managed override by finding the wrapper for the
 * incoming reference. All lookups use the shared _members table.
 */
using System;
using Android.Runtime;
using Java.Interop;

namespace Com.Adobe.Marketing.Mobile {
	/// <summary>
        /// <para> Encapsulates a single location request to get the content of a single location </para>
        /// </summary>
        /// <java-name>
        /// com/adobe/marketing/mobile/TargetRequest
        /// </java-name>
        [global::Android.Runtime.Register("com/adobe/marketing/mobile/TargetRequest", DoNotGenerateAcw = true)]
	public class TargetRequest : global::Java.Lang.Object {

		/// <summary>
        /// <para> Sets the <see cref="global::Com.Adobe.Marketing.Mobile.TargetParameters" /> used for this request. </para>
        /// </summary>
        /// <java-name>
        /// setTargetParameters
        /// </java-name>
        [global::Android.Runtime.Register ("setTargetParameters", "(Lcom/adobe/marketing/mobile/TargetParameters;)Ljava/lang/Object;", "")]
		public unsafe global::Java.Lang.Object SetTargetParameters (global::Com.Adobe.Marketing.Mobile.TargetParameters targetParameters)
		{
			// The result is typed as Object in the signature, so callers get a plain
			// Java.Lang.Object wrapper rather than a TargetRequest.
			const string __id = "setTargetParameters.(Lcom/adobe/marketing/mobile/TargetParameters;)Ljava/lang/Object;";
			try {
				global::Java.Interop.JniArgumentValue* __args = stackalloc global::Java.Interop.JniArgumentValue [1];
				__args [0] = new global::Java.Interop.JniArgumentValue ((targetParameters == null) ? global::System.IntPtr.Zero : ((global::Java.Lang.Object) targetParameters).Handle);
				var __rm = _members.InstanceMethods.InvokeAbstractObjectMethod (__id, this, __args);
				// The returned local reference is given to the new wrapper with TransferLocalRef,
				// which is why no DeleteLocalRef follows.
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
		/// Wraps an existing Java reference under the given ownership; being protected, it cannot
		/// be called by outside managed code.
		/// </summary>
		protected TargetRequest (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}

		static global::System.Delegate cb_equals_Ljava_lang_Object_;
#pragma warning disable 0169
		/// <summary>
		/// Returns the marshalling delegate, creating it on the first call and reusing it
		/// afterwards.
		/// </summary>
		static global::System.Delegate GetEquals_Ljava_lang_Object_Handler ()
		{
			if (cb_equals_Ljava_lang_Object_ == null)
				cb_equals_Ljava_lang_Object_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_Z) n_Equals_Ljava_lang_Object_);
			return cb_equals_Ljava_lang_Object_;
		}

		static bool n_Equals_Ljava_lang_Object_ (IntPtr jnienv, IntPtr native__this, IntPtr native_right)
		{
			// The incoming references stay owned by the JNI caller, hence DoNotTransfer; `right`
			// may come back null when Java passed null.
			global::Com.Adobe.Marketing.Mobile.TargetRequest __this = global::Java.Lang.Object.GetObject<global::Com.Adobe.Marketing.Mobile.TargetRequest> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			global::Java.Lang.Object? right = global::Java.Lang.Object.GetObject<global::Java.Lang.Object> (native_right, JniHandleOwnership.DoNotTransfer);
			var __ret = __this.Equals (right);
			return __ret;
		}
#pragma warning restore 0169

		[global::Android.Runtime.Register ("equals", "(Ljava/lang/Object;)Z", "GetEquals_Ljava_lang_Object_Handler")]
		public override unsafe bool Equals (global::Java.Lang.Object? right)
		{
			const string __id = "equals.(Ljava/lang/Object;)Z";
			try {
				global::Java.Interop.JniArgumentValue* __args = stackalloc global::Java.Interop.JniArgumentValue [1];
				__args [0] = new global::Java.Interop.JniArgumentValue ((right == null) ? global::System.IntPtr.Zero : ((global::Java.Lang.Object) right).Handle);
				// Compared by Java equals on the two Java objects; a null `right` is sent as a
				// null reference.
				var __rm = _members.InstanceMethods.InvokeVirtualBooleanMethod (__id, this, __args);
				return __rm;
			} finally {
				GC.KeepAlive (right);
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
			global::Com.Adobe.Marketing.Mobile.TargetRequest __this = global::Java.Lang.Object.GetObject<global::Com.Adobe.Marketing.Mobile.TargetRequest> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			return __this.GetHashCode ();
		}
#pragma warning restore 0169

		[global::Android.Runtime.Register ("hashCode", "()I", "GetGetHashCodeHandler")]
		public override unsafe int GetHashCode ()
		{
			const string __id = "hashCode.()I";
			try {
				// Taken from Java hashCode, so equal objects under Equals hash alike.
				var __rm = _members.InstanceMethods.InvokeVirtualInt32Method (__id, this, null);
				return __rm;
			} finally {
			}
		}

		/// <summary>
		/// Lookup for com/adobe/marketing/mobile/TargetRequest that every method and property here
		/// resolves through.
		/// </summary>
		static readonly JniPeerMembers _members =  new XAPeerMembers ("com/adobe/marketing/mobile/TargetRequest", typeof (TargetRequest));
	}
}
