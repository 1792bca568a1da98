/*
 * Binds the Java interface DorroroHttpResponse, which exposes a status code, headers, body and
 * error text, in both directions. IDorroroHttpResponseInvoker wraps a Java object that implements
 * it. For each getter, it caches the Java method ID on the object's class, calls the method and
 * converts the result. The n_ handlers named in the interface's Register attributes serve the
 * reverse path: they read the managed getter and return a new local reference to Java. These
 * response objects are what the listener callbacks OnSuccess and OnFailure receive.
 */
using System;
using Android.Runtime;
using Java.Interop;

namespace Com.Dorroro.Sdk.Ubform.Net.Http
{
	[global::Android.Runtime.Register ("com/dorroro/sdk/ubform/net/http/DorroroHttpResponse", DoNotGenerateAcw=true)]
	internal partial class IDorroroHttpResponseInvoker : global::Java.Lang.Object, global::Com.Dorroro.Sdk.Ubform.Net.Http.IDorroroHttpResponse {

		/// <summary>
		/// Lookup table keyed by the DorroroHttpResponse interface class; Validate tests handles
		/// against its class handle.
		/// </summary>
		static readonly JniPeerMembers _members = new XAPeerMembers ("com/dorroro/sdk/ubform/net/http/DorroroHttpResponse", typeof (IDorroroHttpResponseInvoker));

		static IntPtr java_class_ref {
			get { return _members.JniPeerType.PeerReference.Handle; }
		}

		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			get { return _members; }
		}

		/// <summary>
		/// Global reference to the wrapped object's runtime class. The constructor creates it,
		/// Dispose frees it, and each method-ID lookup below uses it.
		/// </summary>
		IntPtr class_ref;

		protected override IntPtr ThresholdClass {
			get { return class_ref; }
		}

		protected override global::System.Type ThresholdType {
			get { return _members.ManagedPeerType; }
		}

		/// <summary>
		/// Returns the managed object for handle; transfer decides who releases it.
		/// </summary>
		public static Com.Dorroro.Sdk.Ubform.Net.Http.IDorroroHttpResponse? GetObject (IntPtr handle, JniHandleOwnership transfer)
		{
			return global::Java.Lang.Object.GetObject<Com.Dorroro.Sdk.Ubform.Net.Http.IDorroroHttpResponse> (handle, transfer);
		}

		/// <summary>
		/// Rejects handles whose Java object does not implement DorroroHttpResponse, before the
		/// base constructor owns the handle.
		/// </summary>
		static IntPtr Validate (IntPtr handle)
		{
			if (!JNIEnv.IsInstanceOf (handle, java_class_ref))
				throw new InvalidCastException (string.Format ("Unable to convert instance of type '{0}' to type '{1}'.",
						JNIEnv.GetClassNameFromInstance (handle), "com.dorroro.sdk.ubform.net.http.DorroroHttpResponse"));
			return handle;
		}

		protected override void Dispose (bool disposing)
		{
			// Frees the class reference before base disposal. The zero check and reset make a
			// second Dispose skip the delete.
			if (this.class_ref != IntPtr.Zero)
				JNIEnv.DeleteGlobalRef (this.class_ref);
			this.class_ref = IntPtr.Zero;
			base.Dispose (disposing);
		}

		public IDorroroHttpResponseInvoker (IntPtr handle, JniHandleOwnership transfer) : base (Validate (handle), transfer)
		{
			// Promotes the local class reference to a global one so that it outlasts the current
			// native frame, then drops the local one.
			IntPtr local_ref = JNIEnv.GetObjectClass (((global::Java.Lang.Object) this).Handle);
			this.class_ref = JNIEnv.NewGlobalRef (local_ref);
			JNIEnv.DeleteLocalRef (local_ref);
		}

		static Delegate? cb_getBody;
#pragma warning disable 0169
		static Delegate GetGetBodyHandler ()
		{
			// Made once and cached; the Register attribute on Body names this getter.
			if (cb_getBody == null)
				cb_getBody = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_GetBody);
			return cb_getBody;
		}

		static IntPtr n_GetBody (IntPtr jnienv, IntPtr native__this)
		{
			// DoNotTransfer is used because Java still owns native__this. The body string goes
			// back as a new local reference.
			var __this = global::Java.Lang.Object.GetObject<Com.Dorroro.Sdk.Ubform.Net.Http.IDorroroHttpResponse> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			return JNIEnv.NewString (__this.Body);
		}
#pragma warning restore 0169

		IntPtr id_getBody;
		public unsafe string Body {
			get {
				if (id_getBody == IntPtr.Zero)
					id_getBody = JNIEnv.GetMethodID (class_ref, "getBody", "()Ljava/lang/String;");
				// GetString takes the returned local reference and releases it after reading the
				// text.
				return JNIEnv.GetString (JNIEnv.CallObjectMethod (((global::Java.Lang.Object) this).Handle, id_getBody), JniHandleOwnership.TransferLocalRef)!;
			}
		}

		static Delegate? cb_getError;
#pragma warning disable 0169
		/// <summary>
		/// Connector for getError, named by the Register attribute on Error.
		/// </summary>
		static Delegate GetGetErrorHandler ()
		{
			if (cb_getError == null)
				cb_getError = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_GetError);
			return cb_getError;
		}

		static IntPtr n_GetError (IntPtr jnienv, IntPtr native__this)
		{
			var __this = global::Java.Lang.Object.GetObject<Com.Dorroro.Sdk.Ubform.Net.Http.IDorroroHttpResponse> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			// Error goes back to Java as a new local string reference, as Body does.
			return JNIEnv.NewString (__this.Error);
		}
#pragma warning restore 0169

		IntPtr id_getError;
		public unsafe string Error {
			get {
				if (id_getError == IntPtr.Zero)
					id_getError = JNIEnv.GetMethodID (class_ref, "getError", "()Ljava/lang/String;");
				// Looks up getError once through id_getError and reuses the ID for this instance.
				return JNIEnv.GetString (JNIEnv.CallObjectMethod (((global::Java.Lang.Object) this).Handle, id_getError), JniHandleOwnership.TransferLocalRef)!;
			}
		}

		static Delegate? cb_getHeaders;
#pragma warning disable 0169
		static Delegate GetGetHeadersHandler ()
		{
			if (cb_getHeaders == null)
				cb_getHeaders = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_GetHeaders);
			return cb_getHeaders;
		}

		static IntPtr n_GetHeaders (IntPtr jnienv, IntPtr native__this)
		{
			var __this = global::Java.Lang.Object.GetObject<Com.Dorroro.Sdk.Ubform.Net.Http.IDorroroHttpResponse> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			// The managed dictionary is handed back as a java.util.Map local reference.
			return JavaDictionary<string, string>.ToLocalJniHandle (__this.Headers);
		}
#pragma warning restore 0169

		IntPtr id_getHeaders;
		public unsafe global::System.Collections.Generic.IDictionary<string, string>? Headers {
			get {
				if (id_getHeaders == IntPtr.Zero)
					id_getHeaders = JNIEnv.GetMethodID (class_ref, "getHeaders", "()Ljava/util/Map;");
				// FromJniHandle returns an IDictionary<string, string> for the java.util.Map and
				// takes ownership of its local reference.
				return JavaDictionary<string, string>.FromJniHandle (JNIEnv.CallObjectMethod (((global::Java.Lang.Object) this).Handle, id_getHeaders), JniHandleOwnership.TransferLocalRef);
			}
		}

		static Delegate? cb_getStatusCode;
#pragma warning disable 0169
		static Delegate GetGetStatusCodeHandler ()
		{
			if (cb_getStatusCode == null)
				cb_getStatusCode = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_GetStatusCode);
			return cb_getStatusCode;
		}

		static IntPtr n_GetStatusCode (IntPtr jnienv, IntPtr native__this)
		{
			var __this = global::Java.Lang.Object.GetObject<Com.Dorroro.Sdk.Ubform.Net.Http.IDorroroHttpResponse> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			// StatusCode is a Java object here, so JNIEnv.ToLocalJniHandle returns a local
			// reference to it rather than a primitive value.
			return JNIEnv.ToLocalJniHandle (__this.StatusCode);
		}
#pragma warning restore 0169

		IntPtr id_getStatusCode;
		/// <summary>
		/// The type is Java.Lang.Integer, not int, so the Java method may return null. Read the
		/// number only after a null check, so that a missing code is not taken as 0.
		/// </summary>
		public unsafe global::Java.Lang.Integer? StatusCode {
			get {
				if (id_getStatusCode == IntPtr.Zero)
					id_getStatusCode = JNIEnv.GetMethodID (class_ref, "getStatusCode", "()Ljava/lang/Integer;");
				// GetObject takes the local reference and returns the managed Integer wrapper for
				// it.
				return global::Java.Lang.Object.GetObject<Java.Lang.Integer> (JNIEnv.CallObjectMethod (((global::Java.Lang.Object) this).Handle, id_getStatusCode), JniHandleOwnership.TransferLocalRef);
			}
		}
	}

	// Metadata.xml XPath interface reference: path="/api/package[@name='com.dorroro.sdk.ubform.net.http']/interface[@name='DorroroHttpResponse']"
	[Register ("com/dorroro/sdk/ubform/net/http/DorroroHttpResponse", DoNotGenerateAcw=true)]
	public partial interface IDorroroHttpResponse : IJavaObject, IJavaPeerable {

		/// <summary>
		/// Because StatusCode is nullable, the Java side is free to report no code. The handler on
		/// IDorroroHttpResponseInvoker named in each Register attribute must keep that exact name.
		/// </summary>
		Java.Lang.Integer? StatusCode {
			// Metadata.xml XPath method reference: path="/api/package[@name='com.dorroro.sdk.ubform.net.http']/interface[@name='DorroroHttpResponse']/method[@name='getStatusCode' and count(parameter)=0]"
			[Register ("getStatusCode", "()Ljava/lang/Integer;", "GetGetStatusCodeHandler:Com.Dorroro.Sdk.Ubform.Net.Http.IDorroroHttpResponseInvoker, NorreTix")]
			get;
		}

		System.Collections.Generic.IDictionary<string, string>? Headers {
			// Metadata.xml XPath method reference: path="/api/package[@name='com.dorroro.sdk.ubform.net.http']/interface[@name='DorroroHttpResponse']/method[@name='getHeaders' and count(parameter)=0]"
			[Register ("getHeaders", "()Ljava/util/Map;", "GetGetHeadersHandler:Com.Dorroro.Sdk.Ubform.Net.Http.IDorroroHttpResponseInvoker, NorreTix")]
			get;
		}

		string? Body {
			// Metadata.xml XPath method reference: path="/api/package[@name='com.dorroro.sdk.ubform.net.http']/interface[@name='DorroroHttpResponse']/method[@name='getBody' and count(parameter)=0]"
			[Register ("getBody", "()Ljava/lang/String;", "GetGetBodyHandler:Com.Dorroro.Sdk.Ubform.Net.Http.IDorroroHttpResponseInvoker, NorreTix")]
			get;
		}

		string? Error {
			// Metadata.xml XPath method reference: path="/api/package[@name='com.dorroro.sdk.ubform.net.http']/interface[@name='DorroroHttpResponse']/method[@name='getError' and count(parameter)=0]"
			[Register ("getError", "()Ljava/lang/String;", "GetGetErrorHandler:Com.Dorroro.Sdk.Ubform.Net.Http.IDorroroHttpResponseInvoker, NorreTix")]
			get;
		}
	}
}
