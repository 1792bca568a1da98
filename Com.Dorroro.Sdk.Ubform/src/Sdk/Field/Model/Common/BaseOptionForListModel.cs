/*
 * Binds the Java BaseOptionForListModel class for managed use, with the same shape as the integer
 * option model: each overridable member is called in Java through _members by name and JNI
 * signature. A Register attribute on each member points Java back to a lazily cached delegate,
 * whose n_ method runs the managed member on the peer. New objects come from a Parcel or a
 * JSONObject through a two-step creation. Wrappers around existing objects come from a handle.
 */
using Android.Runtime;
using Java.Interop;
using System;
using System.Collections.Generic;
using Android.OS;
using Org.Json;

namespace Com.Dorroro.Sdk.Ubform.Sdk.Field.Model.Common {
	// Metadata.xml XPath class reference: path="/api/package[@name='com.dorroro.sdk.ubform.sdk.field.model.common']/class[@name='BaseOptionForListModel']"
	[global::Android.Runtime.Register ("com/dorroro/sdk/ubform/sdk/field/model/common/BaseOptionForListModel", DoNotGenerateAcw=true)]
	public class BaseOptionForListModel : global::Com.Dorroro.Sdk.Ubform.Sdk.Field.Model.Common.BaseOptionModel {
		/// <summary>
		/// Lookup table for this Java class; the class name string must match the Java class for
		/// any field or method lookup to succeed.
		/// </summary>
		static readonly JniPeerMembers _members = new XAPeerMembers ("com/dorroro/sdk/ubform/sdk/field/model/common/BaseOptionForListModel", typeof (BaseOptionForListModel));

		// AIDL parcelable creator object: android.os.Parcelable.Creator
		// Metadata.xml XPath field reference: path="/api/package[@name='com.dorroro.sdk.ubform.sdk.field.model.common']/class[@name='BaseOptionForListModel']/field[@name='CREATOR']"
		[Register ("CREATOR")]
		public static new global::Android.OS.IParcelableCreator Creator {
			get {
				// Each read of Creator fetches the static CREATOR field from Java again; the
				// wrapper takes over the local reference the read produced.
				return global::Java.Lang.Object.GetObject<global::Android.OS.IParcelableCreator>(_members.StaticFields.GetObjectValue("CREATOR.Landroid/os/Parcelable$Creator;").Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

		/// <summary>
		/// Replaces the base class's class_ref so that this class's own Java class handle is
		/// returned.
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
		/// The runtime compares these with the instance's real type to tell whether the object is
		/// this class or a managed subclass.
		/// </summary>
		protected override IntPtr ThresholdClass {
			get { return _members.JniPeerType.PeerReference.Handle; }
		}

		protected override global::System.Type ThresholdType {
			get { return _members.ManagedPeerType; }
		}

		/// <summary>
		/// Used when a Java object already exists and only a managed wrapper is needed.
		/// </summary>
		protected BaseOptionForListModel(IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}

		// Metadata.xml XPath constructor reference: path="/api/package[@name='com.dorroro.sdk.ubform.sdk.field.model.common']/class[@name='BaseOptionForListModel']/constructor[@name='BaseOptionForListModel' and count(parameter)=1 and parameter[1][@type='android.os.Parcel']]"
		[Register (".ctor", "(Landroid/os/Parcel;)V", "")]
		public unsafe BaseOptionForListModel (global::Android.OS.Parcel @in)
			: base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			// If a handle is set, the Java object was created before this managed peer, so the
			// constructor must not make another. This Parcel constructor is public here, unlike
			// the one in the integer option model.
			if (Handle != IntPtr.Zero)
				return;

			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				// A null Parcel reaches Java as a null reference.
				__args [0] = new JniArgumentValue ((@in == null) ? IntPtr.Zero : ((global::Java.Lang.Object) @in).Handle);
				// The object is first created for GetType(), then bound to this peer with
				// SetHandle, which owns the local reference. Only after that does
				// FinishCreateInstance complete the (Parcel) constructor.
				var __r = _members.InstanceMethods.StartCreateInstance ("(Landroid/os/Parcel;)V", GetType (), __args);
				SetHandle (__r.Handle, JniHandleOwnership.TransferLocalRef);
				_members.InstanceMethods.FinishCreateInstance ("(Landroid/os/Parcel;)V", this, __args);
			} finally {
			}
		}

		// Metadata.xml XPath constructor reference: path="/api/package[@name='com.dorroro.sdk.ubform.sdk.field.model.common']/class[@name='BaseOptionForListModel']/constructor[@name='BaseOptionForListModel' and count(parameter)=1 and parameter[1][@type='org.json.JSONObject']]"
		[Register (".ctor", "(Lorg/json/JSONObject;)V", "")]
		public unsafe BaseOptionForListModel (global::Org.Json.JSONObject jsonObject)
			: base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			// Skips creation for a peer being attached to an existing Java object, just as the
			// Parcel constructor does.
			if (Handle != IntPtr.Zero)
				return;

			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				// A null jsonObject becomes a Java null argument.
				__args [0] = new JniArgumentValue ((jsonObject == null) ? IntPtr.Zero : ((global::Java.Lang.Object) jsonObject).Handle);
				var __r = _members.InstanceMethods.StartCreateInstance ("(Lorg/json/JSONObject;)V", GetType (), __args);
				SetHandle (__r.Handle, JniHandleOwnership.TransferLocalRef);
				_members.InstanceMethods.FinishCreateInstance ("(Lorg/json/JSONObject;)V", this, __args);
			} finally {
			}
		}

		/// <summary>
		/// Holds the isFieldValid callback once created, so every later registration reuses the
		/// same delegate.
		/// </summary>
		static Delegate cb_isFieldValid;
		/// <summary>
		/// The runtime calls this method by the name given in the Register attribute on
		/// IsFieldValid when it needs the native callback.
		/// </summary>
		static Delegate GetIsFieldValidHandler ()
		{
			if (cb_isFieldValid == null)
				cb_isFieldValid = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, bool>) n_IsFieldValid);

			return cb_isFieldValid;
		}

		/// <summary>
		/// Java-to-managed entry for isFieldValid: finds the peer for native__this without owning
		/// that reference and returns its IsFieldValid.
		/// </summary>
		static bool n_IsFieldValid (IntPtr jnienv, IntPtr native__this)
		{
			BaseOptionForListModel __this = global::Java.Lang.Object.GetObject<global::Com.Dorroro.Sdk.Ubform.Sdk.Field.Model.Common.BaseOptionForListModel> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return __this.IsFieldValid;
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.dorroro.sdk.ubform.sdk.field.model.common']/class[@name='BaseOptionForListModel']/method[@name='isFieldValid' and count(parameter)=0]"
		public override unsafe bool IsFieldValid {
			[Register ("isFieldValid", "()Z", "GetIsFieldValidHandler")]
			get {
				const string __id = "isFieldValid.()Z";
				try {
					// For a managed subclass, this call goes straight to BaseOptionForListModel's
					// Java method rather than dispatching virtually. A base.IsFieldValid call from
					// an override therefore reaches Java instead of the override.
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
			BaseOptionForListModel __this = global::Java.Lang.Object.GetObject<global::Com.Dorroro.Sdk.Ubform.Sdk.Field.Model.Common.BaseOptionForListModel> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// The managed ConvertToJSON result is returned to Java as a fresh local reference.
			return JNIEnv.ToLocalJniHandle (__this.ConvertToJSON ());
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.dorroro.sdk.ubform.sdk.field.model.common']/class[@name='BaseOptionForListModel']/method[@name='convertToJSON' and count(parameter)=0]"
		[Register ("convertToJSON", "()Ljava/lang/Object;", "GetConvertToJSONHandler")]
		public override unsafe global::Java.Lang.Object ConvertToJSON ()
		{
			const string __id = "convertToJSON.()Ljava/lang/Object;";
			try {
				var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, null);
				// The Java return type is Object, so only a Java.Lang.Object comes back, and
				// callers must cast it themselves.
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
			BaseOptionForListModel __this = global::Java.Lang.Object.GetObject<global::Com.Dorroro.Sdk.Ubform.Sdk.Field.Model.Common.BaseOptionForListModel> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// Converts the override's IList<string> into a Java List handle that Java can use.
			return Android.Runtime.JavaList<string>.ToLocalJniHandle (__this.FieldValueToArrayString ());
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.dorroro.sdk.ubform.sdk.field.model.common']/class[@name='BaseOptionForListModel']/method[@name='fieldValueToArrayString' and count(parameter)=0]"
		[Register ("fieldValueToArrayString", "()Ljava/util/List;", "GetFieldValueToArrayStringHandler")]
		protected override unsafe global::System.Collections.Generic.IList<string> FieldValueToArrayString ()
		{
			// Callable only from subclasses on the managed side; Java reaches an override through
			// the registered callback.
			const string __id = "fieldValueToArrayString.()Ljava/util/List;";
			try {
				var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, null);
				// Wraps the returned Java List as an IList<string>, taking over its local
				// reference.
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
			BaseOptionForListModel __this = global::Java.Lang.Object.GetObject<global::Com.Dorroro.Sdk.Ubform.Sdk.Field.Model.Common.BaseOptionForListModel> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// Runs the managed ResetFieldValue, possibly an override, when Java calls
			// resetFieldValue.
			__this.ResetFieldValue ();
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.dorroro.sdk.ubform.sdk.field.model.common']/class[@name='BaseOptionForListModel']/method[@name='resetFieldValue' and count(parameter)=0]"
		[Register ("resetFieldValue", "()V", "GetResetFieldValueHandler")]
		public override unsafe void ResetFieldValue ()
		{
			const string __id = "resetFieldValue.()V";
			try {
				// Returns nothing; the call's effect is whatever the Java resetFieldValue changes
				// on this object.
				_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, null);
			} finally {
			}
		}
	}
}
