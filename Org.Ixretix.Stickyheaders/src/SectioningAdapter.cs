/*
 * Exposes the Java class org.ixretix.stickyheaders.SectioningAdapter to managed code over JNI. It
 * is a RecyclerView adapter whose API deals in sections, section headers, ghost headers, items,
 * footers, selection and collapse. Calls run both ways. Each public wrapper packs its arguments
 * into a stack array and invokes the Java method by a "name.signature" key through its class's
 * static _members table. Each n_ method receives a call from Java and forwards it to the managed
 * virtual member, so managed overrides take effect. The runtime finds each n_ method through the
 * handler getter named in the member's Register attribute and caches its delegate in the matching
 * cb_ field. The nested ViewHolder family wraps the Java holder classes, ISelectionVisitorInvoker
 * wraps Java objects that implement SelectionVisitor without a managed peer, and no section,
 * selection or collapse data is kept on the managed side.
 */
using System;

using Android.Runtime;
using Android.Views;
using AndroidX.RecyclerView.Widget;

using Java.Interop;

namespace Org.Ixretix.Stickyheaders {
	// Metadata.xml XPath class reference: path="/api/package[@name='org.ixretix.stickyheaders']/class[@name='SectioningAdapter']"
	[global::Android.Runtime.Register ("org/ixretix/stickyheaders/SectioningAdapter", DoNotGenerateAcw=true)]
	public class SectioningAdapter : global::AndroidX.RecyclerView.Widget.RecyclerView.Adapter {
		// Metadata.xml XPath field reference: path="/api/package[@name='org.ixretix.stickyheaders']/class[@name='SectioningAdapter.SelectionVisitor']"
		[Register ("org/ixretix/stickyheaders/SectioningAdapter$SelectionVisitor", "", "Org.Ixretix.Stickyheaders.SectioningAdapter/ISelectionVisitorInvoker")]
		public interface ISelectionVisitor : IJavaObject, IDisposable
		{

			/// <summary>
			/// The third Register argument names a handler getter in ISelectionVisitorInvoker. The
			/// runtime uses that getter to route Java's onVisitSelectedFooter calls into a managed
			/// class that implements this interface. Signature (I)V means one int in and nothing
			/// returned; p0 keeps the unnamed Java parameter as it is.
			/// </summary>
			[Register ("onVisitSelectedFooter", "(I)V", "GetOnVisitSelectedFooter_IHandler:Org.Ixretix.Stickyheaders.SectioningAdapter/ISelectionVisitorInvoker, StickyHeaderAndroid")]
			void OnVisitSelectedFooter (int p0);
				
			/// <summary>
			/// Routed the same way as the footer callback, through n_OnVisitSelectedSection_I, with
			/// signature (I)V; the int reaches the implementation unchanged.
			/// </summary>
			[Register ("onVisitSelectedSection", "(I)V", "GetOnVisitSelectedSection_IHandler:Org.Ixretix.Stickyheaders.SectioningAdapter/ISelectionVisitorInvoker, StickyHeaderAndroid")]
			void OnVisitSelectedSection (int p0);
				
			/// <summary>
			/// Signature (II)V carries two ints, and n_OnVisitSelectedSectionItem_II passes them in
			/// the same order, so p0 is the first Java argument and p1 the second.
			/// </summary>
			[Register ("onVisitSelectedSectionItem", "(II)V", "GetOnVisitSelectedSectionItem_IIHandler:Org.Ixretix.Stickyheaders.SectioningAdapter/ISelectionVisitorInvoker, StickyHeaderAndroid")]
			void OnVisitSelectedSectionItem (int p0, int p1);
		}

		/// <summary>
		/// Fronts a Java object that implements SelectionVisitor when no managed object stands
		/// behind it; the interface's Register attribute names this type so the runtime can build
		/// one for such a handle. DoNotGenerateAcw=true tells the build not to create a Java class
		/// for this type, since it only wraps objects that already exist in Java.
		/// </summary>
		[global::Android.Runtime.Register ("org/ixretix/stickyheaders/SectioningAdapter$SelectionVisitor", DoNotGenerateAcw=true)]
		internal class ISelectionVisitorInvoker : global::Java.Lang.Object, ISelectionVisitor {
			/// <summary>
			/// Handle of the SelectionVisitor interface class, taken from _members. Validate tests
			/// incoming handles against it, while the instance field class_ref holds the concrete
			/// class of one wrapped object.
			/// </summary>
			static IntPtr java_class_ref {
				get {
					return _members.JniPeerType.PeerReference.Handle;
				}
			}

			/// <summary>
			/// Returning the static table ties every invoker to the SelectionVisitor interface for
			/// the member lookups made by the base object.
			/// </summary>
			public override global::Java.Interop.JniPeerMembers JniPeerMembers {
				get {
					return _members;
				}
			}
	
			/// <summary>
			/// Reports the wrapped object's own class rather than the interface. The value differs
			/// per instance and is only meaningful after the constructor has stored class_ref.
			/// </summary>
			protected override IntPtr ThresholdClass {
				get { return class_ref; }
			}
	
			/// <summary>
			/// The managed type recorded in _members, which is ISelectionVisitorInvoker itself.
			/// </summary>
			protected override global::System.Type ThresholdType {
				get { return _members.ManagedPeerType; }
			}

			/// <summary>
			/// Global reference created once per invoker in the constructor. The method IDs below
			/// are looked up on this class, so they resolve to the methods the concrete Java class
			/// implements.
			/// </summary>
			IntPtr class_ref;

			/// <summary>
			/// Returns the managed object already bound to the handle if one exists, and otherwise
			/// a new wrapper for it. transfer decides whether that wrapper takes over the caller's
			/// JNI reference.
			/// </summary>
			public static ISelectionVisitor? GetObject (IntPtr handle, JniHandleOwnership transfer)
			{
				return global::Java.Lang.Object.GetObject<ISelectionVisitor> (handle, transfer);
			}

			/// <summary>
			/// Runs as the argument to the base constructor, so a handle that is not a
			/// SelectionVisitor throws before any wrapper state exists. A valid handle passes
			/// through unchanged.
			/// </summary>
			static IntPtr Validate (IntPtr handle)
			{
				// The exception message names the Java class of the rejected object next to the
				// expected interface name, which makes a wrong cast easy to trace.
				if (!JNIEnv.IsInstanceOf (handle, java_class_ref))
					throw new InvalidCastException (string.Format ("Unable to convert instance of type '{0}' to type '{1}'.",
							JNIEnv.GetClassNameFromInstance (handle), "org.ixretix.stickyheaders.SectioningAdapter.SelectionVisitor"));
				return handle;
			}

			/// <summary>
			/// Order matters here. The handle is checked first, then the base class takes it under
			/// the given ownership rule, and only after that is Handle usable for the class lookup
			/// in the body.
			/// </summary>
			public ISelectionVisitorInvoker (IntPtr handle, JniHandleOwnership transfer) : base (Validate (handle), transfer)
			{
				// GetObjectClass returns a local reference, which is valid only until the current
				// native frame returns.
				IntPtr local_ref = JNIEnv.GetObjectClass (Handle);
				// Promoting it to a global reference keeps class_ref valid for later calls and on
				// other threads, well after the frame that built the invoker has ended.
				this.class_ref = JNIEnv.NewGlobalRef (local_ref);
				// The local copy is released at once, because local references are a limited
				// per-frame resource and the global reference now covers all later use.
				JNIEnv.DeleteLocalRef (local_ref);
			}

			/// <summary>
			/// Cache for the delegate the runtime binds to Java's onVisitSelectedFooter when a
			/// managed class implements ISelectionVisitor. It stays null until the getter first
			/// runs.
			/// </summary>
			static Delegate? cb_onVisitSelectedFooter_I;
#pragma warning disable 0169
			/// <summary>
			/// Found by name through the connector string in the interface's Register attribute.
			/// The first call wraps n_OnVisitSelectedFooter_I with JNINativeWrapper.CreateDelegate,
			/// which adds the runtime's exception handling at the Java boundary. Later calls return
			/// the cached delegate, so each callback gets one delegate.
			/// </summary>
			static Delegate GetOnVisitSelectedFooter_IHandler ()
			{
				if (cb_onVisitSelectedFooter_I == null)
					cb_onVisitSelectedFooter_I = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, int>) n_OnVisitSelectedFooter_I);
				return cb_onVisitSelectedFooter_I;
			}

			/// <summary>
			/// Entry point from Java; native__this is the Java visitor, resolved to its managed
			/// peer. DoNotTransfer leaves the JNI reference with the calling frame, because Java
			/// still owns it. The ! only silences nullable analysis and does not check that a peer
			/// was found.
			/// </summary>
			static void n_OnVisitSelectedFooter_I (IntPtr jnienv, IntPtr native__this, int p0)
			{
				// Calling through the interface reaches whichever managed class implements it,
				// with p0 passed on as received.
				global::Java.Lang.Object.GetObject<global::Org.Ixretix.Stickyheaders.SectioningAdapter.ISelectionVisitor> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!.OnVisitSelectedFooter (p0);
			}
#pragma warning restore 0169

			/// <summary>
			/// Method ID for onVisitSelectedFooter, zero until the first managed call looks it up
			/// and kept separately by each invoker.
			/// </summary>
			IntPtr id_onVisitSelectedFooter_I;
			/// <summary>
			/// Managed-to-Java direction: calls onVisitSelectedFooter on the wrapped Java object,
			/// looking up the method once and reusing the ID afterwards.
			/// </summary>
			public unsafe void OnVisitSelectedFooter (int p0)
			{
				// Looks the method up by name and by signature (I)V on class_ref; the zero check
				// keeps the lookup from repeating on every call.
				if (id_onVisitSelectedFooter_I == IntPtr.Zero)
					id_onVisitSelectedFooter_I = JNIEnv.GetMethodID (class_ref, "onVisitSelectedFooter", "(I)V");
				// One JValue slot holds the int argument. It lives on the stack and only for the
				// length of this call.
				JValue* __args = stackalloc JValue [1];
				__args [0] = new JValue (p0);
				// CallVoidMethod dispatches virtually on the wrapped object's Handle, so an
				// override in a Java subclass of the visitor runs.
				JNIEnv.CallVoidMethod (Handle, id_onVisitSelectedFooter_I, __args);
			}

			/// <summary>
			/// Delegate cache for the onVisitSelectedSection callback, filled the first time its
			/// handler getter runs.
			/// </summary>
			static Delegate? cb_onVisitSelectedSection_I;
#pragma warning disable 0169
			/// <summary>
			/// Same create-once pattern as the footer handler, here wrapping
			/// n_OnVisitSelectedSection_I in a delegate typed for one int argument.
			/// </summary>
			static Delegate GetOnVisitSelectedSection_IHandler ()
			{
				if (cb_onVisitSelectedSection_I == null)
					cb_onVisitSelectedSection_I = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, int>) n_OnVisitSelectedSection_I);
				return cb_onVisitSelectedSection_I;
			}

			/// <summary>
			/// Forwards Java's onVisitSelectedSection to the managed implementation found for
			/// native__this, without taking ownership of the reference.
			/// </summary>
			static void n_OnVisitSelectedSection_I (IntPtr jnienv, IntPtr native__this, int p0)
			{
				global::Java.Lang.Object.GetObject<global::Org.Ixretix.Stickyheaders.SectioningAdapter.ISelectionVisitor> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!.OnVisitSelectedSection (p0);
			}
#pragma warning restore 0169

			/// <summary>
			/// Lazily filled method ID for onVisitSelectedSection. It is held per invoker because
			/// class_ref can name a different concrete class for each wrapped object.
			/// </summary>
			IntPtr id_onVisitSelectedSection_I;
			public unsafe void OnVisitSelectedSection (int p0)
			{
				// The lookup uses signature (I)V, so a Java method with a different parameter list
				// is not matched.
				if (id_onVisitSelectedSection_I == IntPtr.Zero)
					id_onVisitSelectedSection_I = JNIEnv.GetMethodID (class_ref, "onVisitSelectedSection", "(I)V");
				// A single stack slot, because the Java method takes exactly one int.
				JValue* __args = stackalloc JValue [1];
				__args [0] = new JValue (p0);
				// The call returns nothing, matching the V at the end of the signature.
				JNIEnv.CallVoidMethod (Handle, id_onVisitSelectedSection_I, __args);
			}

			/// <summary>
			/// Cache for the two-int callback delegate. Its Action type lists the JNI environment,
			/// the Java object and both ints, in that order.
			/// </summary>
			static Delegate? cb_onVisitSelectedSectionItem_II;
#pragma warning disable 0169
			/// <summary>
			/// Builds the onVisitSelectedSectionItem delegate on the first request and returns the
			/// same instance on every later one.
			/// </summary>
			static Delegate GetOnVisitSelectedSectionItem_IIHandler ()
			{
				if (cb_onVisitSelectedSectionItem_II == null)
					cb_onVisitSelectedSectionItem_II = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, int, int>) n_OnVisitSelectedSectionItem_II);
				return cb_onVisitSelectedSectionItem_II;
			}

			/// <summary>
			/// Both ints go on in the order received. Swapping them here would swap the two values
			/// the implementation sees.
			/// </summary>
			static void n_OnVisitSelectedSectionItem_II (IntPtr jnienv, IntPtr native__this, int p0, int p1)
			{
				global::Java.Lang.Object.GetObject<global::Org.Ixretix.Stickyheaders.SectioningAdapter.ISelectionVisitor> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!.OnVisitSelectedSectionItem (p0, p1);
			}
#pragma warning restore 0169

			/// <summary>
			/// Method ID for the two-int callback, resolved on first use against this invoker's
			/// class_ref.
			/// </summary>
			IntPtr id_onVisitSelectedSectionItem_II;
			public unsafe void OnVisitSelectedSectionItem (int p0, int p1)
			{
				// Signature (II)V: two ints and no result. The lookup only matches a method with
				// exactly that parameter list.
				if (id_onVisitSelectedSectionItem_II == IntPtr.Zero)
					id_onVisitSelectedSectionItem_II = JNIEnv.GetMethodID (class_ref, "onVisitSelectedSectionItem", "(II)V");
				// Two slots on the stack: index 0 holds p0 and index 1 holds p1, matching the
				// order in (II)V.
				JValue* __args = stackalloc JValue [2];
				__args [0] = new JValue (p0);
				__args [1] = new JValue (p1);
				// Invoked on the wrapped object with both arguments.
				JNIEnv.CallVoidMethod (Handle, id_onVisitSelectedSectionItem_II, __args);
			}

			/// <summary>
			/// Binds this invoker to the Java interface name; java_class_ref and JniPeerMembers
			/// both read from this table. It is a plain JniPeerMembers, whereas the classes below
			/// use XAPeerMembers.
			/// </summary>
			internal static readonly JniPeerMembers _members = new JniPeerMembers ("org/ixretix/stickyheaders/SectioningAdapter$SelectionVisitor", typeof (ISelectionVisitorInvoker));
		}

		// Metadata.xml XPath class reference: path="/api/package[@name='org.ixretix.stickyheaders']/class[@name='SectioningAdapter.FooterViewHolder']"
		[Register ("org/ixretix/stickyheaders/SectioningAdapter$FooterViewHolder", DoNotGenerateAcw=true)]
		public class FooterViewHolder : global::Org.Ixretix.Stickyheaders.SectioningAdapter.ViewHolder {
			/// <summary>
			/// Static handle of the Java FooterViewHolder class. new hides the class_ref inherited
			/// from ViewHolder, so code that refers to FooterViewHolder.class_ref gets the footer
			/// class.
			/// </summary>
			internal static new IntPtr class_ref {
				get {
					return _members.JniPeerType.PeerReference.Handle;
				}
			}

			/// <summary>
			/// Points the base object at this class's member table, so name-and-signature lookups
			/// are made against the footer holder's Java class.
			/// </summary>
			public override global::Java.Interop.JniPeerMembers JniPeerMembers {
				get {
					return _members;
				}
			}
	
			/// <summary>
			/// Unlike the invoker, this returns the static class handle, the same for every
			/// instance.
			/// </summary>
			protected override IntPtr ThresholdClass {
				get { return _members.JniPeerType.PeerReference.Handle; }
			}
	
			/// <summary>
			/// The managed type stored in _members, which is FooterViewHolder.
			/// </summary>
			protected override global::System.Type ThresholdType {
				get { return _members.ManagedPeerType; }
			}

			/// <summary>
			/// Used when the runtime wraps an existing Java FooterViewHolder; transfer says whether
			/// the wrapper owns the incoming reference. No constructor taking a View is declared
			/// here, unlike the ghost header, header and item holders.
			/// </summary>
			protected FooterViewHolder (IntPtr handle, JniHandleOwnership transfer) : 
					base (handle, transfer)
			{
			}

			/// <summary>
			/// Pairs the Java class name with the managed type. Every lookup this class makes by
			/// name and signature goes through this table.
			/// </summary>
			internal static readonly JniPeerMembers _members = new XAPeerMembers ("org/ixretix/stickyheaders/SectioningAdapter$FooterViewHolder", typeof (FooterViewHolder));
		}
	

		// Metadata.xml XPath class reference: path="/api/package[@name='org.ixretix.stickyheaders']/class[@name='SectioningAdapter.GhostHeaderViewHolder']"
		[Register ("org/ixretix/stickyheaders/SectioningAdapter$GhostHeaderViewHolder", DoNotGenerateAcw=true)]
		public class GhostHeaderViewHolder : global::Org.Ixretix.Stickyheaders.SectioningAdapter.ViewHolder {
			/// <summary>
			/// Handle of the Java GhostHeaderViewHolder class, read from _members. It hides the
			/// base ViewHolder's class_ref with new.
			/// </summary>
			internal static new IntPtr class_ref {
				get {
					return _members.JniPeerType.PeerReference.Handle;
				}
			}

			/// <summary>
			/// Makes base-class member lookups use the ghost header holder's Java class instead of
			/// ViewHolder's.
			/// </summary>
			public override global::Java.Interop.JniPeerMembers JniPeerMembers {
				get {
					return _members;
				}
			}
	
			/// <summary>
			/// Static class handle, shared by all instances of this wrapper.
			/// </summary>
			protected override IntPtr ThresholdClass {
				get { return _members.JniPeerType.PeerReference.Handle; }
			}
	
			/// <summary>
			/// The managed type recorded in _members, which is GhostHeaderViewHolder.
			/// </summary>
			protected override global::System.Type ThresholdType {
				get { return _members.ManagedPeerType; }
			}

			/// <summary>
			/// Wraps an existing Java ghost header holder; the runtime calls this with a handle and
			/// an ownership rule and creates no new Java object.
			/// </summary>
			protected GhostHeaderViewHolder (IntPtr handle, JniHandleOwnership transfer) : 
					base (handle, transfer)
			{
			}

			/// <summary>
			/// Register maps this to the Java constructor with signature (Landroid/view/View;)V,
			/// one View argument and no result. The empty connector means no managed handler is
			/// registered for it. The empty body leaves creation of the Java object to the base
			/// constructor chain through ViewHolder(View).
			/// </summary>
			[Register (".ctor", "(Landroid/view/View;)V", "")]
			public GhostHeaderViewHolder (global::Android.Views.View itemView) : base (itemView)
			{
			}

			/// <summary>
			/// Member table pairing the Java GhostHeaderViewHolder name with this managed type.
			/// </summary>
			internal static readonly JniPeerMembers _members = new XAPeerMembers ("org/ixretix/stickyheaders/SectioningAdapter$GhostHeaderViewHolder", typeof (GhostHeaderViewHolder));
		}
	

		// Metadata.xml XPath class reference: path="/api/package[@name='org.ixretix.stickyheaders']/class[@name='SectioningAdapter.HeaderViewHolder']"
		[Register ("org/ixretix/stickyheaders/SectioningAdapter$HeaderViewHolder", DoNotGenerateAcw=true)]
		public class HeaderViewHolder : global::Org.Ixretix.Stickyheaders.SectioningAdapter.ViewHolder {
			/// <summary>
			/// Handle of the Java HeaderViewHolder class; new keeps it from being confused with the
			/// class_ref inherited from ViewHolder.
			/// </summary>
			internal static new IntPtr class_ref {
				get {
					return _members.JniPeerType.PeerReference.Handle;
				}
			}

			/// <summary>
			/// Directs member lookups made by the base object to the header holder's table.
			/// </summary>
			public override global::Java.Interop.JniPeerMembers JniPeerMembers {
				get {
					return _members;
				}
			}
	
			/// <summary>
			/// Returns the static class handle, so it is the same for every header holder.
			/// </summary>
			protected override IntPtr ThresholdClass {
				get { return _members.JniPeerType.PeerReference.Handle; }
			}
	
			/// <summary>
			/// The managed type recorded in _members, which is HeaderViewHolder.
			/// </summary>
			protected override global::System.Type ThresholdType {
				get { return _members.ManagedPeerType; }
			}

			/// <summary>
			/// Taken by the runtime when it wraps a Java HeaderViewHolder that already exists. No
			/// new Java object is made here.
			/// </summary>
			protected HeaderViewHolder (IntPtr handle, JniHandleOwnership transfer) : 
					base (handle, transfer)
			{
			}

			/// <summary>
			/// Maps to the Java constructor taking one View, signature (Landroid/view/View;)V. All
			/// creation work happens in the base constructors reached through base(itemView).
			/// </summary>
			[Register (".ctor", "(Landroid/view/View;)V", "")]
			public HeaderViewHolder (global::Android.Views.View itemView) : base (itemView)
			{
			}

			/// <summary>
			/// Member table for the Java HeaderViewHolder class and its managed type.
			/// </summary>
			internal static readonly JniPeerMembers _members = new XAPeerMembers ("org/ixretix/stickyheaders/SectioningAdapter$HeaderViewHolder", typeof (HeaderViewHolder));
		}
	

		// Metadata.xml XPath class reference: path="/api/package[@name='org.ixretix.stickyheaders']/class[@name='SectioningAdapter.ItemViewHolder']"
		[Register ("org/ixretix/stickyheaders/SectioningAdapter$ItemViewHolder", DoNotGenerateAcw=true)]
		public class ItemViewHolder : global::Org.Ixretix.Stickyheaders.SectioningAdapter.ViewHolder {

			/// <summary>
			/// Cache for the delegate that lets Java's getPositionInSection reach a managed
			/// override of PositionInSection.
			/// </summary>
			static Delegate? cb_getPositionInSection;
#pragma warning disable 0169
			/// <summary>
			/// Named in the property's Register attribute. It creates the delegate around
			/// n_GetPositionInSection once and hands back the cached copy afterwards.
			/// </summary>
			static Delegate GetGetPositionInSectionHandler ()
			{
				if (cb_getPositionInSection == null)
					cb_getPositionInSection = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, int>) n_GetPositionInSection);
				return cb_getPositionInSection;
			}

			/// <summary>
			/// Java-to-managed entry for getPositionInSection. The Func type ends in int because
			/// the Java method returns an int.
			/// </summary>
			static int n_GetPositionInSection (IntPtr jnienv, IntPtr native__this)
			{
				// Reads the managed property rather than calling Java, so a subclass override of
				// PositionInSection answers Java's call.
				return global::Java.Lang.Object.GetObject<global::Org.Ixretix.Stickyheaders.SectioningAdapter.ItemViewHolder> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!.PositionInSection;
			}
#pragma warning restore 0169

			/// <summary>
			/// Signature ()I: no arguments and an int result. Because the property is virtual, a
			/// managed subclass can replace it, and Java then reaches the override through
			/// n_GetPositionInSection.
			/// </summary>
			public virtual unsafe int PositionInSection {
				// Metadata.xml XPath method reference: path="/api/package[@name='org.ixretix.stickyheaders']/class[@name='SectioningAdapter.ItemViewHolder']/method[@name='getPositionInSection' and count(parameter)=0]"
				[Register ("getPositionInSection", "()I", "GetGetPositionInSectionHandler")]
				get {
					// The key joins the Java name and signature. InvokeVirtualInt32Method uses
					// virtual dispatch when this is exactly ItemViewHolder, and a non-virtual call
					// otherwise. A subclass that defers to the base getter therefore reaches the
					// Java implementation instead of re-entering its own override.
					return _members.InstanceMethods.InvokeVirtualInt32Method ("getPositionInSection.()I", this, null);
				}
			}

			/// <summary>
			/// Handle of the Java ItemViewHolder class, hiding the inherited class_ref.
			/// </summary>
			internal static new IntPtr class_ref {
				get {
					return _members.JniPeerType.PeerReference.Handle;
				}
			}

			/// <summary>
			/// Ties the base object's member lookups, including getPositionInSection, to the item
			/// holder's table.
			/// </summary>
			public override global::Java.Interop.JniPeerMembers JniPeerMembers {
				get {
					return _members;
				}
			}
	
			/// <summary>
			/// Static class handle; ItemViewHolder instances do not store a per-object class.
			/// </summary>
			protected override IntPtr ThresholdClass {
				get { return _members.JniPeerType.PeerReference.Handle; }
			}
	
			protected override global::System.Type ThresholdType {
				get { return _members.ManagedPeerType; }
			}

			/// <summary>
			/// Used when the runtime wraps an existing Java ItemViewHolder handle.
			/// </summary>
			protected ItemViewHolder (IntPtr handle, JniHandleOwnership transfer) : 
					base (handle, transfer)
			{
			}

			/// <summary>
			/// Maps to the Java constructor with one View argument. The base chain through
			/// ViewHolder(View) creates the Java object.
			/// </summary>
			[Register (".ctor", "(Landroid/view/View;)V", "")]
			public ItemViewHolder (global::Android.Views.View itemView) : base (itemView)
			{
			}

			/// <summary>
			/// Member table that the PositionInSection getter resolves its method through.
			/// </summary>
			internal static readonly JniPeerMembers _members = new XAPeerMembers ("org/ixretix/stickyheaders/SectioningAdapter$ItemViewHolder", typeof (ItemViewHolder));
		}
	

		// Metadata.xml XPath class reference: path="/api/package[@name='org.ixretix.stickyheaders']/class[@name='SectioningAdapter.ViewHolder']"
		[Register ("org/ixretix/stickyheaders/SectioningAdapter$ViewHolder", DoNotGenerateAcw=true)]
		public class ViewHolder : global::AndroidX.RecyclerView.Widget.RecyclerView.ViewHolder {

			/// <summary>
			/// Cache for the isFooter callback delegate; it is filled only when the runtime asks
			/// for the handler.
			/// </summary>
			static Delegate? cb_isFooter;
#pragma warning disable 0169
			/// <summary>
			/// Named by the IsFooter property's Register attribute. It wraps n_IsFooter once and
			/// returns the same delegate afterwards.
			/// </summary>
			static Delegate GetIsFooterHandler ()
			{
				if (cb_isFooter == null)
					cb_isFooter = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, bool>) n_IsFooter);
				return cb_isFooter;
			}

			/// <summary>
			/// Java's isFooter lands here. The Func type ends in bool to match the Z result in ()Z.
			/// </summary>
			static bool n_IsFooter (IntPtr jnienv, IntPtr native__this)
			{
				// Reads the managed IsFooter, so a subclass override decides what Java sees.
				return global::Java.Lang.Object.GetObject<global::Org.Ixretix.Stickyheaders.SectioningAdapter.ViewHolder> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!.IsFooter;
			}
#pragma warning restore 0169

			/// <summary>
			/// Delegate cache for isGhostHeader, null until first requested.
			/// </summary>
			static Delegate? cb_isGhostHeader;
#pragma warning disable 0169
			/// <summary>
			/// Builds the isGhostHeader delegate on first use, from n_IsGhostHeader, and reuses it
			/// afterwards.
			/// </summary>
			static Delegate GetIsGhostHeaderHandler ()
			{
				if (cb_isGhostHeader == null)
					cb_isGhostHeader = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, bool>) n_IsGhostHeader);
				return cb_isGhostHeader;
			}

			/// <summary>
			/// Resolves the Java holder to its managed peer without taking over the reference, then
			/// reads IsGhostHeader.
			/// </summary>
			static bool n_IsGhostHeader (IntPtr jnienv, IntPtr native__this)
			{
				return global::Java.Lang.Object.GetObject<global::Org.Ixretix.Stickyheaders.SectioningAdapter.ViewHolder> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!.IsGhostHeader;
			}
#pragma warning restore 0169

			/// <summary>
			/// Delegate cache for the isHeader callback.
			/// </summary>
			static Delegate? cb_isHeader;
#pragma warning disable 0169
			/// <summary>
			/// Same create-once pattern, wrapping n_IsHeader.
			/// </summary>
			static Delegate GetIsHeaderHandler ()
			{
				if (cb_isHeader == null)
					cb_isHeader = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, bool>) n_IsHeader);
				return cb_isHeader;
			}

			/// <summary>
			/// Forwards Java's isHeader to the managed property, so an override takes effect for
			/// Java callers too.
			/// </summary>
			static bool n_IsHeader (IntPtr jnienv, IntPtr native__this)
			{
				return global::Java.Lang.Object.GetObject<global::Org.Ixretix.Stickyheaders.SectioningAdapter.ViewHolder> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!.IsHeader;
			}
#pragma warning restore 0169

			/// <summary>
			/// Cache for the getItemViewBaseType delegate on the holder; this is separate from the
			/// adapter's one-argument getItemViewBaseType cache.
			/// </summary>
			static Delegate? cb_getItemViewBaseType;
#pragma warning disable 0169
			/// <summary>
			/// Wraps n_GetItemViewBaseType on the first request. The Func type ends in int because
			/// the getter returns an int.
			/// </summary>
			static Delegate GetGetItemViewBaseTypeHandler ()
			{
				if (cb_getItemViewBaseType == null)
					cb_getItemViewBaseType = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, int>) n_GetItemViewBaseType);
				return cb_getItemViewBaseType;
			}

			/// <summary>
			/// Returns the managed ItemViewBaseType value to Java.
			/// </summary>
			static int n_GetItemViewBaseType (IntPtr jnienv, IntPtr native__this)
			{
				return global::Java.Lang.Object.GetObject<global::Org.Ixretix.Stickyheaders.SectioningAdapter.ViewHolder> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!.ItemViewBaseType;
			}
#pragma warning restore 0169

			/// <summary>
			/// Delegate cache for the holder's getItemViewUserType.
			/// </summary>
			static Delegate? cb_getItemViewUserType;
#pragma warning disable 0169
			static Delegate GetGetItemViewUserTypeHandler ()
			{
				if (cb_getItemViewUserType == null)
					cb_getItemViewUserType = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, int>) n_GetItemViewUserType);
				return cb_getItemViewUserType;
			}

			/// <summary>
			/// Java-to-managed bridge for getItemViewUserType; the int returned by the managed
			/// property goes back to Java unchanged.
			/// </summary>
			static int n_GetItemViewUserType (IntPtr jnienv, IntPtr native__this)
			{
				return global::Java.Lang.Object.GetObject<global::Org.Ixretix.Stickyheaders.SectioningAdapter.ViewHolder> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!.ItemViewUserType;
			}
#pragma warning restore 0169

			/// <summary>
			/// Cache for the holder-level getNumberOfItemsInSection delegate. It takes no
			/// arguments, unlike the adapter's version, which takes a section index.
			/// </summary>
			static Delegate? cb_getNumberOfItemsInSection;
#pragma warning disable 0169
			static Delegate GetGetNumberOfItemsInSectionHandler ()
			{
				if (cb_getNumberOfItemsInSection == null)
					cb_getNumberOfItemsInSection = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, int>) n_GetNumberOfItemsInSection);
				return cb_getNumberOfItemsInSection;
			}

			/// <summary>
			/// Returns the managed NumberOfItemsInSection so an override can replace the Java
			/// count.
			/// </summary>
			static int n_GetNumberOfItemsInSection (IntPtr jnienv, IntPtr native__this)
			{
				return global::Java.Lang.Object.GetObject<global::Org.Ixretix.Stickyheaders.SectioningAdapter.ViewHolder> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!.NumberOfItemsInSection;
			}
#pragma warning restore 0169

			/// <summary>
			/// Delegate cache for the holder's getSection callback.
			/// </summary>
			static Delegate? cb_getSection;
#pragma warning disable 0169
			static Delegate GetGetSectionHandler ()
			{
				if (cb_getSection == null)
					cb_getSection = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, int>) n_GetSection);
				return cb_getSection;
			}

			/// <summary>
			/// Forwards Java's getSection to the managed Section property.
			/// </summary>
			static int n_GetSection (IntPtr jnienv, IntPtr native__this)
			{
				return global::Java.Lang.Object.GetObject<global::Org.Ixretix.Stickyheaders.SectioningAdapter.ViewHolder> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!.Section;
			}
#pragma warning restore 0169

			/// <summary>
			/// Signature ()Z: no arguments and a boolean result. Because the property is virtual, a
			/// managed subclass can override it and Java will then call the override through
			/// n_IsFooter.
			/// </summary>
			public virtual unsafe bool IsFooter {
				// Metadata.xml XPath method reference: path="/api/package[@name='org.ixretix.stickyheaders']/class[@name='SectioningAdapter.ViewHolder']/method[@name='isFooter' and count(parameter)=0]"
				[Register ("isFooter", "()Z", "GetIsFooterHandler")]
				get {
					// Called on the Java holder by the key "isFooter.()Z". Dispatch is virtual
					// only when this is exactly ViewHolder, which keeps a subclass's base call
					// from looping back into itself.
					return _members.InstanceMethods.InvokeVirtualBooleanMethod ("isFooter.()Z", this, null);
				}
			}

			/// <summary>
			/// Boolean getter mapped to Java's isGhostHeader with signature ()Z.
			/// </summary>
			public virtual unsafe bool IsGhostHeader {
				// Metadata.xml XPath method reference: path="/api/package[@name='org.ixretix.stickyheaders']/class[@name='SectioningAdapter.ViewHolder']/method[@name='isGhostHeader' and count(parameter)=0]"
				[Register ("isGhostHeader", "()Z", "GetIsGhostHeaderHandler")]
				get {
					// Reads the answer from the Java object; nothing is cached on the managed
					// side.
					return _members.InstanceMethods.InvokeVirtualBooleanMethod ("isGhostHeader.()Z", this, null);
				}
			}

			/// <summary>
			/// Boolean getter mapped to Java's isHeader, signature ()Z, overridable from managed
			/// code.
			/// </summary>
			public virtual unsafe bool IsHeader {
				// Metadata.xml XPath method reference: path="/api/package[@name='org.ixretix.stickyheaders']/class[@name='SectioningAdapter.ViewHolder']/method[@name='isHeader' and count(parameter)=0]"
				[Register ("isHeader", "()Z", "GetIsHeaderHandler")]
				get {
					// Each read makes a fresh JNI call, so the value always reflects the Java
					// object's current answer.
					return _members.InstanceMethods.InvokeVirtualBooleanMethod ("isHeader.()Z", this, null);
				}
			}

			/// <summary>
			/// Int getter for Java's getItemViewBaseType, signature ()I.
			/// </summary>
			public virtual unsafe int ItemViewBaseType {
				// Metadata.xml XPath method reference: path="/api/package[@name='org.ixretix.stickyheaders']/class[@name='SectioningAdapter.ViewHolder']/method[@name='getItemViewBaseType' and count(parameter)=0]"
				[Register ("getItemViewBaseType", "()I", "GetGetItemViewBaseTypeHandler")]
				get {
					// Invokes the Java getter through the ViewHolder member table and returns its
					// int as is.
					return _members.InstanceMethods.InvokeVirtualInt32Method ("getItemViewBaseType.()I", this, null);
				}
			}

			/// <summary>
			/// Int getter for Java's getItemViewUserType, signature ()I.
			/// </summary>
			public virtual unsafe int ItemViewUserType {
				// Metadata.xml XPath method reference: path="/api/package[@name='org.ixretix.stickyheaders']/class[@name='SectioningAdapter.ViewHolder']/method[@name='getItemViewUserType' and count(parameter)=0]"
				[Register ("getItemViewUserType", "()I", "GetGetItemViewUserTypeHandler")]
				get {
					// Passes no arguments, hence the null argument pointer.
					return _members.InstanceMethods.InvokeVirtualInt32Method ("getItemViewUserType.()I", this, null);
				}
			}

			/// <summary>
			/// Int getter for Java's getNumberOfItemsInSection on the holder, signature ()I.
			/// </summary>
			public virtual unsafe int NumberOfItemsInSection {
				// Metadata.xml XPath method reference: path="/api/package[@name='org.ixretix.stickyheaders']/class[@name='SectioningAdapter.ViewHolder']/method[@name='getNumberOfItemsInSection' and count(parameter)=0]"
				[Register ("getNumberOfItemsInSection", "()I", "GetGetNumberOfItemsInSectionHandler")]
				get {
					// Forwards to Java each time it is read, with no argument array.
					return _members.InstanceMethods.InvokeVirtualInt32Method ("getNumberOfItemsInSection.()I", this, null);
				}
			}

			/// <summary>
			/// Int getter for Java's getSection, signature ()I.
			/// </summary>
			public virtual unsafe int Section {
				// Metadata.xml XPath method reference: path="/api/package[@name='org.ixretix.stickyheaders']/class[@name='SectioningAdapter.ViewHolder']/method[@name='getSection' and count(parameter)=0]"
				[Register ("getSection", "()I", "GetGetSectionHandler")]
				get {
					// Returns the Java int directly; no range check is made here.
					return _members.InstanceMethods.InvokeVirtualInt32Method ("getSection.()I", this, null);
				}
			}

			/// <summary>
			/// Handle of the Java ViewHolder class; new hides RecyclerView.ViewHolder's class_ref.
			/// </summary>
			internal static new IntPtr class_ref {
				get {
					return _members.JniPeerType.PeerReference.Handle;
				}
			}

			/// <summary>
			/// Makes lookups made by the base object use this table, so the seven getters above
			/// resolve against SectioningAdapter$ViewHolder.
			/// </summary>
			public override global::Java.Interop.JniPeerMembers JniPeerMembers {
				get {
					return _members;
				}
			}
	
			/// <summary>
			/// Static class handle of the Java ViewHolder class.
			/// </summary>
			protected override IntPtr ThresholdClass {
				get { return _members.JniPeerType.PeerReference.Handle; }
			}
	
			/// <summary>
			/// The managed type recorded in _members, which is ViewHolder.
			/// </summary>
			protected override global::System.Type ThresholdType {
				get { return _members.ManagedPeerType; }
			}

			/// <summary>
			/// Wraps an existing Java holder. The four nested holder classes chain to this
			/// constructor from their own handle constructors.
			/// </summary>
			protected ViewHolder (IntPtr handle, JniHandleOwnership transfer) : 
					base (handle, transfer)
			{
			}

			/// <summary>
			/// Maps to the Java constructor taking one View. The three derived holders that take a
			/// View all pass through here to RecyclerView.ViewHolder(View).
			/// </summary>
			[Register (".ctor", "(Landroid/view/View;)V", "")]
			public ViewHolder (global::Android.Views.View itemView) : base (itemView)
			{
			}

			/// <summary>
			/// Member table behind every ViewHolder property wrapper above.
			/// </summary>
			internal static readonly JniPeerMembers _members = new XAPeerMembers ("org/ixretix/stickyheaders/SectioningAdapter$ViewHolder", typeof (ViewHolder));
		}
	

	
		/// <summary>
		/// Table for the adapter itself. Every wrapper below finds its Java method here by a key
		/// such as "getItemCount.()I", which is the name joined to the signature by a dot.
		/// </summary>
		internal static readonly JniPeerMembers _members = new XAPeerMembers ("org/ixretix/stickyheaders/SectioningAdapter", typeof (SectioningAdapter));

		/// <summary>
		/// Handle of the Java SectioningAdapter class; new hides the class_ref inherited from
		/// RecyclerView.Adapter.
		/// </summary>
		internal static new IntPtr class_ref {
			get {
				return _members.JniPeerType.PeerReference.Handle;
			}
		}

		/// <summary>
		/// Makes the base adapter's member lookups use this class's table.
		/// </summary>
		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			get {
				return _members;
			}
		}

		/// <summary>
		/// Static class handle, identical for every adapter instance.
		/// </summary>
		protected override IntPtr ThresholdClass {
			get { return _members.JniPeerType.PeerReference.Handle; }
		}

		/// <summary>
		/// The managed type recorded in _members, which is SectioningAdapter.
		/// </summary>
		protected override global::System.Type ThresholdType {
			get { return _members.ManagedPeerType; }
		}

		/// <summary>
		/// The runtime uses this constructor to wrap a Java SectioningAdapter.
		/// </summary>
		protected SectioningAdapter (IntPtr handle, JniHandleOwnership transfer) : base (handle, transfer)
		{
		}

		/// <summary>
		/// Maps to Java's no-argument constructor, signature ()V. The empty body leaves creation of
		/// the Java object to the implicitly called base RecyclerView.Adapter constructor.
		/// </summary>
		[Register (".ctor", "()V", "")]
		public SectioningAdapter ()
		{
		}

		/// <summary>
		/// Cache for the isSelectionEmpty delegate. The runtime asks for the handler when it
		/// registers a managed override of IsSelectionEmpty.
		/// </summary>
		static Delegate? cb_isSelectionEmpty;
#pragma warning disable 0169
		/// <summary>
		/// Named in IsSelectionEmpty's Register attribute. It creates the delegate on the first
		/// call and returns the same one afterwards.
		/// </summary>
		static Delegate GetIsSelectionEmptyHandler ()
		{
			if (cb_isSelectionEmpty == null)
				cb_isSelectionEmpty = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, bool>) n_IsSelectionEmpty);
			return cb_isSelectionEmpty;
		}

		/// <summary>
		/// Java's isSelectionEmpty arrives here. The adapter is resolved from native__this without
		/// taking over the reference.
		/// </summary>
		static bool n_IsSelectionEmpty (IntPtr jnienv, IntPtr native__this)
		{
			// Reads the managed property, so an override's answer is what Java receives.
			return global::Java.Lang.Object.GetObject<global::Org.Ixretix.Stickyheaders.SectioningAdapter> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!.IsSelectionEmpty;
		}
#pragma warning restore 0169

		/// <summary>
		/// Delegate cache for getItemCount, which RecyclerView calls on the adapter.
		/// </summary>
		static Delegate? cb_getItemCount;
#pragma warning disable 0169
		static Delegate GetGetItemCountHandler ()
		{
			if (cb_getItemCount == null)
				cb_getItemCount = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, int>) n_GetItemCount);
			return cb_getItemCount;
		}

		/// <summary>
		/// Lets a managed override of ItemCount supply the count Java asks for.
		/// </summary>
		static int n_GetItemCount (IntPtr jnienv, IntPtr native__this)
		{
			return global::Java.Lang.Object.GetObject<global::Org.Ixretix.Stickyheaders.SectioningAdapter> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!.ItemCount;
		}
#pragma warning restore 0169

		/// <summary>
		/// Delegate cache for getNumberOfSections.
		/// </summary>
		static Delegate? cb_getNumberOfSections;
#pragma warning disable 0169
		static Delegate GetGetNumberOfSectionsHandler ()
		{
			if (cb_getNumberOfSections == null)
				cb_getNumberOfSections = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, int>) n_GetNumberOfSections);
			return cb_getNumberOfSections;
		}

		/// <summary>
		/// Forwards to the managed NumberOfSections property.
		/// </summary>
		static int n_GetNumberOfSections (IntPtr jnienv, IntPtr native__this)
		{
			return global::Java.Lang.Object.GetObject<global::Org.Ixretix.Stickyheaders.SectioningAdapter> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!.NumberOfSections;
		}
#pragma warning restore 0169

		/// <summary>
		/// Delegate cache for getSelectedItemCount.
		/// </summary>
		static Delegate? cb_getSelectedItemCount;
#pragma warning disable 0169
		static Delegate GetGetSelectedItemCountHandler ()
		{
			if (cb_getSelectedItemCount == null)
				cb_getSelectedItemCount = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, int>) n_GetSelectedItemCount);
			return cb_getSelectedItemCount;
		}

		/// <summary>
		/// Returns the managed SelectedItemCount to Java.
		/// </summary>
		static int n_GetSelectedItemCount (IntPtr jnienv, IntPtr native__this)
		{
			return global::Java.Lang.Object.GetObject<global::Org.Ixretix.Stickyheaders.SectioningAdapter> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!.SelectedItemCount;
		}
#pragma warning restore 0169

		/// <summary>
		/// Cache for the no-argument clearSelection delegate. It is kept apart from
		/// cb_clearSelection_Z because Java overloads are told apart by signature.
		/// </summary>
		static Delegate? cb_clearSelection;
#pragma warning disable 0169
		static Delegate GetClearSelectionHandler ()
		{
			if (cb_clearSelection == null)
				cb_clearSelection = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr>) n_ClearSelection);
			return cb_clearSelection;
		}

		/// <summary>
		/// Calls the managed ClearSelection() overload, which by default forwards back to Java's
		/// clearSelection()V.
		/// </summary>
		static void n_ClearSelection (IntPtr jnienv, IntPtr native__this)
		{
			global::Java.Lang.Object.GetObject<global::Org.Ixretix.Stickyheaders.SectioningAdapter> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!.ClearSelection ();
		}
#pragma warning restore 0169

		/// <summary>
		/// Cache for the clearSelection(boolean) delegate; its Action type carries one bool after
		/// the JNI environment and the object.
		/// </summary>
		static Delegate? cb_clearSelection_Z;
#pragma warning disable 0169
		static Delegate GetClearSelection_ZHandler ()
		{
			if (cb_clearSelection_Z == null)
				cb_clearSelection_Z = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, bool>) n_ClearSelection_Z);
			return cb_clearSelection_Z;
		}

		/// <summary>
		/// The notify flag is forwarded as received to the managed one-argument overload.
		/// </summary>
		static void n_ClearSelection_Z (IntPtr jnienv, IntPtr native__this, bool notify)
		{
			global::Java.Lang.Object.GetObject<global::Org.Ixretix.Stickyheaders.SectioningAdapter> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!.ClearSelection (notify);
		}
#pragma warning restore 0169

		/// <summary>
		/// Delegate cache for doesSectionHaveFooter, signature (I)Z.
		/// </summary>
		static Delegate? cb_doesSectionHaveFooter_I;
#pragma warning disable 0169
		static Delegate GetDoesSectionHaveFooter_IHandler ()
		{
			if (cb_doesSectionHaveFooter_I == null)
				cb_doesSectionHaveFooter_I = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, int, bool>) n_DoesSectionHaveFooter_I);
			return cb_doesSectionHaveFooter_I;
		}

		/// <summary>
		/// Forwards sectionIndex to the managed DoesSectionHaveFooter and returns its boolean to
		/// Java.
		/// </summary>
		static bool n_DoesSectionHaveFooter_I (IntPtr jnienv, IntPtr native__this, int sectionIndex)
		{
			return global::Java.Lang.Object.GetObject<global::Org.Ixretix.Stickyheaders.SectioningAdapter> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!.DoesSectionHaveFooter (sectionIndex);
		}
#pragma warning restore 0169

		/// <summary>
		/// Delegate cache for doesSectionHaveHeader.
		/// </summary>
		static Delegate? cb_doesSectionHaveHeader_I;
#pragma warning disable 0169
		static Delegate GetDoesSectionHaveHeader_IHandler ()
		{
			if (cb_doesSectionHaveHeader_I == null)
				cb_doesSectionHaveHeader_I = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, int, bool>) n_DoesSectionHaveHeader_I);
			return cb_doesSectionHaveHeader_I;
		}

		/// <summary>
		/// Forwards Java's doesSectionHaveHeader(int) to the managed override, if there is one.
		/// </summary>
		static bool n_DoesSectionHaveHeader_I (IntPtr jnienv, IntPtr native__this, int sectionIndex)
		{
			return global::Java.Lang.Object.GetObject<global::Org.Ixretix.Stickyheaders.SectioningAdapter> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!.DoesSectionHaveHeader (sectionIndex);
		}
#pragma warning restore 0169

		/// <summary>
		/// Delegate cache for getAdapterPositionForSectionFooter, which maps a section index to an
		/// int.
		/// </summary>
		static Delegate? cb_getAdapterPositionForSectionFooter_I;
#pragma warning disable 0169
		static Delegate GetGetAdapterPositionForSectionFooter_IHandler ()
		{
			if (cb_getAdapterPositionForSectionFooter_I == null)
				cb_getAdapterPositionForSectionFooter_I = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, int, int>) n_GetAdapterPositionForSectionFooter_I);
			return cb_getAdapterPositionForSectionFooter_I;
		}

		/// <summary>
		/// Returns the managed result for the footer position of sectionIndex.
		/// </summary>
		static int n_GetAdapterPositionForSectionFooter_I (IntPtr jnienv, IntPtr native__this, int sectionIndex)
		{
			return global::Java.Lang.Object.GetObject<global::Org.Ixretix.Stickyheaders.SectioningAdapter> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!.GetAdapterPositionForSectionFooter (sectionIndex);
		}
#pragma warning restore 0169

		/// <summary>
		/// Delegate cache for getAdapterPositionForSectionGhostHeader.
		/// </summary>
		static Delegate? cb_getAdapterPositionForSectionGhostHeader_I;
#pragma warning disable 0169
		static Delegate GetGetAdapterPositionForSectionGhostHeader_IHandler ()
		{
			if (cb_getAdapterPositionForSectionGhostHeader_I == null)
				cb_getAdapterPositionForSectionGhostHeader_I = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, int, int>) n_GetAdapterPositionForSectionGhostHeader_I);
			return cb_getAdapterPositionForSectionGhostHeader_I;
		}

		/// <summary>
		/// Forwards the ghost header position query to managed code with sectionIndex unchanged.
		/// </summary>
		static int n_GetAdapterPositionForSectionGhostHeader_I (IntPtr jnienv, IntPtr native__this, int sectionIndex)
		{
			return global::Java.Lang.Object.GetObject<global::Org.Ixretix.Stickyheaders.SectioningAdapter> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!.GetAdapterPositionForSectionGhostHeader (sectionIndex);
		}
#pragma warning restore 0169

		/// <summary>
		/// Delegate cache for getAdapterPositionForSectionHeader.
		/// </summary>
		static Delegate? cb_getAdapterPositionForSectionHeader_I;
#pragma warning disable 0169
		static Delegate GetGetAdapterPositionForSectionHeader_IHandler ()
		{
			if (cb_getAdapterPositionForSectionHeader_I == null)
				cb_getAdapterPositionForSectionHeader_I = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, int, int>) n_GetAdapterPositionForSectionHeader_I);
			return cb_getAdapterPositionForSectionHeader_I;
		}

		/// <summary>
		/// Forwards the header position query for sectionIndex.
		/// </summary>
		static int n_GetAdapterPositionForSectionHeader_I (IntPtr jnienv, IntPtr native__this, int sectionIndex)
		{
			return global::Java.Lang.Object.GetObject<global::Org.Ixretix.Stickyheaders.SectioningAdapter> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!.GetAdapterPositionForSectionHeader (sectionIndex);
		}
#pragma warning restore 0169

		/// <summary>
		/// Cache for the two-argument position query. The Func type has two int parameters after
		/// the object and an int result.
		/// </summary>
		static Delegate? cb_getAdapterPositionForSectionItem_II;
#pragma warning disable 0169
		static Delegate GetGetAdapterPositionForSectionItem_IIHandler ()
		{
			if (cb_getAdapterPositionForSectionItem_II == null)
				cb_getAdapterPositionForSectionItem_II = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, int, int, int>) n_GetAdapterPositionForSectionItem_II);
			return cb_getAdapterPositionForSectionItem_II;
		}

		/// <summary>
		/// sectionIndex and offsetIntoSection are forwarded in order, matching (II)I.
		/// </summary>
		static int n_GetAdapterPositionForSectionItem_II (IntPtr jnienv, IntPtr native__this, int sectionIndex, int offsetIntoSection)
		{
			return global::Java.Lang.Object.GetObject<global::Org.Ixretix.Stickyheaders.SectioningAdapter> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!.GetAdapterPositionForSectionItem (sectionIndex, offsetIntoSection);
		}
#pragma warning restore 0169

		/// <summary>
		/// Cache for the adapter-level getItemViewBaseType(int). It is separate from ViewHolder's
		/// no-argument getter of the same Java name.
		/// </summary>
		static Delegate? cb_getItemViewBaseType_I;
#pragma warning disable 0169
		static Delegate GetGetItemViewBaseType_IHandler ()
		{
			if (cb_getItemViewBaseType_I == null)
				cb_getItemViewBaseType_I = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, int, int>) n_GetItemViewBaseType_I);
			return cb_getItemViewBaseType_I;
		}

		/// <summary>
		/// Passes adapterPosition to the managed GetItemViewBaseType.
		/// </summary>
		static int n_GetItemViewBaseType_I (IntPtr jnienv, IntPtr native__this, int adapterPosition)
		{
			return global::Java.Lang.Object.GetObject<global::Org.Ixretix.Stickyheaders.SectioningAdapter> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!.GetItemViewBaseType (adapterPosition);
		}
#pragma warning restore 0169

		/// <summary>
		/// Delegate cache for getItemViewUserType(int).
		/// </summary>
		static Delegate? cb_getItemViewUserType_I;
#pragma warning disable 0169
		static Delegate GetGetItemViewUserType_IHandler ()
		{
			if (cb_getItemViewUserType_I == null)
				cb_getItemViewUserType_I = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, int, int>) n_GetItemViewUserType_I);
			return cb_getItemViewUserType_I;
		}

		/// <summary>
		/// Returns the managed user type for adapterPosition.
		/// </summary>
		static int n_GetItemViewUserType_I (IntPtr jnienv, IntPtr native__this, int adapterPosition)
		{
			return global::Java.Lang.Object.GetObject<global::Org.Ixretix.Stickyheaders.SectioningAdapter> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!.GetItemViewUserType (adapterPosition);
		}
#pragma warning restore 0169

		/// <summary>
		/// Cache for getNumberOfItemsInSection(int), the adapter-side count for one section.
		/// </summary>
		static Delegate? cb_getNumberOfItemsInSection_I;
#pragma warning disable 0169
		static Delegate GetGetNumberOfItemsInSection_IHandler ()
		{
			if (cb_getNumberOfItemsInSection_I == null)
				cb_getNumberOfItemsInSection_I = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, int, int>) n_GetNumberOfItemsInSection_I);
			return cb_getNumberOfItemsInSection_I;
		}

		/// <summary>
		/// Lets a managed subclass supply the item count of each section to the Java adapter.
		/// </summary>
		static int n_GetNumberOfItemsInSection_I (IntPtr jnienv, IntPtr native__this, int sectionIndex)
		{
			return global::Java.Lang.Object.GetObject<global::Org.Ixretix.Stickyheaders.SectioningAdapter> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!.GetNumberOfItemsInSection (sectionIndex);
		}
#pragma warning restore 0169

		/// <summary>
		/// Delegate cache for getPositionOfItemInSection.
		/// </summary>
		static Delegate? cb_getPositionOfItemInSection_II;
#pragma warning disable 0169
		static Delegate GetGetPositionOfItemInSection_IIHandler ()
		{
			if (cb_getPositionOfItemInSection_II == null)
				cb_getPositionOfItemInSection_II = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, int, int, int>) n_GetPositionOfItemInSection_II);
			return cb_getPositionOfItemInSection_II;
		}

		/// <summary>
		/// The two arguments are a section index first and an adapter position second, forwarded in
		/// that order.
		/// </summary>
		static int n_GetPositionOfItemInSection_II (IntPtr jnienv, IntPtr native__this, int sectionIndex, int adapterPosition)
		{
			return global::Java.Lang.Object.GetObject<global::Org.Ixretix.Stickyheaders.SectioningAdapter> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!.GetPositionOfItemInSection (sectionIndex, adapterPosition);
		}
#pragma warning restore 0169

		/// <summary>
		/// Delegate cache for getSectionFooterUserType.
		/// </summary>
		static Delegate? cb_getSectionFooterUserType_I;
#pragma warning disable 0169
		static Delegate GetGetSectionFooterUserType_IHandler ()
		{
			if (cb_getSectionFooterUserType_I == null)
				cb_getSectionFooterUserType_I = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, int, int>) n_GetSectionFooterUserType_I);
			return cb_getSectionFooterUserType_I;
		}

		/// <summary>
		/// Lets a managed override choose the footer user type returned to Java for sectionIndex.
		/// </summary>
		static int n_GetSectionFooterUserType_I (IntPtr jnienv, IntPtr native__this, int sectionIndex)
		{
			return global::Java.Lang.Object.GetObject<global::Org.Ixretix.Stickyheaders.SectioningAdapter> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!.GetSectionFooterUserType (sectionIndex);
		}
#pragma warning restore 0169

		/// <summary>
		/// Delegate cache for getSectionForAdapterPosition.
		/// </summary>
		static Delegate? cb_getSectionForAdapterPosition_I;
#pragma warning disable 0169
		static Delegate GetGetSectionForAdapterPosition_IHandler ()
		{
			if (cb_getSectionForAdapterPosition_I == null)
				cb_getSectionForAdapterPosition_I = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, int, int>) n_GetSectionForAdapterPosition_I);
			return cb_getSectionForAdapterPosition_I;
		}

		/// <summary>
		/// Returns the managed answer for which section holds adapterPosition.
		/// </summary>
		static int n_GetSectionForAdapterPosition_I (IntPtr jnienv, IntPtr native__this, int adapterPosition)
		{
			return global::Java.Lang.Object.GetObject<global::Org.Ixretix.Stickyheaders.SectioningAdapter> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!.GetSectionForAdapterPosition (adapterPosition);
		}
#pragma warning restore 0169

		/// <summary>
		/// Delegate cache for getSectionHeaderUserType.
		/// </summary>
		static Delegate? cb_getSectionHeaderUserType_I;
#pragma warning disable 0169
		static Delegate GetGetSectionHeaderUserType_IHandler ()
		{
			if (cb_getSectionHeaderUserType_I == null)
				cb_getSectionHeaderUserType_I = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, int, int>) n_GetSectionHeaderUserType_I);
			return cb_getSectionHeaderUserType_I;
		}

		/// <summary>
		/// Forwards to the managed header user type for sectionIndex.
		/// </summary>
		static int n_GetSectionHeaderUserType_I (IntPtr jnienv, IntPtr native__this, int sectionIndex)
		{
			return global::Java.Lang.Object.GetObject<global::Org.Ixretix.Stickyheaders.SectioningAdapter> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!.GetSectionHeaderUserType (sectionIndex);
		}
#pragma warning restore 0169

		/// <summary>
		/// Delegate cache for getSectionItemUserType, signature (II)I.
		/// </summary>
		static Delegate? cb_getSectionItemUserType_II;
#pragma warning disable 0169
		static Delegate GetGetSectionItemUserType_IIHandler ()
		{
			if (cb_getSectionItemUserType_II == null)
				cb_getSectionItemUserType_II = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, int, int, int>) n_GetSectionItemUserType_II);
			return cb_getSectionItemUserType_II;
		}

		/// <summary>
		/// Forwards sectionIndex then itemIndex, so an override sees them in the same order as
		/// Java.
		/// </summary>
		static int n_GetSectionItemUserType_II (IntPtr jnienv, IntPtr native__this, int sectionIndex, int itemIndex)
		{
			return global::Java.Lang.Object.GetObject<global::Org.Ixretix.Stickyheaders.SectioningAdapter> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!.GetSectionItemUserType (sectionIndex, itemIndex);
		}
#pragma warning restore 0169

		/// <summary>
		/// Delegate cache for isSectionCollapsed.
		/// </summary>
		static Delegate? cb_isSectionCollapsed_I;
#pragma warning disable 0169
		static Delegate GetIsSectionCollapsed_IHandler ()
		{
			if (cb_isSectionCollapsed_I == null)
				cb_isSectionCollapsed_I = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, int, bool>) n_IsSectionCollapsed_I);
			return cb_isSectionCollapsed_I;
		}

		/// <summary>
		/// Returns the managed collapse answer for sectionIndex to Java.
		/// </summary>
		static bool n_IsSectionCollapsed_I (IntPtr jnienv, IntPtr native__this, int sectionIndex)
		{
			return global::Java.Lang.Object.GetObject<global::Org.Ixretix.Stickyheaders.SectioningAdapter> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!.IsSectionCollapsed (sectionIndex);
		}
#pragma warning restore 0169

		/// <summary>
		/// Delegate cache for isSectionFooterSelected.
		/// </summary>
		static Delegate? cb_isSectionFooterSelected_I;
#pragma warning disable 0169
		static Delegate GetIsSectionFooterSelected_IHandler ()
		{
			if (cb_isSectionFooterSelected_I == null)
				cb_isSectionFooterSelected_I = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, int, bool>) n_IsSectionFooterSelected_I);
			return cb_isSectionFooterSelected_I;
		}

		/// <summary>
		/// Forwards the footer selection query for sectionIndex.
		/// </summary>
		static bool n_IsSectionFooterSelected_I (IntPtr jnienv, IntPtr native__this, int sectionIndex)
		{
			return global::Java.Lang.Object.GetObject<global::Org.Ixretix.Stickyheaders.SectioningAdapter> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!.IsSectionFooterSelected (sectionIndex);
		}
#pragma warning restore 0169

		/// <summary>
		/// Delegate cache for isSectionItemSelected, signature (II)Z.
		/// </summary>
		static Delegate? cb_isSectionItemSelected_II;
#pragma warning disable 0169
		static Delegate GetIsSectionItemSelected_IIHandler ()
		{
			if (cb_isSectionItemSelected_II == null)
				cb_isSectionItemSelected_II = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, int, int, bool>) n_IsSectionItemSelected_II);
			return cb_isSectionItemSelected_II;
		}

		/// <summary>
		/// Forwards both indices in order and returns the managed boolean.
		/// </summary>
		static bool n_IsSectionItemSelected_II (IntPtr jnienv, IntPtr native__this, int sectionIndex, int itemIndex)
		{
			return global::Java.Lang.Object.GetObject<global::Org.Ixretix.Stickyheaders.SectioningAdapter> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!.IsSectionItemSelected (sectionIndex, itemIndex);
		}
#pragma warning restore 0169

		/// <summary>
		/// Delegate cache for isSectionSelected.
		/// </summary>
		static Delegate? cb_isSectionSelected_I;
#pragma warning disable 0169
		static Delegate GetIsSectionSelected_IHandler ()
		{
			if (cb_isSectionSelected_I == null)
				cb_isSectionSelected_I = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, int, bool>) n_IsSectionSelected_I);
			return cb_isSectionSelected_I;
		}

		/// <summary>
		/// Forwards the section selection query for sectionIndex.
		/// </summary>
		static bool n_IsSectionSelected_I (IntPtr jnienv, IntPtr native__this, int sectionIndex)
		{
			return global::Java.Lang.Object.GetObject<global::Org.Ixretix.Stickyheaders.SectioningAdapter> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!.IsSectionSelected (sectionIndex);
		}
#pragma warning restore 0169

		/// <summary>
		/// Delegate cache for notifyAllSectionsDataSetChanged, which takes no arguments.
		/// </summary>
		static Delegate? cb_notifyAllSectionsDataSetChanged;
#pragma warning disable 0169
		static Delegate GetNotifyAllSectionsDataSetChangedHandler ()
		{
			if (cb_notifyAllSectionsDataSetChanged == null)
				cb_notifyAllSectionsDataSetChanged = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr>) n_NotifyAllSectionsDataSetChanged);
			return cb_notifyAllSectionsDataSetChanged;
		}

		/// <summary>
		/// Calls the managed NotifyAllSectionsDataSetChanged, so an override can react before or
		/// instead of the Java behavior.
		/// </summary>
		static void n_NotifyAllSectionsDataSetChanged (IntPtr jnienv, IntPtr native__this)
		{
			global::Java.Lang.Object.GetObject<global::Org.Ixretix.Stickyheaders.SectioningAdapter> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!.NotifyAllSectionsDataSetChanged ();
		}
#pragma warning restore 0169

		/// <summary>
		/// Delegate cache for notifySectionDataSetChanged(int).
		/// </summary>
		static Delegate? cb_notifySectionDataSetChanged_I;
#pragma warning disable 0169
		static Delegate GetNotifySectionDataSetChanged_IHandler ()
		{
			if (cb_notifySectionDataSetChanged_I == null)
				cb_notifySectionDataSetChanged_I = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, int>) n_NotifySectionDataSetChanged_I);
			return cb_notifySectionDataSetChanged_I;
		}

		/// <summary>
		/// Forwards the changed sectionIndex to managed code.
		/// </summary>
		static void n_NotifySectionDataSetChanged_I (IntPtr jnienv, IntPtr native__this, int sectionIndex)
		{
			global::Java.Lang.Object.GetObject<global::Org.Ixretix.Stickyheaders.SectioningAdapter> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!.NotifySectionDataSetChanged (sectionIndex);
		}
#pragma warning restore 0169

		/// <summary>
		/// Delegate cache for notifySectionFooterChanged.
		/// </summary>
		static Delegate? cb_notifySectionFooterChanged_I;
#pragma warning disable 0169
		static Delegate GetNotifySectionFooterChanged_IHandler ()
		{
			if (cb_notifySectionFooterChanged_I == null)
				cb_notifySectionFooterChanged_I = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, int>) n_NotifySectionFooterChanged_I);
			return cb_notifySectionFooterChanged_I;
		}

		/// <summary>
		/// Forwards sectionIndex to the managed NotifySectionFooterChanged.
		/// </summary>
		static void n_NotifySectionFooterChanged_I (IntPtr jnienv, IntPtr native__this, int sectionIndex)
		{
			global::Java.Lang.Object.GetObject<global::Org.Ixretix.Stickyheaders.SectioningAdapter> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!.NotifySectionFooterChanged (sectionIndex);
		}
#pragma warning restore 0169

		/// <summary>
		/// Delegate cache for notifySectionFooterInserted.
		/// </summary>
		static Delegate? cb_notifySectionFooterInserted_I;
#pragma warning disable 0169
		static Delegate GetNotifySectionFooterInserted_IHandler ()
		{
			if (cb_notifySectionFooterInserted_I == null)
				cb_notifySectionFooterInserted_I = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, int>) n_NotifySectionFooterInserted_I);
			return cb_notifySectionFooterInserted_I;
		}

		/// <summary>
		/// Forwards sectionIndex to the managed NotifySectionFooterInserted.
		/// </summary>
		static void n_NotifySectionFooterInserted_I (IntPtr jnienv, IntPtr native__this, int sectionIndex)
		{
			global::Java.Lang.Object.GetObject<global::Org.Ixretix.Stickyheaders.SectioningAdapter> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!.NotifySectionFooterInserted (sectionIndex);
		}
#pragma warning restore 0169

		/// <summary>
		/// Delegate cache for notifySectionFooterRemoved.
		/// </summary>
		static Delegate? cb_notifySectionFooterRemoved_I;
#pragma warning disable 0169
		static Delegate GetNotifySectionFooterRemoved_IHandler ()
		{
			if (cb_notifySectionFooterRemoved_I == null)
				cb_notifySectionFooterRemoved_I = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, int>) n_NotifySectionFooterRemoved_I);
			return cb_notifySectionFooterRemoved_I;
		}

		/// <summary>
		/// Forwards sectionIndex to the managed NotifySectionFooterRemoved.
		/// </summary>
		static void n_NotifySectionFooterRemoved_I (IntPtr jnienv, IntPtr native__this, int sectionIndex)
		{
			global::Java.Lang.Object.GetObject<global::Org.Ixretix.Stickyheaders.SectioningAdapter> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!.NotifySectionFooterRemoved (sectionIndex);
		}
#pragma warning restore 0169

		/// <summary>
		/// Delegate cache for notifySectionInserted.
		/// </summary>
		static Delegate? cb_notifySectionInserted_I;
#pragma warning disable 0169
		static Delegate GetNotifySectionInserted_IHandler ()
		{
			if (cb_notifySectionInserted_I == null)
				cb_notifySectionInserted_I = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, int>) n_NotifySectionInserted_I);
			return cb_notifySectionInserted_I;
		}

		/// <summary>
		/// Forwards sectionIndex to the managed NotifySectionInserted.
		/// </summary>
		static void n_NotifySectionInserted_I (IntPtr jnienv, IntPtr native__this, int sectionIndex)
		{
			global::Java.Lang.Object.GetObject<global::Org.Ixretix.Stickyheaders.SectioningAdapter> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!.NotifySectionInserted (sectionIndex);
		}
#pragma warning restore 0169

		/// <summary>
		/// Delegate cache for notifySectionItemChanged, which takes two ints.
		/// </summary>
		static Delegate? cb_notifySectionItemChanged_II;
#pragma warning disable 0169
		static Delegate GetNotifySectionItemChanged_IIHandler ()
		{
			if (cb_notifySectionItemChanged_II == null)
				cb_notifySectionItemChanged_II = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, int, int>) n_NotifySectionItemChanged_II);
			return cb_notifySectionItemChanged_II;
		}

		/// <summary>
		/// Forwards sectionIndex and itemIndex in order.
		/// </summary>
		static void n_NotifySectionItemChanged_II (IntPtr jnienv, IntPtr native__this, int sectionIndex, int itemIndex)
		{
			global::Java.Lang.Object.GetObject<global::Org.Ixretix.Stickyheaders.SectioningAdapter> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!.NotifySectionItemChanged (sectionIndex, itemIndex);
		}
#pragma warning restore 0169

		/// <summary>
		/// Delegate cache for notifySectionItemInserted.
		/// </summary>
		static Delegate? cb_notifySectionItemInserted_II;
#pragma warning disable 0169
		static Delegate GetNotifySectionItemInserted_IIHandler ()
		{
			if (cb_notifySectionItemInserted_II == null)
				cb_notifySectionItemInserted_II = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, int, int>) n_NotifySectionItemInserted_II);
			return cb_notifySectionItemInserted_II;
		}

		/// <summary>
		/// Forwards the section and item index of the inserted item.
		/// </summary>
		static void n_NotifySectionItemInserted_II (IntPtr jnienv, IntPtr native__this, int sectionIndex, int itemIndex)
		{
			global::Java.Lang.Object.GetObject<global::Org.Ixretix.Stickyheaders.SectioningAdapter> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!.NotifySectionItemInserted (sectionIndex, itemIndex);
		}
#pragma warning restore 0169

		/// <summary>
		/// Cache for the three-int delegate of notifySectionItemRangeInserted; its Action type has
		/// three int parameters after the object.
		/// </summary>
		static Delegate? cb_notifySectionItemRangeInserted_III;
#pragma warning disable 0169
		static Delegate GetNotifySectionItemRangeInserted_IIIHandler ()
		{
			if (cb_notifySectionItemRangeInserted_III == null)
				cb_notifySectionItemRangeInserted_III = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, int, int, int>) n_NotifySectionItemRangeInserted_III);
			return cb_notifySectionItemRangeInserted_III;
		}

		/// <summary>
		/// Forwards sectionIndex, fromPosition and number in that order. Reordering them here would
		/// change which argument an override receives as the count.
		/// </summary>
		static void n_NotifySectionItemRangeInserted_III (IntPtr jnienv, IntPtr native__this, int sectionIndex, int fromPosition, int number)
		{
			global::Java.Lang.Object.GetObject<global::Org.Ixretix.Stickyheaders.SectioningAdapter> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!.NotifySectionItemRangeInserted (sectionIndex, fromPosition, number);
		}
#pragma warning restore 0169

		/// <summary>
		/// Delegate cache for notifySectionItemRangeRemoved, signature (III)V.
		/// </summary>
		static Delegate? cb_notifySectionItemRangeRemoved_III;
#pragma warning disable 0169
		static Delegate GetNotifySectionItemRangeRemoved_IIIHandler ()
		{
			if (cb_notifySectionItemRangeRemoved_III == null)
				cb_notifySectionItemRangeRemoved_III = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, int, int, int>) n_NotifySectionItemRangeRemoved_III);
			return cb_notifySectionItemRangeRemoved_III;
		}

		/// <summary>
		/// Same three-argument order as the range insert: section, start position, count.
		/// </summary>
		static void n_NotifySectionItemRangeRemoved_III (IntPtr jnienv, IntPtr native__this, int sectionIndex, int fromPosition, int number)
		{
			global::Java.Lang.Object.GetObject<global::Org.Ixretix.Stickyheaders.SectioningAdapter> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!.NotifySectionItemRangeRemoved (sectionIndex, fromPosition, number);
		}
#pragma warning restore 0169

		/// <summary>
		/// Delegate cache for notifySectionItemRemoved.
		/// </summary>
		static Delegate? cb_notifySectionItemRemoved_II;
#pragma warning disable 0169
		static Delegate GetNotifySectionItemRemoved_IIHandler ()
		{
			if (cb_notifySectionItemRemoved_II == null)
				cb_notifySectionItemRemoved_II = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, int, int>) n_NotifySectionItemRemoved_II);
			return cb_notifySectionItemRemoved_II;
		}

		/// <summary>
		/// Forwards the section and item index of the removed item.
		/// </summary>
		static void n_NotifySectionItemRemoved_II (IntPtr jnienv, IntPtr native__this, int sectionIndex, int itemIndex)
		{
			global::Java.Lang.Object.GetObject<global::Org.Ixretix.Stickyheaders.SectioningAdapter> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!.NotifySectionItemRemoved (sectionIndex, itemIndex);
		}
#pragma warning restore 0169

		/// <summary>
		/// Delegate cache for notifySectionRemoved.
		/// </summary>
		static Delegate? cb_notifySectionRemoved_I;
#pragma warning disable 0169
		static Delegate GetNotifySectionRemoved_IHandler ()
		{
			if (cb_notifySectionRemoved_I == null)
				cb_notifySectionRemoved_I = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, int>) n_NotifySectionRemoved_I);
			return cb_notifySectionRemoved_I;
		}

		/// <summary>
		/// Forwards sectionIndex to the managed NotifySectionRemoved.
		/// </summary>
		static void n_NotifySectionRemoved_I (IntPtr jnienv, IntPtr native__this, int sectionIndex)
		{
			global::Java.Lang.Object.GetObject<global::Org.Ixretix.Stickyheaders.SectioningAdapter> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!.NotifySectionRemoved (sectionIndex);
		}
#pragma warning restore 0169

		/// <summary>
		/// Cache for the onBindFooterViewHolder delegate. Its Action type carries the holder as a
		/// raw IntPtr followed by two ints.
		/// </summary>
		static Delegate? cb_onBindFooterViewHolder_Lorg_ixretix_stickyheaders_SectioningAdapter_FooterViewHolder_II;
#pragma warning disable 0169
		/// <summary>
		/// Named in OnBindFooterViewHolder's Register attribute. It wraps the n_ method once and
		/// returns the cached delegate afterwards.
		/// </summary>
		static Delegate GetOnBindFooterViewHolder_Lorg_ixretix_stickyheaders_SectioningAdapter_FooterViewHolder_IIHandler ()
		{
			if (cb_onBindFooterViewHolder_Lorg_ixretix_stickyheaders_SectioningAdapter_FooterViewHolder_II == null)
				cb_onBindFooterViewHolder_Lorg_ixretix_stickyheaders_SectioningAdapter_FooterViewHolder_II = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr, int, int>) n_OnBindFooterViewHolder_Lorg_ixretix_stickyheaders_SectioningAdapter_FooterViewHolder_II);
			return cb_onBindFooterViewHolder_Lorg_ixretix_stickyheaders_SectioningAdapter_FooterViewHolder_II;
		}

		/// <summary>
		/// Entry from Java when a footer holder is bound. Both the adapter and the holder arrive as
		/// raw JNI handles.
		/// </summary>
		static void n_OnBindFooterViewHolder_Lorg_ixretix_stickyheaders_SectioningAdapter_FooterViewHolder_II (IntPtr jnienv, IntPtr native__this, IntPtr native_viewHolder, int sectionIndex, int footerUserType)
		{
			// The adapter is resolved with the jnienv overload, since native__this comes with the
			// current JNI environment.
			global::Org.Ixretix.Stickyheaders.SectioningAdapter __this = global::Java.Lang.Object.GetObject<global::Org.Ixretix.Stickyheaders.SectioningAdapter> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			// The holder handle becomes a managed FooterViewHolder, reusing its existing peer if
			// there is one. DoNotTransfer leaves the reference with Java. A null Java holder
			// yields null here.
			global::Org.Ixretix.Stickyheaders.SectioningAdapter.FooterViewHolder? viewHolder = global::Java.Lang.Object.GetObject<global::Org.Ixretix.Stickyheaders.SectioningAdapter.FooterViewHolder> (native_viewHolder, JniHandleOwnership.DoNotTransfer);
			// The ! only satisfies nullable analysis, so a null holder is passed on as null to the
			// managed override.
			__this.OnBindFooterViewHolder (viewHolder!, sectionIndex, footerUserType);
		}
#pragma warning restore 0169

		/// <summary>
		/// Cache for the onBindGhostHeaderViewHolder delegate, which carries a holder handle and
		/// one int.
		/// </summary>
		static Delegate? cb_onBindGhostHeaderViewHolder_Lorg_ixretix_stickyheaders_SectioningAdapter_GhostHeaderViewHolder_I;
#pragma warning disable 0169
		static Delegate GetOnBindGhostHeaderViewHolder_Lorg_ixretix_stickyheaders_SectioningAdapter_GhostHeaderViewHolder_IHandler ()
		{
			if (cb_onBindGhostHeaderViewHolder_Lorg_ixretix_stickyheaders_SectioningAdapter_GhostHeaderViewHolder_I == null)
				cb_onBindGhostHeaderViewHolder_Lorg_ixretix_stickyheaders_SectioningAdapter_GhostHeaderViewHolder_I = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr, int>) n_OnBindGhostHeaderViewHolder_Lorg_ixretix_stickyheaders_SectioningAdapter_GhostHeaderViewHolder_I);
			return cb_onBindGhostHeaderViewHolder_Lorg_ixretix_stickyheaders_SectioningAdapter_GhostHeaderViewHolder_I;
		}

		/// <summary>
		/// Entry from Java for binding a ghost header holder.
		/// </summary>
		static void n_OnBindGhostHeaderViewHolder_Lorg_ixretix_stickyheaders_SectioningAdapter_GhostHeaderViewHolder_I (IntPtr jnienv, IntPtr native__this, IntPtr native_viewHolder, int sectionIndex)
		{
			global::Org.Ixretix.Stickyheaders.SectioningAdapter __this = global::Java.Lang.Object.GetObject<global::Org.Ixretix.Stickyheaders.SectioningAdapter> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			// Wraps the Java ghost header holder without taking ownership of its reference.
			global::Org.Ixretix.Stickyheaders.SectioningAdapter.GhostHeaderViewHolder? viewHolder = global::Java.Lang.Object.GetObject<global::Org.Ixretix.Stickyheaders.SectioningAdapter.GhostHeaderViewHolder> (native_viewHolder, JniHandleOwnership.DoNotTransfer);
			__this.OnBindGhostHeaderViewHolder (viewHolder!, sectionIndex);
		}
#pragma warning restore 0169

		/// <summary>
		/// Cache for the onBindHeaderViewHolder delegate.
		/// </summary>
		static Delegate? cb_onBindHeaderViewHolder_Lorg_ixretix_stickyheaders_SectioningAdapter_HeaderViewHolder_II;
#pragma warning disable 0169
		static Delegate GetOnBindHeaderViewHolder_Lorg_ixretix_stickyheaders_SectioningAdapter_HeaderViewHolder_IIHandler ()
		{
			if (cb_onBindHeaderViewHolder_Lorg_ixretix_stickyheaders_SectioningAdapter_HeaderViewHolder_II == null)
				cb_onBindHeaderViewHolder_Lorg_ixretix_stickyheaders_SectioningAdapter_HeaderViewHolder_II = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr, int, int>) n_OnBindHeaderViewHolder_Lorg_ixretix_stickyheaders_SectioningAdapter_HeaderViewHolder_II);
			return cb_onBindHeaderViewHolder_Lorg_ixretix_stickyheaders_SectioningAdapter_HeaderViewHolder_II;
		}

		/// <summary>
		/// Entry from Java for binding a header holder. The adapter and holder are resolved and
		/// headerUserType is forwarded unchanged.
		/// </summary>
		static void n_OnBindHeaderViewHolder_Lorg_ixretix_stickyheaders_SectioningAdapter_HeaderViewHolder_II (IntPtr jnienv, IntPtr native__this, IntPtr native_viewHolder, int sectionIndex, int headerUserType)
		{
			global::Org.Ixretix.Stickyheaders.SectioningAdapter __this = global::Java.Lang.Object.GetObject<global::Org.Ixretix.Stickyheaders.SectioningAdapter> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			global::Org.Ixretix.Stickyheaders.SectioningAdapter.HeaderViewHolder? viewHolder = global::Java.Lang.Object.GetObject<global::Org.Ixretix.Stickyheaders.SectioningAdapter.HeaderViewHolder> (native_viewHolder, JniHandleOwnership.DoNotTransfer);
			__this.OnBindHeaderViewHolder (viewHolder!, sectionIndex, headerUserType);
		}
#pragma warning restore 0169

		/// <summary>
		/// Cache for the onBindItemViewHolder delegate, which carries a holder handle and three
		/// ints.
		/// </summary>
		static Delegate? cb_onBindItemViewHolder_Lorg_ixretix_stickyheaders_SectioningAdapter_ItemViewHolder_III;
#pragma warning disable 0169
		static Delegate GetOnBindItemViewHolder_Lorg_ixretix_stickyheaders_SectioningAdapter_ItemViewHolder_IIIHandler ()
		{
			if (cb_onBindItemViewHolder_Lorg_ixretix_stickyheaders_SectioningAdapter_ItemViewHolder_III == null)
				cb_onBindItemViewHolder_Lorg_ixretix_stickyheaders_SectioningAdapter_ItemViewHolder_III = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr, int, int, int>) n_OnBindItemViewHolder_Lorg_ixretix_stickyheaders_SectioningAdapter_ItemViewHolder_III);
			return cb_onBindItemViewHolder_Lorg_ixretix_stickyheaders_SectioningAdapter_ItemViewHolder_III;
		}

		/// <summary>
		/// Entry from Java for binding an item holder.
		/// </summary>
		static void n_OnBindItemViewHolder_Lorg_ixretix_stickyheaders_SectioningAdapter_ItemViewHolder_III (IntPtr jnienv, IntPtr native__this, IntPtr native_viewHolder, int sectionIndex, int itemIndex, int itemUserType)
		{
			global::Org.Ixretix.Stickyheaders.SectioningAdapter __this = global::Java.Lang.Object.GetObject<global::Org.Ixretix.Stickyheaders.SectioningAdapter> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			global::Org.Ixretix.Stickyheaders.SectioningAdapter.ItemViewHolder? viewHolder = global::Java.Lang.Object.GetObject<global::Org.Ixretix.Stickyheaders.SectioningAdapter.ItemViewHolder> (native_viewHolder, JniHandleOwnership.DoNotTransfer);
			// Forwards sectionIndex, itemIndex and itemUserType in the order of the Java signature
			// (...;III)V.
			__this.OnBindItemViewHolder (viewHolder!, sectionIndex, itemIndex, itemUserType);
		}
#pragma warning restore 0169

		/// <summary>
		/// Cache for the onBindViewHolder delegate. This is the RecyclerView.Adapter callback, with
		/// a general RecyclerView.ViewHolder parameter.
		/// </summary>
		static Delegate? cb_onBindViewHolder_Landroidx_recyclerview_widget_RecyclerView_ViewHolder_I;
#pragma warning disable 0169
		static Delegate GetOnBindViewHolder_Landroidx_recyclerview_widget_RecyclerView_ViewHolder_IHandler ()
		{
			if (cb_onBindViewHolder_Landroidx_recyclerview_widget_RecyclerView_ViewHolder_I == null)
				cb_onBindViewHolder_Landroidx_recyclerview_widget_RecyclerView_ViewHolder_I = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr, int>) n_OnBindViewHolder_Landroidx_recyclerview_widget_RecyclerView_ViewHolder_I);
			return cb_onBindViewHolder_Landroidx_recyclerview_widget_RecyclerView_ViewHolder_I;
		}

		/// <summary>
		/// Entry from RecyclerView's onBindViewHolder on the Java side; native_holder can be any
		/// RecyclerView.ViewHolder.
		/// </summary>
		static void n_OnBindViewHolder_Landroidx_recyclerview_widget_RecyclerView_ViewHolder_I (IntPtr jnienv, IntPtr native__this, IntPtr native_holder, int adapterPosition)
		{
			global::Org.Ixretix.Stickyheaders.SectioningAdapter __this = global::Java.Lang.Object.GetObject<global::Org.Ixretix.Stickyheaders.SectioningAdapter> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			// Resolved as the general RecyclerView.ViewHolder type, so no section-specific cast is
			// made at this point.
			global::AndroidX.RecyclerView.Widget.RecyclerView.ViewHolder? holder = global::Java.Lang.Object.GetObject<global::AndroidX.RecyclerView.Widget.RecyclerView.ViewHolder> (native_holder, JniHandleOwnership.DoNotTransfer);
			__this.OnBindViewHolder (holder!, adapterPosition);
		}
#pragma warning restore 0169

		/// <summary>
		/// Cache for the onCreateFooterViewHolder delegate. The Func type ends in IntPtr because
		/// Java receives an object handle back.
		/// </summary>
		static Delegate? cb_onCreateFooterViewHolder_Landroid_view_ViewGroup_I;
#pragma warning disable 0169
		static Delegate GetOnCreateFooterViewHolder_Landroid_view_ViewGroup_IHandler ()
		{
			if (cb_onCreateFooterViewHolder_Landroid_view_ViewGroup_I == null)
				cb_onCreateFooterViewHolder_Landroid_view_ViewGroup_I = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr, int, IntPtr>) n_OnCreateFooterViewHolder_Landroid_view_ViewGroup_I);
			return cb_onCreateFooterViewHolder_Landroid_view_ViewGroup_I;
		}

		/// <summary>
		/// Entry from Java asking managed code to create a footer holder inside native_parent.
		/// </summary>
		static IntPtr n_OnCreateFooterViewHolder_Landroid_view_ViewGroup_I (IntPtr jnienv, IntPtr native__this, IntPtr native_parent, int footerUserType)
		{
			global::Org.Ixretix.Stickyheaders.SectioningAdapter __this = global::Java.Lang.Object.GetObject<global::Org.Ixretix.Stickyheaders.SectioningAdapter> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			// The parent ViewGroup is wrapped without taking over its reference; a null Java
			// parent yields null.
			global::Android.Views.ViewGroup? parent = global::Java.Lang.Object.GetObject<global::Android.Views.ViewGroup> (native_parent, JniHandleOwnership.DoNotTransfer);
			// ToLocalJniHandle turns the managed holder into a new local reference that Java
			// receives as the return value. A null result becomes a null Java reference.
			return JNIEnv.ToLocalJniHandle (__this.OnCreateFooterViewHolder (parent!, footerUserType));
		}
#pragma warning restore 0169

		/// <summary>
		/// Cache for the onCreateGhostHeaderViewHolder delegate, which takes only the parent
		/// handle.
		/// </summary>
		static Delegate? cb_onCreateGhostHeaderViewHolder_Landroid_view_ViewGroup_;
#pragma warning disable 0169
		static Delegate GetOnCreateGhostHeaderViewHolder_Landroid_view_ViewGroup_Handler ()
		{
			if (cb_onCreateGhostHeaderViewHolder_Landroid_view_ViewGroup_ == null)
				cb_onCreateGhostHeaderViewHolder_Landroid_view_ViewGroup_ = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr, IntPtr>) n_OnCreateGhostHeaderViewHolder_Landroid_view_ViewGroup_);
			return cb_onCreateGhostHeaderViewHolder_Landroid_view_ViewGroup_;
		}

		/// <summary>
		/// Entry from Java to create a ghost header holder. No user type is passed, unlike the
		/// other three create callbacks.
		/// </summary>
		static IntPtr n_OnCreateGhostHeaderViewHolder_Landroid_view_ViewGroup_ (IntPtr jnienv, IntPtr native__this, IntPtr native_parent)
		{
			global::Org.Ixretix.Stickyheaders.SectioningAdapter __this = global::Java.Lang.Object.GetObject<global::Org.Ixretix.Stickyheaders.SectioningAdapter> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			global::Android.Views.ViewGroup? parent = global::Java.Lang.Object.GetObject<global::Android.Views.ViewGroup> (native_parent, JniHandleOwnership.DoNotTransfer);
			// Returns the new holder to Java as a local reference.
			return JNIEnv.ToLocalJniHandle (__this.OnCreateGhostHeaderViewHolder (parent!));
		}
#pragma warning restore 0169

		/// <summary>
		/// Cache for the onCreateHeaderViewHolder delegate.
		/// </summary>
		static Delegate? cb_onCreateHeaderViewHolder_Landroid_view_ViewGroup_I;
#pragma warning disable 0169
		static Delegate GetOnCreateHeaderViewHolder_Landroid_view_ViewGroup_IHandler ()
		{
			if (cb_onCreateHeaderViewHolder_Landroid_view_ViewGroup_I == null)
				cb_onCreateHeaderViewHolder_Landroid_view_ViewGroup_I = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr, int, IntPtr>) n_OnCreateHeaderViewHolder_Landroid_view_ViewGroup_I);
			return cb_onCreateHeaderViewHolder_Landroid_view_ViewGroup_I;
		}

		/// <summary>
		/// Entry from Java to create a header holder for headerUserType inside native_parent; the
		/// result goes back as a local reference.
		/// </summary>
		static IntPtr n_OnCreateHeaderViewHolder_Landroid_view_ViewGroup_I (IntPtr jnienv, IntPtr native__this, IntPtr native_parent, int headerUserType)
		{
			global::Org.Ixretix.Stickyheaders.SectioningAdapter __this = global::Java.Lang.Object.GetObject<global::Org.Ixretix.Stickyheaders.SectioningAdapter> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			global::Android.Views.ViewGroup? parent = global::Java.Lang.Object.GetObject<global::Android.Views.ViewGroup> (native_parent, JniHandleOwnership.DoNotTransfer);
			return JNIEnv.ToLocalJniHandle (__this.OnCreateHeaderViewHolder (parent!, headerUserType));
		}
#pragma warning restore 0169

		/// <summary>
		/// Cache for the onCreateItemViewHolder delegate.
		/// </summary>
		static Delegate? cb_onCreateItemViewHolder_Landroid_view_ViewGroup_I;
#pragma warning disable 0169
		static Delegate GetOnCreateItemViewHolder_Landroid_view_ViewGroup_IHandler ()
		{
			if (cb_onCreateItemViewHolder_Landroid_view_ViewGroup_I == null)
				cb_onCreateItemViewHolder_Landroid_view_ViewGroup_I = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr, int, IntPtr>) n_OnCreateItemViewHolder_Landroid_view_ViewGroup_I);
			return cb_onCreateItemViewHolder_Landroid_view_ViewGroup_I;
		}

		/// <summary>
		/// Entry from Java to create an item holder for itemUserType; the managed result goes back
		/// as a local reference.
		/// </summary>
		static IntPtr n_OnCreateItemViewHolder_Landroid_view_ViewGroup_I (IntPtr jnienv, IntPtr native__this, IntPtr native_parent, int itemUserType)
		{
			global::Org.Ixretix.Stickyheaders.SectioningAdapter __this = global::Java.Lang.Object.GetObject<global::Org.Ixretix.Stickyheaders.SectioningAdapter> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			global::Android.Views.ViewGroup? parent = global::Java.Lang.Object.GetObject<global::Android.Views.ViewGroup> (native_parent, JniHandleOwnership.DoNotTransfer);
			return JNIEnv.ToLocalJniHandle (__this.OnCreateItemViewHolder (parent!, itemUserType));
		}
#pragma warning restore 0169

		/// <summary>
		/// Cache for the onCreateViewHolder delegate. This is the RecyclerView.Adapter callback,
		/// which receives the raw viewType.
		/// </summary>
		static Delegate? cb_onCreateViewHolder_Landroid_view_ViewGroup_I;
#pragma warning disable 0169
		static Delegate GetOnCreateViewHolder_Landroid_view_ViewGroup_IHandler ()
		{
			if (cb_onCreateViewHolder_Landroid_view_ViewGroup_I == null)
				cb_onCreateViewHolder_Landroid_view_ViewGroup_I = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr, int, IntPtr>) n_OnCreateViewHolder_Landroid_view_ViewGroup_I);
			return cb_onCreateViewHolder_Landroid_view_ViewGroup_I;
		}

		/// <summary>
		/// Entry from RecyclerView's onCreateViewHolder on the Java side.
		/// </summary>
		static IntPtr n_OnCreateViewHolder_Landroid_view_ViewGroup_I (IntPtr jnienv, IntPtr native__this, IntPtr native_parent, int viewType)
		{
			global::Org.Ixretix.Stickyheaders.SectioningAdapter __this = global::Java.Lang.Object.GetObject<global::Org.Ixretix.Stickyheaders.SectioningAdapter> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			global::Android.Views.ViewGroup? parent = global::Java.Lang.Object.GetObject<global::Android.Views.ViewGroup> (native_parent, JniHandleOwnership.DoNotTransfer);
			// Returns the managed RecyclerView.ViewHolder to Java as a local reference, or a null
			// reference if the override returns null.
			return JNIEnv.ToLocalJniHandle (__this.OnCreateViewHolder (parent!, viewType));
		}
#pragma warning restore 0169

		/// <summary>
		/// Delegate cache for setSectionFooterSelected, which carries an int and a bool.
		/// </summary>
		static Delegate? cb_setSectionFooterSelected_IZ;
#pragma warning disable 0169
		static Delegate GetSetSectionFooterSelected_IZHandler ()
		{
			if (cb_setSectionFooterSelected_IZ == null)
				cb_setSectionFooterSelected_IZ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, int, bool>) n_SetSectionFooterSelected_IZ);
			return cb_setSectionFooterSelected_IZ;
		}

		/// <summary>
		/// Forwards sectionIndex and the selected flag to the managed override.
		/// </summary>
		static void n_SetSectionFooterSelected_IZ (IntPtr jnienv, IntPtr native__this, int sectionIndex, bool selected)
		{
			global::Java.Lang.Object.GetObject<global::Org.Ixretix.Stickyheaders.SectioningAdapter> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!.SetSectionFooterSelected (sectionIndex, selected);
		}
#pragma warning restore 0169

		/// <summary>
		/// Delegate cache for setSectionIsCollapsed.
		/// </summary>
		static Delegate? cb_setSectionIsCollapsed_IZ;
#pragma warning disable 0169
		static Delegate GetSetSectionIsCollapsed_IZHandler ()
		{
			if (cb_setSectionIsCollapsed_IZ == null)
				cb_setSectionIsCollapsed_IZ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, int, bool>) n_SetSectionIsCollapsed_IZ);
			return cb_setSectionIsCollapsed_IZ;
		}

		/// <summary>
		/// Forwards sectionIndex and the collapsed flag.
		/// </summary>
		static void n_SetSectionIsCollapsed_IZ (IntPtr jnienv, IntPtr native__this, int sectionIndex, bool collapsed)
		{
			global::Java.Lang.Object.GetObject<global::Org.Ixretix.Stickyheaders.SectioningAdapter> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!.SetSectionIsCollapsed (sectionIndex, collapsed);
		}
#pragma warning restore 0169

		/// <summary>
		/// Delegate cache for setSectionItemSelected, signature (IIZ)V: two ints and a boolean.
		/// </summary>
		static Delegate? cb_setSectionItemSelected_IIZ;
#pragma warning disable 0169
		static Delegate GetSetSectionItemSelected_IIZHandler ()
		{
			if (cb_setSectionItemSelected_IIZ == null)
				cb_setSectionItemSelected_IIZ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, int, int, bool>) n_SetSectionItemSelected_IIZ);
			return cb_setSectionItemSelected_IIZ;
		}

		/// <summary>
		/// Forwards the section index, the item index and the flag in order.
		/// </summary>
		static void n_SetSectionItemSelected_IIZ (IntPtr jnienv, IntPtr native__this, int sectionIndex, int itemIndex, bool selected)
		{
			global::Java.Lang.Object.GetObject<global::Org.Ixretix.Stickyheaders.SectioningAdapter> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!.SetSectionItemSelected (sectionIndex, itemIndex, selected);
		}
#pragma warning restore 0169

		/// <summary>
		/// Delegate cache for setSectionSelected.
		/// </summary>
		static Delegate? cb_setSectionSelected_IZ;
#pragma warning disable 0169
		static Delegate GetSetSectionSelected_IZHandler ()
		{
			if (cb_setSectionSelected_IZ == null)
				cb_setSectionSelected_IZ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, int, bool>) n_SetSectionSelected_IZ);
			return cb_setSectionSelected_IZ;
		}

		/// <summary>
		/// Forwards sectionIndex and the selected flag.
		/// </summary>
		static void n_SetSectionSelected_IZ (IntPtr jnienv, IntPtr native__this, int sectionIndex, bool selected)
		{
			global::Java.Lang.Object.GetObject<global::Org.Ixretix.Stickyheaders.SectioningAdapter> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!.SetSectionSelected (sectionIndex, selected);
		}
#pragma warning restore 0169

		/// <summary>
		/// Delegate cache for toggleSectionFooterSelection.
		/// </summary>
		static Delegate? cb_toggleSectionFooterSelection_I;
#pragma warning disable 0169
		static Delegate GetToggleSectionFooterSelection_IHandler ()
		{
			if (cb_toggleSectionFooterSelection_I == null)
				cb_toggleSectionFooterSelection_I = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, int>) n_ToggleSectionFooterSelection_I);
			return cb_toggleSectionFooterSelection_I;
		}

		/// <summary>
		/// Forwards sectionIndex to the managed toggle.
		/// </summary>
		static void n_ToggleSectionFooterSelection_I (IntPtr jnienv, IntPtr native__this, int sectionIndex)
		{
			global::Java.Lang.Object.GetObject<global::Org.Ixretix.Stickyheaders.SectioningAdapter> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!.ToggleSectionFooterSelection (sectionIndex);
		}
#pragma warning restore 0169

		/// <summary>
		/// Delegate cache for toggleSectionItemSelected.
		/// </summary>
		static Delegate? cb_toggleSectionItemSelected_II;
#pragma warning disable 0169
		static Delegate GetToggleSectionItemSelected_IIHandler ()
		{
			if (cb_toggleSectionItemSelected_II == null)
				cb_toggleSectionItemSelected_II = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, int, int>) n_ToggleSectionItemSelected_II);
			return cb_toggleSectionItemSelected_II;
		}

		/// <summary>
		/// Forwards sectionIndex and itemIndex to the managed toggle.
		/// </summary>
		static void n_ToggleSectionItemSelected_II (IntPtr jnienv, IntPtr native__this, int sectionIndex, int itemIndex)
		{
			global::Java.Lang.Object.GetObject<global::Org.Ixretix.Stickyheaders.SectioningAdapter> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!.ToggleSectionItemSelected (sectionIndex, itemIndex);
		}
#pragma warning restore 0169

		/// <summary>
		/// Delegate cache for toggleSectionSelected.
		/// </summary>
		static Delegate? cb_toggleSectionSelected_I;
#pragma warning disable 0169
		static Delegate GetToggleSectionSelected_IHandler ()
		{
			if (cb_toggleSectionSelected_I == null)
				cb_toggleSectionSelected_I = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, int>) n_ToggleSectionSelected_I);
			return cb_toggleSectionSelected_I;
		}

		/// <summary>
		/// Forwards sectionIndex to the managed toggle.
		/// </summary>
		static void n_ToggleSectionSelected_I (IntPtr jnienv, IntPtr native__this, int sectionIndex)
		{
			global::Java.Lang.Object.GetObject<global::Org.Ixretix.Stickyheaders.SectioningAdapter> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!.ToggleSectionSelected (sectionIndex);
		}
#pragma warning restore 0169

		/// <summary>
		/// Cache for the traverseSelection delegate; its Action type carries the visitor as a raw
		/// handle.
		/// </summary>
		static Delegate? cb_traverseSelection_Lorg_ixretix_stickyheaders_SectioningAdapter_SelectionVisitor_;
#pragma warning disable 0169
		static Delegate GetTraverseSelection_Lorg_ixretix_stickyheaders_SectioningAdapter_SelectionVisitor_Handler ()
		{
			if (cb_traverseSelection_Lorg_ixretix_stickyheaders_SectioningAdapter_SelectionVisitor_ == null)
				cb_traverseSelection_Lorg_ixretix_stickyheaders_SectioningAdapter_SelectionVisitor_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_TraverseSelection_Lorg_ixretix_stickyheaders_SectioningAdapter_SelectionVisitor_);
			return cb_traverseSelection_Lorg_ixretix_stickyheaders_SectioningAdapter_SelectionVisitor_;
		}

		/// <summary>
		/// Entry from Java when traverseSelection is called on an adapter that has a managed
		/// override.
		/// </summary>
		static void n_TraverseSelection_Lorg_ixretix_stickyheaders_SectioningAdapter_SelectionVisitor_ (IntPtr jnienv, IntPtr native__this, IntPtr native_visitor)
		{
			global::Org.Ixretix.Stickyheaders.SectioningAdapter __this = global::Java.Lang.Object.GetObject<global::Org.Ixretix.Stickyheaders.SectioningAdapter> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			// A Java visitor with no managed peer is wrapped by ISelectionVisitorInvoker, as named
			// in the interface's Register attribute. A null handle yields null.
			global::Org.Ixretix.Stickyheaders.SectioningAdapter.ISelectionVisitor? visitor = global::Java.Lang.Object.GetObject<global::Org.Ixretix.Stickyheaders.SectioningAdapter.ISelectionVisitor> (native_visitor, JniHandleOwnership.DoNotTransfer);
			// The override receives the visitor as is; the ! does not guard against null.
			__this.TraverseSelection (visitor!);
		}
#pragma warning restore 0169

		/// <summary>
		/// Signature ()Z. Because it is virtual, a managed subclass can override it, and Java then
		/// reaches the override through n_IsSelectionEmpty.
		/// </summary>
		public virtual unsafe bool IsSelectionEmpty {
			// Metadata.xml XPath method reference: path="/api/package[@name='org.ixretix.stickyheaders']/class[@name='SectioningAdapter']/method[@name='isSelectionEmpty' and count(parameter)=0]"
			[Register ("isSelectionEmpty", "()Z", "GetIsSelectionEmptyHandler")]
			get {
				// Key in the "name.signature" form that _members uses to find the Java method.
				const string __id = "isSelectionEmpty.()Z";
			
				// Passes no arguments. Virtual dispatch is used only when this is exactly
				// SectioningAdapter, so a subclass calling base reaches the Java method rather
				// than its own override.
				return _members.InstanceMethods.InvokeVirtualBooleanMethod (__id, this, null);
			}
		}

		/// <summary>
		/// Overrides RecyclerView.Adapter's ItemCount, so the value RecyclerView reads comes from
		/// Java's getItemCount unless a subclass overrides it again.
		/// </summary>
		public override unsafe int ItemCount {
			// Metadata.xml XPath method reference: path="/api/package[@name='org.ixretix.stickyheaders']/class[@name='SectioningAdapter']/method[@name='getItemCount' and count(parameter)=0]"
			[Register ("getItemCount", "()I", "GetGetItemCountHandler")]
			get {
				const string __id = "getItemCount.()I";
			
				// Returns the Java int as it stands; the managed side adds nothing to the count.
				return _members.InstanceMethods.InvokeVirtualInt32Method (__id, this, null);
			}
		}

		/// <summary>
		/// Int getter for Java's getNumberOfSections, signature ()I.
		/// </summary>
		public virtual unsafe int NumberOfSections {
			// Metadata.xml XPath method reference: path="/api/package[@name='org.ixretix.stickyheaders']/class[@name='SectioningAdapter']/method[@name='getNumberOfSections' and count(parameter)=0]"
			[Register ("getNumberOfSections", "()I", "GetGetNumberOfSectionsHandler")]
			get {
				const string __id = "getNumberOfSections.()I";
			
				// Each read is a fresh JNI call; the count is not cached.
				return _members.InstanceMethods.InvokeVirtualInt32Method (__id, this, null);
			}
		}

		/// <summary>
		/// Int getter for Java's getSelectedItemCount, signature ()I.
		/// </summary>
		public virtual unsafe int SelectedItemCount {
			// Metadata.xml XPath method reference: path="/api/package[@name='org.ixretix.stickyheaders']/class[@name='SectioningAdapter']/method[@name='getSelectedItemCount' and count(parameter)=0]"
			[Register ("getSelectedItemCount", "()I", "GetGetSelectedItemCountHandler")]
			get {
				const string __id = "getSelectedItemCount.()I";
			
				// Forwards to Java with no arguments and returns its int.
				return _members.InstanceMethods.InvokeVirtualInt32Method (__id, this, null);
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='org.ixretix.stickyheaders']/class[@name='SectioningAdapter']/method[@name='clearSelection' and count(parameter)=0]"
		[Register ("clearSelection", "()V", "GetClearSelectionHandler")]
		public virtual unsafe void ClearSelection ()
		{
			// Signature ()V selects the no-argument clearSelection among the Java overloads.
			const string __id = "clearSelection.()V";
			
			// A null argument pointer, since the Java method takes nothing.
			_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, null);
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='org.ixretix.stickyheaders']/class[@name='SectioningAdapter']/method[@name='clearSelection' and count(parameter)=1 and parameter[1][@type='boolean']]"
		[Register ("clearSelection", "(Z)V", "GetClearSelection_ZHandler")]
		public virtual unsafe void ClearSelection (bool notify)
		{
			// Signature (Z)V selects the clearSelection overload that takes one boolean.
			const string __id = "clearSelection.(Z)V";
			
			// One stack slot for the boolean; it is valid only during this call.
			JniArgumentValue* __args = stackalloc JniArgumentValue [1];
			__args [0] = new JniArgumentValue (notify);
			// Invokes the boolean overload; notify is passed through without interpretation here.
			_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='org.ixretix.stickyheaders']/class[@name='SectioningAdapter']/method[@name='doesSectionHaveFooter' and count(parameter)=1 and parameter[1][@type='int']]"
		[Register ("doesSectionHaveFooter", "(I)Z", "GetDoesSectionHaveFooter_IHandler")]
		public virtual unsafe bool DoesSectionHaveFooter (int sectionIndex)
		{
			// (I)Z: one int in and a boolean out.
			const string __id = "doesSectionHaveFooter.(I)Z";
			
			JniArgumentValue* __args = stackalloc JniArgumentValue [1];
			__args [0] = new JniArgumentValue (sectionIndex);
			// Returns Java's answer for sectionIndex; no range check is made on the managed side.
			return _members.InstanceMethods.InvokeVirtualBooleanMethod (__id, this, __args);
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='org.ixretix.stickyheaders']/class[@name='SectioningAdapter']/method[@name='doesSectionHaveHeader' and count(parameter)=1 and parameter[1][@type='int']]"
		[Register ("doesSectionHaveHeader", "(I)Z", "GetDoesSectionHaveHeader_IHandler")]
		public virtual unsafe bool DoesSectionHaveHeader (int sectionIndex)
		{
			// (I)Z, the header counterpart of DoesSectionHaveFooter.
			const string __id = "doesSectionHaveHeader.(I)Z";
			
			JniArgumentValue* __args = stackalloc JniArgumentValue [1];
			__args [0] = new JniArgumentValue (sectionIndex);
			return _members.InstanceMethods.InvokeVirtualBooleanMethod (__id, this, __args);
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='org.ixretix.stickyheaders']/class[@name='SectioningAdapter']/method[@name='getAdapterPositionForSectionFooter' and count(parameter)=1 and parameter[1][@type='int']]"
		[Register ("getAdapterPositionForSectionFooter", "(I)I", "GetGetAdapterPositionForSectionFooter_IHandler")]
		public virtual unsafe int GetAdapterPositionForSectionFooter (int sectionIndex)
		{
			// (I)I: a section index in and an adapter position out.
			const string __id = "getAdapterPositionForSectionFooter.(I)I";
			
			JniArgumentValue* __args = stackalloc JniArgumentValue [1];
			__args [0] = new JniArgumentValue (sectionIndex);
			// Returns whatever int Java computes; the managed side does not adjust it.
			return _members.InstanceMethods.InvokeVirtualInt32Method (__id, this, __args);
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='org.ixretix.stickyheaders']/class[@name='SectioningAdapter']/method[@name='getAdapterPositionForSectionGhostHeader' and count(parameter)=1 and parameter[1][@type='int']]"
		[Register ("getAdapterPositionForSectionGhostHeader", "(I)I", "GetGetAdapterPositionForSectionGhostHeader_IHandler")]
		public virtual unsafe int GetAdapterPositionForSectionGhostHeader (int sectionIndex)
		{
			const string __id = "getAdapterPositionForSectionGhostHeader.(I)I";
			
			JniArgumentValue* __args = stackalloc JniArgumentValue [1];
			__args [0] = new JniArgumentValue (sectionIndex);
			return _members.InstanceMethods.InvokeVirtualInt32Method (__id, this, __args);
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='org.ixretix.stickyheaders']/class[@name='SectioningAdapter']/method[@name='getAdapterPositionForSectionHeader' and count(parameter)=1 and parameter[1][@type='int']]"
		[Register ("getAdapterPositionForSectionHeader", "(I)I", "GetGetAdapterPositionForSectionHeader_IHandler")]
		public virtual unsafe int GetAdapterPositionForSectionHeader (int sectionIndex)
		{
			const string __id = "getAdapterPositionForSectionHeader.(I)I";
			
			JniArgumentValue* __args = stackalloc JniArgumentValue [1];
			__args [0] = new JniArgumentValue (sectionIndex);
			return _members.InstanceMethods.InvokeVirtualInt32Method (__id, this, __args);
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='org.ixretix.stickyheaders']/class[@name='SectioningAdapter']/method[@name='getAdapterPositionForSectionItem' and count(parameter)=2 and parameter[1][@type='int'] and parameter[2][@type='int']]"
		[Register ("getAdapterPositionForSectionItem", "(II)I", "GetGetAdapterPositionForSectionItem_IIHandler")]
		public virtual unsafe int GetAdapterPositionForSectionItem (int sectionIndex, int offsetIntoSection)
		{
			// (II)I: two ints in and one int out.
			const string __id = "getAdapterPositionForSectionItem.(II)I";
			
			// Slot 0 holds sectionIndex and slot 1 holds offsetIntoSection, matching the parameter
			// order of the Java method.
			JniArgumentValue* __args = stackalloc JniArgumentValue [2];
			__args [0] = new JniArgumentValue (sectionIndex);
			__args [1] = new JniArgumentValue (offsetIntoSection);
			return _members.InstanceMethods.InvokeVirtualInt32Method (__id, this, __args);
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='org.ixretix.stickyheaders']/class[@name='SectioningAdapter']/method[@name='getItemViewBaseType' and count(parameter)=1 and parameter[1][@type='int']]"
		[Register ("getItemViewBaseType", "(I)I", "GetGetItemViewBaseType_IHandler")]
		public virtual unsafe int GetItemViewBaseType (int adapterPosition)
		{
			// (I)I: an adapter position in and a base view type out.
			const string __id = "getItemViewBaseType.(I)I";
			
			JniArgumentValue* __args = stackalloc JniArgumentValue [1];
			__args [0] = new JniArgumentValue (adapterPosition);
			return _members.InstanceMethods.InvokeVirtualInt32Method (__id, this, __args);
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='org.ixretix.stickyheaders']/class[@name='SectioningAdapter']/method[@name='getItemViewUserType' and count(parameter)=1 and parameter[1][@type='int']]"
		[Register ("getItemViewUserType", "(I)I", "GetGetItemViewUserType_IHandler")]
		public virtual unsafe int GetItemViewUserType (int adapterPosition)
		{
			// (I)I: an adapter position in and a user view type out.
			const string __id = "getItemViewUserType.(I)I";
			
			JniArgumentValue* __args = stackalloc JniArgumentValue [1];
			__args [0] = new JniArgumentValue (adapterPosition);
			return _members.InstanceMethods.InvokeVirtualInt32Method (__id, this, __args);
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='org.ixretix.stickyheaders']/class[@name='SectioningAdapter']/method[@name='getNumberOfItemsInSection' and count(parameter)=1 and parameter[1][@type='int']]"
		[Register ("getNumberOfItemsInSection", "(I)I", "GetGetNumberOfItemsInSection_IHandler")]
		public virtual unsafe int GetNumberOfItemsInSection (int sectionIndex)
		{
			// (I)I: a section index in and an item count out.
			const string __id = "getNumberOfItemsInSection.(I)I";
			
			JniArgumentValue* __args = stackalloc JniArgumentValue [1];
			__args [0] = new JniArgumentValue (sectionIndex);
			return _members.InstanceMethods.InvokeVirtualInt32Method (__id, this, __args);
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='org.ixretix.stickyheaders']/class[@name='SectioningAdapter']/method[@name='getPositionOfItemInSection' and count(parameter)=2 and parameter[1][@type='int'] and parameter[2][@type='int']]"
		[Register ("getPositionOfItemInSection", "(II)I", "GetGetPositionOfItemInSection_IIHandler")]
		public virtual unsafe int GetPositionOfItemInSection (int sectionIndex, int adapterPosition)
		{
			// (II)I, where the section index comes first and the adapter position second.
			const string __id = "getPositionOfItemInSection.(II)I";
			
			JniArgumentValue* __args = stackalloc JniArgumentValue [2];
			__args [0] = new JniArgumentValue (sectionIndex);
			__args [1] = new JniArgumentValue (adapterPosition);
			return _members.InstanceMethods.InvokeVirtualInt32Method (__id, this, __args);
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='org.ixretix.stickyheaders']/class[@name='SectioningAdapter']/method[@name='getSectionFooterUserType' and count(parameter)=1 and parameter[1][@type='int']]"
		[Register ("getSectionFooterUserType", "(I)I", "GetGetSectionFooterUserType_IHandler")]
		public virtual unsafe int GetSectionFooterUserType (int sectionIndex)
		{
			// (I)I: a section index in and a footer user type out.
			const string __id = "getSectionFooterUserType.(I)I";
			
			JniArgumentValue* __args = stackalloc JniArgumentValue [1];
			__args [0] = new JniArgumentValue (sectionIndex);
			return _members.InstanceMethods.InvokeVirtualInt32Method (__id, this, __args);
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='org.ixretix.stickyheaders']/class[@name='SectioningAdapter']/method[@name='getSectionForAdapterPosition' and count(parameter)=1 and parameter[1][@type='int']]"
		[Register ("getSectionForAdapterPosition", "(I)I", "GetGetSectionForAdapterPosition_IHandler")]
		public virtual unsafe int GetSectionForAdapterPosition (int adapterPosition)
		{
			// (I)I: an adapter position in and a section index out.
			const string __id = "getSectionForAdapterPosition.(I)I";
			
			JniArgumentValue* __args = stackalloc JniArgumentValue [1];
			__args [0] = new JniArgumentValue (adapterPosition);
			return _members.InstanceMethods.InvokeVirtualInt32Method (__id, this, __args);
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='org.ixretix.stickyheaders']/class[@name='SectioningAdapter']/method[@name='getSectionHeaderUserType' and count(parameter)=1 and parameter[1][@type='int']]"
		[Register ("getSectionHeaderUserType", "(I)I", "GetGetSectionHeaderUserType_IHandler")]
		public virtual unsafe int GetSectionHeaderUserType (int sectionIndex)
		{
			// (I)I: a section index in and a header user type out.
			const string __id = "getSectionHeaderUserType.(I)I";
			
			JniArgumentValue* __args = stackalloc JniArgumentValue [1];
			__args [0] = new JniArgumentValue (sectionIndex);
			return _members.InstanceMethods.InvokeVirtualInt32Method (__id, this, __args);
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='org.ixretix.stickyheaders']/class[@name='SectioningAdapter']/method[@name='getSectionItemUserType' and count(parameter)=2 and parameter[1][@type='int'] and parameter[2][@type='int']]"
		[Register ("getSectionItemUserType", "(II)I", "GetGetSectionItemUserType_IIHandler")]
		public virtual unsafe int GetSectionItemUserType (int sectionIndex, int itemIndex)
		{
			// (II)I: a section index and an item index in, and the item's user type out.
			const string __id = "getSectionItemUserType.(II)I";
			
			JniArgumentValue* __args = stackalloc JniArgumentValue [2];
			__args [0] = new JniArgumentValue (sectionIndex);
			__args [1] = new JniArgumentValue (itemIndex);
			return _members.InstanceMethods.InvokeVirtualInt32Method (__id, this, __args);
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='org.ixretix.stickyheaders']/class[@name='SectioningAdapter']/method[@name='isSectionCollapsed' and count(parameter)=1 and parameter[1][@type='int']]"
		[Register ("isSectionCollapsed", "(I)Z", "GetIsSectionCollapsed_IHandler")]
		public virtual unsafe bool IsSectionCollapsed (int sectionIndex)
		{
			// (I)Z: a section index in and a collapsed flag out.
			const string __id = "isSectionCollapsed.(I)Z";
			
			JniArgumentValue* __args = stackalloc JniArgumentValue [1];
			__args [0] = new JniArgumentValue (sectionIndex);
			return _members.InstanceMethods.InvokeVirtualBooleanMethod (__id, this, __args);
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='org.ixretix.stickyheaders']/class[@name='SectioningAdapter']/method[@name='isSectionFooterSelected' and count(parameter)=1 and parameter[1][@type='int']]"
		[Register ("isSectionFooterSelected", "(I)Z", "GetIsSectionFooterSelected_IHandler")]
		public virtual unsafe bool IsSectionFooterSelected (int sectionIndex)
		{
			// (I)Z: a section index in and a footer-selected flag out.
			const string __id = "isSectionFooterSelected.(I)Z";
			
			JniArgumentValue* __args = stackalloc JniArgumentValue [1];
			__args [0] = new JniArgumentValue (sectionIndex);
			return _members.InstanceMethods.InvokeVirtualBooleanMethod (__id, this, __args);
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='org.ixretix.stickyheaders']/class[@name='SectioningAdapter']/method[@name='isSectionItemSelected' and count(parameter)=2 and parameter[1][@type='int'] and parameter[2][@type='int']]"
		[Register ("isSectionItemSelected", "(II)Z", "GetIsSectionItemSelected_IIHandler")]
		public virtual unsafe bool IsSectionItemSelected (int sectionIndex, int itemIndex)
		{
			// (II)Z: a section index and an item index in, and a selected flag out.
			const string __id = "isSectionItemSelected.(II)Z";
			
			JniArgumentValue* __args = stackalloc JniArgumentValue [2];
			__args [0] = new JniArgumentValue (sectionIndex);
			__args [1] = new JniArgumentValue (itemIndex);
			return _members.InstanceMethods.InvokeVirtualBooleanMethod (__id, this, __args);
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='org.ixretix.stickyheaders']/class[@name='SectioningAdapter']/method[@name='isSectionSelected' and count(parameter)=1 and parameter[1][@type='int']]"
		[Register ("isSectionSelected", "(I)Z", "GetIsSectionSelected_IHandler")]
		public virtual unsafe bool IsSectionSelected (int sectionIndex)
		{
			// (I)Z: a section index in and a section-selected flag out.
			const string __id = "isSectionSelected.(I)Z";
			
			JniArgumentValue* __args = stackalloc JniArgumentValue [1];
			__args [0] = new JniArgumentValue (sectionIndex);
			return _members.InstanceMethods.InvokeVirtualBooleanMethod (__id, this, __args);
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='org.ixretix.stickyheaders']/class[@name='SectioningAdapter']/method[@name='notifyAllSectionsDataSetChanged' and count(parameter)=0]"
		[Register ("notifyAllSectionsDataSetChanged", "()V", "GetNotifyAllSectionsDataSetChangedHandler")]
		public virtual unsafe void NotifyAllSectionsDataSetChanged ()
		{
			// ()V, so no argument array is built.
			const string __id = "notifyAllSectionsDataSetChanged.()V";
			
			_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, null);
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='org.ixretix.stickyheaders']/class[@name='SectioningAdapter']/method[@name='notifySectionDataSetChanged' and count(parameter)=1 and parameter[1][@type='int']]"
		[Register ("notifySectionDataSetChanged", "(I)V", "GetNotifySectionDataSetChanged_IHandler")]
		public virtual unsafe void NotifySectionDataSetChanged (int sectionIndex)
		{
			// (I)V: one section index and no result.
			const string __id = "notifySectionDataSetChanged.(I)V";
			
			JniArgumentValue* __args = stackalloc JniArgumentValue [1];
			__args [0] = new JniArgumentValue (sectionIndex);
			_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='org.ixretix.stickyheaders']/class[@name='SectioningAdapter']/method[@name='notifySectionFooterChanged' and count(parameter)=1 and parameter[1][@type='int']]"
		[Register ("notifySectionFooterChanged", "(I)V", "GetNotifySectionFooterChanged_IHandler")]
		public virtual unsafe void NotifySectionFooterChanged (int sectionIndex)
		{
			// (I)V, keyed separately from the insert and remove footer notifications by name.
			const string __id = "notifySectionFooterChanged.(I)V";
			
			JniArgumentValue* __args = stackalloc JniArgumentValue [1];
			__args [0] = new JniArgumentValue (sectionIndex);
			_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='org.ixretix.stickyheaders']/class[@name='SectioningAdapter']/method[@name='notifySectionFooterInserted' and count(parameter)=1 and parameter[1][@type='int']]"
		[Register ("notifySectionFooterInserted", "(I)V", "GetNotifySectionFooterInserted_IHandler")]
		public virtual unsafe void NotifySectionFooterInserted (int sectionIndex)
		{
			// (I)V footer insert notification for one section.
			const string __id = "notifySectionFooterInserted.(I)V";
			
			JniArgumentValue* __args = stackalloc JniArgumentValue [1];
			__args [0] = new JniArgumentValue (sectionIndex);
			_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='org.ixretix.stickyheaders']/class[@name='SectioningAdapter']/method[@name='notifySectionFooterRemoved' and count(parameter)=1 and parameter[1][@type='int']]"
		[Register ("notifySectionFooterRemoved", "(I)V", "GetNotifySectionFooterRemoved_IHandler")]
		public virtual unsafe void NotifySectionFooterRemoved (int sectionIndex)
		{
			// (I)V footer remove notification for one section.
			const string __id = "notifySectionFooterRemoved.(I)V";
			
			JniArgumentValue* __args = stackalloc JniArgumentValue [1];
			__args [0] = new JniArgumentValue (sectionIndex);
			_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='org.ixretix.stickyheaders']/class[@name='SectioningAdapter']/method[@name='notifySectionInserted' and count(parameter)=1 and parameter[1][@type='int']]"
		[Register ("notifySectionInserted", "(I)V", "GetNotifySectionInserted_IHandler")]
		public virtual unsafe void NotifySectionInserted (int sectionIndex)
		{
			// (I)V notification that a section was inserted at sectionIndex.
			const string __id = "notifySectionInserted.(I)V";
			
			JniArgumentValue* __args = stackalloc JniArgumentValue [1];
			__args [0] = new JniArgumentValue (sectionIndex);
			_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='org.ixretix.stickyheaders']/class[@name='SectioningAdapter']/method[@name='notifySectionItemChanged' and count(parameter)=2 and parameter[1][@type='int'] and parameter[2][@type='int']]"
		[Register ("notifySectionItemChanged", "(II)V", "GetNotifySectionItemChanged_IIHandler")]
		public virtual unsafe void NotifySectionItemChanged (int sectionIndex, int itemIndex)
		{
			// (II)V: a section index and an item index.
			const string __id = "notifySectionItemChanged.(II)V";
			
			JniArgumentValue* __args = stackalloc JniArgumentValue [2];
			__args [0] = new JniArgumentValue (sectionIndex);
			__args [1] = new JniArgumentValue (itemIndex);
			_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='org.ixretix.stickyheaders']/class[@name='SectioningAdapter']/method[@name='notifySectionItemInserted' and count(parameter)=2 and parameter[1][@type='int'] and parameter[2][@type='int']]"
		[Register ("notifySectionItemInserted", "(II)V", "GetNotifySectionItemInserted_IIHandler")]
		public virtual unsafe void NotifySectionItemInserted (int sectionIndex, int itemIndex)
		{
			// (II)V insert notification for one item.
			const string __id = "notifySectionItemInserted.(II)V";
			
			JniArgumentValue* __args = stackalloc JniArgumentValue [2];
			__args [0] = new JniArgumentValue (sectionIndex);
			__args [1] = new JniArgumentValue (itemIndex);
			_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='org.ixretix.stickyheaders']/class[@name='SectioningAdapter']/method[@name='notifySectionItemRangeInserted' and count(parameter)=3 and parameter[1][@type='int'] and parameter[2][@type='int'] and parameter[3][@type='int']]"
		[Register ("notifySectionItemRangeInserted", "(III)V", "GetNotifySectionItemRangeInserted_IIIHandler")]
		public virtual unsafe void NotifySectionItemRangeInserted (int sectionIndex, int fromPosition, int number)
		{
			// (III)V: section index, start position and count.
			const string __id = "notifySectionItemRangeInserted.(III)V";
			
			// Three stack slots in the order sectionIndex, fromPosition, number. For example,
			// section 2, from 0 and number 3 arrive in Java as (2, 0, 3).
			JniArgumentValue* __args = stackalloc JniArgumentValue [3];
			__args [0] = new JniArgumentValue (sectionIndex);
			__args [1] = new JniArgumentValue (fromPosition);
			__args [2] = new JniArgumentValue (number);
			_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='org.ixretix.stickyheaders']/class[@name='SectioningAdapter']/method[@name='notifySectionItemRangeRemoved' and count(parameter)=3 and parameter[1][@type='int'] and parameter[2][@type='int'] and parameter[3][@type='int']]"
		[Register ("notifySectionItemRangeRemoved", "(III)V", "GetNotifySectionItemRangeRemoved_IIIHandler")]
		public virtual unsafe void NotifySectionItemRangeRemoved (int sectionIndex, int fromPosition, int number)
		{
			// (III)V, with the same argument order as the range insert.
			const string __id = "notifySectionItemRangeRemoved.(III)V";
			
			JniArgumentValue* __args = stackalloc JniArgumentValue [3];
			__args [0] = new JniArgumentValue (sectionIndex);
			__args [1] = new JniArgumentValue (fromPosition);
			__args [2] = new JniArgumentValue (number);
			_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='org.ixretix.stickyheaders']/class[@name='SectioningAdapter']/method[@name='notifySectionItemRemoved' and count(parameter)=2 and parameter[1][@type='int'] and parameter[2][@type='int']]"
		[Register ("notifySectionItemRemoved", "(II)V", "GetNotifySectionItemRemoved_IIHandler")]
		public virtual unsafe void NotifySectionItemRemoved (int sectionIndex, int itemIndex)
		{
			// (II)V remove notification for one item.
			const string __id = "notifySectionItemRemoved.(II)V";
			
			JniArgumentValue* __args = stackalloc JniArgumentValue [2];
			__args [0] = new JniArgumentValue (sectionIndex);
			__args [1] = new JniArgumentValue (itemIndex);
			_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='org.ixretix.stickyheaders']/class[@name='SectioningAdapter']/method[@name='notifySectionRemoved' and count(parameter)=1 and parameter[1][@type='int']]"
		[Register ("notifySectionRemoved", "(I)V", "GetNotifySectionRemoved_IHandler")]
		public virtual unsafe void NotifySectionRemoved (int sectionIndex)
		{
			// (I)V notification that the section at sectionIndex was removed.
			const string __id = "notifySectionRemoved.(I)V";
			
			JniArgumentValue* __args = stackalloc JniArgumentValue [1];
			__args [0] = new JniArgumentValue (sectionIndex);
			_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='org.ixretix.stickyheaders']/class[@name='SectioningAdapter']/method[@name='onBindFooterViewHolder' and count(parameter)=3 and parameter[1][@type='org.ixretix.stickyheaders.SectioningAdapter.FooterViewHolder'] and parameter[2][@type='int'] and parameter[3][@type='int']]"
		[Register ("onBindFooterViewHolder", "(Lorg/ixretix/stickyheaders/SectioningAdapter$FooterViewHolder;II)V", "GetOnBindFooterViewHolder_Lorg_ixretix_stickyheaders_SectioningAdapter_FooterViewHolder_IIHandler")]
		public virtual unsafe void OnBindFooterViewHolder (global::Org.Ixretix.Stickyheaders.SectioningAdapter.FooterViewHolder viewHolder, int sectionIndex, int footerUserType)
		{
			// The signature embeds the Java holder class; $ marks FooterViewHolder as nested in
			// SectioningAdapter, and II are the two trailing ints.
			const string __id = "onBindFooterViewHolder.(Lorg/ixretix/stickyheaders/SectioningAdapter$FooterViewHolder;II)V";
			
			// Three slots: the holder's handle, then the two ints.
			JniArgumentValue* __args = stackalloc JniArgumentValue [3];
			__args [0] = new JniArgumentValue (viewHolder);
			__args [1] = new JniArgumentValue (sectionIndex);
			__args [2] = new JniArgumentValue (footerUserType);
			// Calls the Java onBindFooterViewHolder, which is what a managed override reaches when
			// it calls base.
			_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
			// Keeps the managed holder reachable until the Java call returns. Otherwise the
			// collector could reclaim it after its handle was copied into __args, while Java is
			// still using that handle.
			GC.KeepAlive (viewHolder);
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='org.ixretix.stickyheaders']/class[@name='SectioningAdapter']/method[@name='onBindGhostHeaderViewHolder' and count(parameter)=2 and parameter[1][@type='org.ixretix.stickyheaders.SectioningAdapter.GhostHeaderViewHolder'] and parameter[2][@type='int']]"
		[Register ("onBindGhostHeaderViewHolder", "(Lorg/ixretix/stickyheaders/SectioningAdapter$GhostHeaderViewHolder;I)V", "GetOnBindGhostHeaderViewHolder_Lorg_ixretix_stickyheaders_SectioningAdapter_GhostHeaderViewHolder_IHandler")]
		public virtual unsafe void OnBindGhostHeaderViewHolder (global::Org.Ixretix.Stickyheaders.SectioningAdapter.GhostHeaderViewHolder viewHolder, int sectionIndex)
		{
			// Signature with one GhostHeaderViewHolder and one int, returning void.
			const string __id = "onBindGhostHeaderViewHolder.(Lorg/ixretix/stickyheaders/SectioningAdapter$GhostHeaderViewHolder;I)V";
			
			JniArgumentValue* __args = stackalloc JniArgumentValue [2];
			__args [0] = new JniArgumentValue (viewHolder);
			__args [1] = new JniArgumentValue (sectionIndex);
			_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
			// Keeps viewHolder alive across the JNI call, for the same reason as in the footer
			// bind.
			GC.KeepAlive (viewHolder);
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='org.ixretix.stickyheaders']/class[@name='SectioningAdapter']/method[@name='onBindHeaderViewHolder' and count(parameter)=3 and parameter[1][@type='org.ixretix.stickyheaders.SectioningAdapter.HeaderViewHolder'] and parameter[2][@type='int'] and parameter[3][@type='int']]"
		[Register ("onBindHeaderViewHolder", "(Lorg/ixretix/stickyheaders/SectioningAdapter$HeaderViewHolder;II)V", "GetOnBindHeaderViewHolder_Lorg_ixretix_stickyheaders_SectioningAdapter_HeaderViewHolder_IIHandler")]
		public virtual unsafe void OnBindHeaderViewHolder (global::Org.Ixretix.Stickyheaders.SectioningAdapter.HeaderViewHolder viewHolder, int sectionIndex, int headerUserType)
		{
			// Signature with a HeaderViewHolder and two ints.
			const string __id = "onBindHeaderViewHolder.(Lorg/ixretix/stickyheaders/SectioningAdapter$HeaderViewHolder;II)V";
			
			JniArgumentValue* __args = stackalloc JniArgumentValue [3];
			__args [0] = new JniArgumentValue (viewHolder);
			__args [1] = new JniArgumentValue (sectionIndex);
			__args [2] = new JniArgumentValue (headerUserType);
			_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
			GC.KeepAlive (viewHolder);
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='org.ixretix.stickyheaders']/class[@name='SectioningAdapter']/method[@name='onBindItemViewHolder' and count(parameter)=4 and parameter[1][@type='org.ixretix.stickyheaders.SectioningAdapter.ItemViewHolder'] and parameter[2][@type='int'] and parameter[3][@type='int'] and parameter[4][@type='int']]"
		[Register ("onBindItemViewHolder", "(Lorg/ixretix/stickyheaders/SectioningAdapter$ItemViewHolder;III)V", "GetOnBindItemViewHolder_Lorg_ixretix_stickyheaders_SectioningAdapter_ItemViewHolder_IIIHandler")]
		public virtual unsafe void OnBindItemViewHolder (global::Org.Ixretix.Stickyheaders.SectioningAdapter.ItemViewHolder viewHolder, int sectionIndex, int itemIndex, int itemUserType)
		{
			// Signature with an ItemViewHolder and three ints.
			const string __id = "onBindItemViewHolder.(Lorg/ixretix/stickyheaders/SectioningAdapter$ItemViewHolder;III)V";
			
			// Four slots: holder, sectionIndex, itemIndex and itemUserType, in Java parameter
			// order.
			JniArgumentValue* __args = stackalloc JniArgumentValue [4];
			__args [0] = new JniArgumentValue (viewHolder);
			__args [1] = new JniArgumentValue (sectionIndex);
			__args [2] = new JniArgumentValue (itemIndex);
			__args [3] = new JniArgumentValue (itemUserType);
			_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
			// Holds viewHolder alive until Java has finished with its handle.
			GC.KeepAlive (viewHolder);
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='org.ixretix.stickyheaders']/class[@name='SectioningAdapter']/method[@name='onBindViewHolder' and count(parameter)=2 and parameter[1][@type='androidx.recyclerview.widget.RecyclerView.ViewHolder'] and parameter[2][@type='int']]"
		[Register ("onBindViewHolder", "(Landroidx/recyclerview/widget/RecyclerView$ViewHolder;I)V", "GetOnBindViewHolder_Landroidx_recyclerview_widget_RecyclerView_ViewHolder_IHandler")]
		public override unsafe void OnBindViewHolder (global::AndroidX.RecyclerView.Widget.RecyclerView.ViewHolder holder, int adapterPosition)
		{
			// Overrides RecyclerView.Adapter.OnBindViewHolder, so RecyclerView's binding goes to
			// Java's onBindViewHolder unless a subclass overrides it again.
			const string __id = "onBindViewHolder.(Landroidx/recyclerview/widget/RecyclerView$ViewHolder;I)V";
			
			JniArgumentValue* __args = stackalloc JniArgumentValue [2];
			__args [0] = new JniArgumentValue (holder);
			__args [1] = new JniArgumentValue (adapterPosition);
			_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
			// Prevents the holder wrapper from being collected while Java is still using its
			// handle.
			GC.KeepAlive (holder);
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='org.ixretix.stickyheaders']/class[@name='SectioningAdapter']/method[@name='onCreateFooterViewHolder' and count(parameter)=2 and parameter[1][@type='android.view.ViewGroup'] and parameter[2][@type='int']]"
		[Register ("onCreateFooterViewHolder", "(Landroid/view/ViewGroup;I)Lorg/ixretix/stickyheaders/SectioningAdapter$FooterViewHolder;", "GetOnCreateFooterViewHolder_Landroid_view_ViewGroup_IHandler")]
		public virtual unsafe global::Org.Ixretix.Stickyheaders.SectioningAdapter.FooterViewHolder OnCreateFooterViewHolder (global::Android.Views.ViewGroup parent, int footerUserType)
		{
			// Signature with a ViewGroup and an int in, returning a FooterViewHolder.
			const string __id = "onCreateFooterViewHolder.(Landroid/view/ViewGroup;I)Lorg/ixretix/stickyheaders/SectioningAdapter$FooterViewHolder;";
			
			JniArgumentValue* __args = stackalloc JniArgumentValue [2];
			__args [0] = new JniArgumentValue (parent);
			__args [1] = new JniArgumentValue (footerUserType);
			// TransferLocalRef hands the local reference returned by Java to GetObject, which
			// takes charge of it, so it is not left open in the current frame. If a managed peer
			// already exists for that object, that peer is returned.
			global::Org.Ixretix.Stickyheaders.SectioningAdapter.FooterViewHolder __result = global::Java.Lang.Object.GetObject<global::Org.Ixretix.Stickyheaders.SectioningAdapter.FooterViewHolder> (_members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, __args).Handle, JniHandleOwnership.TransferLocalRef);
			// Keeps the parent wrapper alive until the call has returned.
			GC.KeepAlive (parent);
			return __result;
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='org.ixretix.stickyheaders']/class[@name='SectioningAdapter']/method[@name='onCreateGhostHeaderViewHolder' and count(parameter)=1 and parameter[1][@type='android.view.ViewGroup']]"
		[Register ("onCreateGhostHeaderViewHolder", "(Landroid/view/ViewGroup;)Lorg/ixretix/stickyheaders/SectioningAdapter$GhostHeaderViewHolder;", "GetOnCreateGhostHeaderViewHolder_Landroid_view_ViewGroup_Handler")]
		public virtual unsafe global::Org.Ixretix.Stickyheaders.SectioningAdapter.GhostHeaderViewHolder OnCreateGhostHeaderViewHolder (global::Android.Views.ViewGroup parent)
		{
			// Signature with one ViewGroup in, returning a GhostHeaderViewHolder.
			const string __id = "onCreateGhostHeaderViewHolder.(Landroid/view/ViewGroup;)Lorg/ixretix/stickyheaders/SectioningAdapter$GhostHeaderViewHolder;";
			
			JniArgumentValue* __args = stackalloc JniArgumentValue [1];
			__args [0] = new JniArgumentValue (parent);
			// Takes ownership of Java's returned local reference while wrapping it.
			global::Org.Ixretix.Stickyheaders.SectioningAdapter.GhostHeaderViewHolder __result = global::Java.Lang.Object.GetObject<global::Org.Ixretix.Stickyheaders.SectioningAdapter.GhostHeaderViewHolder> (_members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, __args).Handle, JniHandleOwnership.TransferLocalRef);
			GC.KeepAlive (parent);
			return __result;
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='org.ixretix.stickyheaders']/class[@name='SectioningAdapter']/method[@name='onCreateHeaderViewHolder' and count(parameter)=2 and parameter[1][@type='android.view.ViewGroup'] and parameter[2][@type='int']]"
		[Register ("onCreateHeaderViewHolder", "(Landroid/view/ViewGroup;I)Lorg/ixretix/stickyheaders/SectioningAdapter$HeaderViewHolder;", "GetOnCreateHeaderViewHolder_Landroid_view_ViewGroup_IHandler")]
		public virtual unsafe global::Org.Ixretix.Stickyheaders.SectioningAdapter.HeaderViewHolder OnCreateHeaderViewHolder (global::Android.Views.ViewGroup parent, int headerUserType)
		{
			// Signature with a ViewGroup and an int in, returning a HeaderViewHolder.
			const string __id = "onCreateHeaderViewHolder.(Landroid/view/ViewGroup;I)Lorg/ixretix/stickyheaders/SectioningAdapter$HeaderViewHolder;";
			
			JniArgumentValue* __args = stackalloc JniArgumentValue [2];
			__args [0] = new JniArgumentValue (parent);
			__args [1] = new JniArgumentValue (headerUserType);
			global::Org.Ixretix.Stickyheaders.SectioningAdapter.HeaderViewHolder __result = global::Java.Lang.Object.GetObject<global::Org.Ixretix.Stickyheaders.SectioningAdapter.HeaderViewHolder> (_members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, __args).Handle, JniHandleOwnership.TransferLocalRef);
			GC.KeepAlive (parent);
			return __result;
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='org.ixretix.stickyheaders']/class[@name='SectioningAdapter']/method[@name='onCreateItemViewHolder' and count(parameter)=2 and parameter[1][@type='android.view.ViewGroup'] and parameter[2][@type='int']]"
		[Register ("onCreateItemViewHolder", "(Landroid/view/ViewGroup;I)Lorg/ixretix/stickyheaders/SectioningAdapter$ItemViewHolder;", "GetOnCreateItemViewHolder_Landroid_view_ViewGroup_IHandler")]
		public virtual unsafe global::Org.Ixretix.Stickyheaders.SectioningAdapter.ItemViewHolder OnCreateItemViewHolder (global::Android.Views.ViewGroup parent, int itemUserType)
		{
			// Signature with a ViewGroup and an int in, returning an ItemViewHolder.
			const string __id = "onCreateItemViewHolder.(Landroid/view/ViewGroup;I)Lorg/ixretix/stickyheaders/SectioningAdapter$ItemViewHolder;";
			
			JniArgumentValue* __args = stackalloc JniArgumentValue [2];
			__args [0] = new JniArgumentValue (parent);
			__args [1] = new JniArgumentValue (itemUserType);
			global::Org.Ixretix.Stickyheaders.SectioningAdapter.ItemViewHolder __result = global::Java.Lang.Object.GetObject<global::Org.Ixretix.Stickyheaders.SectioningAdapter.ItemViewHolder> (_members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, __args).Handle, JniHandleOwnership.TransferLocalRef);
			GC.KeepAlive (parent);
			return __result;
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='org.ixretix.stickyheaders']/class[@name='SectioningAdapter']/method[@name='onCreateViewHolder' and count(parameter)=2 and parameter[1][@type='android.view.ViewGroup'] and parameter[2][@type='int']]"
		[Register ("onCreateViewHolder", "(Landroid/view/ViewGroup;I)Landroidx/recyclerview/widget/RecyclerView$ViewHolder;", "GetOnCreateViewHolder_Landroid_view_ViewGroup_IHandler")]
		public override unsafe global::AndroidX.RecyclerView.Widget.RecyclerView.ViewHolder OnCreateViewHolder (global::Android.Views.ViewGroup parent, int viewType)
		{
			// Overrides RecyclerView.Adapter.OnCreateViewHolder. The Java return type is the
			// general RecyclerView$ViewHolder.
			const string __id = "onCreateViewHolder.(Landroid/view/ViewGroup;I)Landroidx/recyclerview/widget/RecyclerView$ViewHolder;";
			
			JniArgumentValue* __args = stackalloc JniArgumentValue [2];
			__args [0] = new JniArgumentValue (parent);
			__args [1] = new JniArgumentValue (viewType);
			// The result is wrapped as a RecyclerView.ViewHolder. A caller that needs a section
			// holder type must cast it.
			global::AndroidX.RecyclerView.Widget.RecyclerView.ViewHolder __result = global::Java.Lang.Object.GetObject<global::AndroidX.RecyclerView.Widget.RecyclerView.ViewHolder> (_members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, __args).Handle, JniHandleOwnership.TransferLocalRef);
			GC.KeepAlive (parent);
			return __result;
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='org.ixretix.stickyheaders']/class[@name='SectioningAdapter']/method[@name='setSectionFooterSelected' and count(parameter)=2 and parameter[1][@type='int'] and parameter[2][@type='boolean']]"
		[Register ("setSectionFooterSelected", "(IZ)V", "GetSetSectionFooterSelected_IZHandler")]
		public virtual unsafe void SetSectionFooterSelected (int sectionIndex, bool selected)
		{
			// (IZ)V: a section index and a boolean, with no result.
			const string __id = "setSectionFooterSelected.(IZ)V";
			
			JniArgumentValue* __args = stackalloc JniArgumentValue [2];
			__args [0] = new JniArgumentValue (sectionIndex);
			__args [1] = new JniArgumentValue (selected);
			_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='org.ixretix.stickyheaders']/class[@name='SectioningAdapter']/method[@name='setSectionIsCollapsed' and count(parameter)=2 and parameter[1][@type='int'] and parameter[2][@type='boolean']]"
		[Register ("setSectionIsCollapsed", "(IZ)V", "GetSetSectionIsCollapsed_IZHandler")]
		public virtual unsafe void SetSectionIsCollapsed (int sectionIndex, bool collapsed)
		{
			// (IZ)V, with the collapsed flag as the boolean.
			const string __id = "setSectionIsCollapsed.(IZ)V";
			
			JniArgumentValue* __args = stackalloc JniArgumentValue [2];
			__args [0] = new JniArgumentValue (sectionIndex);
			__args [1] = new JniArgumentValue (collapsed);
			_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='org.ixretix.stickyheaders']/class[@name='SectioningAdapter']/method[@name='setSectionItemSelected' and count(parameter)=3 and parameter[1][@type='int'] and parameter[2][@type='int'] and parameter[3][@type='boolean']]"
		[Register ("setSectionItemSelected", "(IIZ)V", "GetSetSectionItemSelected_IIZHandler")]
		public virtual unsafe void SetSectionItemSelected (int sectionIndex, int itemIndex, bool selected)
		{
			// (IIZ)V: section index, item index and the selected flag.
			const string __id = "setSectionItemSelected.(IIZ)V";
			
			// Three stack slots in the Java parameter order: two ints followed by the boolean.
			JniArgumentValue* __args = stackalloc JniArgumentValue [3];
			__args [0] = new JniArgumentValue (sectionIndex);
			__args [1] = new JniArgumentValue (itemIndex);
			__args [2] = new JniArgumentValue (selected);
			_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='org.ixretix.stickyheaders']/class[@name='SectioningAdapter']/method[@name='setSectionSelected' and count(parameter)=2 and parameter[1][@type='int'] and parameter[2][@type='boolean']]"
		[Register ("setSectionSelected", "(IZ)V", "GetSetSectionSelected_IZHandler")]
		public virtual unsafe void SetSectionSelected (int sectionIndex, bool selected)
		{
			// (IZ)V for selecting or deselecting a whole section.
			const string __id = "setSectionSelected.(IZ)V";
			
			JniArgumentValue* __args = stackalloc JniArgumentValue [2];
			__args [0] = new JniArgumentValue (sectionIndex);
			__args [1] = new JniArgumentValue (selected);
			_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='org.ixretix.stickyheaders']/class[@name='SectioningAdapter']/method[@name='toggleSectionFooterSelection' and count(parameter)=1 and parameter[1][@type='int']]"
		[Register ("toggleSectionFooterSelection", "(I)V", "GetToggleSectionFooterSelection_IHandler")]
		public virtual unsafe void ToggleSectionFooterSelection (int sectionIndex)
		{
			// (I)V: one section index.
			const string __id = "toggleSectionFooterSelection.(I)V";
			
			JniArgumentValue* __args = stackalloc JniArgumentValue [1];
			__args [0] = new JniArgumentValue (sectionIndex);
			_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='org.ixretix.stickyheaders']/class[@name='SectioningAdapter']/method[@name='toggleSectionItemSelected' and count(parameter)=2 and parameter[1][@type='int'] and parameter[2][@type='int']]"
		[Register ("toggleSectionItemSelected", "(II)V", "GetToggleSectionItemSelected_IIHandler")]
		public virtual unsafe void ToggleSectionItemSelected (int sectionIndex, int itemIndex)
		{
			// (II)V: a section index and an item index.
			const string __id = "toggleSectionItemSelected.(II)V";
			
			JniArgumentValue* __args = stackalloc JniArgumentValue [2];
			__args [0] = new JniArgumentValue (sectionIndex);
			__args [1] = new JniArgumentValue (itemIndex);
			_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='org.ixretix.stickyheaders']/class[@name='SectioningAdapter']/method[@name='toggleSectionSelected' and count(parameter)=1 and parameter[1][@type='int']]"
		[Register ("toggleSectionSelected", "(I)V", "GetToggleSectionSelected_IHandler")]
		public virtual unsafe void ToggleSectionSelected (int sectionIndex)
		{
			// (I)V: one section index.
			const string __id = "toggleSectionSelected.(I)V";
			
			JniArgumentValue* __args = stackalloc JniArgumentValue [1];
			__args [0] = new JniArgumentValue (sectionIndex);
			_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='org.ixretix.stickyheaders']/class[@name='SectioningAdapter']/method[@name='traverseSelection' and count(parameter)=1 and parameter[1][@type='org.ixretix.stickyheaders.SectioningAdapter.SelectionVisitor']]"
		[Register ("traverseSelection", "(Lorg/ixretix/stickyheaders/SectioningAdapter$SelectionVisitor;)V", "GetTraverseSelection_Lorg_ixretix_stickyheaders_SectioningAdapter_SelectionVisitor_Handler")]
		public virtual unsafe void TraverseSelection (global::Org.Ixretix.Stickyheaders.SectioningAdapter.ISelectionVisitor visitor)
		{
			// The signature's parameter is the Java SelectionVisitor interface, written as a
			// nested type with $.
			const string __id = "traverseSelection.(Lorg/ixretix/stickyheaders/SectioningAdapter$SelectionVisitor;)V";
			
			JniArgumentValue* __args = stackalloc JniArgumentValue [1];
			// A null visitor is sent as a null Java reference. A non-null visitor must be a
			// Java.Lang.Object, or the cast throws InvalidCastException before Java is called.
			__args [0] = new JniArgumentValue ((visitor == null) ? IntPtr.Zero : ((global::Java.Lang.Object) visitor).Handle);
			_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
			// Keeps the visitor reachable until Java returns, since Java may call back into it
			// during the traversal through the visitor callbacks.
			GC.KeepAlive (visitor);
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='org.ixretix.stickyheaders']/class[@name='SectioningAdapter']/method[@name='unmaskBaseViewType' and count(parameter)=1 and parameter[1][@type='int']]"
		[Register ("unmaskBaseViewType", "(I)I", "")]
		public static unsafe int UnmaskBaseViewType (int maskedValue)
		{
			// Static method, so the third Register argument is empty; no connector exists and
			// there is nothing a subclass can override.
			const string __id = "unmaskBaseViewType.(I)I";
			
			JniArgumentValue* __args = stackalloc JniArgumentValue [1];
			__args [0] = new JniArgumentValue (maskedValue);
			// StaticMethods invokes on the class itself rather than on an instance, so no adapter
			// object is involved; the int comes back unchanged.
			return _members.StaticMethods.InvokeInt32Method (__id, __args);
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='org.ixretix.stickyheaders']/class[@name='SectioningAdapter']/method[@name='unmaskUserViewType' and count(parameter)=1 and parameter[1][@type='int']]"
		[Register ("unmaskUserViewType", "(I)I", "")]
		public static unsafe int UnmaskUserViewType (int viewType)
		{
			const string __id = "unmaskUserViewType.(I)I";
			
			JniArgumentValue* __args = stackalloc JniArgumentValue [1];
			__args [0] = new JniArgumentValue (viewType);
			// Returns Java's int for viewType directly; no managed-side adjustment is made.
			return _members.StaticMethods.InvokeInt32Method (__id, __args);
		}
	}
}
