/*
 * Lets managed code create and use the Java BaseOptionForIntegerModel class, and lets managed
 * subclasses override its field methods. Managed calls on the overridable members go through
 * _members to the Java method with the same name and JNI signature. Calls in the other direction
 * start from the Register attribute on each member. That attribute names a GetXHandler method,
 * which hands out a cached delegate. The delegate's n_ method finds the managed peer of the Java
 * object and runs the managed member. Instances are built from a Parcel, from a JSONObject, or
 * around an existing Java handle.
 */
using Android.Runtime;
using Java.Interop;
using System;
using System.Collections.Generic;
using Android.OS;
using Org.Json;

namespace Com.Dorroro.Sdk.Ubform.Sdk.Field.Model.Common {
	// Metadata.xml XPath class reference: path="/api/package[@name='com.dorroro.sdk.ubform.sdk.field.model.common']/class[@name='BaseOptionForIntegerModel']"
	[global::Android.Runtime.Register ("com/dorroro/sdk/ubform/sdk/field/model/common/BaseOptionForIntegerModel", DoNotGenerateAcw=true)]
	public class BaseOptionForIntegerModel : global::Com.Dorroro.Sdk.Ubform.Sdk.Field.Model.Common.BaseOptionModel {
		/// <summary>
		/// Holds the Java class name and managed type that every field, method and constructor call
		/// below is looked up through, so the name must match the Java class exactly.
		/// </summary>
		static readonly JniPeerMembers _members = new XAPeerMembers ("com/dorroro/sdk/ubform/sdk/field/model/common/BaseOptionForIntegerModel", typeof (BaseOptionForIntegerModel));

		// AIDL parcelable creator object: android.os.Parcelable.Creator
		// Metadata.xml XPath field reference: path="/api/package[@name='com.dorroro.sdk.ubform.sdk.field.model.common']/class[@name='BaseOptionForIntegerModel']/field[@name='CREATOR']"
		[Register ("CREATOR")]
		public static new global::Android.OS.IParcelableCreator Creator {
			get {
				// Reads the Java static CREATOR field again on every access and wraps it;
				// TransferLocalRef hands the local reference from the field read over to the
				// wrapper.
				return global::Java.Lang.Object.GetObject<global::Android.OS.IParcelableCreator>(_members.StaticFields.GetObjectValue("CREATOR.Landroid/os/Parcelable$Creator;").Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

		/// <summary>
		/// Hides the inherited class_ref so code in this assembly gets the handle of this Java
		/// class rather than that of BaseOptionModel.
		/// </summary>
		internal new static IntPtr class_ref {
			get {
				return _members.JniPeerType.PeerReference.Handle;
			}
		}

		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			get { return _members; }
		}

		/// <summary>
		/// ThresholdClass and ThresholdType name the Java class and managed type these members are
		/// declared on; the runtime compares them with an instance's real type when it picks how to
		/// dispatch.
		/// </summary>
		protected override IntPtr ThresholdClass {
			get { return _members.JniPeerType.PeerReference.Handle; }
		}

		protected override global::System.Type ThresholdType {
			get { return _members.ManagedPeerType; }
		}

		/// <summary>
		/// Wraps a Java object that already exists; transfer says whether this wrapper takes over
		/// the reference in javaReference.
		/// </summary>
		protected BaseOptionForIntegerModel(IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}

		// Metadata.xml XPath constructor reference: path="/api/package[@name='com.dorroro.sdk.ubform.sdk.field.model.common']/class[@name='BaseOptionForIntegerModel']/constructor[@name='BaseOptionForIntegerModel' and count(parameter)=1 and parameter[1][@type='android.os.Parcel']]"
		[Register (".ctor", "(Landroid/os/Parcel;)V", "")]
		protected unsafe BaseOptionForIntegerModel (global::Android.OS.Parcel @in)
			: base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			// A handle is already present when this managed peer is being attached to a Java
			// object created elsewhere, so no second Java object may be made. The constructor is
			// protected, so only subclasses build from a Parcel.
			if (Handle != IntPtr.Zero)
				return;

			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				// A null Parcel is handed to Java as a null reference rather than rejected here.
				__args [0] = new JniArgumentValue ((@in == null) ? IntPtr.Zero : ((global::Java.Lang.Object) @in).Handle);
				// StartCreateInstance makes the Java object for GetType(), so a managed subclass
				// gets its own Java class. SetHandle then binds this peer to that object and takes
				// over the local reference. FinishCreateInstance completes the (Parcel)
				// constructor call with the same arguments.
				var __r = _members.InstanceMethods.StartCreateInstance ("(Landroid/os/Parcel;)V", GetType (), __args);
				SetHandle (__r.Handle, JniHandleOwnership.TransferLocalRef);
				_members.InstanceMethods.FinishCreateInstance ("(Landroid/os/Parcel;)V", this, __args);
			} finally {
			}
		}

		// Metadata.xml XPath constructor reference: path="/api/package[@name='com.dorroro.sdk.ubform.sdk.field.model.common']/class[@name='BaseOptionForIntegerModel']/constructor[@name='BaseOptionForIntegerModel' and count(parameter)=1 and parameter[1][@type='org.json.JSONObject']]"
		[Register (".ctor", "(Lorg/json/JSONObject;)V", "")]
		public unsafe BaseOptionForIntegerModel (global::Org.Json.JSONObject jsonObject)
			: base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			// Same attach check as above; unlike the Parcel constructor, this one is public, so
			// any caller may build a model from a JSONObject.
			if (Handle != IntPtr.Zero)
				return;

			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue ((jsonObject == null) ? IntPtr.Zero : ((global::Java.Lang.Object) jsonObject).Handle);
				var __r = _members.InstanceMethods.StartCreateInstance ("(Lorg/json/JSONObject;)V", GetType (), __args);
				SetHandle (__r.Handle, JniHandleOwnership.TransferLocalRef);
				_members.InstanceMethods.FinishCreateInstance ("(Lorg/json/JSONObject;)V", this, __args);
			} finally {
			}
		}

		/// <summary>
		/// Cached callback for Java calls to isFieldValid; it is created on the first request and
		/// reused after that.
		/// </summary>
		static Delegate cb_isFieldValid;
		/// <summary>
		/// Named as the third argument of the Register attribute on IsFieldValid, so the runtime
		/// asks this method for the callback when a managed subclass overrides that member.
		/// </summary>
		static Delegate GetIsFieldValidHandler ()
		{
			if (cb_isFieldValid == null)
				cb_isFieldValid = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, bool>) n_IsFieldValid);

			return cb_isFieldValid;
		}

		/// <summary>
		/// Runs when Java calls isFieldValid on an object that has a managed peer. It looks the
		/// peer up without taking ownership of native__this and returns the managed IsFieldValid,
		/// which may be an override.
		/// </summary>
		static bool n_IsFieldValid (IntPtr jnienv, IntPtr native__this)
		{
			BaseOptionForIntegerModel __this = global::Java.Lang.Object.GetObject<global::Com.Dorroro.Sdk.Ubform.Sdk.Field.Model.Common.BaseOptionForIntegerModel> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return __this.IsFieldValid;
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.dorroro.sdk.ubform.sdk.field.model.common']/class[@name='BaseOptionForIntegerModel']/method[@name='isFieldValid' and count(parameter)=0]"
		public override unsafe bool IsFieldValid {
			[Register ("isFieldValid", "()Z", "GetIsFieldValidHandler")]
			get {
				const string __id = "isFieldValid.()Z";
				try {
					// Normally dispatches virtually to the Java object's isFieldValid. For a
					// managed subclass, the call goes nonvirtually to this class's Java method, so
					// an override that calls base.IsFieldValid does not loop back into itself.
					var __rm = _members.InstanceMethods.InvokeVirtualBooleanMethod (__id, this, null);
					return __rm;
				} finally {
				}
			}
		}

		static Delegate cb_convertToJSON;
		static Delegate GetConvertToJSONHandler ()
		{
			if (cb_convertToJSON == null)
				cb_convertToJSON = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_ConvertToJSON);

			return cb_convertToJSON;
		}

		static IntPtr n_ConvertToJSON (IntPtr jnienv, IntPtr native__this)
		{
			BaseOptionForIntegerModel __this = global::Java.Lang.Object.GetObject<global::Com.Dorroro.Sdk.Ubform.Sdk.Field.Model.Common.BaseOptionForIntegerModel> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// Hands the managed result back to Java as a new local reference.
			return JNIEnv.ToLocalJniHandle (__this.ConvertToJSON ());
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.dorroro.sdk.ubform.sdk.field.model.common']/class[@name='BaseOptionForIntegerModel']/method[@name='convertToJSON' and count(parameter)=0]"
		[Register ("convertToJSON", "()Ljava/lang/Object;", "GetConvertToJSONHandler")]
		public override unsafe global::Java.Lang.Object ConvertToJSON ()
		{
			const string __id = "convertToJSON.()Ljava/lang/Object;";
			try {
				var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, null);
				// The Java method is declared to return Object, so the result is wrapped as a
				// plain Java.Lang.Object and callers must convert it to the type they expect.
				return global::Java.Lang.Object.GetObject<global::Java.Lang.Object> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			} finally {
			}
		}

		static Delegate cb_fieldValueToArrayString;
		static Delegate GetFieldValueToArrayStringHandler ()
		{
			if (cb_fieldValueToArrayString == null)
				cb_fieldValueToArrayString = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_FieldValueToArrayString);

			return cb_fieldValueToArrayString;
		}

		static IntPtr n_FieldValueToArrayString (IntPtr jnienv, IntPtr native__this)
		{
			BaseOptionForIntegerModel __this = global::Java.Lang.Object.GetObject<global::Com.Dorroro.Sdk.Ubform.Sdk.Field.Model.Common.BaseOptionForIntegerModel> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// Turns the managed list returned by the override into a Java List reference for the
			// Java caller.
			return Android.Runtime.JavaList<string>.ToLocalJniHandle (__this.FieldValueToArrayString ());
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.dorroro.sdk.ubform.sdk.field.model.common']/class[@name='BaseOptionForIntegerModel']/method[@name='fieldValueToArrayString' and count(parameter)=0]"
		[Register ("fieldValueToArrayString", "()Ljava/util/List;", "GetFieldValueToArrayStringHandler")]
		protected override unsafe global::System.Collections.Generic.IList<string> FieldValueToArrayString ()
		{
			// The member is protected, so only subclasses call it from managed code; Java callers
			// still reach an override through n_FieldValueToArrayString.
			const string __id = "fieldValueToArrayString.()Ljava/util/List;";
			try {
				var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, null);
				// The Java List is wrapped as an IList<string> that takes over the local reference
				// returned by the call.
				return Android.Runtime.JavaList<string>.FromJniHandle (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			} finally {
			}
		}

		static Delegate cb_resetFieldValue;
		static Delegate GetResetFieldValueHandler ()
		{
			if (cb_resetFieldValue == null)
				cb_resetFieldValue = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr>) n_ResetFieldValue);

			return cb_resetFieldValue;
		}

		static void n_ResetFieldValue (IntPtr jnienv, IntPtr native__this)
		{
			BaseOptionForIntegerModel __this = global::Java.Lang.Object.GetObject<global::Com.Dorroro.Sdk.Ubform.Sdk.Field.Model.Common.BaseOptionForIntegerModel> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// Java calls to resetFieldValue land here and run the managed ResetFieldValue, which
			// may be a subclass override.
			__this.ResetFieldValue ();
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.dorroro.sdk.ubform.sdk.field.model.common']/class[@name='BaseOptionForIntegerModel']/method[@name='resetFieldValue' and count(parameter)=0]"
		[Register ("resetFieldValue", "()V", "GetResetFieldValueHandler")]
		public override unsafe void ResetFieldValue ()
		{
			const string __id = "resetFieldValue.()V";
			try {
				_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, null);
			} finally {
			}
		}
	}
}
