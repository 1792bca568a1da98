/*
 * Exposes a Java sticky-header RecyclerView layout manager to C# through JNI. Most managed members
 * look up a Java method or field by name and signature in their type's _members table, invoke it,
 * and wrap the returned handle. Calls also run the other way. Static n_ methods are reached
 * through delegates that the matching Get...Handler methods build once and cache. They receive
 * calls from Java, find the managed instance behind the handle, and forward to the virtual member,
 * so a C# subclass can override it. HeaderPosition mirrors a Java enum with four constants, and
 * the callback interface with its invoker lets callbacks cross in either direction through the
 * HeaderPositionChangedCallback property.
 */
using System;
using Android.Runtime;
using Java.Interop;

namespace Org.Ixretix.Stickyheaders {
	// Metadata.xml XPath class reference: path="/api/package[@name='org.ixretix.stickyheaders']/class[@name='StickyHeaderLayoutManager']"
	[global::Android.Runtime.Register ("org/ixretix/stickyheaders/StickyHeaderLayoutManager", DoNotGenerateAcw=true)]
	public class StickyHeaderLayoutManager : global::AndroidX.RecyclerView.Widget.RecyclerView.LayoutManager {
		// Metadata.xml XPath class reference: path="/api/package[@name='org.ixretix.stickyheaders']/class[@name='StickyHeaderLayoutManager.HeaderPosition']"
		[global::Android.Runtime.Register ("org/ixretix/stickyheaders/StickyHeaderLayoutManager$HeaderPosition", DoNotGenerateAcw=true)]
		public sealed class HeaderPosition : global::Java.Lang.Enum {


			// Metadata.xml XPath field reference: path="/api/package[@name='org.ixretix.stickyheaders']/class[@name='StickyHeaderLayoutManager.HeaderPosition']/field[@name='NATURAL']"
			[Register ("NATURAL")]
			public static global::Org.Ixretix.Stickyheaders.StickyHeaderLayoutManager.HeaderPosition Natural {
				// Reads the Java static field on every access rather than caching it. The id
				// string is the field name and its JNI type signature joined by a dot, which is
				// how the static field table finds the field.
				get {
					const string __id = "NATURAL.Lorg/ixretix/stickyheaders/StickyHeaderLayoutManager$HeaderPosition;";
					// GetObjectValue returns a local reference. TransferLocalRef on the next line
					// lets the wrapper take it over and release it, so repeated reads do not build
					// up local references.
					var __v = _members.StaticFields.GetObjectValue (__id);
					return global::Java.Lang.Object.GetObject<global::Org.Ixretix.Stickyheaders.StickyHeaderLayoutManager.HeaderPosition> (__v.Handle, JniHandleOwnership.TransferLocalRef);
				}
			}

			// Metadata.xml XPath field reference: path="/api/package[@name='org.ixretix.stickyheaders']/class[@name='StickyHeaderLayoutManager.HeaderPosition']/field[@name='NONE']"
			[Register ("NONE")]
			public static global::Org.Ixretix.Stickyheaders.StickyHeaderLayoutManager.HeaderPosition None {
				// Same read-and-wrap pattern as Natural, for the NONE constant.
				get {
					const string __id = "NONE.Lorg/ixretix/stickyheaders/StickyHeaderLayoutManager$HeaderPosition;";
					var __v = _members.StaticFields.GetObjectValue (__id);
					return global::Java.Lang.Object.GetObject<global::Org.Ixretix.Stickyheaders.StickyHeaderLayoutManager.HeaderPosition> (__v.Handle, JniHandleOwnership.TransferLocalRef);
				}
			}

			// Metadata.xml XPath field reference: path="/api/package[@name='org.ixretix.stickyheaders']/class[@name='StickyHeaderLayoutManager.HeaderPosition']/field[@name='STICKY']"
			[Register ("STICKY")]
			public static global::Org.Ixretix.Stickyheaders.StickyHeaderLayoutManager.HeaderPosition Sticky {
				// Same read-and-wrap pattern as Natural, for the STICKY constant.
				get {
					const string __id = "STICKY.Lorg/ixretix/stickyheaders/StickyHeaderLayoutManager$HeaderPosition;";
					var __v = _members.StaticFields.GetObjectValue (__id);
					return global::Java.Lang.Object.GetObject<global::Org.Ixretix.Stickyheaders.StickyHeaderLayoutManager.HeaderPosition> (__v.Handle, JniHandleOwnership.TransferLocalRef);
				}
			}

			// Metadata.xml XPath field reference: path="/api/package[@name='org.ixretix.stickyheaders']/class[@name='StickyHeaderLayoutManager.HeaderPosition']/field[@name='TRAILING']"
			[Register ("TRAILING")]
			public static global::Org.Ixretix.Stickyheaders.StickyHeaderLayoutManager.HeaderPosition Trailing {
				// Same read-and-wrap pattern as Natural, for the TRAILING constant.
				get {
					const string __id = "TRAILING.Lorg/ixretix/stickyheaders/StickyHeaderLayoutManager$HeaderPosition;";
					var __v = _members.StaticFields.GetObjectValue (__id);
					return global::Java.Lang.Object.GetObject<global::Org.Ixretix.Stickyheaders.StickyHeaderLayoutManager.HeaderPosition> (__v.Handle, JniHandleOwnership.TransferLocalRef);
				}
			}

			/// <summary>
			/// Shared JNI lookup table for the Java enum class. It resolves the class from this
			/// name and caches field and method ids for the static members of HeaderPosition.
			/// </summary>
			internal static readonly JniPeerMembers _members = new XAPeerMembers ("org/ixretix/stickyheaders/StickyHeaderLayoutManager$HeaderPosition", typeof (HeaderPosition));

			/// <summary>
			/// Raw handle of the Java enum class, read through the table's peer type.
			/// </summary>
			internal static IntPtr class_ref {
				get {
					return _members.JniPeerType.PeerReference.Handle;
				}
			}

			/// <summary>
			/// Hands the same table to the base wrapper, so inherited Java.Lang.Enum members
			/// resolve against this class.
			/// </summary>
			public override global::Java.Interop.JniPeerMembers JniPeerMembers {
				get { return _members; }
			}

			/// <summary>
			/// ThresholdClass and ThresholdType tell the base Java.Lang.Object which Java class and
			/// managed type this wrapper binds to.
			/// </summary>
			protected override IntPtr ThresholdClass {
				get { return _members.JniPeerType.PeerReference.Handle; }
			}

			protected override global::System.Type ThresholdType {
				get { return _members.ManagedPeerType; }
			}

			/// <summary>
			/// Only the runtime creates instances, from the handle of an existing Java enum
			/// constant. The transfer argument says whether the wrapper takes over that reference.
			/// </summary>
			internal HeaderPosition (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}


			// Metadata.xml XPath method reference: path="/api/package[@name='org.ixretix.stickyheaders']/class[@name='StickyHeaderLayoutManager.HeaderPosition']/method[@name='valueOf' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
			[Register ("valueOf", "(Ljava/lang/String;)Lorg/ixretix/stickyheaders/StickyHeaderLayoutManager$HeaderPosition;", "")]
			public static unsafe global::Org.Ixretix.Stickyheaders.StickyHeaderLayoutManager.HeaderPosition ValueOf (string p0)
			{
				// Turns the C# string into a new Java string local reference, passes it as the
				// only argument to the static valueOf, and wraps the constant that comes back.
				const string __id = "valueOf.(Ljava/lang/String;)Lorg/ixretix/stickyheaders/StickyHeaderLayoutManager$HeaderPosition;";
				IntPtr native_p0 = JNIEnv.NewString (p0);
				// The finally block deletes the Java string even when the call throws. That local
				// reference is owned here, not by the returned wrapper.
				try {
					// One stack-allocated slot matches the single String parameter in the
					// signature. It lives only for the duration of this call.
					JniArgumentValue* __args = stackalloc JniArgumentValue [1];
					__args [0] = new JniArgumentValue (native_p0);
					var __rm = _members.StaticMethods.InvokeObjectMethod (__id, __args);
					// TransferLocalRef hands the result's local reference to the wrapper, so
					// nothing is left to release here.
					return global::Java.Lang.Object.GetObject<global::Org.Ixretix.Stickyheaders.StickyHeaderLayoutManager.HeaderPosition> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
				} finally {
					JNIEnv.DeleteLocalRef (native_p0);
				}
			}

			// Metadata.xml XPath method reference: path="/api/package[@name='org.ixretix.stickyheaders']/class[@name='StickyHeaderLayoutManager.HeaderPosition']/method[@name='values' and count(parameter)=0]"
			[Register ("values", "()[Lorg/ixretix/stickyheaders/StickyHeaderLayoutManager$HeaderPosition;", "")]
			public static unsafe global::Org.Ixretix.Stickyheaders.StickyHeaderLayoutManager.HeaderPosition[] Values ()
			{
				// values takes no parameters, so null is passed in place of an argument buffer.
				const string __id = "values.()[Lorg/ixretix/stickyheaders/StickyHeaderLayoutManager$HeaderPosition;";
				var __rm = _members.StaticMethods.InvokeObjectMethod (__id, null);
				// JNIEnv.GetArray turns the Java array into a managed HeaderPosition[] of
				// wrappers. With TransferLocalRef it also takes over the array's local reference.
				return (global::Org.Ixretix.Stickyheaders.StickyHeaderLayoutManager.HeaderPosition[]) JNIEnv.GetArray (__rm.Handle, JniHandleOwnership.TransferLocalRef, typeof (global::Org.Ixretix.Stickyheaders.StickyHeaderLayoutManager.HeaderPosition));
			}
		}

		// Metadata.xml XPath interface reference: path="/api/package[@name='org.ixretix.stickyheaders']/interface[@name='StickyHeaderLayoutManager.HeaderPositionChangedCallback']"
		[Register ("org/ixretix/stickyheaders/StickyHeaderLayoutManager$HeaderPositionChangedCallback", "", "Org.Ixretix.Stickyheaders.StickyHeaderLayoutManager/IHeaderPositionChangedCallbackInvoker")]
		public interface IHeaderPositionChangedCallback : IJavaObject, IDisposable {
			// Metadata.xml XPath method reference: path="/api/package[@name='org.ixretix.stickyheaders']/interface[@name='StickyHeaderLayoutManager.HeaderPositionChangedCallback']/method[@name='onHeaderPositionChanged' and count(parameter)=4 and parameter[1][@type='int'] and parameter[2][@type='android.view.View'] and parameter[3][@type='org.ixretix.stickyheaders.StickyHeaderLayoutManager.HeaderPosition'] and parameter[4][@type='org.ixretix.stickyheaders.StickyHeaderLayoutManager.HeaderPosition']]"
			[Register ("onHeaderPositionChanged", "(ILandroid/view/View;Lorg/ixretix/stickyheaders/StickyHeaderLayoutManager$HeaderPosition;Lorg/ixretix/stickyheaders/StickyHeaderLayoutManager$HeaderPosition;)V", "GetOnHeaderPositionChanged_ILandroid_view_View_Lorg_ixretix_stickyheaders_StickyHeaderLayoutManager_HeaderPosition_Lorg_ixretix_stickyheaders_StickyHeaderLayoutManager_HeaderPosition_Handler:Org.Ixretix.Stickyheaders.StickyHeaderLayoutManager/IHeaderPositionChangedCallbackInvoker, StickyHeaderAndroid")]
			void OnHeaderPositionChanged (int p0, global::Android.Views.View p1, global::Org.Ixretix.Stickyheaders.StickyHeaderLayoutManager.HeaderPosition p2, global::Org.Ixretix.Stickyheaders.StickyHeaderLayoutManager.HeaderPosition p3);
		}

		/// <summary>
		/// Wraps a Java object that implements the callback interface but has no managed peer, so
		/// C# code can call it through IHeaderPositionChangedCallback. The interface's Register
		/// attribute names this type as its invoker.
		/// </summary>
		[global::Android.Runtime.Register ("org/ixretix/stickyheaders/StickyHeaderLayoutManager$HeaderPositionChangedCallback", DoNotGenerateAcw=true)]
		internal class IHeaderPositionChangedCallbackInvoker : global::Java.Lang.Object, IHeaderPositionChangedCallback {
			/// <summary>
			/// Lookup table for the Java interface type. Here it supplies the interface class
			/// handle and the managed type.
			/// </summary>
			internal static readonly JniPeerMembers _members = new JniPeerMembers ("org/ixretix/stickyheaders/StickyHeaderLayoutManager$HeaderPositionChangedCallback", typeof (IHeaderPositionChangedCallbackInvoker));

			/// <summary>
			/// Global reference to the concrete Java class of the wrapped object. It is taken in
			/// the constructor, released in Dispose, and used for method id lookups.
			/// </summary>
			IntPtr class_ref;

			/// <summary>
			/// Handle of the interface class, which Validate uses to type-check incoming objects.
			/// </summary>
			static IntPtr java_class_ref {
				get { return _members.JniPeerType.PeerReference.Handle; }
			}

			public override global::Java.Interop.JniPeerMembers JniPeerMembers {
				get { return _members; }
			}

			/// <summary>
			/// Unlike the other types in this file, the threshold class here is the wrapped
			/// object's own class, not the interface class.
			/// </summary>
			protected override IntPtr ThresholdClass {
				get { return class_ref; }
			}

			protected override global::System.Type ThresholdType {
				get { return _members.ManagedPeerType; }
			}

			/// <summary>
			/// Returns the managed peer already registered for the handle if there is one,
			/// otherwise a wrapper. The transfer argument decides who releases the handle.
			/// </summary>
			public static global::Org.Ixretix.Stickyheaders.StickyHeaderLayoutManager.IHeaderPositionChangedCallback GetObject (IntPtr handle, JniHandleOwnership transfer)
			{
				return global::Java.Lang.Object.GetObject<global::Org.Ixretix.Stickyheaders.StickyHeaderLayoutManager.IHeaderPositionChangedCallback> (handle, transfer);
			}

			/// <summary>
			/// Rejects handles whose Java object does not implement the interface. This happens
			/// before the base constructor takes ownership of the handle.
			/// </summary>
			static IntPtr Validate (IntPtr handle)
			{
				if (!JNIEnv.IsInstanceOf (handle, java_class_ref))
					throw new InvalidCastException (string.Format ("Unable to convert instance of type '{0}' to type '{1}'.",
							JNIEnv.GetClassNameFromInstance (handle), "org.ixretix.stickyheaders.StickyHeaderLayoutManager.HeaderPositionChangedCallback"));
				// Returning the unchanged handle lets Validate run inline in the base constructor
				// call.
				return handle;
			}

			/// <summary>
			/// Releases the class global reference before the base wrapper releases its own handle.
			/// </summary>
			protected override void Dispose (bool disposing)
			{
				// The zero check together with the reset on the next line means a second Dispose
				// call skips the delete instead of freeing the same global reference twice.
				if (this.class_ref != IntPtr.Zero)
					JNIEnv.DeleteGlobalRef (this.class_ref);
				this.class_ref = IntPtr.Zero;
				base.Dispose (disposing);
			}

			/// <summary>
			/// Validate runs before the base constructor, so an object of the wrong type throws
			/// InvalidCastException before any wrapper state is set up.
			/// </summary>
			public IHeaderPositionChangedCallbackInvoker (IntPtr handle, JniHandleOwnership transfer) : base (Validate (handle), transfer)
			{
				// GetObjectClass returns a local reference that is valid only in the current JNI
				// frame. Promoting it to a global reference and deleting the local one keeps the
				// class usable in later calls, from any thread, without using up a local slot.
				IntPtr local_ref = JNIEnv.GetObjectClass (Handle);
				this.class_ref = JNIEnv.NewGlobalRef (local_ref);
				JNIEnv.DeleteLocalRef (local_ref);
			}

			/// <summary>
			/// Cached delegate for Java-to-managed calls of onHeaderPositionChanged. It is built on
			/// first request and then reused.
			/// </summary>
			static Delegate cb_onHeaderPositionChanged_ILandroid_view_View_Lorg_ixretix_stickyheaders_StickyHeaderLayoutManager_HeaderPosition_Lorg_ixretix_stickyheaders_StickyHeaderLayoutManager_HeaderPosition_;
#pragma warning disable 0169
			/// <summary>
			/// Found by the name given in the interface method's Register attribute, so nothing in
			/// this file calls it directly.
			/// </summary>
			static Delegate GetOnHeaderPositionChanged_ILandroid_view_View_Lorg_ixretix_stickyheaders_StickyHeaderLayoutManager_HeaderPosition_Lorg_ixretix_stickyheaders_StickyHeaderLayoutManager_HeaderPosition_Handler ()
			{
				// CreateDelegate wraps the static method so that exceptions thrown in managed code
				// go through the runtime's handler instead of unwinding through Java frames.
				if (cb_onHeaderPositionChanged_ILandroid_view_View_Lorg_ixretix_stickyheaders_StickyHeaderLayoutManager_HeaderPosition_Lorg_ixretix_stickyheaders_StickyHeaderLayoutManager_HeaderPosition_ == null)
					cb_onHeaderPositionChanged_ILandroid_view_View_Lorg_ixretix_stickyheaders_StickyHeaderLayoutManager_HeaderPosition_Lorg_ixretix_stickyheaders_StickyHeaderLayoutManager_HeaderPosition_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, int, IntPtr, IntPtr, IntPtr>) n_OnHeaderPositionChanged_ILandroid_view_View_Lorg_ixretix_stickyheaders_StickyHeaderLayoutManager_HeaderPosition_Lorg_ixretix_stickyheaders_StickyHeaderLayoutManager_HeaderPosition_);
				return cb_onHeaderPositionChanged_ILandroid_view_View_Lorg_ixretix_stickyheaders_StickyHeaderLayoutManager_HeaderPosition_Lorg_ixretix_stickyheaders_StickyHeaderLayoutManager_HeaderPosition_;
			}

			/// <summary>
			/// Entry point from Java. The View and both HeaderPosition values arrive as raw handles
			/// and the position as a plain int, and each handle is mapped to its managed object
			/// before the interface method is called.
			/// </summary>
			static void n_OnHeaderPositionChanged_ILandroid_view_View_Lorg_ixretix_stickyheaders_StickyHeaderLayoutManager_HeaderPosition_Lorg_ixretix_stickyheaders_StickyHeaderLayoutManager_HeaderPosition_ (IntPtr jnienv, IntPtr native__this, int p0, IntPtr native_p1, IntPtr native_p2, IntPtr native_p3)
			{
				// Every incoming handle uses DoNotTransfer, because these local references belong
				// to the calling Java frame and the wrappers must not free them.
				global::Org.Ixretix.Stickyheaders.StickyHeaderLayoutManager.IHeaderPositionChangedCallback __this = global::Java.Lang.Object.GetObject<global::Org.Ixretix.Stickyheaders.StickyHeaderLayoutManager.IHeaderPositionChangedCallback> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
				global::Android.Views.View p1 = global::Java.Lang.Object.GetObject<global::Android.Views.View> (native_p1, JniHandleOwnership.DoNotTransfer);
				global::Org.Ixretix.Stickyheaders.StickyHeaderLayoutManager.HeaderPosition p2 = global::Java.Lang.Object.GetObject<global::Org.Ixretix.Stickyheaders.StickyHeaderLayoutManager.HeaderPosition> (native_p2, JniHandleOwnership.DoNotTransfer);
				global::Org.Ixretix.Stickyheaders.StickyHeaderLayoutManager.HeaderPosition p3 = global::Java.Lang.Object.GetObject<global::Org.Ixretix.Stickyheaders.StickyHeaderLayoutManager.HeaderPosition> (native_p3, JniHandleOwnership.DoNotTransfer);
				// Dispatches through the interface, so a managed implementer's own
				// OnHeaderPositionChanged runs.
				__this.OnHeaderPositionChanged (p0, p1, p2, p3);
			}
#pragma warning restore 0169

			/// <summary>
			/// Per-instance cache of the Java method id, filled on the first call. It is kept per
			/// instance because it is resolved against this object's class_ref.
			/// </summary>
			IntPtr id_onHeaderPositionChanged_ILandroid_view_View_Lorg_ixretix_stickyheaders_StickyHeaderLayoutManager_HeaderPosition_Lorg_ixretix_stickyheaders_StickyHeaderLayoutManager_HeaderPosition_;
			public unsafe void OnHeaderPositionChanged (int p0, global::Android.Views.View p1, global::Org.Ixretix.Stickyheaders.StickyHeaderLayoutManager.HeaderPosition p2, global::Org.Ixretix.Stickyheaders.StickyHeaderLayoutManager.HeaderPosition p3)
			{
				// GetMethodID needs the method name and its full JNI signature, and both must
				// match the Java interface for the lookup to succeed.
				if (id_onHeaderPositionChanged_ILandroid_view_View_Lorg_ixretix_stickyheaders_StickyHeaderLayoutManager_HeaderPosition_Lorg_ixretix_stickyheaders_StickyHeaderLayoutManager_HeaderPosition_ == IntPtr.Zero)
					id_onHeaderPositionChanged_ILandroid_view_View_Lorg_ixretix_stickyheaders_StickyHeaderLayoutManager_HeaderPosition_Lorg_ixretix_stickyheaders_StickyHeaderLayoutManager_HeaderPosition_ = JNIEnv.GetMethodID (class_ref, "onHeaderPositionChanged", "(ILandroid/view/View;Lorg/ixretix/stickyheaders/StickyHeaderLayoutManager$HeaderPosition;Lorg/ixretix/stickyheaders/StickyHeaderLayoutManager$HeaderPosition;)V");
				// Four JValue slots, in the order of the Java parameters: the int, the View, then
				// the two HeaderPosition values.
				JValue* __args = stackalloc JValue [4];
				__args [0] = new JValue (p0);
				__args [1] = new JValue (p1);
				__args [2] = new JValue (p2);
				__args [3] = new JValue (p3);
				// CallVoidMethod dispatches virtually on the wrapped Java object, so that object's
				// own implementation runs.
				JNIEnv.CallVoidMethod  (Handle, id_onHeaderPositionChanged_ILandroid_view_View_Lorg_ixretix_stickyheaders_StickyHeaderLayoutManager_HeaderPosition_Lorg_ixretix_stickyheaders_StickyHeaderLayoutManager_HeaderPosition_, __args);
			}

		}

		/// <summary>
		/// Lookup table for the layout manager class. Every instance-method call below and the
		/// handle and threshold members share it.
		/// </summary>
		internal static readonly JniPeerMembers _members = new XAPeerMembers ("org/ixretix/stickyheaders/StickyHeaderLayoutManager", typeof (StickyHeaderLayoutManager));

		/// <summary>
		/// Raw handle of the Java StickyHeaderLayoutManager class.
		/// </summary>
		internal static IntPtr class_ref {
			get {
				return _members.JniPeerType.PeerReference.Handle;
			}
		}

		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			get { return _members; }
		}

		/// <summary>
		/// Threshold values tell the base Java.Lang.Object which Java class and managed type this
		/// binding is anchored to.
		/// </summary>
		protected override IntPtr ThresholdClass {
			get { return _members.JniPeerType.PeerReference.Handle; }
		}

		protected override global::System.Type ThresholdType {
			get { return _members.ManagedPeerType; }
		}

		/// <summary>
		/// Lets the runtime wrap a Java layout manager that already exists, for example one handed
		/// back from Java. The transfer argument states who releases javaReference.
		/// </summary>
		protected StickyHeaderLayoutManager (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}

		/// <summary>
		/// Maps this constructor to the Java no-argument constructor signature. The body adds
		/// nothing beyond the base constructor.
		/// </summary>
		[Register (".ctor", "()V", "")]
		public StickyHeaderLayoutManager () {}

		/// <summary>
		/// The cached delegates below follow one pattern. A static field holds the delegate, the
		/// Get...Handler method builds it once from the matching n_ method, and that handler's name
		/// is the third argument of the member's Register attribute.
		/// </summary>
		static Delegate cb_getHeaderPositionChangedCallback;
#pragma warning disable 0169
		static Delegate GetGetHeaderPositionChangedCallbackHandler ()
		{
			// Built lazily, so the wrapping cost is paid only if Java actually calls back into
			// this member.
			if (cb_getHeaderPositionChangedCallback == null)
				cb_getHeaderPositionChangedCallback = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_GetHeaderPositionChangedCallback);
			return cb_getHeaderPositionChangedCallback;
		}

		/// <summary>
		/// Java calls this on instances created from a C# subclass. It reads the managed property,
		/// so an override of the getter decides what Java receives.
		/// </summary>
		static IntPtr n_GetHeaderPositionChangedCallback (IntPtr jnienv, IntPtr native__this)
		{
			global::Org.Ixretix.Stickyheaders.StickyHeaderLayoutManager __this = global::Java.Lang.Object.GetObject<global::Org.Ixretix.Stickyheaders.StickyHeaderLayoutManager> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// ToLocalJniHandle gives Java a new local reference it can own. A null callback
			// becomes a Java null.
			return JNIEnv.ToLocalJniHandle (__this.HeaderPositionChangedCallback);
		}
#pragma warning restore 0169

		static Delegate cb_setHeaderPositionChangedCallback_Lorg_ixretix_stickyheaders_StickyHeaderLayoutManager_HeaderPositionChangedCallback_;
#pragma warning disable 0169
		static Delegate GetSetHeaderPositionChangedCallback_Lorg_ixretix_stickyheaders_StickyHeaderLayoutManager_HeaderPositionChangedCallback_Handler ()
		{
			if (cb_setHeaderPositionChangedCallback_Lorg_ixretix_stickyheaders_StickyHeaderLayoutManager_HeaderPositionChangedCallback_ == null)
				cb_setHeaderPositionChangedCallback_Lorg_ixretix_stickyheaders_StickyHeaderLayoutManager_HeaderPositionChangedCallback_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_SetHeaderPositionChangedCallback_Lorg_ixretix_stickyheaders_StickyHeaderLayoutManager_HeaderPositionChangedCallback_);
			return cb_setHeaderPositionChangedCallback_Lorg_ixretix_stickyheaders_StickyHeaderLayoutManager_HeaderPositionChangedCallback_;
		}

		/// <summary>
		/// Java passes the new callback as a handle. It is wrapped without taking ownership and
		/// then assigned through the virtual property, so a setter override sees the value.
		/// </summary>
		static void n_SetHeaderPositionChangedCallback_Lorg_ixretix_stickyheaders_StickyHeaderLayoutManager_HeaderPositionChangedCallback_ (IntPtr jnienv, IntPtr native__this, IntPtr native_headerPositionChangedCallback)
		{
			global::Org.Ixretix.Stickyheaders.StickyHeaderLayoutManager __this = global::Java.Lang.Object.GetObject<global::Org.Ixretix.Stickyheaders.StickyHeaderLayoutManager> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// A Java implementation with no managed peer comes back here as an
			// IHeaderPositionChangedCallbackInvoker wrapper.
			global::Org.Ixretix.Stickyheaders.StickyHeaderLayoutManager.IHeaderPositionChangedCallback headerPositionChangedCallback = global::Java.Lang.Object.GetObject<global::Org.Ixretix.Stickyheaders.StickyHeaderLayoutManager.IHeaderPositionChangedCallback> (native_headerPositionChangedCallback, JniHandleOwnership.DoNotTransfer);
			__this.HeaderPositionChangedCallback = headerPositionChangedCallback;
		}
#pragma warning restore 0169

		// Metadata.xml XPath property reference: path="/api/package[@name='org.ixretix.stickyheaders']/class[@name='StickyHeaderLayoutManager']/property[@name='headerPositionChangedCallback']"
		public virtual unsafe global::Org.Ixretix.Stickyheaders.StickyHeaderLayoutManager.IHeaderPositionChangedCallback HeaderPositionChangedCallback {
			[Register ("getHeaderPositionChangedCallback", "()Lorg/ixretix/stickyheaders/StickyHeaderLayoutManager$HeaderPositionChangedCallback;", "GetGetHeaderPositionChangedCallbackHandler")]
			get {
				const string __id = "getHeaderPositionChangedCallback.()Lorg/ixretix/stickyheaders/StickyHeaderLayoutManager$HeaderPositionChangedCallback;";
				// InvokeVirtualObjectMethod calls the Java getter virtually when this is a plain
				// wrapper and non-virtually when this is a C# subclass. That keeps an override
				// which calls base from looping back into itself through Java.
				var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, null);
				// A null Java result yields null.
				return global::Java.Lang.Object.GetObject<global::Org.Ixretix.Stickyheaders.StickyHeaderLayoutManager.IHeaderPositionChangedCallback> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			}
			[Register ("setHeaderPositionChangedCallback", "(Lorg/ixretix/stickyheaders/StickyHeaderLayoutManager$HeaderPositionChangedCallback;)V", "GetSetHeaderPositionChangedCallback_Lorg_ixretix_stickyheaders_StickyHeaderLayoutManager_HeaderPositionChangedCallback_Handler")]
			set {
				const string __id = "setHeaderPositionChangedCallback.(Lorg/ixretix/stickyheaders/StickyHeaderLayoutManager$HeaderPositionChangedCallback;)V";
				// One argument slot for the callback handle.
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				// Null is sent as a Java null. Any other value must derive from Java.Lang.Object,
				// because only such objects carry a Handle that Java can receive.
				__args [0] = new JniArgumentValue ((value == null) ? IntPtr.Zero : ((global::Java.Lang.Object) value).Handle);
				_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
				// Keeps value reachable until the Java call returns, so the collector cannot
				// finalize its wrapper and release the handle while Java is still using it.
				GC.KeepAlive (value);
			}
		}

		static Delegate cb_generateDefaultLayoutParams;
#pragma warning disable 0169
		static Delegate GetGenerateDefaultLayoutParamsHandler ()
		{
			if (cb_generateDefaultLayoutParams == null)
				cb_generateDefaultLayoutParams = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_GenerateDefaultLayoutParams);
			return cb_generateDefaultLayoutParams;
		}

		/// <summary>
		/// Java calls this on instances of a C# subclass. It returns the managed override's result
		/// as a new local reference.
		/// </summary>
		static IntPtr n_GenerateDefaultLayoutParams (IntPtr jnienv, IntPtr native__this)
		{
			global::Org.Ixretix.Stickyheaders.StickyHeaderLayoutManager __this = global::Java.Lang.Object.GetObject<global::Org.Ixretix.Stickyheaders.StickyHeaderLayoutManager> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return JNIEnv.ToLocalJniHandle (__this.GenerateDefaultLayoutParams ());
		}
#pragma warning restore 0169

		// Metadata.xml XPath method reference: path="/api/package[@name='org.ixretix.stickyheaders']/class[@name='StickyHeaderLayoutManager']/method[@name='generateDefaultLayoutParams' and count(parameter)=0]"
		[Register ("generateDefaultLayoutParams", "()Landroidx/recyclerview/widget/RecyclerView$LayoutParams;", "GetGenerateDefaultLayoutParamsHandler")]
		public override unsafe global::AndroidX.RecyclerView.Widget.RecyclerView.LayoutParams GenerateDefaultLayoutParams ()
		{
			const string __id = "generateDefaultLayoutParams.()Landroidx/recyclerview/widget/RecyclerView$LayoutParams;";
			// Calls virtually or non-virtually by the same rule as the property getter, which
			// avoids infinite recursion from an override that calls base.
			var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, null);
			// Wraps the returned RecyclerView.LayoutParams and takes over its local reference.
			return global::Java.Lang.Object.GetObject<global::AndroidX.RecyclerView.Widget.RecyclerView.LayoutParams> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
		}

		static Delegate cb_getFirstVisibleFooterViewHolder_Z;
#pragma warning disable 0169
		static Delegate GetGetFirstVisibleFooterViewHolder_ZHandler ()
		{
			if (cb_getFirstVisibleFooterViewHolder_Z == null)
				cb_getFirstVisibleFooterViewHolder_Z = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, bool, IntPtr>) n_GetFirstVisibleFooterViewHolder_Z);
			return cb_getFirstVisibleFooterViewHolder_Z;
		}

		/// <summary>
		/// The boolean arrives from Java unchanged and is passed straight through as the managed
		/// method's p0.
		/// </summary>
		static IntPtr n_GetFirstVisibleFooterViewHolder_Z (IntPtr jnienv, IntPtr native__this, bool fullyVisibleOnly)
		{
			global::Org.Ixretix.Stickyheaders.StickyHeaderLayoutManager __this = global::Java.Lang.Object.GetObject<global::Org.Ixretix.Stickyheaders.StickyHeaderLayoutManager> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return JNIEnv.ToLocalJniHandle (__this.GetFirstVisibleFooterViewHolder (fullyVisibleOnly));
		}
#pragma warning restore 0169

		// Metadata.xml XPath method reference: path="/api/package[@name='org.ixretix.stickyheaders']/class[@name='StickyHeaderLayoutManager']/method[@name='getFirstVisibleFooterViewHolder' and count(parameter)=1 and parameter[1][@type='boolean']]"
		[Register ("getFirstVisibleFooterViewHolder", "(Z)Lorg/ixretix/stickyheaders/SectioningAdapter$FooterViewHolder;", "GetGetFirstVisibleFooterViewHolder_ZHandler")]
		public virtual unsafe global::Org.Ixretix.Stickyheaders.SectioningAdapter.FooterViewHolder GetFirstVisibleFooterViewHolder (bool p0)
		{
			// In the signature, Z is the JNI code for a Java boolean, matching the single bool
			// argument. The return type is the adapter's nested FooterViewHolder class.
			const string __id = "getFirstVisibleFooterViewHolder.(Z)Lorg/ixretix/stickyheaders/SectioningAdapter$FooterViewHolder;";
			JniArgumentValue* __args = stackalloc JniArgumentValue [1];
			__args [0] = new JniArgumentValue (p0);
			var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, __args);
			// A null Java result gives null. Otherwise the wrapper owns the returned local
			// reference.
			return global::Java.Lang.Object.GetObject<global::Org.Ixretix.Stickyheaders.SectioningAdapter.FooterViewHolder> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
		}

		static Delegate cb_getFirstVisibleHeaderViewHolder_Z;
#pragma warning disable 0169
		static Delegate GetGetFirstVisibleHeaderViewHolder_ZHandler ()
		{
			if (cb_getFirstVisibleHeaderViewHolder_Z == null)
				cb_getFirstVisibleHeaderViewHolder_Z = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, bool, IntPtr>) n_GetFirstVisibleHeaderViewHolder_Z);
			return cb_getFirstVisibleHeaderViewHolder_Z;
		}

		static IntPtr n_GetFirstVisibleHeaderViewHolder_Z (IntPtr jnienv, IntPtr native__this, bool fullyVisibleOnly)
		{
			global::Org.Ixretix.Stickyheaders.StickyHeaderLayoutManager __this = global::Java.Lang.Object.GetObject<global::Org.Ixretix.Stickyheaders.StickyHeaderLayoutManager> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// Same bridge as for footers. The managed result, possibly null, goes back to Java as
			// a fresh local reference.
			return JNIEnv.ToLocalJniHandle (__this.GetFirstVisibleHeaderViewHolder (fullyVisibleOnly));
		}
#pragma warning restore 0169

		// Metadata.xml XPath method reference: path="/api/package[@name='org.ixretix.stickyheaders']/class[@name='StickyHeaderLayoutManager']/method[@name='getFirstVisibleHeaderViewHolder' and count(parameter)=1 and parameter[1][@type='boolean']]"
		[Register ("getFirstVisibleHeaderViewHolder", "(Z)Lorg/ixretix/stickyheaders/SectioningAdapter$HeaderViewHolder;", "GetGetFirstVisibleHeaderViewHolder_ZHandler")]
		public virtual unsafe global::Org.Ixretix.Stickyheaders.SectioningAdapter.HeaderViewHolder GetFirstVisibleHeaderViewHolder (bool p0)
		{
			// Same shape as the footer lookup, but the signature names the adapter's
			// HeaderViewHolder, so the wrapper is typed to that holder.
			const string __id = "getFirstVisibleHeaderViewHolder.(Z)Lorg/ixretix/stickyheaders/SectioningAdapter$HeaderViewHolder;";
			JniArgumentValue* __args = stackalloc JniArgumentValue [1];
			__args [0] = new JniArgumentValue (p0);
			var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, __args);
			return global::Java.Lang.Object.GetObject<global::Org.Ixretix.Stickyheaders.SectioningAdapter.HeaderViewHolder> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
		}

		static Delegate cb_getFirstVisibleItemViewHolder_Z;
#pragma warning disable 0169
		static Delegate GetGetFirstVisibleItemViewHolder_ZHandler ()
		{
			if (cb_getFirstVisibleItemViewHolder_Z == null)
				cb_getFirstVisibleItemViewHolder_Z = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, bool, IntPtr>) n_GetFirstVisibleItemViewHolder_Z);
			return cb_getFirstVisibleItemViewHolder_Z;
		}

		static IntPtr n_GetFirstVisibleItemViewHolder_Z (IntPtr jnienv, IntPtr native__this, bool fullyVisibleOnly)
		{
			global::Org.Ixretix.Stickyheaders.StickyHeaderLayoutManager __this = global::Java.Lang.Object.GetObject<global::Org.Ixretix.Stickyheaders.StickyHeaderLayoutManager> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// Forwards the flag to the managed ItemViewHolder lookup, so a subclass override
			// decides the result Java sees.
			return JNIEnv.ToLocalJniHandle (__this.GetFirstVisibleItemViewHolder (fullyVisibleOnly));
		}
#pragma warning restore 0169

		// Metadata.xml XPath method reference: path="/api/package[@name='org.ixretix.stickyheaders']/class[@name='StickyHeaderLayoutManager']/method[@name='getFirstVisibleItemViewHolder' and count(parameter)=1 and parameter[1][@type='boolean']]"
		[Register ("getFirstVisibleItemViewHolder", "(Z)Lorg/ixretix/stickyheaders/SectioningAdapter$ItemViewHolder;", "GetGetFirstVisibleItemViewHolder_ZHandler")]
		public virtual unsafe global::Org.Ixretix.Stickyheaders.SectioningAdapter.ItemViewHolder GetFirstVisibleItemViewHolder (bool p0)
		{
			// Same shape as the first-header lookup, returning the adapter's ItemViewHolder type.
			const string __id = "getFirstVisibleItemViewHolder.(Z)Lorg/ixretix/stickyheaders/SectioningAdapter$ItemViewHolder;";
			JniArgumentValue* __args = stackalloc JniArgumentValue [1];
			__args [0] = new JniArgumentValue (p0);
			var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, __args);
			return global::Java.Lang.Object.GetObject<global::Org.Ixretix.Stickyheaders.SectioningAdapter.ItemViewHolder> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
		}

		static Delegate cb_getLastVisibleFooterViewHolder_Z;
#pragma warning disable 0169
		static Delegate GetGetLastVisibleFooterViewHolder_ZHandler ()
		{
			if (cb_getLastVisibleFooterViewHolder_Z == null)
				cb_getLastVisibleFooterViewHolder_Z = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, bool, IntPtr>) n_GetLastVisibleFooterViewHolder_Z);
			return cb_getLastVisibleFooterViewHolder_Z;
		}

		static IntPtr n_GetLastVisibleFooterViewHolder_Z (IntPtr jnienv, IntPtr native__this, bool fullyVisibleOnly)
		{
			global::Org.Ixretix.Stickyheaders.StickyHeaderLayoutManager __this = global::Java.Lang.Object.GetObject<global::Org.Ixretix.Stickyheaders.StickyHeaderLayoutManager> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// Bridges Java calls of getLastVisibleFooterViewHolder to the managed method, passing
			// the flag through.
			return JNIEnv.ToLocalJniHandle (__this.GetLastVisibleFooterViewHolder (fullyVisibleOnly));
		}
#pragma warning restore 0169

		// Metadata.xml XPath method reference: path="/api/package[@name='org.ixretix.stickyheaders']/class[@name='StickyHeaderLayoutManager']/method[@name='getLastVisibleFooterViewHolder' and count(parameter)=1 and parameter[1][@type='boolean']]"
		[Register ("getLastVisibleFooterViewHolder", "(Z)Lorg/ixretix/stickyheaders/SectioningAdapter$FooterViewHolder;", "GetGetLastVisibleFooterViewHolder_ZHandler")]
		public virtual unsafe global::Org.Ixretix.Stickyheaders.SectioningAdapter.FooterViewHolder GetLastVisibleFooterViewHolder (bool p0)
		{
			// The last-visible counterpart of the first-footer lookup. Only the Java method name
			// in the id differs.
			const string __id = "getLastVisibleFooterViewHolder.(Z)Lorg/ixretix/stickyheaders/SectioningAdapter$FooterViewHolder;";
			JniArgumentValue* __args = stackalloc JniArgumentValue [1];
			__args [0] = new JniArgumentValue (p0);
			var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, __args);
			return global::Java.Lang.Object.GetObject<global::Org.Ixretix.Stickyheaders.SectioningAdapter.FooterViewHolder> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
		}

		static Delegate cb_getLastVisibleHeaderViewHolder_Z;
#pragma warning disable 0169
		static Delegate GetGetLastVisibleHeaderViewHolder_ZHandler ()
		{
			if (cb_getLastVisibleHeaderViewHolder_Z == null)
				cb_getLastVisibleHeaderViewHolder_Z = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, bool, IntPtr>) n_GetLastVisibleHeaderViewHolder_Z);
			return cb_getLastVisibleHeaderViewHolder_Z;
		}

		static IntPtr n_GetLastVisibleHeaderViewHolder_Z (IntPtr jnienv, IntPtr native__this, bool fullyVisibleOnly)
		{
			global::Org.Ixretix.Stickyheaders.StickyHeaderLayoutManager __this = global::Java.Lang.Object.GetObject<global::Org.Ixretix.Stickyheaders.StickyHeaderLayoutManager> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// Bridges Java calls of getLastVisibleHeaderViewHolder to the managed method.
			return JNIEnv.ToLocalJniHandle (__this.GetLastVisibleHeaderViewHolder (fullyVisibleOnly));
		}
#pragma warning restore 0169

		// Metadata.xml XPath method reference: path="/api/package[@name='org.ixretix.stickyheaders']/class[@name='StickyHeaderLayoutManager']/method[@name='getLastVisibleHeaderViewHolder' and count(parameter)=1 and parameter[1][@type='boolean']]"
		[Register ("getLastVisibleHeaderViewHolder", "(Z)Lorg/ixretix/stickyheaders/SectioningAdapter$HeaderViewHolder;", "GetGetLastVisibleHeaderViewHolder_ZHandler")]
		public virtual unsafe global::Org.Ixretix.Stickyheaders.SectioningAdapter.HeaderViewHolder GetLastVisibleHeaderViewHolder (bool p0)
		{
			// The last-visible counterpart of the first-header lookup, with the same signature
			// shape and ownership rules.
			const string __id = "getLastVisibleHeaderViewHolder.(Z)Lorg/ixretix/stickyheaders/SectioningAdapter$HeaderViewHolder;";
			JniArgumentValue* __args = stackalloc JniArgumentValue [1];
			__args [0] = new JniArgumentValue (p0);
			var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, __args);
			return global::Java.Lang.Object.GetObject<global::Org.Ixretix.Stickyheaders.SectioningAdapter.HeaderViewHolder> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
		}

		static Delegate cb_getLastVisibleItemViewHolder_Z;
#pragma warning disable 0169
		static Delegate GetGetLastVisibleItemViewHolder_ZHandler ()
		{
			if (cb_getLastVisibleItemViewHolder_Z == null)
				cb_getLastVisibleItemViewHolder_Z = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, bool, IntPtr>) n_GetLastVisibleItemViewHolder_Z);
			return cb_getLastVisibleItemViewHolder_Z;
		}

		static IntPtr n_GetLastVisibleItemViewHolder_Z (IntPtr jnienv, IntPtr native__this, bool fullyVisibleOnly)
		{
			global::Org.Ixretix.Stickyheaders.StickyHeaderLayoutManager __this = global::Java.Lang.Object.GetObject<global::Org.Ixretix.Stickyheaders.StickyHeaderLayoutManager> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// Bridges Java calls of getLastVisibleItemViewHolder to the managed method.
			return JNIEnv.ToLocalJniHandle (__this.GetLastVisibleItemViewHolder (fullyVisibleOnly));
		}
#pragma warning restore 0169

		// Metadata.xml XPath method reference: path="/api/package[@name='org.ixretix.stickyheaders']/class[@name='StickyHeaderLayoutManager']/method[@name='getLastVisibleItemViewHolder' and count(parameter)=1 and parameter[1][@type='boolean']]"
		[Register ("getLastVisibleItemViewHolder", "(Z)Lorg/ixretix/stickyheaders/SectioningAdapter$ItemViewHolder;", "GetGetLastVisibleItemViewHolder_ZHandler")]
		public virtual unsafe global::Org.Ixretix.Stickyheaders.SectioningAdapter.ItemViewHolder GetLastVisibleItemViewHolder (bool p0)
		{
			// The last-visible counterpart of the first-item lookup. It wraps an ItemViewHolder or
			// returns null when Java returns null.
			const string __id = "getLastVisibleItemViewHolder.(Z)Lorg/ixretix/stickyheaders/SectioningAdapter$ItemViewHolder;";
			JniArgumentValue* __args = stackalloc JniArgumentValue [1];
			__args [0] = new JniArgumentValue (p0);
			var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, __args);
			return global::Java.Lang.Object.GetObject<global::Org.Ixretix.Stickyheaders.SectioningAdapter.ItemViewHolder> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
		}
	}
}
