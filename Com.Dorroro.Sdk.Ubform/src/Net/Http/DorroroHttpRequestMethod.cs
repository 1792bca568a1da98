/*
 * Exposes the Java enum DorroroHttpRequestMethod to managed code as a sealed Java.Lang.Enum
 * subclass with five static properties, one per constant. The properties, ValueOf and Values all
 * reach Java through the shared _members table, which resolves static fields and methods by a
 * "name.signature" key. GetObject or JNIEnv.GetArray then turn each returned local reference into
 * a managed wrapper. No constant is created on the managed side: the constructor only wraps a Java
 * reference handed over by those lookups.
 */
using System;
using Android.Runtime;
using Java.Interop;

namespace Com.Dorroro.Sdk.Ubform.Net.Http
{
	/// <summary>
	///  Supported HTTP Request methods
	/// </summary>
	[global::Android.Runtime.Register ("com/dorroro/sdk/ubform/net/http/DorroroHttpRequestMethod", DoNotGenerateAcw = true)]
	public sealed class DorroroHttpRequestMethod : global::Java.Lang.Enum {
		[global::Android.Runtime.Register ("DELETE")]
		public static global::Com.Dorroro.Sdk.Ubform.Net.Http.DorroroHttpRequestMethod Delete {
			get {
				// Reads the static DELETE field on every access; the text after the dot is the
				// field's JNI type descriptor. TransferLocalRef hands the returned local reference
				// to GetObject, which takes over releasing it.
				return global::Java.Lang.Object.GetObject<global::Com.Dorroro.Sdk.Ubform.Net.Http.DorroroHttpRequestMethod> (_members.StaticFields.GetObjectValue ("DELETE.Lcom/dorroro/sdk/ubform/net/http/DorroroHttpRequestMethod;").Handle, global::Android.Runtime.JniHandleOwnership.TransferLocalRef)!;
			}
		}

		[global::Android.Runtime.Register ("GET")]
		public static global::Com.Dorroro.Sdk.Ubform.Net.Http.DorroroHttpRequestMethod Get {
			get {
				// Same lookup as Delete, keyed by GET. The key must match the Java field name
				// exactly, so a misspelled key fails when the property is read, not at build time.
				return global::Java.Lang.Object.GetObject<global::Com.Dorroro.Sdk.Ubform.Net.Http.DorroroHttpRequestMethod> (_members.StaticFields.GetObjectValue ("GET.Lcom/dorroro/sdk/ubform/net/http/DorroroHttpRequestMethod;").Handle, global::Android.Runtime.JniHandleOwnership.TransferLocalRef)!;
			}
		}

		[global::Android.Runtime.Register ("PATCH")]
		public static global::Com.Dorroro.Sdk.Ubform.Net.Http.DorroroHttpRequestMethod Patch {
			get {
				return global::Java.Lang.Object.GetObject<global::Com.Dorroro.Sdk.Ubform.Net.Http.DorroroHttpRequestMethod> (_members.StaticFields.GetObjectValue ("PATCH.Lcom/dorroro/sdk/ubform/net/http/DorroroHttpRequestMethod;").Handle, global::Android.Runtime.JniHandleOwnership.TransferLocalRef)!;
			}
		}

		[global::Android.Runtime.Register ("POST")]
		public static global::Com.Dorroro.Sdk.Ubform.Net.Http.DorroroHttpRequestMethod Post {
			get {
				return global::Java.Lang.Object.GetObject<global::Com.Dorroro.Sdk.Ubform.Net.Http.DorroroHttpRequestMethod> (_members.StaticFields.GetObjectValue ("POST.Lcom/dorroro/sdk/ubform/net/http/DorroroHttpRequestMethod;").Handle, global::Android.Runtime.JniHandleOwnership.TransferLocalRef)!;
			}
		}

		[global::Android.Runtime.Register ("PUT")]
		public static global::Com.Dorroro.Sdk.Ubform.Net.Http.DorroroHttpRequestMethod Put {
			get {
				return global::Java.Lang.Object.GetObject<global::Com.Dorroro.Sdk.Ubform.Net.Http.DorroroHttpRequestMethod> (_members.StaticFields.GetObjectValue ("PUT.Lcom/dorroro/sdk/ubform/net/http/DorroroHttpRequestMethod;").Handle, global::Android.Runtime.JniHandleOwnership.TransferLocalRef)!;
			}
		}

		/// <summary>
		/// Every static field and method lookup in this class goes through this table, which is
		/// keyed by the JNI class name.
		/// </summary>
		static readonly JniPeerMembers _members = new XAPeerMembers ("com/dorroro/sdk/ubform/net/http/DorroroHttpRequestMethod", typeof (DorroroHttpRequestMethod));

		internal static IntPtr class_ref {
			get {
				return _members.JniPeerType.PeerReference.Handle;
			}
		}

		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			get { return _members; }
		}

		/// <summary>
		/// ThresholdClass and ThresholdType tell the base Java.Lang.Object which Java class and
		/// managed type this binding covers.
		/// </summary>
		protected override IntPtr ThresholdClass {
			get { return _members.JniPeerType.PeerReference.Handle; }
		}

		protected override global::System.Type ThresholdType {
			get { return _members.ManagedPeerType; }
		}

		/// <summary>
		/// Wraps an existing Java constant, and transfer says whether the wrapper takes ownership
		/// of javaReference. The constructor is internal, so code outside this assembly gets
		/// instances only from the properties, ValueOf or Values.
		/// </summary>
		internal DorroroHttpRequestMethod (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
		{
		}

		[global::Android.Runtime.Register ("valueOf", "(Ljava/lang/String;)Lcom/dorroro/sdk/ubform/net/http/DorroroHttpRequestMethod;", "")]
		public static unsafe global::Com.Dorroro.Sdk.Ubform.Net.Http.DorroroHttpRequestMethod ValueOf (string? p0)
		{
			// The name goes to Java as a new local string reference. Java's Enum.valueOf needs the
			// exact constant name, so "Get" or "get" does not match "GET" and raises an exception.
			IntPtr native_p0 = JNIEnv.NewString (p0);
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue (native_p0);
				var __rm = _members.StaticMethods.InvokeObjectMethod ("valueOf.(Ljava/lang/String;)Lcom/dorroro/sdk/ubform/net/http/DorroroHttpRequestMethod;", __args);
				return global::Java.Lang.Object.GetObject<global::Com.Dorroro.Sdk.Ubform.Net.Http.DorroroHttpRequestMethod> (__rm.Handle, JniHandleOwnership.TransferLocalRef)!;
			} finally {
				// This runs whether valueOf returns or throws, so the string's local reference
				// never outlives the call.
				JNIEnv.DeleteLocalRef (native_p0);
			}
		}

		[global::Android.Runtime.Register ("values", "()[Lcom/dorroro/sdk/ubform/net/http/DorroroHttpRequestMethod;", "")]
		public static unsafe global::Com.Dorroro.Sdk.Ubform.Net.Http.DorroroHttpRequestMethod[] Values ()
		{
			const string __id = "values.()[Lcom/dorroro/sdk/ubform/net/http/DorroroHttpRequestMethod;";
			// Values takes no parameters, so the argument list is null. GetArray then builds a
			// managed array of wrappers from the returned Java array and takes ownership of its
			// local reference.
			var __rm = _members.StaticMethods.InvokeObjectMethod (__id, null);
			return (global::Com.Dorroro.Sdk.Ubform.Net.Http.DorroroHttpRequestMethod[]) JNIEnv.GetArray (__rm.Handle, JniHandleOwnership.TransferLocalRef, typeof (global::Com.Dorroro.Sdk.Ubform.Net.Http.DorroroHttpRequestMethod));
		}
	}
}
