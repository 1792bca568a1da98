/*
 * Bridges the Java interface DorroroHttpListener, which receives a response object through
 * onSuccess or onFailure, in both directions. IDorroroHttpListenerInvoker wraps a Java object that
 * implements the interface. Its OnSuccess and OnFailure look up the Java method once on the
 * object's own class and call it through JNI. In the other direction, the Register attributes on
 * IDorroroHttpListener name static handler getters on the invoker; their delegates receive Java
 * calls, find the managed listener behind the JNI handle and call its method. Validate, the
 * constructor and Dispose keep class_ref valid from creation until disposal.
 */
using System;
using Android.Runtime;
using Java.Interop;

namespace Com.Dorroro.Sdk.Ubform.Net.Http
{
	[global::Android.Runtime.Register ("com/dorroro/sdk/ubform/net/http/DorroroHttpListener", DoNotGenerateAcw=true)]
	internal partial class IDorroroHttpListenerInvoker : global::Java.Lang.Object, global::Com.Dorroro.Sdk.Ubform.Net.Http.IDorroroHttpListener {

		/// <summary>
		/// Lookup table for the interface's own Java class. java_class_ref is its handle, and
		/// Validate tests handles against it.
		/// </summary>
		static readonly JniPeerMembers _members = new XAPeerMembers ("com/dorroro/sdk/ubform/net/http/DorroroHttpListener", typeof (IDorroroHttpListenerInvoker));

		static IntPtr java_class_ref {
			get { return _members.JniPeerType.PeerReference.Handle; }
		}

		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			get { return _members; }
		}

		/// <summary>
		/// Global reference to the runtime class of the wrapped object, not of the interface. The
		/// method IDs below are looked up on it, and ThresholdClass reports it.
		/// </summary>
		IntPtr class_ref;

		protected override IntPtr ThresholdClass {
			get { return class_ref; }
		}

		protected override global::System.Type ThresholdType {
			get { return _members.ManagedPeerType; }
		}

		public static Com.Dorroro.Sdk.Ubform.Net.Http.IDorroroHttpListener? GetObject (IntPtr handle, JniHandleOwnership transfer)
		{
			return global::Java.Lang.Object.GetObject<Com.Dorroro.Sdk.Ubform.Net.Http.IDorroroHttpListener> (handle, transfer);
		}

		static IntPtr Validate (IntPtr handle)
		{
			// IsInstanceOf also accepts subclasses and other implementers, so any object that
			// implements the interface passes. On a mismatch, the message names the object's
			// actual Java class.
			if (!JNIEnv.IsInstanceOf (handle, java_class_ref))
				throw new InvalidCastException (string.Format ("Unable to convert instance of type '{0}' to type '{1}'.",
						JNIEnv.GetClassNameFromInstance (handle), "com.dorroro.sdk.ubform.net.http.DorroroHttpListener"));
			return handle;
		}

		protected override void Dispose (bool disposing)
		{
			// Frees class_ref before the base releases the instance handle. Setting it to zero
			// afterwards makes a second Dispose skip the delete.
			if (this.class_ref != IntPtr.Zero)
				JNIEnv.DeleteGlobalRef (this.class_ref);
			this.class_ref = IntPtr.Zero;
			base.Dispose (disposing);
		}

		/// <summary>
		/// Validate runs as the base argument, so a wrong handle throws before any wrapper exists.
		/// </summary>
		public IDorroroHttpListenerInvoker (IntPtr handle, JniHandleOwnership transfer) : base (Validate (handle), transfer)
		{
			IntPtr local_ref = JNIEnv.GetObjectClass (((global::Java.Lang.Object) this).Handle);
			// GetObjectClass yields only a local reference, which is valid for the current native
			// frame. It is promoted to a global reference before the local copy is deleted.
			this.class_ref = JNIEnv.NewGlobalRef (local_ref);
			JNIEnv.DeleteLocalRef (local_ref);
		}


		/// <summary>
		/// Cached delegate for Java-to-managed onFailure calls; it stays null until the handler
		/// getter first runs.
		/// </summary>
		static Delegate? cb_onFailure_Lcom_dorroro_sdk_ubform_net_http_DorroroHttpResponse_;
#pragma warning disable 0169
		/// <summary>
		/// Reached only by name, through the Register attribute on IDorroroHttpListener.OnFailure.
		/// Renaming it breaks the Java-to-managed callback.
		/// </summary>
		static Delegate GetOnFailure_Lcom_dorroro_sdk_ubform_net_http_DorroroHttpResponse_Handler ()
		{
			if (cb_onFailure_Lcom_dorroro_sdk_ubform_net_http_DorroroHttpResponse_ == null)
				cb_onFailure_Lcom_dorroro_sdk_ubform_net_http_DorroroHttpResponse_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_OnFailure_Lcom_dorroro_sdk_ubform_net_http_DorroroHttpResponse_);
			return cb_onFailure_Lcom_dorroro_sdk_ubform_net_http_DorroroHttpResponse_;
		}

		static void n_OnFailure_Lcom_dorroro_sdk_ubform_net_http_DorroroHttpResponse_ (IntPtr jnienv, IntPtr native__this, IntPtr native_response)
		{
			// DoNotTransfer is used because both references belong to the calling Java frame, so
			// the wrappers must not release them.
			var __this = global::Java.Lang.Object.GetObject<Com.Dorroro.Sdk.Ubform.Net.Http.IDorroroHttpListener> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			var response = global::Java.Lang.Object.GetObject<Com.Dorroro.Sdk.Ubform.Net.Http.IDorroroHttpResponse> (native_response, JniHandleOwnership.DoNotTransfer)!;
			__this.OnFailure (response);
		}
#pragma warning restore 0169

		IntPtr id_onFailure_Lcom_dorroro_sdk_ubform_net_http_DorroroHttpResponse_;
		public unsafe void OnFailure (Com.Dorroro.Sdk.Ubform.Net.Http.IDorroroHttpResponse? response)
		{
			// The method ID is looked up once on class_ref and reused for this instance. A null
			// response goes to Java as a null reference.
			if (id_onFailure_Lcom_dorroro_sdk_ubform_net_http_DorroroHttpResponse_ == IntPtr.Zero)
				id_onFailure_Lcom_dorroro_sdk_ubform_net_http_DorroroHttpResponse_ = JNIEnv.GetMethodID (class_ref, "onFailure", "(Lcom/dorroro/sdk/ubform/net/http/DorroroHttpResponse;)V");
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (response == null ? IntPtr.Zero : ((global::Java.Lang.Object) response).Handle);
			JNIEnv.CallVoidMethod  (((global::Java.Lang.Object) this).Handle, id_onFailure_Lcom_dorroro_sdk_ubform_net_http_DorroroHttpResponse_, __args);
		}

		static Delegate? cb_onSuccess_Lcom_dorroro_sdk_ubform_net_http_DorroroHttpResponse_;
#pragma warning disable 0169
		/// <summary>
		/// Counterpart of the failure handler, found by name through the Register attribute on
		/// OnSuccess; the same renaming rule applies.
		/// </summary>
		static Delegate GetOnSuccess_Lcom_dorroro_sdk_ubform_net_http_DorroroHttpResponse_Handler ()
		{
			if (cb_onSuccess_Lcom_dorroro_sdk_ubform_net_http_DorroroHttpResponse_ == null)
				cb_onSuccess_Lcom_dorroro_sdk_ubform_net_http_DorroroHttpResponse_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_OnSuccess_Lcom_dorroro_sdk_ubform_net_http_DorroroHttpResponse_);
			return cb_onSuccess_Lcom_dorroro_sdk_ubform_net_http_DorroroHttpResponse_;
		}

		static void n_OnSuccess_Lcom_dorroro_sdk_ubform_net_http_DorroroHttpResponse_ (IntPtr jnienv, IntPtr native__this, IntPtr native_response)
		{
			var __this = global::Java.Lang.Object.GetObject<Com.Dorroro.Sdk.Ubform.Net.Http.IDorroroHttpListener> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			var response = global::Java.Lang.Object.GetObject<Com.Dorroro.Sdk.Ubform.Net.Http.IDorroroHttpResponse> (native_response, JniHandleOwnership.DoNotTransfer)!;
			__this.OnSuccess (response);
		}
#pragma warning restore 0169

		IntPtr id_onSuccess_Lcom_dorroro_sdk_ubform_net_http_DorroroHttpResponse_;
		public unsafe void OnSuccess (Com.Dorroro.Sdk.Ubform.Net.Http.IDorroroHttpResponse? response)
		{
			if (id_onSuccess_Lcom_dorroro_sdk_ubform_net_http_DorroroHttpResponse_ == IntPtr.Zero)
				id_onSuccess_Lcom_dorroro_sdk_ubform_net_http_DorroroHttpResponse_ = JNIEnv.GetMethodID (class_ref, "onSuccess", "(Lcom/dorroro/sdk/ubform/net/http/DorroroHttpResponse;)V");
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (response == null ? IntPtr.Zero : ((global::Java.Lang.Object) response).Handle);
			JNIEnv.CallVoidMethod  (((global::Java.Lang.Object) this).Handle, id_onSuccess_Lcom_dorroro_sdk_ubform_net_http_DorroroHttpResponse_, __args);
		}
	}

	[Register ("com/dorroro/sdk/ubform/net/http/DorroroHttpListener", DoNotGenerateAcw=true)]
	public partial interface IDorroroHttpListener : IJavaObject, IJavaPeerable {

		/// <summary>
		/// The third argument pairs the handler getter's name with the invoker type that holds it,
		/// so both must stay in step with the invoker.
		/// </summary>
		[Register ("onFailure", "(Lcom/dorroro/sdk/ubform/net/http/DorroroHttpResponse;)V", "GetOnFailure_Lcom_dorroro_sdk_ubform_net_http_DorroroHttpResponse_Handler:Com.Dorroro.Sdk.Ubform.Net.Http.IDorroroHttpListenerInvoker, NorreTix")]
		void OnFailure (Com.Dorroro.Sdk.Ubform.Net.Http.IDorroroHttpResponse? response);

		[Register ("onSuccess", "(Lcom/dorroro/sdk/ubform/net/http/DorroroHttpResponse;)V", "GetOnSuccess_Lcom_dorroro_sdk_ubform_net_http_DorroroHttpResponse_Handler:Com.Dorroro.Sdk.Ubform.Net.Http.IDorroroHttpListenerInvoker, NorreTix")]
		void OnSuccess (Com.Dorroro.Sdk.Ubform.Net.Http.IDorroroHttpResponse? response);
	}

}
