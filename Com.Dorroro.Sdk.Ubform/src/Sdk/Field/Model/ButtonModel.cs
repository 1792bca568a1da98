/*
 * Wraps a Java model class that extends BaseStringModel, adds cancel and continue texts, is built
 * from a JSONObject and can be parcelled through its CREATOR field. Managed code reads CancelText
 * and ContinueText through virtual JNI calls. The static n_ callbacks let Java reach a managed
 * subclass's overrides of the same getters. The handler methods named in the Register attributes
 * create those callbacks lazily and cache them in the cb_ fields.
 */
using System;
using Android.OS;
using Java.Lang;
using Org.Json;

namespace Com.Dorroro.Sdk.Ubform.Sdk.Field.Model
{
	[global::Android.Runtime.Register("com/dorroro/sdk/ubform/sdk/field/model/ButtonModel", DoNotGenerateAcw = true)]
	public class ButtonModel : global::Com.Dorroro.Sdk.Ubform.Sdk.Field.Model.Common.BaseStringModel
	{
		private static readonly global::Java.Interop.JniPeerMembers _members = new global::Android.Runtime.XAPeerMembers("com/dorroro/sdk/ubform/sdk/field/model/ButtonModel", typeof(ButtonModel));

		/// <summary>
		/// Cached callback delegates, created on first request by the matching Get...Handler method
		/// and reused after that.
		/// </summary>
		private static global::System.Delegate cb_getCancelText;
		private static global::System.Delegate cb_getContinueText;

		[global::Android.Runtime.Register("CREATOR")]
		public static IParcelableCreator Creator
		{
			get
			{
				// Reads the Java CREATOR field, the object Android uses to rebuild a ButtonModel
				// from a Parcel. Each access returns a fresh wrapper.
				return global::Java.Lang.Object.GetObject<IParcelableCreator>(_members.StaticFields.GetObjectValue("CREATOR.Landroid/os/Parcelable$Creator;").Handle, global::Android.Runtime.JniHandleOwnership.TransferLocalRef);
			}
		}

		internal static global::System.IntPtr class_ref
		{
			get
			{
				return _members.JniPeerType.PeerReference.Handle;
			}
		}

		public override global::Java.Interop.JniPeerMembers JniPeerMembers
		{
			get
			{
				return _members;
			}
		}

		protected override global::System.IntPtr ThresholdClass
		{
			get
			{
				return _members.JniPeerType.PeerReference.Handle;
			}
		}

		protected override global::System.Type ThresholdType
		{
			get
			{
				return _members.ManagedPeerType;
			}
		}

		/// <summary>
		/// Wraps an existing Java object without creating one, for when a Java reference is handed
		/// to managed code.
		/// </summary>
		protected ButtonModel(global::System.IntPtr javaReference, global::Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
		{
		}

		[global::Android.Runtime.Register(".ctor", "(Lorg/json/JSONObject;)V", "")]
		public unsafe ButtonModel(JSONObject jsonObject) : base(global::System.IntPtr.Zero, global::Android.Runtime.JniHandleOwnership.DoNotTransfer)
		{
			// A handle is already present when the Java side started this construction, so
			// creating a second Java object is skipped.
			if (Handle != global::System.IntPtr.Zero)
			{
				return;
			}
			global::Java.Interop.JniArgumentValue* args = stackalloc global::Java.Interop.JniArgumentValue[1];
			// A null jsonObject is passed to Java as a null reference, and the Java constructor
			// decides what that means.
			args[0] = new global::Java.Interop.JniArgumentValue(jsonObject == null ? global::System.IntPtr.Zero : jsonObject.Handle);
			// GetType() lets a managed subclass have its own Java type created. SetHandle
			// registers the peer before FinishCreateInstance runs the Java constructor, so calls
			// back into managed code during that constructor can find this object.
			global::Java.Interop.JniObjectReference instance = _members.InstanceMethods.StartCreateInstance("(Lorg/json/JSONObject;)V", GetType(), args);
			SetHandle(instance.Handle, global::Android.Runtime.JniHandleOwnership.TransferLocalRef);
			_members.InstanceMethods.FinishCreateInstance("(Lorg/json/JSONObject;)V", this, args);
		}

		private static global::System.Delegate GetGetCancelTextHandler()
		{
			if (cb_getCancelText == null)
			{
				cb_getCancelText = global::Android.Runtime.JNINativeWrapper.CreateDelegate(new global::System.Func<global::System.IntPtr, global::System.IntPtr, global::System.IntPtr>(n_GetCancelText));
			}
			return cb_getCancelText;
		}

		private static global::System.IntPtr n_GetCancelText(global::System.IntPtr jnienv, global::System.IntPtr native__this)
		{
			// DoNotTransfer is used because the reference belongs to the JNI caller. CancelText is
			// virtual, so a subclass override supplies the value, which goes back to Java as a new
			// Java string.
			ButtonModel self = global::Java.Lang.Object.GetObject<ButtonModel>(jnienv, native__this, global::Android.Runtime.JniHandleOwnership.DoNotTransfer);
			return global::Android.Runtime.JNIEnv.NewString(self.CancelText);
		}

		public virtual unsafe string CancelText
		{
			[global::Android.Runtime.Register("getCancelText", "()Ljava/lang/String;", "GetGetCancelTextHandler")]
			get
			{
				// Virtual dispatch, unlike BannerPosition.Position, so a Java-side override of
				// getCancelText is honoured.
				return global::Android.Runtime.JNIEnv.GetString(_members.InstanceMethods.InvokeVirtualObjectMethod("getCancelText.()Ljava/lang/String;", this, null).Handle, global::Android.Runtime.JniHandleOwnership.TransferLocalRef);
			}
		}

		private static global::System.Delegate GetGetContinueTextHandler()
		{
			if (cb_getContinueText == null)
			{
				cb_getContinueText = global::Android.Runtime.JNINativeWrapper.CreateDelegate(new global::System.Func<global::System.IntPtr, global::System.IntPtr, global::System.IntPtr>(n_GetContinueText));
			}
			return cb_getContinueText;
		}

		private static global::System.IntPtr n_GetContinueText(global::System.IntPtr jnienv, global::System.IntPtr native__this)
		{
			ButtonModel self = global::Java.Lang.Object.GetObject<ButtonModel>(jnienv, native__this, global::Android.Runtime.JniHandleOwnership.DoNotTransfer);
			// Mirrors n_GetCancelText for the continue text.
			return global::Android.Runtime.JNIEnv.NewString(self.ContinueText);
		}

		public virtual unsafe string ContinueText
		{
			[global::Android.Runtime.Register("getContinueText", "()Ljava/lang/String;", "GetGetContinueTextHandler")]
			get
			{
				return global::Android.Runtime.JNIEnv.GetString(_members.InstanceMethods.InvokeVirtualObjectMethod("getContinueText.()Ljava/lang/String;", this, null).Handle, global::Android.Runtime.JniHandleOwnership.TransferLocalRef);
			}
		}
	}
}
