/*
 * Lets managed code handle Java listener callbacks as .NET events. IDorroroHttpListenerImplementor
 * is a Java-registered object that implements IDorroroHttpListener. Each callback wraps the
 * response in FailureEventArgs or SuccessEventArgs and invokes the matching handler field with the
 * stored sender, doing nothing when that field is null. __IsEmpty reports whether both fields are
 * null.
 */
using System;
using System.Runtime.CompilerServices;
using Android.Runtime;
using Java.Interop;

namespace Com.Dorroro.Sdk.Ubform.Net.Http
{
	public class FailureEventArgs : EventArgs
	{

		public FailureEventArgs (global::Com.Dorroro.Sdk.Ubform.Net.Http.IDorroroHttpResponse? response)
		{
			this.response = response;
		}

		global::Com.Dorroro.Sdk.Ubform.Net.Http.IDorroroHttpResponse? response;
		public global::Com.Dorroro.Sdk.Ubform.Net.Http.IDorroroHttpResponse? Response {
			get { return response; }
		}
	}


	public class SuccessEventArgs : EventArgs
	{

		public SuccessEventArgs (global::Com.Dorroro.Sdk.Ubform.Net.Http.IDorroroHttpResponse? response)
		{
			this.response = response;
		}

		global::Com.Dorroro.Sdk.Ubform.Net.Http.IDorroroHttpResponse? response;
		public global::Com.Dorroro.Sdk.Ubform.Net.Http.IDorroroHttpResponse? Response {
			get { return response; }
		}
	}

	[global::Android.Runtime.Register ("mono/com/dorroro/sdk/ubform/net/http/DorroroHttpListenerImplementor")]
	internal sealed partial class IDorroroHttpListenerImplementor : global::Java.Lang.Object, global::Com.Dorroro.Sdk.Ubform.Net.Http.IDorroroHttpListener {
		/// <summary>
		/// Passed unchanged as the sender of every raised event; it may be any object, including
		/// null.
		/// </summary>
		object sender;

		public IDorroroHttpListenerImplementor (object sender) : base (
			global::Android.Runtime.JNIEnv.StartCreateInstance ("mono/com/dorroro/sdk/ubform/net/http/DorroroHttpListenerImplementor", "()V"), global::Android.Runtime.JniHandleOwnership.TransferLocalRef)
		{
			// Creating the Java object takes two steps. StartCreateInstance, in the base argument,
			// allocates it, and FinishCreateInstance runs its no-argument constructor once the
			// managed peer holds the handle.
			global::Android.Runtime.JNIEnv.FinishCreateInstance (((global::Java.Lang.Object) this).Handle, "()V");
			this.sender = sender;
		}


		public EventHandler<FailureEventArgs>? OnFailureHandler;
		public void OnFailure (global::Com.Dorroro.Sdk.Ubform.Net.Http.IDorroroHttpResponse? response)
		{
			// Copying the field first means a handler cleared between the check and the call
			// cannot lead to a call through null.
			var __h = OnFailureHandler;
			if (__h != null)
				__h (sender, new FailureEventArgs (response));
		}

		public EventHandler<SuccessEventArgs>? OnSuccessHandler;
		public void OnSuccess (global::Com.Dorroro.Sdk.Ubform.Net.Http.IDorroroHttpResponse? response)
		{
			var __h = OnSuccessHandler;
			if (__h != null)
				__h (sender, new SuccessEventArgs (response));
		}

		internal static bool __IsEmpty (IDorroroHttpListenerImplementor value)
		{
			return value.OnFailureHandler == null && value.OnSuccessHandler == null;
		}
	}
}
