/*
 * Binds the Java StarModel class, a subclass of BaseIntegerModel, for managed use. It adds a
 * JSONObject constructor and its own isFieldValid entry point, and inherits the other members from
 * BaseIntegerModel. Managed reads of IsFieldValid go to Java through _members. Java calls reach a
 * managed override through GetIsFieldValidHandler and n_IsFieldValid.
 */
using Android.Runtime;
using Com.Dorroro.Sdk.Ubform.Sdk.Field.Model.Common;
using Java.Interop;
using Org.Json;
using System;

namespace Com.Dorroro.Sdk.Ubform.Sdk.Field.Model
{
	// Metadata.xml XPath class reference: path="/api/package[@name='com.dorroro.sdk.ubform.sdk.field.model']/class[@name='StarModel']"
	[global::Android.Runtime.Register ("com/dorroro/sdk/ubform/sdk/field/model/StarModel", DoNotGenerateAcw=true)]
	public class StarModel : global::Com.Dorroro.Sdk.Ubform.Sdk.Field.Model.Common.BaseIntegerModel {
		/// <summary>
		/// Java class name and managed type used to find StarModel's constructor, CREATOR field and
		/// isFieldValid.
		/// </summary>
		static readonly JniPeerMembers _members = new XAPeerMembers ("com/dorroro/sdk/ubform/sdk/field/model/StarModel", typeof (StarModel));

		// AIDL parcelable creator object: android.os.Parcelable.Creator
		[Register ("CREATOR")]
		public static new global::Android.OS.IParcelableCreator Creator {
			get {
				// Hides the base class's Creator with StarModel's own Java CREATOR field, which is
				// read again on every get.
				return global::Java.Lang.Object.GetObject<global::Android.OS.IParcelableCreator>(_members.StaticFields.GetObjectValue("CREATOR.Landroid/os/Parcelable$Creator;").Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

		internal new static IntPtr class_ref {
			get {
				return _members.JniPeerType.PeerReference.Handle;
			}
		}

		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			get { return _members; }
		}

	    /// <summary>
	    /// Wraps an existing Java StarModel; transfer decides whether this wrapper owns
	    /// javaReference.
	    /// </summary>
	    protected StarModel(IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}

		protected override IntPtr ThresholdClass {
			get { return _members.JniPeerType.PeerReference.Handle; }
		}

		protected override global::System.Type ThresholdType {
			get { return _members.ManagedPeerType; }
		}

		// Metadata.xml XPath constructor reference: path="/api/package[@name='com.dorroro.sdk.ubform.sdk.field.model']/class[@name='StarModel']/constructor[@name='StarModel' and count(parameter)=1 and parameter[1][@type='org.json.JSONObject']]"
		[Register (".ctor", "(Lorg/json/JSONObject;)V", "")]
		public unsafe StarModel (global::Org.Json.JSONObject jsonObject)
			: base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			// Creation is skipped when a handle is already set, which happens when this peer is
			// attached to a Java object created first.
			if (Handle != IntPtr.Zero)
				return;

			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue ((jsonObject == null) ? IntPtr.Zero : ((global::Java.Lang.Object) jsonObject).Handle);
				// Creates the Java object for GetType() and binds it to this peer before
				// FinishCreateInstance runs the (JSONObject) constructor. A null jsonObject is
				// passed on as a Java null.
				var __r = _members.InstanceMethods.StartCreateInstance ("(Lorg/json/JSONObject;)V", GetType (), __args);
				SetHandle (__r.Handle, JniHandleOwnership.TransferLocalRef);
				_members.InstanceMethods.FinishCreateInstance ("(Lorg/json/JSONObject;)V", this, __args);
			} finally {
			}
		}

		static Delegate cb_isFieldValid;
		/// <summary>
		/// Lazily builds and caches the callback the runtime registers for isFieldValid when a
		/// managed subclass overrides IsFieldValid.
		/// </summary>
		static Delegate GetIsFieldValidHandler ()
		{
			if (cb_isFieldValid == null)
				cb_isFieldValid = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, bool>) n_IsFieldValid);

			return cb_isFieldValid;
		}

		/// <summary>
		/// Finds the managed peer for the Java object, without owning the reference, and returns
		/// its IsFieldValid.
		/// </summary>
		static bool n_IsFieldValid (IntPtr jnienv, IntPtr native__this)
		{
			StarModel __this = global::Java.Lang.Object.GetObject<global::Com.Dorroro.Sdk.Ubform.Sdk.Field.Model.StarModel> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return __this.IsFieldValid;
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.dorroro.sdk.ubform.sdk.field.model']/class[@name='StarModel']/method[@name='isFieldValid' and count(parameter)=0]"
		public override unsafe bool IsFieldValid {
			[Register ("isFieldValid", "()Z", "GetIsFieldValidHandler")]
			get {
				const string __id = "isFieldValid.()Z";
				try {
					// This is a virtual call into Java. From a managed subclass, it runs
					// StarModel's Java method directly, so base.IsFieldValid in an override does
					// not recurse.
					var __rm = _members.InstanceMethods.InvokeVirtualBooleanMethod (__id, this, null);
					return __rm;
				} finally {
				}
			}
		}
	}
}
