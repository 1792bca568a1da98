/*
 * Exposes an abstract Java integer-field model class to .NET through JNI. Its constructors create
 * the Java peer from a Parcel or a JSONObject, and the three overridden methods forward calls to
 * the matching Java virtual methods. Static n_ callbacks go the other way: Java calls them, and
 * they dispatch into managed overrides. All members share one peer-members table, and each handler
 * getter lazily builds and caches its delegate.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Android.Runtime;
using Java.Interop;

namespace Com.Dorroro.Sdk.Ubform.Sdk.Field.Model.Common {

	// Metadata.xml XPath class reference: path="/api/package[@name='com.dorroro.sdk.ubform.sdk.field.model.common']/class[@name='BaseIntegerModel']"
	[global::Android.Runtime.Register ("com/dorroro/sdk/ubform/sdk/field/model/common/BaseIntegerModel", DoNotGenerateAcw=true)]
	public abstract class BaseIntegerModel : global::Com.Dorroro.Sdk.Ubform.Sdk.Field.Model.Common.FieldModel {
		/// <summary>
		/// Holds the JNI class lookup and method-call plumbing used by every member below; the
		/// class name must match the Java class or every lookup fails.
		/// </summary>
		static readonly JniPeerMembers _members = new XAPeerMembers ("com/dorroro/sdk/ubform/sdk/field/model/common/BaseIntegerModel", typeof (BaseIntegerModel));

		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			get { return _members; }
		}

		protected override IntPtr ThresholdClass {
			get { return _members.JniPeerType.PeerReference.Handle; }
		}

		protected override global::System.Type ThresholdType {
			get { return _members.ManagedPeerType; }
		}

		internal static IntPtr class_ref {
			get {
				return _members.JniPeerType.PeerReference.Handle;
			}
		}

		/// <summary>
		/// Wraps an existing Java object handle without creating a new Java instance; transfer
		/// tells the runtime whether to take over the reference.
		/// </summary>
		protected BaseIntegerModel (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}

		// Metadata.xml XPath constructor reference: path="/api/package[@name='com.dorroro.sdk.ubform.sdk.field.model.common']/class[@name='BaseIntegerModel']/constructor[@name='BaseIntegerModel' and count(parameter)=1 and parameter[1][@type='android.os.Parcel']]"
		[Register (".ctor", "(Landroid/os/Parcel;)V", "")]
		protected unsafe BaseIntegerModel (global::Android.OS.Parcel? @in) : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			// A non-zero handle means this object is already bound to a Java peer, so creating a
			// second one is skipped.
			if (Handle != IntPtr.Zero)
				return;

			JniArgumentValue* __args = stackalloc JniArgumentValue [1];
			// A null Parcel is passed to Java as a null reference (IntPtr.Zero).
			__args [0] = new JniArgumentValue (((object) @in) == null ? IntPtr.Zero : ((global::Java.Lang.Object) @in).Handle);
			// Passing the runtime type rather than BaseIntegerModel lets a managed subclass be
			// instantiated through its own Java class.
			var __r = _members.InstanceMethods.StartCreateInstance ("(Landroid/os/Parcel;)V", ((object) this).GetType (), __args);
			// The handle is set before FinishCreateInstance, so calls that Java makes back into
			// this object during construction can find the managed peer.
			SetHandle (__r.Handle, JniHandleOwnership.TransferLocalRef);
			_members.InstanceMethods.FinishCreateInstance ("(Landroid/os/Parcel;)V", this, __args);
		}

		// Metadata.xml XPath constructor reference: path="/api/package[@name='com.dorroro.sdk.ubform.sdk.field.model.common']/class[@name='BaseIntegerModel']/constructor[@name='BaseIntegerModel' and count(parameter)=1 and parameter[1][@type='org.json.JSONObject']]"
		[Register (".ctor", "(Lorg/json/JSONObject;)V", "")]
		protected unsafe BaseIntegerModel (global::Org.Json.JSONObject? jsonObject) : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			if (Handle != IntPtr.Zero)
				return;

			// Same sequence as the Parcel constructor; a null jsonObject becomes a Java null
			// argument.
			JniArgumentValue* __args = stackalloc JniArgumentValue [1];
			__args [0] = new JniArgumentValue (((object) jsonObject) == null ? IntPtr.Zero : ((global::Java.Lang.Object) jsonObject).Handle);
			var __r = _members.InstanceMethods.StartCreateInstance ("(Lorg/json/JSONObject;)V", ((object) this).GetType (), __args);
			SetHandle (__r.Handle, JniHandleOwnership.TransferLocalRef);
			_members.InstanceMethods.FinishCreateInstance ("(Lorg/json/JSONObject;)V", this, __args);
		}

		static Delegate? cb_convertToJSON;
#pragma warning disable 0169
		/// <summary>
		/// Named in the Register attribute below; the runtime calls it once to bind Java's
		/// convertToJSON to n_ConvertToJSON, and later calls reuse the cached delegate.
		/// </summary>
		static Delegate GetConvertToJSONHandler ()
		{
			if (cb_convertToJSON == null)
				cb_convertToJSON = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_ConvertToJSON);
			return cb_convertToJSON;
		}

		static IntPtr n_ConvertToJSON (IntPtr jnienv, IntPtr native__this)
		{
			// Finds the managed peer for the Java this without taking ownership of the borrowed
			// reference.
			global::Com.Dorroro.Sdk.Ubform.Sdk.Field.Model.Common.BaseIntegerModel __this = global::Java.Lang.Object.GetObject<global::Com.Dorroro.Sdk.Ubform.Sdk.Field.Model.Common.BaseIntegerModel> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			// The result is returned as a new local reference that the Java caller takes over.
			return JNIEnv.ToLocalJniHandle (__this.ConvertToJSON ());
		}
#pragma warning restore 0169

		[Register ("convertToJSON", "()Ljava/lang/Object;", "GetConvertToJSONHandler")]
		public override unsafe global::Java.Lang.Object? ConvertToJSON ()
		{
			// Virtual dispatch means a Java subclass override runs. TransferLocalRef makes the
			// wrapper take over and release the returned local reference.
			return global::Java.Lang.Object.GetObject<global::Java.Lang.Object> (_members.InstanceMethods.InvokeVirtualObjectMethod ("convertToJSON.()Ljava/lang/Object;", this, null).Handle, JniHandleOwnership.TransferLocalRef);
		}

		static Delegate? cb_fieldValueToArrayString;
#pragma warning disable 0169
		static Delegate GetFieldValueToArrayStringHandler ()
		{
			if (cb_fieldValueToArrayString == null)
				cb_fieldValueToArrayString = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_FieldValueToArrayString);
			return cb_fieldValueToArrayString;
		}

		static IntPtr n_FieldValueToArrayString (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Dorroro.Sdk.Ubform.Sdk.Field.Model.Common.BaseIntegerModel __this = global::Java.Lang.Object.GetObject<global::Com.Dorroro.Sdk.Ubform.Sdk.Field.Model.Common.BaseIntegerModel> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			// Copies the managed string list into a Java list and hands back a local reference to
			// it.
			return global::Android.Runtime.JavaList<string>.ToLocalJniHandle (__this.FieldValueToArrayString ());
		}
#pragma warning restore 0169

		[Register ("fieldValueToArrayString", "()Ljava/util/List;", "GetFieldValueToArrayStringHandler")]
		protected override unsafe global::System.Collections.Generic.IList<string>? FieldValueToArrayString ()
		{
			// Wraps the returned java.util.List as an IList<string>; a null Java result gives
			// null.
			return global::Android.Runtime.JavaList<string>.FromJniHandle (_members.InstanceMethods.InvokeVirtualObjectMethod ("fieldValueToArrayString.()Ljava/util/List;", this, null).Handle, JniHandleOwnership.TransferLocalRef);
		}

		static Delegate? cb_resetFieldValue;
#pragma warning disable 0169
		static Delegate GetResetFieldValueHandler ()
		{
			if (cb_resetFieldValue == null)
				cb_resetFieldValue = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr>) n_ResetFieldValue);
			return cb_resetFieldValue;
		}

		/// <summary>
		/// Entry point for Java calls to resetFieldValue, routed to the managed override.
		/// </summary>
		static void n_ResetFieldValue (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Dorroro.Sdk.Ubform.Sdk.Field.Model.Common.BaseIntegerModel __this = global::Java.Lang.Object.GetObject<global::Com.Dorroro.Sdk.Ubform.Sdk.Field.Model.Common.BaseIntegerModel> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			__this.ResetFieldValue ();
		}
#pragma warning restore 0169

		[Register ("resetFieldValue", "()V", "GetResetFieldValueHandler")]
		public override unsafe void ResetFieldValue ()
		{
			// Void call with no arguments, so null is passed for the argument array.
			_members.InstanceMethods.InvokeVirtualVoidMethod ("resetFieldValue.()V", this, null);
		}

	}
}
