/*
 * Binds the Java interface DorroroHttpRequest, a read-only view of a request's URL, method name,
 * headers and body, in both directions. IDorroroHttpRequestInvoker wraps a Java object that
 * implements it. Each getter finds its Java method once on the object's class, calls it, and
 * converts the returned local reference into a string or dictionary. Java calls into a managed
 * implementation arrive through the handler getters named in the interface's Register attributes.
 * Their n_ methods call the managed getter and return a new local reference.
 */
using System;
using Android.Runtime;
using Java.Interop;
using System.Collections.Generic;
using Java.Util;

namespace Com.Dorroro.Sdk.Ubform.Net.Http
{
	[global::Android.Runtime.Register ("com/dorroro/sdk/ubform/net/http/DorroroHttpRequest", DoNotGenerateAcw=true)]
	internal partial class IDorroroHttpRequestInvoker : global::Java.Lang.Object, global::Com.Dorroro.Sdk.Ubform.Net.Http.IDorroroHttpRequest {

		/// <summary>
		/// Lookup table for the DorroroHttpRequest interface class; Validate checks handles against
		/// its class handle.
		/// </summary>
		static readonly JniPeerMembers _members = new XAPeerMembers ("com/dorroro/sdk/ubform/net/http/DorroroHttpRequest", typeof (IDorroroHttpRequestInvoker));

		static IntPtr java_class_ref {
			get { return _members.JniPeerType.PeerReference.Handle; }
		}

		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			get { return _members; }
		}

		/// <summary>
		/// Global reference to the wrapped object's runtime class. The constructor creates it and
		/// Dispose releases it, and every getter below looks up its method ID on it.
		/// </summary>
		IntPtr class_ref;

		protected override IntPtr ThresholdClass {
			get { return class_ref; }
		}

		protected override global::System.Type ThresholdType {
			get { return _members.ManagedPeerType; }
		}

		/// <summary>
		/// Hands the handle to GetObject; transfer decides whether the returned wrapper releases
		/// it.
		/// </summary>
		public static Com.Dorroro.Sdk.Ubform.Net.Http.IDorroroHttpRequest? GetObject (IntPtr handle, JniHandleOwnership transfer)
		{
			return global::Java.Lang.Object.GetObject<Com.Dorroro.Sdk.Ubform.Net.Http.IDorroroHttpRequest> (handle, transfer);
		}

		/// <summary>
		/// Rejects handles whose Java object does not implement DorroroHttpRequest. This happens
		/// before the base constructor takes ownership.
		/// </summary>
		static IntPtr Validate (IntPtr handle)
		{
			if (!JNIEnv.IsInstanceOf (handle, java_class_ref))
				throw new InvalidCastException (string.Format ("Unable to convert instance of type '{0}' to type '{1}'.",
						JNIEnv.GetClassNameFromInstance (handle), "com.dorroro.sdk.ubform.net.http.DorroroHttpRequest"));
			return handle;
		}

		protected override void Dispose (bool disposing)
		{
			// The class reference is freed first, and zeroing it keeps a repeated Dispose from
			// deleting it twice.
			if (this.class_ref != IntPtr.Zero)
				JNIEnv.DeleteGlobalRef (this.class_ref);
			this.class_ref = IntPtr.Zero;
			base.Dispose (disposing);
		}

		public IDorroroHttpRequestInvoker (IntPtr handle, JniHandleOwnership transfer) : base (Validate (handle), transfer)
		{
			// The local class reference from GetObjectClass lasts only for the current native
			// frame, so a global copy is kept and the local one is deleted at once.
			IntPtr local_ref = JNIEnv.GetObjectClass (((global::Java.Lang.Object) this).Handle);
			this.class_ref = JNIEnv.NewGlobalRef (local_ref);
			JNIEnv.DeleteLocalRef (local_ref);
		}

		static Delegate? cb_getBody;
#pragma warning disable 0169
		/// <summary>
		/// Found by name through the Register attribute on IDorroroHttpRequest.Body.
		/// </summary>
		static Delegate GetGetBodyHandler ()
		{
			// Built on first use and kept in cb_getBody, so every later request gets the same
			// delegate.
			if (cb_getBody == null)
				cb_getBody = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_GetBody);
			return cb_getBody;
		}

		static IntPtr n_GetBody (IntPtr jnienv, IntPtr native__this)
		{
			// The JNI references belong to the Java caller, hence DoNotTransfer. The returned
			// string is a new local reference that Java receives.
			var __this = global::Java.Lang.Object.GetObject<Com.Dorroro.Sdk.Ubform.Net.Http.IDorroroHttpRequest> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			return JNIEnv.NewString (__this.Body);
		}
#pragma warning restore 0169

		IntPtr id_getBody;
		public unsafe string Body {
			get {
				// id_getBody stays zero until the first read; after that, the same ID is reused
				// for this instance.
				if (id_getBody == IntPtr.Zero)
					id_getBody = JNIEnv.GetMethodID (class_ref, "getBody", "()Ljava/lang/String;");
				// TransferLocalRef makes GetString release the Java string's local reference once
				// its text is read.
				return JNIEnv.GetString (JNIEnv.CallObjectMethod (((global::Java.Lang.Object) this).Handle, id_getBody), JniHandleOwnership.TransferLocalRef)!;
			}
		}

		static Delegate? cb_getHeaders;
#pragma warning disable 0169
		/// <summary>
		/// Connector for getHeaders, found by name through the Register attribute on Headers.
		/// </summary>
		static Delegate GetGetHeadersHandler ()
		{
			if (cb_getHeaders == null)
				cb_getHeaders = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_GetHeaders);
			return cb_getHeaders;
		}

		static IntPtr n_GetHeaders (IntPtr jnienv, IntPtr native__this)
		{
			var __this = global::Java.Lang.Object.GetObject<Com.Dorroro.Sdk.Ubform.Net.Http.IDorroroHttpRequest> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			// ToLocalJniHandle turns the managed dictionary into a java.util.Map local reference
			// for the Java caller.
			return JavaDictionary<string, string>.ToLocalJniHandle (__this.Headers);
		}
#pragma warning restore 0169

		IntPtr id_getHeaders;
		public unsafe global::System.Collections.Generic.IDictionary<string, string>? Headers {
			get {
				if (id_getHeaders == IntPtr.Zero)
					id_getHeaders = JNIEnv.GetMethodID (class_ref, "getHeaders", "()Ljava/util/Map;");
				// FromJniHandle returns an IDictionary<string, string> for the returned
				// java.util.Map and takes ownership of its local reference.
				return JavaDictionary<string, string>.FromJniHandle (JNIEnv.CallObjectMethod (((global::Java.Lang.Object) this).Handle, id_getHeaders), JniHandleOwnership.TransferLocalRef);
			}
		}

		static Delegate? cb_getMethod;
#pragma warning disable 0169
		/// <summary>
		/// Connector for getMethod, named in the Register attribute on Method.
		/// </summary>
		static Delegate GetGetMethodHandler ()
		{
			if (cb_getMethod == null)
				cb_getMethod = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_GetMethod);
			return cb_getMethod;
		}

		static IntPtr n_GetMethod (IntPtr jnienv, IntPtr native__this)
		{
			var __this = global::Java.Lang.Object.GetObject<Com.Dorroro.Sdk.Ubform.Net.Http.IDorroroHttpRequest> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			// A null Method becomes Java null. The string is passed as is, so any mapping to
			// DorroroHttpRequestMethod is left to the caller.
			return JNIEnv.NewString (__this.Method);
		}
#pragma warning restore 0169

		IntPtr id_getMethod;
		public unsafe string Method {
			get {
				// Calls getMethod through a cached ID, as Body does with getBody.
				if (id_getMethod == IntPtr.Zero)
					id_getMethod = JNIEnv.GetMethodID (class_ref, "getMethod", "()Ljava/lang/String;");
				return JNIEnv.GetString (JNIEnv.CallObjectMethod (((global::Java.Lang.Object) this).Handle, id_getMethod), JniHandleOwnership.TransferLocalRef)!;
			}
		}

		static Delegate? cb_getUrl;
#pragma warning disable 0169
		/// <summary>
		/// Connector for getUrl, named in the Register attribute on Url.
		/// </summary>
		static Delegate GetGetUrlHandler ()
		{
			if (cb_getUrl == null)
				cb_getUrl = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_GetUrl);
			return cb_getUrl;
		}

		static IntPtr n_GetUrl (IntPtr jnienv, IntPtr native__this)
		{
			var __this = global::Java.Lang.Object.GetObject<Com.Dorroro.Sdk.Ubform.Net.Http.IDorroroHttpRequest> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			return JNIEnv.NewString (__this.Url);
		}
#pragma warning restore 0169

		IntPtr id_getUrl;
		public unsafe string Url {
			get {
				if (id_getUrl == IntPtr.Zero)
					id_getUrl = JNIEnv.GetMethodID (class_ref, "getUrl", "()Ljava/lang/String;");
				return JNIEnv.GetString (JNIEnv.CallObjectMethod (((global::Java.Lang.Object) this).Handle, id_getUrl), JniHandleOwnership.TransferLocalRef)!;
			}
		}
	}

	// Metadata.xml XPath interface reference: path="/api/package[@name='com.dorroro.sdk.ubform.net.http']/interface[@name='DorroroHttpRequest']"
	[Register ("com/dorroro/sdk/ubform/net/http/DorroroHttpRequest", DoNotGenerateAcw=true)]
	public partial interface IDorroroHttpRequest : IJavaObject, IJavaPeerable {

		/// <summary>
		/// Each getter's Register attribute gives the Java name, its JNI signature and the
		/// connector on IDorroroHttpRequestInvoker. Renaming a connector breaks Java calls into
		/// managed implementations.
		/// </summary>
		IDictionary<string, string>? Headers {
			// Metadata.xml XPath method reference: path="/api/package[@name='com.dorroro.sdk.ubform.net.http']/interface[@name='DorroroHttpRequest']/method[@name='getHeaders' and count(parameter)=0]"
			[Register ("getHeaders", "()Ljava/util/Map;", "GetGetHeadersHandler:Com.Dorroro.Sdk.Ubform.Net.Http.IDorroroHttpRequestInvoker, NorreTix")]
			get;
		}

		string? Url {
			// Metadata.xml XPath method reference: path="/api/package[@name='com.dorroro.sdk.ubform.net.http']/interface[@name='DorroroHttpRequest']/method[@name='getUrl' and count(parameter)=0]"
			[Register ("getUrl", "()Ljava/lang/String;", "GetGetUrlHandler:Com.Dorroro.Sdk.Ubform.Net.Http.IDorroroHttpRequestInvoker, NorreTix")]
			get;
		}

		string? Body {
			// Metadata.xml XPath method reference: path="/api/package[@name='com.dorroro.sdk.ubform.net.http']/interface[@name='DorroroHttpRequest']/method[@name='getBody' and count(parameter)=0]"
			[Register ("getBody", "()Ljava/lang/String;", "GetGetBodyHandler:Com.Dorroro.Sdk.Ubform.Net.Http.IDorroroHttpRequestInvoker, NorreTix")]
			get;
		}

		string? Method {
			// Metadata.xml XPath method reference: path="/api/package[@name='com.dorroro.sdk.ubform.net.http']/interface[@name='DorroroHttpRequest']/method[@name='getMethod' and count(parameter)=0]"
			[Register ("getMethod", "()Ljava/lang/String;", "GetGetMethodHandler:Com.Dorroro.Sdk.Ubform.Net.Http.IDorroroHttpRequestInvoker, NorreTix")]
			get;
		}
	}

}
