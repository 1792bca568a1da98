/*
 * Exposes three Java field-model classes to .NET as peer wrappers: each managed object holds a JNI
 * handle to a Java instance, and each member forwards to the Java method with the matching JNI
 * signature. Calls run both ways. Managed calls to IsFieldValid, ConvertToJSON,
 * FieldValueToArrayString and ResetFieldValue reach Java through each class's static _members
 * table. The static n_ callbacks, handed to the runtime by the Get…Handler methods, let Java calls
 * reach managed overrides. Constructors create the Java object and bind its handle before
 * construction finishes, and the Invoker classes supply concrete types for wrapping Java objects
 * known only by a base model type.
 */
using System;
using System.Collections.Generic;
using Android.Runtime;
using Java.Interop;

namespace Com.Dorroro.Sdk.Ubform.Sdk.Field.Model.Common
{
	// Metadata.xml XPath class reference: path="/api/package[@name='com.dorroro.sdk.ubform.sdk.field.model.common']/class[@name='BaseOptionForStringModel']"
	[global::Android.Runtime.Register ("com/dorroro/sdk/ubform/sdk/field/model/common/BaseOptionForStringModel", DoNotGenerateAcw=true)]
	public partial class BaseOptionForStringModel : global::Com.Dorroro.Sdk.Ubform.Sdk.Field.Model.Common.BaseOptionModel {
		/// <summary>
		/// Per-class lookup table keyed by the Java class name and tied to this managed type; every
		/// method, constructor and field access below resolves its JNI identity through it.
		/// </summary>
		static readonly JniPeerMembers _members = new XAPeerMembers ("com/dorroro/sdk/ubform/sdk/field/model/common/BaseOptionForStringModel", typeof (BaseOptionForStringModel));

		/// <summary>
		/// Raw JNI class handle for this Java class; it hides the base class's class_ref, so code
		/// naming this type gets this class's reference and not the parent's.
		/// </summary>
		internal static new IntPtr class_ref {
			get {
				return _members.JniPeerType.PeerReference.Handle;
			}
		}

		/// <summary>
		/// Returning this class's own table makes inherited invocation helpers resolve members
		/// against BaseOptionForStringModel rather than against BaseOptionModel.
		/// </summary>
		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			get { return _members; }
		}

		/// <summary>
		/// The runtime compares this class handle and the type below with the object's actual type
		/// to tell whether the instance is exactly this class or a managed subclass, which decides
		/// how virtual calls are dispatched.
		/// </summary>
		protected override IntPtr ThresholdClass {
			get { return _members.JniPeerType.PeerReference.Handle; }
		}

		protected override global::System.Type ThresholdType {
			get { return _members.ManagedPeerType; }
		}

		/// <summary>
		/// Wraps an already existing Java object; transfer says whether this wrapper takes over the
		/// given reference or only borrows it.
		/// </summary>
		protected BaseOptionForStringModel (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
		{
		}
		// Metadata.xml XPath constructor reference: path="/api/package[@name='com.dorroro.sdk.ubform.sdk.field.model.common']/class[@name='BaseOptionForStringModel']/constructor[@name='BaseOptionForStringModel' and count(parameter)=1 and parameter[1][@type='android.os.Parcel']]"
		[Register (".ctor", "(Landroid/os/Parcel;)V", "")]
		protected unsafe BaseOptionForStringModel (global::Android.OS.Parcel? @in)
			: base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			// A non-zero handle means a Java object is already bound to this peer, for example
			// when activation started on the Java side, so creating another would leave one
			// wrapper over two Java objects.
			if (Handle != IntPtr.Zero)
				return;

			// Must match the Java constructor's JNI signature exactly (one Parcel argument, void
			// return) or the constructor lookup fails.
			const string __id = "(Landroid/os/Parcel;)V";
			
			// One argument slot on the stack; it only lives for this constructor call.
			JniArgumentValue* __args = stackalloc JniArgumentValue [1];
			// A null Parcel is passed to Java as a null reference (IntPtr.Zero) rather than
			// failing here.
			__args [0] = new JniArgumentValue ((@in == null) ? IntPtr.Zero : ((global::Java.Lang.Object) @in).Handle);
			// Passing GetType() rather than this class lets a managed subclass be created as its
			// own Java counterpart class.
			var __r = _members.InstanceMethods.StartCreateInstance (__id, this.GetType (), __args);
			// The handle is bound before the Java constructor finishes, so any call back into
			// managed code during that constructor finds this peer; TransferLocalRef hands the
			// local reference over to the wrapper.
			SetHandle (__r.Handle, JniHandleOwnership.TransferLocalRef);
			// Completes construction on the Java side, running the constructor with the same
			// argument slot.
			_members.InstanceMethods.FinishCreateInstance (__id, this, __args);
		}

		// Metadata.xml XPath constructor reference: path="/api/package[@name='com.dorroro.sdk.ubform.sdk.field.model.common']/class[@name='BaseOptionForStringModel']/constructor[@name='BaseOptionForStringModel' and count(parameter)=1 and parameter[1][@type='org.json.JSONObject']]"
		[Register (".ctor", "(Lorg/json/JSONObject;)V", "")]
		public unsafe BaseOptionForStringModel (global::Org.Json.JSONObject? jsonObject)
			: base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			// Same guard as the Parcel constructor: an already bound handle means the Java object
			// exists.
			if (Handle != IntPtr.Zero)
				return;

			const string __id = "(Lorg/json/JSONObject;)V";
			
			JniArgumentValue* __args = stackalloc JniArgumentValue [1];
			// A null jsonObject reaches the Java constructor as a null reference.
			__args [0] = new JniArgumentValue ((jsonObject == null) ? IntPtr.Zero : ((global::Java.Lang.Object) jsonObject).Handle);
			// Same create, bind, finish order as the Parcel constructor, here with the JSONObject
			// signature.
			var __r = _members.InstanceMethods.StartCreateInstance (__id, this.GetType (), __args);
			SetHandle (__r.Handle, JniHandleOwnership.TransferLocalRef);
			_members.InstanceMethods.FinishCreateInstance (__id, this, __args);
		}

		/// <summary>
		/// Holds the delegate that Java's isFieldValid is bound to; keeping it in a static field
		/// stops it being garbage collected while native code still points at it.
		/// </summary>
		static Delegate cb_isFieldValid;
#pragma warning disable 0169
		/// <summary>
		/// Named in the Register attribute on IsFieldValid; the runtime calls it when registering
		/// native methods for a managed subclass, and it builds the delegate only on first request.
		/// </summary>
		static Delegate GetIsFieldValidHandler ()
		{
			if (cb_isFieldValid == null)
				cb_isFieldValid = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, bool>) n_IsFieldValid);
			return cb_isFieldValid;
		}

		/// <summary>
		/// Entry point for Java calls to isFieldValid: it maps native__this to its managed peer
		/// without taking ownership of the caller's reference, then reads the managed property so a
		/// C# override answers.
		/// </summary>
		static bool n_IsFieldValid (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Dorroro.Sdk.Ubform.Sdk.Field.Model.Common.BaseOptionForStringModel __this = global::Java.Lang.Object.GetObject<global::Com.Dorroro.Sdk.Ubform.Sdk.Field.Model.Common.BaseOptionForStringModel> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			return __this.IsFieldValid;
		}
#pragma warning restore 0169

		/// <summary>
		/// Reads validity from the Java object; an override in a managed subclass replaces this and
		/// is reached from Java through n_IsFieldValid.
		/// </summary>
		public override unsafe bool IsFieldValid {
			// Metadata.xml XPath method reference: path="/api/package[@name='com.dorroro.sdk.ubform.sdk.field.model.common']/class[@name='BaseOptionForStringModel']/method[@name='isFieldValid' and count(parameter)=0]"
			[Register ("isFieldValid", "()Z", "GetIsFieldValidHandler")]
			get {
				// Member id is the Java method name, a dot, then its JNI signature; ()Z means no
				// arguments and a boolean result.
				const string __id = "isFieldValid.()Z";
				// When the object is a managed subclass, the runtime calls the Java implementation
				// non-virtually, so a C# override that calls base does not loop back into itself.
				bool __rm = _members.InstanceMethods.InvokeVirtualBooleanMethod (__id, this, null);
				return __rm;
			}
		}

		/// <summary>
		/// Cached delegate for Java calls to convertToJSON, kept alive for the same reason as
		/// cb_isFieldValid.
		/// </summary>
		static Delegate cb_convertToJSON;
#pragma warning disable 0169
		/// <summary>
		/// Builds the convertToJSON callback delegate once and returns the cached one afterwards.
		/// </summary>
		static Delegate GetConvertToJSONHandler ()
		{
			if (cb_convertToJSON == null)
				cb_convertToJSON = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_ConvertToJSON);
			return cb_convertToJSON;
		}

		/// <summary>
		/// Runs the managed ConvertToJSON and returns a new local reference to the result for Java;
		/// a null result comes back as a null reference.
		/// </summary>
		static IntPtr n_ConvertToJSON (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Dorroro.Sdk.Ubform.Sdk.Field.Model.Common.BaseOptionForStringModel __this = global::Java.Lang.Object.GetObject<global::Com.Dorroro.Sdk.Ubform.Sdk.Field.Model.Common.BaseOptionForStringModel> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			return JNIEnv.ToLocalJniHandle (__this.ConvertToJSON ());
		}
#pragma warning restore 0169

		// Metadata.xml XPath method reference: path="/api/package[@name='com.dorroro.sdk.ubform.sdk.field.model.common']/class[@name='BaseOptionForStringModel']/method[@name='convertToJSON' and count(parameter)=0]"
		[Register ("convertToJSON", "()Ljava/lang/Object;", "GetConvertToJSONHandler")]
		public override unsafe global::Java.Lang.Object? ConvertToJSON ()
		{
			// The JNI signature declares java.lang.Object as the result, so callers receive
			// Java.Lang.Object and must cast to whatever type they expect.
			const string __id = "convertToJSON.()Ljava/lang/Object;";
			var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, null);
			// Takes over the returned local reference and wraps it; a null Java result gives null.
			return global::Java.Lang.Object.GetObject<global::Java.Lang.Object> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
		}

		/// <summary>
		/// Cached delegate for Java calls to fieldValueToArrayString.
		/// </summary>
		static Delegate cb_fieldValueToArrayString;
#pragma warning disable 0169
		/// <summary>
		/// Builds the fieldValueToArrayString callback delegate on first use.
		/// </summary>
		static Delegate GetFieldValueToArrayStringHandler ()
		{
			if (cb_fieldValueToArrayString == null)
				cb_fieldValueToArrayString = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_FieldValueToArrayString);
			return cb_fieldValueToArrayString;
		}

		/// <summary>
		/// Converts the managed IList&lt;string&gt; from the override into a java.util.List handle
		/// before returning it to Java.
		/// </summary>
		static IntPtr n_FieldValueToArrayString (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Dorroro.Sdk.Ubform.Sdk.Field.Model.Common.BaseOptionForStringModel __this = global::Java.Lang.Object.GetObject<global::Com.Dorroro.Sdk.Ubform.Sdk.Field.Model.Common.BaseOptionForStringModel> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			return global::Android.Runtime.JavaList<string>.ToLocalJniHandle (__this.FieldValueToArrayString ());
		}
#pragma warning restore 0169

		// Metadata.xml XPath method reference: path="/api/package[@name='com.dorroro.sdk.ubform.sdk.field.model.common']/class[@name='BaseOptionForStringModel']/method[@name='fieldValueToArrayString' and count(parameter)=0]"
		[Register ("fieldValueToArrayString", "()Ljava/util/List;", "GetFieldValueToArrayStringHandler")]
		protected override unsafe global::System.Collections.Generic.IList<string> FieldValueToArrayString ()
		{
			// ()Ljava/util/List; means no arguments and a java.util.List result, which the next
			// lines read as a list of strings.
			const string __id = "fieldValueToArrayString.()Ljava/util/List;";
			var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, null);
			// Wraps the returned java.util.List as an IList<string>, taking ownership of the local
			// reference.
			return global::Android.Runtime.JavaList<string>.FromJniHandle (__rm.Handle, JniHandleOwnership.TransferLocalRef);
		}

		/// <summary>
		/// Cached delegate for Java calls to resetFieldValue.
		/// </summary>
		static Delegate cb_resetFieldValue;
#pragma warning disable 0169
		/// <summary>
		/// Builds the resetFieldValue callback delegate on first use.
		/// </summary>
		static Delegate GetResetFieldValueHandler ()
		{
			if (cb_resetFieldValue == null)
				cb_resetFieldValue = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr>) n_ResetFieldValue);
			return cb_resetFieldValue;
		}

		/// <summary>
		/// Forwards a Java resetFieldValue call to the managed ResetFieldValue, so a C# override
		/// runs.
		/// </summary>
		static void n_ResetFieldValue (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Dorroro.Sdk.Ubform.Sdk.Field.Model.Common.BaseOptionForStringModel __this = global::Java.Lang.Object.GetObject<global::Com.Dorroro.Sdk.Ubform.Sdk.Field.Model.Common.BaseOptionForStringModel> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			__this.ResetFieldValue ();
		}
#pragma warning restore 0169

		// Metadata.xml XPath method reference: path="/api/package[@name='com.dorroro.sdk.ubform.sdk.field.model.common']/class[@name='BaseOptionForStringModel']/method[@name='resetFieldValue' and count(parameter)=0]"
		[Register ("resetFieldValue", "()V", "GetResetFieldValueHandler")]
		public override unsafe void ResetFieldValue ()
		{
			// ()V means no arguments and no result.
			const string __id = "resetFieldValue.()V";
			// Dispatched the same way as IsFieldValid: non-virtual into Java when the object is a
			// managed subclass.
			_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, null);
		}

		// Metadata.xml XPath field reference: path="/api/package[@name='com.dorroro.sdk.ubform.sdk.field.model.common']/class[@name='BaseOptionForStringModel']/field[@name='CREATOR']"
		[Register ("CREATOR")]
		public static new global::Android.OS.IParcelableCreator? Creator {
			// Reads the static CREATOR field on every access; it hides the base class's Creator,
			// so this class's Parcelable creator is the one returned.
			get {
				const string __id = "CREATOR.Landroid/os/Parcelable$Creator;";
				var __v = _members.StaticFields.GetObjectValue (__id);
				// Wraps the field value as IParcelableCreator; the Parcelable contract uses it to
				// rebuild instances from a Parcel.
				return global::Java.Lang.Object.GetObject<global::Android.OS.IParcelableCreator> (__v.Handle, JniHandleOwnership.TransferLocalRef);
			}
		}
	}

	[global::Android.Runtime.Register ("com/dorroro/sdk/ubform/sdk/field/model/common/BaseOptionModel", DoNotGenerateAcw=true)]
	internal partial class BaseOptionModelInvoker : global::Com.Dorroro.Sdk.Ubform.Sdk.Field.Model.Common.BaseOptionModel {

		/// <summary>
		/// Used by the runtime to wrap a Java object whose managed type is given only as
		/// BaseOptionModel; transfer states reference ownership.
		/// </summary>
		public BaseOptionModelInvoker (IntPtr handle, JniHandleOwnership transfer) : base (handle, transfer) {}

		/// <summary>
		/// Keyed to the Java BaseOptionModel class but tied to the invoker type, so lookups resolve
		/// on the Java base class.
		/// </summary>
		static readonly JniPeerMembers _members = new XAPeerMembers ("com/dorroro/sdk/ubform/sdk/field/model/common/BaseOptionModel", typeof (BaseOptionModelInvoker));

		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			get { return _members; }
		}

		/// <summary>
		/// Only ThresholdType is overridden here; the class handle comes from the inherited
		/// implementation.
		/// </summary>
		protected override global::System.Type ThresholdType {
			get { return _members.ManagedPeerType; }
		}

		public override unsafe bool IsFieldValid {
			// Metadata.xml XPath method reference: path="/api/package[@name='com.dorroro.sdk.ubform.sdk.field.model.common']/class[@name='BaseOptionModel']/method[@name='isFieldValid' and count(parameter)=0]"
			[Register ("isFieldValid", "()Z", "GetIsFieldValidHandler")]
			get {
				const string __id = "isFieldValid.()Z";
				// Abstract invocation always dispatches virtually on the Java object, because the
				// Java subclass supplies the implementation and no non-virtual path applies.
				bool __rm = _members.InstanceMethods.InvokeAbstractBooleanMethod (__id, this, null);
				return __rm;
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.dorroro.sdk.ubform.sdk.field.model.common']/class[@name='BaseOptionModel']/method[@name='convertToJSON' and count(parameter)=0]"
		[Register ("convertToJSON", "()Ljava/lang/Object;", "GetConvertToJSONHandler")]
		public override unsafe global::Java.Lang.Object? ConvertToJSON ()
		{
			const string __id = "convertToJSON.()Ljava/lang/Object;";
			// Same virtual dispatch as IsFieldValid; the Object result's local reference is taken
			// over and wrapped, and null stays null.
			var __rm = _members.InstanceMethods.InvokeAbstractObjectMethod (__id, this, null);
			return global::Java.Lang.Object.GetObject<global::Java.Lang.Object> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.dorroro.sdk.ubform.sdk.field.model.common']/class[@name='BaseOptionModel']/method[@name='fieldValueToArrayString' and count(parameter)=0]"
		[Register ("fieldValueToArrayString", "()Ljava/util/List;", "GetFieldValueToArrayStringHandler")]
		protected override unsafe global::System.Collections.Generic.IList<string> FieldValueToArrayString ()
		{
			const string __id = "fieldValueToArrayString.()Ljava/util/List;";
			// Calls the Java subclass's list conversion, and the next line wraps the returned List
			// as strings.
			var __rm = _members.InstanceMethods.InvokeAbstractObjectMethod (__id, this, null);
			return global::Android.Runtime.JavaList<string>.FromJniHandle (__rm.Handle, JniHandleOwnership.TransferLocalRef);
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.dorroro.sdk.ubform.sdk.field.model.common']/class[@name='BaseOptionModel']/method[@name='resetFieldValue' and count(parameter)=0]"
		[Register ("resetFieldValue", "()V", "GetResetFieldValueHandler")]
		public override unsafe void ResetFieldValue ()
		{
			const string __id = "resetFieldValue.()V";
			// Virtual void call into whichever Java subclass the wrapped object belongs to.
			_members.InstanceMethods.InvokeAbstractVoidMethod (__id, this, null);
		}

	}

	// Metadata.xml XPath class reference: path="/api/package[@name='com.dorroro.sdk.ubform.sdk.field.model.common']/class[@name='BaseStringModel']"
	[global::Android.Runtime.Register ("com/dorroro/sdk/ubform/sdk/field/model/common/BaseStringModel", DoNotGenerateAcw=true)]
	public abstract partial class BaseStringModel : global::Com.Dorroro.Sdk.Ubform.Sdk.Field.Model.Common.FieldModel {
		/// <summary>
		/// Lookup table for the Java BaseStringModel class, built in the same way as
		/// BaseOptionForStringModel's.
		/// </summary>
		static readonly JniPeerMembers _members = new XAPeerMembers ("com/dorroro/sdk/ubform/sdk/field/model/common/BaseStringModel", typeof (BaseStringModel));

		/// <summary>
		/// Hides the FieldModel class reference with BaseStringModel's own.
		/// </summary>
		internal static new IntPtr class_ref {
			get {
				return _members.JniPeerType.PeerReference.Handle;
			}
		}

		/// <summary>
		/// Makes inherited helpers resolve members against BaseStringModel rather than FieldModel.
		/// </summary>
		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			get { return _members; }
		}

		/// <summary>
		/// Used with ThresholdType to tell an exact BaseStringModel peer from a managed subclass.
		/// </summary>
		protected override IntPtr ThresholdClass {
			get { return _members.JniPeerType.PeerReference.Handle; }
		}

		protected override global::System.Type ThresholdType {
			get { return _members.ManagedPeerType; }
		}

		/// <summary>
		/// Protected because the class is abstract: only subclasses and the invoker wrap existing
		/// Java objects this way.
		/// </summary>
		protected BaseStringModel (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
		{
		}
		// Metadata.xml XPath constructor reference: path="/api/package[@name='com.dorroro.sdk.ubform.sdk.field.model.common']/class[@name='BaseStringModel']/constructor[@name='BaseStringModel' and count(parameter)=1 and parameter[1][@type='android.os.Parcel']]"
		[Register (".ctor", "(Landroid/os/Parcel;)V", "")]
		protected unsafe BaseStringModel (global::Android.OS.Parcel? @in)
			: base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			// Skips creating a Java object when one is already bound to this peer.
			if (Handle != IntPtr.Zero)
				return;

			const string __id = "(Landroid/os/Parcel;)V";
			
			JniArgumentValue* __args = stackalloc JniArgumentValue [1];
			// A null Parcel reaches Java as a null reference.
			__args [0] = new JniArgumentValue ((@in == null) ? IntPtr.Zero : ((global::Java.Lang.Object) @in).Handle);
			var __r = _members.InstanceMethods.StartCreateInstance (__id, this.GetType (), __args);
			// Binds the new handle before the Java constructor completes, as in the option model
			// constructors.
			SetHandle (__r.Handle, JniHandleOwnership.TransferLocalRef);
			_members.InstanceMethods.FinishCreateInstance (__id, this, __args);
		}

		// Metadata.xml XPath constructor reference: path="/api/package[@name='com.dorroro.sdk.ubform.sdk.field.model.common']/class[@name='BaseStringModel']/constructor[@name='BaseStringModel' and count(parameter)=1 and parameter[1][@type='org.json.JSONObject']]"
		[Register (".ctor", "(Lorg/json/JSONObject;)V", "")]
		protected unsafe BaseStringModel (global::Org.Json.JSONObject? jsonObject)
			: base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			// Same guard against creating a second Java object for an already bound peer.
			if (Handle != IntPtr.Zero)
				return;

			const string __id = "(Lorg/json/JSONObject;)V";
			
			JniArgumentValue* __args = stackalloc JniArgumentValue [1];
			// A null jsonObject reaches Java as a null reference.
			__args [0] = new JniArgumentValue ((jsonObject == null) ? IntPtr.Zero : ((global::Java.Lang.Object) jsonObject).Handle);
			var __r = _members.InstanceMethods.StartCreateInstance (__id, this.GetType (), __args);
			// Binds the handle, then the next line runs the Java constructor with the JSONObject.
			SetHandle (__r.Handle, JniHandleOwnership.TransferLocalRef);
			_members.InstanceMethods.FinishCreateInstance (__id, this, __args);
		}

		/// <summary>
		/// Delegate kept alive for Java calls to isFieldValid on BaseStringModel subclasses.
		/// </summary>
		static Delegate cb_isFieldValid;
#pragma warning disable 0169
		/// <summary>
		/// Builds the isFieldValid callback on first request and caches it.
		/// </summary>
		static Delegate GetIsFieldValidHandler ()
		{
			if (cb_isFieldValid == null)
				cb_isFieldValid = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, bool>) n_IsFieldValid);
			return cb_isFieldValid;
		}

		/// <summary>
		/// Maps the Java receiver to its managed BaseStringModel peer and returns the managed
		/// property, so C# overrides answer Java callers.
		/// </summary>
		static bool n_IsFieldValid (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Dorroro.Sdk.Ubform.Sdk.Field.Model.Common.BaseStringModel __this = global::Java.Lang.Object.GetObject<global::Com.Dorroro.Sdk.Ubform.Sdk.Field.Model.Common.BaseStringModel> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			return __this.IsFieldValid;
		}
#pragma warning restore 0169

		public override unsafe bool IsFieldValid {
			// Metadata.xml XPath method reference: path="/api/package[@name='com.dorroro.sdk.ubform.sdk.field.model.common']/class[@name='BaseStringModel']/method[@name='isFieldValid' and count(parameter)=0]"
			[Register ("isFieldValid", "()Z", "GetIsFieldValidHandler")]
			get {
				const string __id = "isFieldValid.()Z";
				// Calls the Java isFieldValid, non-virtually when the object is a managed
				// subclass.
				bool __rm = _members.InstanceMethods.InvokeVirtualBooleanMethod (__id, this, null);
				return __rm;
			}
		}

		/// <summary>
		/// Delegate kept alive for Java calls to convertToJSON.
		/// </summary>
		static Delegate cb_convertToJSON;
#pragma warning disable 0169
		/// <summary>
		/// Builds the convertToJSON callback on first request.
		/// </summary>
		static Delegate GetConvertToJSONHandler ()
		{
			if (cb_convertToJSON == null)
				cb_convertToJSON = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_ConvertToJSON);
			return cb_convertToJSON;
		}

		/// <summary>
		/// Returns a fresh local reference to the managed result, or a null reference for null.
		/// </summary>
		static IntPtr n_ConvertToJSON (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Dorroro.Sdk.Ubform.Sdk.Field.Model.Common.BaseStringModel __this = global::Java.Lang.Object.GetObject<global::Com.Dorroro.Sdk.Ubform.Sdk.Field.Model.Common.BaseStringModel> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			return JNIEnv.ToLocalJniHandle (__this.ConvertToJSON ());
		}
#pragma warning restore 0169

		// Metadata.xml XPath method reference: path="/api/package[@name='com.dorroro.sdk.ubform.sdk.field.model.common']/class[@name='BaseStringModel']/method[@name='convertToJSON' and count(parameter)=0]"
		[Register ("convertToJSON", "()Ljava/lang/Object;", "GetConvertToJSONHandler")]
		public override unsafe global::Java.Lang.Object? ConvertToJSON ()
		{
			const string __id = "convertToJSON.()Ljava/lang/Object;";
			var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, null);
			// Wraps the returned java.lang.Object, taking ownership of its local reference.
			return global::Java.Lang.Object.GetObject<global::Java.Lang.Object> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
		}

		/// <summary>
		/// Delegate kept alive for Java calls to fieldValueToArrayString.
		/// </summary>
		static Delegate cb_fieldValueToArrayString;
#pragma warning disable 0169
		/// <summary>
		/// Builds the fieldValueToArrayString callback on first request.
		/// </summary>
		static Delegate GetFieldValueToArrayStringHandler ()
		{
			if (cb_fieldValueToArrayString == null)
				cb_fieldValueToArrayString = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_FieldValueToArrayString);
			return cb_fieldValueToArrayString;
		}

		/// <summary>
		/// Turns the managed list into a java.util.List handle for the Java caller.
		/// </summary>
		static IntPtr n_FieldValueToArrayString (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Dorroro.Sdk.Ubform.Sdk.Field.Model.Common.BaseStringModel __this = global::Java.Lang.Object.GetObject<global::Com.Dorroro.Sdk.Ubform.Sdk.Field.Model.Common.BaseStringModel> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			return global::Android.Runtime.JavaList<string>.ToLocalJniHandle (__this.FieldValueToArrayString ());
		}
#pragma warning restore 0169

		// Metadata.xml XPath method reference: path="/api/package[@name='com.dorroro.sdk.ubform.sdk.field.model.common']/class[@name='BaseStringModel']/method[@name='fieldValueToArrayString' and count(parameter)=0]"
		[Register ("fieldValueToArrayString", "()Ljava/util/List;", "GetFieldValueToArrayStringHandler")]
		protected override unsafe global::System.Collections.Generic.IList<string> FieldValueToArrayString ()
		{
			const string __id = "fieldValueToArrayString.()Ljava/util/List;";
			var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, null);
			// Wraps the returned java.util.List as IList<string>, taking ownership of its
			// reference.
			return global::Android.Runtime.JavaList<string>.FromJniHandle (__rm.Handle, JniHandleOwnership.TransferLocalRef);
		}

		/// <summary>
		/// Delegate kept alive for Java calls to resetFieldValue.
		/// </summary>
		static Delegate cb_resetFieldValue;
#pragma warning disable 0169
		/// <summary>
		/// Builds the resetFieldValue callback on first request.
		/// </summary>
		static Delegate GetResetFieldValueHandler ()
		{
			if (cb_resetFieldValue == null)
				cb_resetFieldValue = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr>) n_ResetFieldValue);
			return cb_resetFieldValue;
		}

		/// <summary>
		/// Forwards a Java resetFieldValue call to the managed override.
		/// </summary>
		static void n_ResetFieldValue (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Dorroro.Sdk.Ubform.Sdk.Field.Model.Common.BaseStringModel __this = global::Java.Lang.Object.GetObject<global::Com.Dorroro.Sdk.Ubform.Sdk.Field.Model.Common.BaseStringModel> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			__this.ResetFieldValue ();
		}
#pragma warning restore 0169

		// Metadata.xml XPath method reference: path="/api/package[@name='com.dorroro.sdk.ubform.sdk.field.model.common']/class[@name='BaseStringModel']/method[@name='resetFieldValue' and count(parameter)=0]"
		[Register ("resetFieldValue", "()V", "GetResetFieldValueHandler")]
		public override unsafe void ResetFieldValue ()
		{
			const string __id = "resetFieldValue.()V";
			// Runs the Java resetFieldValue with no arguments or result.
			_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, null);
		}
	}

	[global::Android.Runtime.Register ("com/dorroro/sdk/ubform/sdk/field/model/common/BaseStringModel", DoNotGenerateAcw=true)]
	internal partial class BaseStringModelInvoker : global::Com.Dorroro.Sdk.Ubform.Sdk.Field.Model.Common.BaseStringModel {

		/// <summary>
		/// Wraps Java BaseStringModel objects in a concrete type; it overrides no model members, so
		/// calls go through BaseStringModel's own virtual invocations.
		/// </summary>
		public BaseStringModelInvoker (IntPtr handle, JniHandleOwnership transfer) : base (handle, transfer) {}

		/// <summary>
		/// Uses the same Java class name as BaseStringModel's table but records the invoker as the
		/// managed type.
		/// </summary>
		static readonly JniPeerMembers _members = new XAPeerMembers ("com/dorroro/sdk/ubform/sdk/field/model/common/BaseStringModel", typeof (BaseStringModelInvoker));

		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			get { return _members; }
		}

		/// <summary>
		/// Reports the invoker as the threshold type, so the runtime compares dispatch decisions
		/// against this wrapper type.
		/// </summary>
		protected override global::System.Type ThresholdType {
			get { return _members.ManagedPeerType; }
		}

	}
}
