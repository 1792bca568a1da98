/*
 * Exposes the static methods of the Java class com/adobe/marketing/mobile/Target to managed code
 * over JNI. Each wrapper builds a key of the form name.signature and turns its managed arguments
 * into JNI values. It then calls the matching static Java method through the shared _members
 * lookup. Strings become new Java strings, and dictionaries and lists become local references
 * through JavaDictionary and JavaList. Wrapper objects pass their existing handle, or a null
 * handle when they are null. Every local reference made from an argument is deleted in a finally
 * block, and GC.KeepAlive keeps the managed wrapper and collection arguments reachable until the
 * Java call returns.
 */
using System;
using Android.Runtime;
using Java.Interop;

namespace Com.Adobe.Marketing.Mobile {
	/// <summary>
        /// <para> This class contains public methods to interact with Target extension. </para>
        /// </summary>
        /// <java-name>
        /// com/adobe/marketing/mobile/Target
        /// </java-name>
        [global::Android.Runtime.Register("com/adobe/marketing/mobile/Target", DoNotGenerateAcw = true)]
	public class AdobeTarget : global::Java.Lang.Object {

		/// <summary>
		/// Raw JNI handle of the Java Target class, read from the peer type that _members resolved;
		/// `new` hides the inherited member of the same name so this type reports its own class.
		/// </summary>
		internal static	new IntPtr class_ref {
			get {
				return _members.JniPeerType.PeerReference.Handle;
			}
		}

		/// <summary>
		/// Gives the base Java.Lang.Object the same lookup table the static wrappers use, so any
		/// instance-level JNI work resolves against the Target class too.
		/// </summary>
		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			get { return _members; }
		}

		/// <summary>
		/// Together with ThresholdType, tells the base class which Java class and managed type this
		/// wrapper stands for; both come from _members, so they cannot disagree.
		/// </summary>
		protected override IntPtr ThresholdClass {
			get { return _members.JniPeerType.PeerReference.Handle; }
		}

		/// <summary>
		/// Managed side of the threshold pair, the type that _members was built with.
		/// </summary>
		protected override global::System.Type ThresholdType {
			get { return _members.ManagedPeerType; }
		}

		/// <summary>
		/// The only constructor: the runtime supplies an existing Java reference and a flag saying
		/// whether this wrapper takes over that reference; being protected, it keeps managed code
		/// from creating a Target object directly.
		/// </summary>
		protected AdobeTarget (IntPtr handle, JniHandleOwnership ownership) : base (handle, ownership)
		{
		}

		/// <summary>
  ///         <para> Clears the prefetched content cached for Target. </para>
        /// </summary>
        /// <java-name>
        /// clearPrefetchCache
        /// </java-name>
        [global::Android.Runtime.Register ("clearPrefetchCache", "()V", "")]
		public static unsafe void ClearPrefetchCache ()
		{
			// The key joins the Java method name to its JNI signature; ()V means no parameters and
			// no result, so a null argument pointer is passed.
			const string __id = "clearPrefetchCache.()V";
			try {
				_members.StaticMethods.InvokeVoidMethod (__id, null);
			} finally {
			}
		}

		/// <summary>
  ///         <para> Create and execute a raw Target request. </para>
        /// </summary>
        /// <java-name>
        /// executeRawRequest
        /// </java-name>
        [global::Android.Runtime.Register ("executeRawRequest", "(Ljava/util/Map;Lcom/adobe/marketing/mobile/AdobeCallback;)V", "")]
		public static unsafe void ExecuteRawRequest (global::System.Collections.Generic.IDictionary<string, global::Java.Lang.Object> details, global::Com.Adobe.Marketing.Mobile.IAdobeCallback callback)
		{
			// The signature lists a java.util.Map and then an AdobeCallback, so the argument slots
			// below must keep that order.
			const string __id = "executeRawRequest.(Ljava/util/Map;Lcom/adobe/marketing/mobile/AdobeCallback;)V";
			// Created before the try so the finally block can always delete it; Java receives the
			// dictionary as a java.util.Map local reference.
			IntPtr native_details = global::Android.Runtime.JavaDictionary<string, global::Java.Lang.Object>.ToLocalJniHandle (details);
			try {
				// Stack buffer with exactly one slot per parameter named in the signature; slot i
				// must hold the i-th parameter.
				global::Java.Interop.JniArgumentValue* __args = stackalloc global::Java.Interop.JniArgumentValue [2];
				__args [0] = new global::Java.Interop.JniArgumentValue (native_details);
				// A null callback goes over as a null Java reference, while a non-null one is cast
				// to Java.Lang.Object, so an IAdobeCallback implementation that does not derive
				// from it throws InvalidCastException here, before Java is reached.
				__args [1] = new global::Java.Interop.JniArgumentValue ((callback == null) ? global::System.IntPtr.Zero : ((global::Java.Lang.Object) callback).Handle);
				_members.StaticMethods.InvokeVoidMethod (__id, __args);
			} finally {
				// Runs even when the Java call throws, so repeated calls do not pile up entries in
				// the JNI local reference table.
				global::Android.Runtime.JNIEnv.DeleteLocalRef (native_details);
				// Keeps the managed dictionary and the callback reachable until the call has
				// returned, so the garbage collector cannot release the objects behind the handles
				// while Java still uses them.
				GC.KeepAlive (details);
				GC.KeepAlive (callback);
			}
		}

		/// <summary>
  ///         <para> A static method to return Target extension version </para>
        /// </summary>
        /// <java-name>
        /// extensionVersion
        /// </java-name>
        [global::Android.Runtime.Register ("extensionVersion", "()Ljava/lang/String;", "")]
		public static unsafe string ExtensionVersion ()
		{
			// The only wrapper in this class that returns a value; the ()Ljava/lang/String;
			// signature means Java hands back a string reference.
			const string __id = "extensionVersion.()Ljava/lang/String;";
			try {
				var __rm = _members.StaticMethods.InvokeObjectMethod (__id, null);
				// TransferLocalRef gives the returned local reference to GetString, which takes
				// ownership of it, which is why the finally block has nothing to delete.
				return global::Android.Runtime.JNIEnv.GetString (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			} finally {
			}
		}

		/// <summary>
  ///         <para> Gets the current session id. </para>
        /// </summary>
        /// <java-name>
        /// getSessionId
        /// </java-name>
        [global::Android.Runtime.Register ("getSessionId", "(Lcom/adobe/marketing/mobile/AdobeCallback;)V", "")]
		public static unsafe void GetSessionId (global::Com.Adobe.Marketing.Mobile.IAdobeCallback callback)
		{
			// The method returns nothing, so any session id has to reach the caller through the
			// callback object.
			const string __id = "getSessionId.(Lcom/adobe/marketing/mobile/AdobeCallback;)V";
			try {
				global::Java.Interop.JniArgumentValue* __args = stackalloc global::Java.Interop.JniArgumentValue [1];
				__args [0] = new global::Java.Interop.JniArgumentValue ((callback == null) ? global::System.IntPtr.Zero : ((global::Java.Lang.Object) callback).Handle);
				_members.StaticMethods.InvokeVoidMethod (__id, __args);
			} finally {
				// Only KeepAlive is needed: the callback's own handle was passed, so no local
				// reference was created here.
				GC.KeepAlive (callback);
			}
		}

		/// <summary>
  ///         <para> Gets the third party id. </para>
        /// </summary>
        /// <java-name>
        /// getThirdPartyId
        /// </java-name>
        [global::Android.Runtime.Register ("getThirdPartyId", "(Lcom/adobe/marketing/mobile/AdobeCallback;)V", "")]
		public static unsafe void GetThirdPartyId (global::Com.Adobe.Marketing.Mobile.IAdobeCallback callback)
		{
			// Same layout as GetSessionId: one callback slot, with null sent as a null Java
			// reference.
			const string __id = "getThirdPartyId.(Lcom/adobe/marketing/mobile/AdobeCallback;)V";
			try {
				global::Java.Interop.JniArgumentValue* __args = stackalloc global::Java.Interop.JniArgumentValue [1];
				__args [0] = new global::Java.Interop.JniArgumentValue ((callback == null) ? global::System.IntPtr.Zero : ((global::Java.Lang.Object) callback).Handle);
				_members.StaticMethods.InvokeVoidMethod (__id, __args);
			} finally {
				GC.KeepAlive (callback);
			}
		}

		/// <summary>
  ///         <para> Gets the tnt id from the Target extension. </para>
        /// </summary>
        /// <java-name>
        /// getTntId
        /// </java-name>
        [global::Android.Runtime.Register ("getTntId", "(Lcom/adobe/marketing/mobile/AdobeCallback;)V", "")]
		public static unsafe void GetTntId (global::Com.Adobe.Marketing.Mobile.IAdobeCallback callback)
		{
			// One callback slot again; the tnt id can only come back through the callback, since
			// the method itself returns nothing.
			const string __id = "getTntId.(Lcom/adobe/marketing/mobile/AdobeCallback;)V";
			try {
				global::Java.Interop.JniArgumentValue* __args = stackalloc global::Java.Interop.JniArgumentValue [1];
				__args [0] = new global::Java.Interop.JniArgumentValue ((callback == null) ? global::System.IntPtr.Zero : ((global::Java.Lang.Object) callback).Handle);
				_members.StaticMethods.InvokeVoidMethod (__id, __args);
			} finally {
				GC.KeepAlive (callback);
			}
		}

		/// <summary>
  ///         <para> Loads content for the given list of location requests. </para>
        /// </summary>
        /// <java-name>
        /// loadRequests
        /// </java-name>
        [global::Android.Runtime.Register ("loadRequests", "(Ljava/util/List;Ljava/util/Map;)V", "")]
		public static unsafe void LoadRequests (global::System.Collections.Generic.IList<global::Com.Adobe.Marketing.Mobile.TargetRequest> requests, global::System.Collections.Generic.IDictionary<string, string> profileParameters)
		{
			// Two arguments, a java.util.List of TargetRequest objects and then a java.util.Map of
			// string profile parameters.
			const string __id = "loadRequests.(Ljava/util/List;Ljava/util/Map;)V";
			// The request list and the profile dictionary each get their own local reference, and
			// both are deleted in the finally block.
			IntPtr native_requests = global::Android.Runtime.JavaList<global::Com.Adobe.Marketing.Mobile.TargetRequest>.ToLocalJniHandle (requests);
			IntPtr native_profileParameters = global::Android.Runtime.JavaDictionary<string, string>.ToLocalJniHandle (profileParameters);
			try {
				global::Java.Interop.JniArgumentValue* __args = stackalloc global::Java.Interop.JniArgumentValue [2];
				__args [0] = new global::Java.Interop.JniArgumentValue (native_requests);
				__args [1] = new global::Java.Interop.JniArgumentValue (native_profileParameters);
				_members.StaticMethods.InvokeVoidMethod (__id, __args);
			} finally {
				global::Android.Runtime.JNIEnv.DeleteLocalRef (native_requests);
				global::Android.Runtime.JNIEnv.DeleteLocalRef (native_profileParameters);
				// Holding the managed list reachable also keeps the TargetRequest wrappers it
				// contains alive until Java returns.
				GC.KeepAlive (requests);
				GC.KeepAlive (profileParameters);
			}
		}

		/// <summary>
  ///         <para> Sends a click notification for the given location. </para>
        /// </summary>
        /// <java-name>
        /// locationClicked
        /// </java-name>
        [global::Android.Runtime.Register ("locationClicked", "(Ljava/lang/String;Lcom/adobe/marketing/mobile/TargetParameters;)V", "")]
		public static unsafe void LocationClicked (string mboxName, global::Com.Adobe.Marketing.Mobile.TargetParameters targetParameters)
		{
			// This overload takes the mbox name with a TargetParameters wrapper; Java tells it
			// apart from the five-argument overload by the signature in the key, not by the name.
			const string __id = "locationClicked.(Ljava/lang/String;Lcom/adobe/marketing/mobile/TargetParameters;)V";
			// A new Java string built from the managed name; it is a local reference owned here
			// and deleted in the finally block, which is why mboxName itself needs no KeepAlive.
			IntPtr native_mboxName = global::Android.Runtime.JNIEnv.NewString (mboxName);
			try {
				global::Java.Interop.JniArgumentValue* __args = stackalloc global::Java.Interop.JniArgumentValue [2];
				__args [0] = new global::Java.Interop.JniArgumentValue (native_mboxName);
				// A null TargetParameters is sent as a null Java reference.
				__args [1] = new global::Java.Interop.JniArgumentValue ((targetParameters == null) ? global::System.IntPtr.Zero : ((global::Java.Lang.Object) targetParameters).Handle);
				_members.StaticMethods.InvokeVoidMethod (__id, __args);
			} finally {
				global::Android.Runtime.JNIEnv.DeleteLocalRef (native_mboxName);
				GC.KeepAlive (targetParameters);
			}
		}

		/// <summary>
  ///         <para> Sends a click notification for the given location. </para>
        /// </summary>
        /// <java-name>
        /// locationClicked
        /// </java-name>
        [global::Android.Runtime.Register ("locationClicked", "(Ljava/lang/String;Ljava/util/Map;Ljava/util/Map;Ljava/util/Map;Ljava/util/Map;)V", "")]
		public static unsafe void LocationClicked (string mboxName, global::System.Collections.Generic.IDictionary<string, string> mboxParameters, global::System.Collections.Generic.IDictionary<string, string> productParameters, global::System.Collections.Generic.IDictionary<string, global::Java.Lang.Object> orderParameters, global::System.Collections.Generic.IDictionary<string, string> profileParameters)
		{
			// Five-argument overload: the mbox name followed by four java.util.Map values for
			// mbox, product, order and profile parameters, in exactly that order.
			const string __id = "locationClicked.(Ljava/lang/String;Ljava/util/Map;Ljava/util/Map;Ljava/util/Map;Ljava/util/Map;)V";
			IntPtr native_mboxName = global::Android.Runtime.JNIEnv.NewString (mboxName);
			IntPtr native_mboxParameters = global::Android.Runtime.JavaDictionary<string, string>.ToLocalJniHandle (mboxParameters);
			IntPtr native_productParameters = global::Android.Runtime.JavaDictionary<string, string>.ToLocalJniHandle (productParameters);
			// Order parameters are the only map here whose values are Java.Lang.Object, so its
			// values may be of any Java type; the other three maps hold strings only.
			IntPtr native_orderParameters = global::Android.Runtime.JavaDictionary<string, global::Java.Lang.Object>.ToLocalJniHandle (orderParameters);
			IntPtr native_profileParameters = global::Android.Runtime.JavaDictionary<string, string>.ToLocalJniHandle (profileParameters);
			try {
				// Five slots, one per parameter in the signature; placing a map in the wrong slot
				// would hand it to the wrong Java parameter.
				global::Java.Interop.JniArgumentValue* __args = stackalloc global::Java.Interop.JniArgumentValue [5];
				__args [0] = new global::Java.Interop.JniArgumentValue (native_mboxName);
				__args [1] = new global::Java.Interop.JniArgumentValue (native_mboxParameters);
				__args [2] = new global::Java.Interop.JniArgumentValue (native_productParameters);
				__args [3] = new global::Java.Interop.JniArgumentValue (native_orderParameters);
				__args [4] = new global::Java.Interop.JniArgumentValue (native_profileParameters);
				_members.StaticMethods.InvokeVoidMethod (__id, __args);
			} finally {
				// All five local references are deleted whether or not the call succeeded; the
				// managed string needs no KeepAlive because Java only sees the new string made
				// from it.
				global::Android.Runtime.JNIEnv.DeleteLocalRef (native_mboxName);
				global::Android.Runtime.JNIEnv.DeleteLocalRef (native_mboxParameters);
				global::Android.Runtime.JNIEnv.DeleteLocalRef (native_productParameters);
				global::Android.Runtime.JNIEnv.DeleteLocalRef (native_orderParameters);
				global::Android.Runtime.JNIEnv.DeleteLocalRef (native_profileParameters);
				GC.KeepAlive (mboxParameters);
				GC.KeepAlive (productParameters);
				GC.KeepAlive (orderParameters);
				GC.KeepAlive (profileParameters);
			}
		}

		/// <summary>
  ///         <para> Sends a display notification for the given locations. </para>
        /// </summary>
        /// <java-name>
        /// locationsDisplayed
        /// </java-name>
        [global::Android.Runtime.Register ("locationsDisplayed", "(Ljava/util/List;Lcom/adobe/marketing/mobile/TargetParameters;)V", "")]
		public static unsafe void LocationsDisplayed (global::System.Collections.Generic.IList<string> mboxNames, global::Com.Adobe.Marketing.Mobile.TargetParameters targetParameters)
		{
			// Sends a java.util.List of mbox names together with a single TargetParameters for the
			// whole list.
			const string __id = "locationsDisplayed.(Ljava/util/List;Lcom/adobe/marketing/mobile/TargetParameters;)V";
			// Only the name list needs a local reference, while targetParameters travels by its
			// existing handle.
			IntPtr native_mboxNames = global::Android.Runtime.JavaList<string>.ToLocalJniHandle (mboxNames);
			try {
				global::Java.Interop.JniArgumentValue* __args = stackalloc global::Java.Interop.JniArgumentValue [2];
				__args [0] = new global::Java.Interop.JniArgumentValue (native_mboxNames);
				__args [1] = new global::Java.Interop.JniArgumentValue ((targetParameters == null) ? global::System.IntPtr.Zero : ((global::Java.Lang.Object) targetParameters).Handle);
				_members.StaticMethods.InvokeVoidMethod (__id, __args);
			} finally {
				// The list reference is released here, and the two KeepAlive calls cover the
				// managed list and the parameters wrapper.
				global::Android.Runtime.JNIEnv.DeleteLocalRef (native_mboxNames);
				GC.KeepAlive (mboxNames);
				GC.KeepAlive (targetParameters);
			}
		}

		/// <summary>
  ///         <para> Prefetches Target content for the given locations and reports the outcome to the callback. </para>
        /// </summary>
        /// <java-name>
        /// prefetchContent
        /// </java-name>
        [global::Android.Runtime.Register ("prefetchContent", "(Ljava/util/List;Lcom/adobe/marketing/mobile/TargetParameters;Lcom/adobe/marketing/mobile/AdobeCallback;)V", "")]
		public static unsafe void PrefetchContent (global::System.Collections.Generic.IList<global::Com.Adobe.Marketing.Mobile.TargetPrefetch> prefetches, global::Com.Adobe.Marketing.Mobile.TargetParameters targetParameters, global::Com.Adobe.Marketing.Mobile.IAdobeCallback callback)
		{
			// Overload keyed by a TargetParameters argument in the second slot; the other overload
			// takes a string map in that position, and the signature in each key keeps the two
			// apart.
			const string __id = "prefetchContent.(Ljava/util/List;Lcom/adobe/marketing/mobile/TargetParameters;Lcom/adobe/marketing/mobile/AdobeCallback;)V";
			IntPtr native_prefetches = global::Android.Runtime.JavaList<global::Com.Adobe.Marketing.Mobile.TargetPrefetch>.ToLocalJniHandle (prefetches);
			try {
				global::Java.Interop.JniArgumentValue* __args = stackalloc global::Java.Interop.JniArgumentValue [3];
				__args [0] = new global::Java.Interop.JniArgumentValue (native_prefetches);
				__args [1] = new global::Java.Interop.JniArgumentValue ((targetParameters == null) ? global::System.IntPtr.Zero : ((global::Java.Lang.Object) targetParameters).Handle);
				// The third slot carries the callback, or a null Java reference when none was
				// given.
				__args [2] = new global::Java.Interop.JniArgumentValue ((callback == null) ? global::System.IntPtr.Zero : ((global::Java.Lang.Object) callback).Handle);
				_members.StaticMethods.InvokeVoidMethod (__id, __args);
			} finally {
				global::Android.Runtime.JNIEnv.DeleteLocalRef (native_prefetches);
				GC.KeepAlive (prefetches);
				GC.KeepAlive (targetParameters);
				GC.KeepAlive (callback);
			}
		}

		/// <summary>
  ///         <para> Prefetches Target content for the given locations and reports the outcome to the callback. </para>
        /// </summary>
        /// <java-name>
        /// prefetchContent
        /// </java-name>
        [global::Android.Runtime.Register ("prefetchContent", "(Ljava/util/List;Ljava/util/Map;Lcom/adobe/marketing/mobile/AdobeCallback;)V", "")]
		public static unsafe void PrefetchContent (global::System.Collections.Generic.IList<global::Com.Adobe.Marketing.Mobile.TargetPrefetch> prefetches, global::System.Collections.Generic.IDictionary<string, string> orderParameters, global::Com.Adobe.Marketing.Mobile.IAdobeCallback callback)
		{
			// Overload with a java.util.Map of order parameters in the second slot instead of a
			// TargetParameters wrapper.
			const string __id = "prefetchContent.(Ljava/util/List;Ljava/util/Map;Lcom/adobe/marketing/mobile/AdobeCallback;)V";
			IntPtr native_prefetches = global::Android.Runtime.JavaList<global::Com.Adobe.Marketing.Mobile.TargetPrefetch>.ToLocalJniHandle (prefetches);
			// Unlike the order-parameter map in LocationClicked, this dictionary holds only string
			// values.
			IntPtr native_orderParameters = global::Android.Runtime.JavaDictionary<string, string>.ToLocalJniHandle (orderParameters);
			try {
				global::Java.Interop.JniArgumentValue* __args = stackalloc global::Java.Interop.JniArgumentValue [3];
				__args [0] = new global::Java.Interop.JniArgumentValue (native_prefetches);
				__args [1] = new global::Java.Interop.JniArgumentValue (native_orderParameters);
				__args [2] = new global::Java.Interop.JniArgumentValue ((callback == null) ? global::System.IntPtr.Zero : ((global::Java.Lang.Object) callback).Handle);
				_members.StaticMethods.InvokeVoidMethod (__id, __args);
			} finally {
				global::Android.Runtime.JNIEnv.DeleteLocalRef (native_prefetches);
				global::Android.Runtime.JNIEnv.DeleteLocalRef (native_orderParameters);
				// Keeps the list, the dictionary and the callback reachable until the Java call
				// has returned.
				GC.KeepAlive (prefetches);
				GC.KeepAlive (orderParameters);
				GC.KeepAlive (callback);
			}
		}

		/// <summary>
  ///         <para> Register Target Extension with Event hub. </para>
        /// </summary>
        /// <java-name>
        /// registerExtension
        /// </java-name>
        [global::Android.Runtime.Register ("registerExtension", "()V", "")]
		public static unsafe void RegisterExtension ()
		{
			// Takes no arguments, so the argument pointer is null, as in ClearPrefetchCache and
			// ResetExperience.
			const string __id = "registerExtension.()V";
			try {
				_members.StaticMethods.InvokeVoidMethod (__id, null);
			} finally {
			}
		}

		/// <summary>
  ///         <para> Resets the experience of the current visitor. </para>
        /// </summary>
        /// <java-name>
        /// resetExperience
        /// </java-name>
        [global::Android.Runtime.Register ("resetExperience", "()V", "")]
		public static unsafe void ResetExperience ()
		{
			const string __id = "resetExperience.()V";
			try {
				_members.StaticMethods.InvokeVoidMethod (__id, null);
			} finally {
			}
		}

		/// <summary>
  ///         <para> Retrieves Target content for the given list of location requests. </para>
        /// </summary>
        /// <java-name>
        /// retrieveLocationContent
        /// </java-name>
        [global::Android.Runtime.Register ("retrieveLocationContent", "(Ljava/util/List;Lcom/adobe/marketing/mobile/TargetParameters;)V", "")]
		public static unsafe void RetrieveLocationContent (global::System.Collections.Generic.IList<global::Com.Adobe.Marketing.Mobile.TargetRequest> requests, global::Com.Adobe.Marketing.Mobile.TargetParameters targetParameters)
		{
			// Same argument layout as LocationsDisplayed, but the list holds TargetRequest
			// wrappers rather than strings.
			const string __id = "retrieveLocationContent.(Ljava/util/List;Lcom/adobe/marketing/mobile/TargetParameters;)V";
			IntPtr native_requests = global::Android.Runtime.JavaList<global::Com.Adobe.Marketing.Mobile.TargetRequest>.ToLocalJniHandle (requests);
			try {
				global::Java.Interop.JniArgumentValue* __args = stackalloc global::Java.Interop.JniArgumentValue [2];
				__args [0] = new global::Java.Interop.JniArgumentValue (native_requests);
				__args [1] = new global::Java.Interop.JniArgumentValue ((targetParameters == null) ? global::System.IntPtr.Zero : ((global::Java.Lang.Object) targetParameters).Handle);
				_members.StaticMethods.InvokeVoidMethod (__id, __args);
			} finally {
				global::Android.Runtime.JNIEnv.DeleteLocalRef (native_requests);
				GC.KeepAlive (requests);
				GC.KeepAlive (targetParameters);
			}
		}

		/// <summary>
  ///         <para> Create and dispatch a Target raw notification. </para>
        /// </summary>
        /// <java-name>
        /// sendRawNotifications
        /// </java-name>
        [global::Android.Runtime.Register ("sendRawNotifications", "(Ljava/util/Map;)V", "")]
		public static unsafe void SendRawNotifications (global::System.Collections.Generic.IDictionary<string, global::Java.Lang.Object> details)
		{
			// Like ExecuteRawRequest but without a callback: a single java.util.Map of details and
			// no way to receive a result.
			const string __id = "sendRawNotifications.(Ljava/util/Map;)V";
			IntPtr native_details = global::Android.Runtime.JavaDictionary<string, global::Java.Lang.Object>.ToLocalJniHandle (details);
			try {
				global::Java.Interop.JniArgumentValue* __args = stackalloc global::Java.Interop.JniArgumentValue [1];
				__args [0] = new global::Java.Interop.JniArgumentValue (native_details);
				_members.StaticMethods.InvokeVoidMethod (__id, __args);
			} finally {
				global::Android.Runtime.JNIEnv.DeleteLocalRef (native_details);
				GC.KeepAlive (details);
			}
		}

		/// <summary>
  ///         <para> Sets a deep link that is used when creating a preview notification. </para>
        /// </summary>
        /// <java-name>
        /// setPreviewRestartDeepLink
        /// </java-name>
        [global::Android.Runtime.Register ("setPreviewRestartDeepLink", "(Landroid/net/Uri;)V", "")]
		public static unsafe void SetPreviewRestartDeepLink (global::Android.Net.Uri uri)
		{
			// The Uri wrapper is passed by its existing handle, so no local reference is made and
			// only KeepAlive is needed in the finally block.
			const string __id = "setPreviewRestartDeepLink.(Landroid/net/Uri;)V";
			try {
				global::Java.Interop.JniArgumentValue* __args = stackalloc global::Java.Interop.JniArgumentValue [1];
				__args [0] = new global::Java.Interop.JniArgumentValue ((uri == null) ? global::System.IntPtr.Zero : ((global::Java.Lang.Object) uri).Handle);
				_members.StaticMethods.InvokeVoidMethod (__id, __args);
			} finally {
				GC.KeepAlive (uri);
			}
		}

		/// <summary>
  ///         <para> Sets the session id. </para>
        /// </summary>
        /// <java-name>
        /// setSessionId
        /// </java-name>
        [global::Android.Runtime.Register ("setSessionId", "(Ljava/lang/String;)V", "")]
		public static unsafe void SetSessionId (string sessionId)
		{
			// Each string setter makes a new Java string, passes it as the only argument and
			// deletes it afterwards.
			const string __id = "setSessionId.(Ljava/lang/String;)V";
			IntPtr native_sessionId = global::Android.Runtime.JNIEnv.NewString (sessionId);
			try {
				global::Java.Interop.JniArgumentValue* __args = stackalloc global::Java.Interop.JniArgumentValue [1];
				__args [0] = new global::Java.Interop.JniArgumentValue (native_sessionId);
				_members.StaticMethods.InvokeVoidMethod (__id, __args);
			} finally {
				global::Android.Runtime.JNIEnv.DeleteLocalRef (native_sessionId);
			}
		}

		/// <summary>
  ///         <para> Sets the third party id. </para>
        /// </summary>
        /// <java-name>
        /// setThirdPartyId
        /// </java-name>
        [global::Android.Runtime.Register ("setThirdPartyId", "(Ljava/lang/String;)V", "")]
		public static unsafe void SetThirdPartyId (string thirdPartyId)
		{
			// Same pattern as SetSessionId, with the third party id as the new Java string.
			const string __id = "setThirdPartyId.(Ljava/lang/String;)V";
			IntPtr native_thirdPartyId = global::Android.Runtime.JNIEnv.NewString (thirdPartyId);
			try {
				global::Java.Interop.JniArgumentValue* __args = stackalloc global::Java.Interop.JniArgumentValue [1];
				__args [0] = new global::Java.Interop.JniArgumentValue (native_thirdPartyId);
				_members.StaticMethods.InvokeVoidMethod (__id, __args);
			} finally {
				global::Android.Runtime.JNIEnv.DeleteLocalRef (native_thirdPartyId);
			}
		}

		/// <summary>
  ///         <para> Sets the tnt id. </para>
        /// </summary>
        /// <java-name>
        /// setTntId
        /// </java-name>
        [global::Android.Runtime.Register ("setTntId", "(Ljava/lang/String;)V", "")]
		public static unsafe void SetTntId (string tntId)
		{
			// Same pattern again for the tnt id; the managed string needs no KeepAlive because
			// only the new Java string is passed.
			const string __id = "setTntId.(Ljava/lang/String;)V";
			IntPtr native_tntId = global::Android.Runtime.JNIEnv.NewString (tntId);
			try {
				global::Java.Interop.JniArgumentValue* __args = stackalloc global::Java.Interop.JniArgumentValue [1];
				__args [0] = new global::Java.Interop.JniArgumentValue (native_tntId);
				_members.StaticMethods.InvokeVoidMethod (__id, __args);
			} finally {
				global::Android.Runtime.JNIEnv.DeleteLocalRef (native_tntId);
			}
		}

		/// <summary>
		/// Shared lookup for the Java class com/adobe/marketing/mobile/Target, tied to this managed
		/// type. Every static wrapper resolves its method through it by the name.signature key, and
		/// the handle and type properties read from it. As a static readonly field, it is
		/// initialised before any static method of the class runs.
		/// </summary>
		static readonly JniPeerMembers _members =  new XAPeerMembers ("com/adobe/marketing/mobile/Target", typeof (AdobeTarget));
	}
}
