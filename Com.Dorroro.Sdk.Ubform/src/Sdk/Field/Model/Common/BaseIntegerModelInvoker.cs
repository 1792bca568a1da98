/*
 * Wraps a Java BaseIntegerModel object whose concrete class has no managed counterpart, so that
 * code can still read its abstract isFieldValid member. It is built around an existing Java
 * handle, and each read of IsFieldValid goes to the Java object.
 */
using Android.Runtime;
using Java.Interop;
using System;

namespace Com.Dorroro.Sdk.Ubform.Sdk.Field.Model.Common {
	[global::Android.Runtime.Register ("com/dorroro/sdk/ubform/sdk/field/model/common/BaseIntegerModel", DoNotGenerateAcw=true)]
	internal class BaseIntegerModelInvoker : BaseIntegerModel {
		/// <summary>
		/// Ties this wrapper to the Java class name, which is used to look up isFieldValid by name
		/// and signature.
		/// </summary>
		static readonly JniPeerMembers _members = new XAPeerMembers ("com/dorroro/sdk/ubform/sdk/field/model/common/BaseIntegerModel", typeof (BaseIntegerModelInvoker));

		public BaseIntegerModelInvoker (IntPtr handle, JniHandleOwnership transfer) : base (handle, transfer) {}

		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			get { return _members; }
		}

		protected override global::System.Type ThresholdType {
			get { return _members.ManagedPeerType; }
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.dorroro.sdk.ubform.sdk.field.model.common']/class[@name='BaseIntegerModel']/method[@name='isFieldValid' and count(parameter)=0]"
		public override unsafe bool IsFieldValid {
			[Register ("isFieldValid", "()Z", "GetIsFieldValidHandler")]
			get {
				const string __id = "isFieldValid.()Z";
				try {
					// The abstract-call path runs the Java object's own isFieldValid, whatever its
					// concrete class is.
					var __rm = _members.InstanceMethods.InvokeAbstractBooleanMethod (__id, this, null);
					return __rm;
				} finally {
				}
			}
		}

	}
}
