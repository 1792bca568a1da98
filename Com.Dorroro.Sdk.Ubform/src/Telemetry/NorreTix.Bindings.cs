/*
 * Mirrors the Java class com/dorroro/sdk/ubform/telemetry/TelemetryDataKt in C#, exposing its
 * static fields as compile-time constants: two integer codes (400 and 500) and a set of short
 * string keys such as "appId", "timestamp" and "errorCode". Because they are C# const values, the
 * compiler copies them into each calling assembly, so reading one makes no JNI call and needs no
 * loaded Java class, but a changed value only reaches callers once they are recompiled. Each
 * Register attribute records the Java field name that a constant stands for, so a C# value edited
 * here no longer matches the Java field it names. The class's only runtime state is the static
 * _members table: class_ref and the three overridden members all read from it, and the internal
 * constructor lets the runtime wrap a Java instance that already exists.
 */
using System;
using System.Runtime.Versioning;
using Android.Runtime;
using Java.Interop;

namespace Com.Dorroro.Sdk.Ubform.Telemetry {
	// Metadata.xml XPath class reference: path="/api/package[@name='com.dorroro.sdk.ubform.telemetry']/class[@name='TelemetryDataKt']"
	[Register ("com/dorroro/sdk/ubform/telemetry/TelemetryDataKt", DoNotGenerateAcw=true)]
	public sealed class TelemetryDataKt : Java.Lang.Object {
		// Metadata.xml XPath field reference: path="/api/package[@name='com.dorroro.sdk.ubform.telemetry']/class[@name='TelemetryDataKt']/field[@name='ERROR_CODE_CLIENT']"
		[Register ("ERROR_CODE_CLIENT")]
		public const int ErrorCodeClient = (int) 400;
		// Metadata.xml XPath field reference: path="/api/package[@name='com.dorroro.sdk.ubform.telemetry']/class[@name='TelemetryDataKt']/field[@name='ERROR_CODE_SERVER']"
		[Register ("ERROR_CODE_SERVER")]
		public const int ErrorCodeServer = (int) 500;
		// Metadata.xml XPath field reference: path="/api/package[@name='com.dorroro.sdk.ubform.telemetry']/class[@name='TelemetryDataKt']/field[@name='TELEMETRY_APP_ID']"
		[Register ("TELEMETRY_APP_ID")]
		public const string TelemetryAppId = (string) "appId";
		// Metadata.xml XPath field reference: path="/api/package[@name='com.dorroro.sdk.ubform.telemetry']/class[@name='TelemetryDataKt']/field[@name='TELEMETRY_APP_NAME']"
		[Register ("TELEMETRY_APP_NAME")]
		public const string TelemetryAppName = (string) "appName";
		// Metadata.xml XPath field reference: path="/api/package[@name='com.dorroro.sdk.ubform.telemetry']/class[@name='TelemetryDataKt']/field[@name='TELEMETRY_APP_VERSION']"
		[Register ("TELEMETRY_APP_VERSION")]
		public const string TelemetryAppVersion = (string) "appVersion";
		// Metadata.xml XPath field reference: path="/api/package[@name='com.dorroro.sdk.ubform.telemetry']/class[@name='TelemetryDataKt']/field[@name='TELEMETRY_BASE_ID']"
		[Register ("TELEMETRY_BASE_ID")]
		public const string TelemetryBaseId = (string) "id";
		// Metadata.xml XPath field reference: path="/api/package[@name='com.dorroro.sdk.ubform.telemetry']/class[@name='TelemetryDataKt']/field[@name='TELEMETRY_BASE_OPTION']"
		[Register ("TELEMETRY_BASE_OPTION")]
		public const string TelemetryBaseOption = (string) "option";
		// Metadata.xml XPath field reference: path="/api/package[@name='com.dorroro.sdk.ubform.telemetry']/class[@name='TelemetryDataKt']/field[@name='TELEMETRY_BASE_ORIGIN_CLASS']"
		[Register ("TELEMETRY_BASE_ORIGIN_CLASS")]
		public const string TelemetryBaseOriginClass = (string) "originClass";
		// Metadata.xml XPath field reference: path="/api/package[@name='com.dorroro.sdk.ubform.telemetry']/class[@name='TelemetryDataKt']/field[@name='TELEMETRY_BASE_TIMESTAMP']"
		[Register ("TELEMETRY_BASE_TIMESTAMP")]
		public const string TelemetryBaseTimestamp = (string) "timestamp";
		// Metadata.xml XPath field reference: path="/api/package[@name='com.dorroro.sdk.ubform.telemetry']/class[@name='TelemetryDataKt']/field[@name='TELEMETRY_CALLBACK']"
		[Register ("TELEMETRY_CALLBACK")]
		public const string TelemetryCallback = (string) "callback";
		// Metadata.xml XPath field reference: path="/api/package[@name='com.dorroro.sdk.ubform.telemetry']/class[@name='TelemetryDataKt']/field[@name='TELEMETRY_CAMPAIGN_TRIGGERED']"
		[Register ("TELEMETRY_CAMPAIGN_TRIGGERED")]
		public const string TelemetryCampaignTriggered = (string) "campaignTriggered";
		// Metadata.xml XPath field reference: path="/api/package[@name='com.dorroro.sdk.ubform.telemetry']/class[@name='TelemetryDataKt']/field[@name='TELEMETRY_DEVICE']"
		[Register ("TELEMETRY_DEVICE")]
		public const string TelemetryDevice = (string) "device";
		// Metadata.xml XPath field reference: path="/api/package[@name='com.dorroro.sdk.ubform.telemetry']/class[@name='TelemetryDataKt']/field[@name='TELEMETRY_DISMISS']"
		[Register ("TELEMETRY_DISMISS")]
		public const string TelemetryDismiss = (string) "dismiss";
		// Metadata.xml XPath field reference: path="/api/package[@name='com.dorroro.sdk.ubform.telemetry']/class[@name='TelemetryDataKt']/field[@name='TELEMETRY_DURATION']"
		[Register ("TELEMETRY_DURATION")]
		public const string TelemetryDuration = (string) "duration";
		// Metadata.xml XPath field reference: path="/api/package[@name='com.dorroro.sdk.ubform.telemetry']/class[@name='TelemetryDataKt']/field[@name='TELEMETRY_ERROR_CODE']"
		[Register ("TELEMETRY_ERROR_CODE")]
		public const string TelemetryErrorCode = (string) "errorCode";
		// Metadata.xml XPath field reference: path="/api/package[@name='com.dorroro.sdk.ubform.telemetry']/class[@name='TelemetryDataKt']/field[@name='TELEMETRY_ERROR_MESSAGE']"
		[Register ("TELEMETRY_ERROR_MESSAGE")]
		public const string TelemetryErrorMessage = (string) "errorMessage";
		// Metadata.xml XPath field reference: path="/api/package[@name='com.dorroro.sdk.ubform.telemetry']/class[@name='TelemetryDataKt']/field[@name='TELEMETRY_EVENT']"
		[Register ("TELEMETRY_EVENT")]
		public const string TelemetryEvent = (string) "event";
		// Metadata.xml XPath field reference: path="/api/package[@name='com.dorroro.sdk.ubform.telemetry']/class[@name='TelemetryDataKt']/field[@name='TELEMETRY_EXTRA_ACTION']"
		[Register ("TELEMETRY_EXTRA_ACTION")]
		public const string TelemetryExtraAction = (string) "action";
		// Metadata.xml XPath field reference: path="/api/package[@name='com.dorroro.sdk.ubform.telemetry']/class[@name='TelemetryDataKt']/field[@name='TELEMETRY_EXTRA_DB']"
		[Register ("TELEMETRY_EXTRA_DB")]
		public const string TelemetryExtraDb = (string) "db";
		// Metadata.xml XPath field reference: path="/api/package[@name='com.dorroro.sdk.ubform.telemetry']/class[@name='TelemetryDataKt']/field[@name='TELEMETRY_EXTRA_METADATA']"
		[Register ("TELEMETRY_EXTRA_METADATA")]
		public const string TelemetryExtraMetadata = (string) "metadata";
		// Metadata.xml XPath field reference: path="/api/package[@name='com.dorroro.sdk.ubform.telemetry']/class[@name='TelemetryDataKt']/field[@name='TELEMETRY_EXTRA_NETWORK']"
		[Register ("TELEMETRY_EXTRA_NETWORK")]
		public const string TelemetryExtraNetwork = (string) "network";
		// Metadata.xml XPath field reference: path="/api/package[@name='com.dorroro.sdk.ubform.telemetry']/class[@name='TelemetryDataKt']/field[@name='TELEMETRY_FORM_ELEMENTS']"
		[Register ("TELEMETRY_FORM_ELEMENTS")]
		public const string TelemetryFormElements = (string) "formElements";
		// Metadata.xml XPath field reference: path="/api/package[@name='com.dorroro.sdk.ubform.telemetry']/class[@name='TelemetryDataKt']/field[@name='TELEMETRY_FORM_ID']"
		[Register ("TELEMETRY_FORM_ID")]
		public const string TelemetryFormId = (string) "formId";
		// Metadata.xml XPath field reference: path="/api/package[@name='com.dorroro.sdk.ubform.telemetry']/class[@name='TelemetryDataKt']/field[@name='TELEMETRY_FREE_MEMORY']"
		[Register ("TELEMETRY_FREE_MEMORY")]
		public const string TelemetryFreeMemory = (string) "freeMemory";
		// Metadata.xml XPath field reference: path="/api/package[@name='com.dorroro.sdk.ubform.telemetry']/class[@name='TelemetryDataKt']/field[@name='TELEMETRY_FREE_SPACE']"
		[Register ("TELEMETRY_FREE_SPACE")]
		public const string TelemetryFreeSpace = (string) "freeSpace";
		// Metadata.xml XPath field reference: path="/api/package[@name='com.dorroro.sdk.ubform.telemetry']/class[@name='TelemetryDataKt']/field[@name='TELEMETRY_HTTP_CLIENT']"
		[Register ("TELEMETRY_HTTP_CLIENT")]
		public const string TelemetryHttpClient = (string) "httpClient";
		// Metadata.xml XPath field reference: path="/api/package[@name='com.dorroro.sdk.ubform.telemetry']/class[@name='TelemetryDataKt']/field[@name='TELEMETRY_MASKS']"
		[Register ("TELEMETRY_MASKS")]
		public const string TelemetryMasks = (string) "masks";
		// Metadata.xml XPath field reference: path="/api/package[@name='com.dorroro.sdk.ubform.telemetry']/class[@name='TelemetryDataKt']/field[@name='TELEMETRY_MASK_CHARACTER']"
		[Register ("TELEMETRY_MASK_CHARACTER")]
		public const string TelemetryMaskCharacter = (string) "maskCharacter";
		// Metadata.xml XPath field reference: path="/api/package[@name='com.dorroro.sdk.ubform.telemetry']/class[@name='TelemetryDataKt']/field[@name='TELEMETRY_NAME']"
		[Register ("TELEMETRY_NAME")]
		public const string TelemetryName = (string) "name";
		// Metadata.xml XPath field reference: path="/api/package[@name='com.dorroro.sdk.ubform.telemetry']/class[@name='TelemetryDataKt']/field[@name='TELEMETRY_NUMBER_CAMPAIGNS']"
		[Register ("TELEMETRY_NUMBER_CAMPAIGNS")]
		public const string TelemetryNumberCampaigns = (string) "numberCampaigns";
		// Metadata.xml XPath field reference: path="/api/package[@name='com.dorroro.sdk.ubform.telemetry']/class[@name='TelemetryDataKt']/field[@name='TELEMETRY_ORIENTATION']"
		[Register ("TELEMETRY_ORIENTATION")]
		public const string TelemetryOrientation = (string) "orientation";
		// Metadata.xml XPath field reference: path="/api/package[@name='com.dorroro.sdk.ubform.telemetry']/class[@name='TelemetryDataKt']/field[@name='TELEMETRY_OS_VERSION_MAJOR']"
		[Register ("TELEMETRY_OS_VERSION_MAJOR")]
		public const string TelemetryOsVersionMajor = (string) "osVersionMajor";
		// Metadata.xml XPath field reference: path="/api/package[@name='com.dorroro.sdk.ubform.telemetry']/class[@name='TelemetryDataKt']/field[@name='TELEMETRY_OS_VERSION_MINOR']"
		[Register ("TELEMETRY_OS_VERSION_MINOR")]
		public const string TelemetryOsVersionMinor = (string) "osVersionMinor";
		// Metadata.xml XPath field reference: path="/api/package[@name='com.dorroro.sdk.ubform.telemetry']/class[@name='TelemetryDataKt']/field[@name='TELEMETRY_OS_VERSION_PATCH']"
		[Register ("TELEMETRY_OS_VERSION_PATCH")]
		public const string TelemetryOsVersionPatch = (string) "osVersionPatch";
		// Metadata.xml XPath field reference: path="/api/package[@name='com.dorroro.sdk.ubform.telemetry']/class[@name='TelemetryDataKt']/field[@name='TELEMETRY_REACHABILITY']"
		[Register ("TELEMETRY_REACHABILITY")]
		public const string TelemetryReachability = (string) "reachability";
		// Metadata.xml XPath field reference: path="/api/package[@name='com.dorroro.sdk.ubform.telemetry']/class[@name='TelemetryDataKt']/field[@name='TELEMETRY_REMOVED_CACHED_FORMS']"
		[Register ("TELEMETRY_REMOVED_CACHED_FORMS")]
		public const string TelemetryRemovedCachedForms = (string) "removedCachedForms";
		// Metadata.xml XPath field reference: path="/api/package[@name='com.dorroro.sdk.ubform.telemetry']/class[@name='TelemetryDataKt']/field[@name='TELEMETRY_ROOTED']"
		[Register ("TELEMETRY_ROOTED")]
		public const string TelemetryRooted = (string) "rooted";
		// Metadata.xml XPath field reference: path="/api/package[@name='com.dorroro.sdk.ubform.telemetry']/class[@name='TelemetryDataKt']/field[@name='TELEMETRY_SCREENSHOT']"
		[Register ("TELEMETRY_SCREENSHOT")]
		public const string TelemetryScreenshot = (string) "screenshot";
		// Metadata.xml XPath field reference: path="/api/package[@name='com.dorroro.sdk.ubform.telemetry']/class[@name='TelemetryDataKt']/field[@name='TELEMETRY_SCREENSHOT_ORIGIN']"
		[Register ("TELEMETRY_SCREENSHOT_ORIGIN")]
		public const string TelemetryScreenshotOrigin = (string) "screenshotOrigin";
		// Metadata.xml XPath field reference: path="/api/package[@name='com.dorroro.sdk.ubform.telemetry']/class[@name='TelemetryDataKt']/field[@name='TELEMETRY_SCREEN_SIZE']"
		[Register ("TELEMETRY_SCREEN_SIZE")]
		public const string TelemetryScreenSize = (string) "screenSize";
		// Metadata.xml XPath field reference: path="/api/package[@name='com.dorroro.sdk.ubform.telemetry']/class[@name='TelemetryDataKt']/field[@name='TELEMETRY_SDK_VERSION_MAJOR']"
		[Register ("TELEMETRY_SDK_VERSION_MAJOR")]
		public const string TelemetrySdkVersionMajor = (string) "sdkVersionMajor";
		// Metadata.xml XPath field reference: path="/api/package[@name='com.dorroro.sdk.ubform.telemetry']/class[@name='TelemetryDataKt']/field[@name='TELEMETRY_SDK_VERSION_MINOR']"
		[Register ("TELEMETRY_SDK_VERSION_MINOR")]
		public const string TelemetrySdkVersionMinor = (string) "sdkVersionMinor";
		// Metadata.xml XPath field reference: path="/api/package[@name='com.dorroro.sdk.ubform.telemetry']/class[@name='TelemetryDataKt']/field[@name='TELEMETRY_SDK_VERSION_PATCH']"
		[Register ("TELEMETRY_SDK_VERSION_PATCH")]
		public const string TelemetrySdkVersionPatch = (string) "sdkVersionPatch";
		// Metadata.xml XPath field reference: path="/api/package[@name='com.dorroro.sdk.ubform.telemetry']/class[@name='TelemetryDataKt']/field[@name='TELEMETRY_SYSTEM']"
		[Register ("TELEMETRY_SYSTEM")]
		public const string TelemetrySystem = (string) "system";
		// Metadata.xml XPath field reference: path="/api/package[@name='com.dorroro.sdk.ubform.telemetry']/class[@name='TelemetryDataKt']/field[@name='TELEMETRY_THEME']"
		[Register ("TELEMETRY_THEME")]
		public const string TelemetryTheme = (string) "theme";
		// Metadata.xml XPath field reference: path="/api/package[@name='com.dorroro.sdk.ubform.telemetry']/class[@name='TelemetryDataKt']/field[@name='TELEMETRY_TOTAL_MEMORY']"
		[Register ("TELEMETRY_TOTAL_MEMORY")]
		public const string TelemetryTotalMemory = (string) "totalMemory";
		// Metadata.xml XPath field reference: path="/api/package[@name='com.dorroro.sdk.ubform.telemetry']/class[@name='TelemetryDataKt']/field[@name='TELEMETRY_TOTAL_SPACE']"
		[Register ("TELEMETRY_TOTAL_SPACE")]
		public const string TelemetryTotalSpace = (string) "totalSpace";
		/// <summary>
		/// Gives code inside this assembly the raw JNI class handle for TelemetryDataKt, taken from
		/// the peer type held by _members, for any call that needs a jclass value rather than a
		/// managed object.
		/// </summary>
		internal static IntPtr class_ref {
			get {
				// Reading Handle copies the pointer value without creating a new JNI reference, so
				// the result belongs to the peer type inside _members and stays valid only while
				// that type keeps its reference; callers must not delete it.
				return _members.JniPeerType.PeerReference.Handle;
			}
		}

		/// <summary>
		/// Supplies the base Java.Lang.Object with the member table for this Java class, so any
		/// field or method lookup the base type performs through JniPeerMembers is resolved against
		/// TelemetryDataKt rather than java.lang.Object.
		/// </summary>
		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			get { return _members; }
		}

		/// <summary>
		/// Reports the Java class handle to the base class; it is read from the same peer type as
		/// class_ref, so the two values always match.
		/// </summary>
		protected override IntPtr ThresholdClass {
			get { return _members.JniPeerType.PeerReference.Handle; }
		}

		/// <summary>
		/// Reports the managed type recorded when _members was created, which is
		/// typeof(TelemetryDataKt). Because the class is sealed, GetType() on any instance of it
		/// returns this same type.
		/// </summary>
		protected override global::System.Type ThresholdType {
			get { return _members.ManagedPeerType; }
		}

		/// <summary>
		/// Wraps a Java object handle that already exists; transfer tells the base constructor how
		/// to treat the incoming reference, for example JniHandleOwnership.TransferLocalRef makes
		/// it keep its own reference and release the local one it was given. Since this is the only
		/// declared constructor and it is internal, C# generates no default constructor, so code
		/// outside this assembly cannot create instances and only gets ones produced by the
		/// runtime.
		/// </summary>
		internal TelemetryDataKt (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}

		/// <summary>
		/// The only static field, and the source for class_ref, JniPeerMembers, ThresholdClass and
		/// ThresholdType. It is built from the same JNI class name as the Register attribute on the
		/// class, so if one changes the other must change with it, or lookups would target a
		/// different Java class than the one the binding is registered for. The const members above
		/// are not stored static fields and need no initializer, so declaring this field last
		/// leaves none of them unset.
		/// </summary>
		static readonly JniPeerMembers _members = new XAPeerMembers ("com/dorroro/sdk/ubform/telemetry/TelemetryDataKt", typeof (TelemetryDataKt));
	}
}
