using System;
using AndroidX.AppCompat.App;
using AndroidX.Core.App;
using AndroidX.Core.Content;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Uri = Android.Net.Uri;
using Android.OS;
using Android.Widget;
using RenleMex.BuyerApp.Core;
using RenleMex.BuyerApp.Core.Resx;
using RenleMex.BuyerApp.Droid.Helpers;

namespace RenleMex.BuyerApp.Droid.Extensions
{
	public static class ActivityExtensions
	{
		/// <summary>
		/// Default request code that CallPhone passes to RequestPermissions, so the activity's
		/// permission-result callback can tell this request apart from others.
		/// </summary>
		public const int PhoneCallPermissionRequestCode = 11;

		const string GoogleDrivePackageName = "com.google.android.apps.docs";
		const string BuyerAppPackageName = "com.obrovio.buyerapp";

		/// <summary>
		/// Action names sent to the analytics logger when no PDF viewer or no store can be
		/// resolved.
		/// </summary>
		const string PdfApplicationNotFound = "PdfApplicationNotFound";
		const string StoreNotFound = "StoreNotFound";

		const string PhoneCallPermission = Android.Manifest.Permission.CallPhone;

		public static void CallPhone(
			this Activity activity,
			string phoneNumber,
			int permissionCode = PhoneCallPermissionRequestCode)
		{
			// With CALL_PHONE granted, the dialer opens at once. Otherwise only the permission is
			// requested and nothing is dialed, so the call has to be made again after the user
			// grants it.
			if (ContextCompat.CheckSelfPermission(activity, PhoneCallPermission) == Permission.Granted)
			{
				Intent callIntent = new Intent(Intent.ActionDial, Uri.Parse($"tel:{phoneNumber}"));
				activity.StartActivity(callIntent);
			}
			else
			{
				string[] permissions = { PhoneCallPermission };
				ActivityCompat.RequestPermissions(activity, permissions, permissionCode);
			}
		}

		public static void DialPhoneNumber(this Activity activity, Uri phoneNumberUri)
		{
			Intent callIntent = new Intent(Intent.ActionDial, phoneNumberUri);
			activity.StartActivity(callIntent);
		}

		public static void DialPhoneNumber(this Activity activity, string phoneNumber)
		{
			Intent callIntent = new Intent(Intent.ActionDial, Uri.Parse($"tel:{phoneNumber}"));
			activity.StartActivity(callIntent);
		}

		/// <summary>
		/// Probes with an ActionCall intent for a fixed number. The result only says whether some
		/// installed activity handles call intents; the number is never dialed.
		/// </summary>
		public static bool CanMakePhoneCalls(this Activity activity)
		{
			string OBROVIONumber = "(555) 010-0199";
			Intent callIntent = new Intent(Intent.ActionCall, Uri.Parse($"tel:{OBROVIONumber}"));

			return activity.CanResolveActivity(callIntent);
		}

		public static void OpenGooglePlayStore(this AppCompatActivity activity)
		{
			Intent storeIntent = CreateStoreIntent(BuyerAppPackageName);

			if (activity.CanResolveActivity(storeIntent))
			{
				activity.StartActivity(storeIntent);
			}
			else
			{
				// No store app can take the intent, so the miss is logged and a long toast tells
				// the user.
				DependencyLocator.Current.AnalyticsLogger.LogAction(StoreNotFound);
				Toast.MakeText(activity, AppResources.GooglePlayStoreNotFoundMessage, ToastLength.Long).Show();
			}
		}

		public static void OpenPdf(this AppCompatActivity activity, System.Uri uri)
		{
			Intent intent = new Intent(Intent.ActionView);
			// SetPackage restricts resolution to Google Drive, so CanResolveActivity is false
			// whenever Drive cannot handle the intent, even if another PDF viewer is installed.
			intent.SetPackage(GoogleDrivePackageName);
			// The System.Uri is turned into an Android Uri through its AbsoluteUri string, and the
			// PDF MIME type is set together with the data.
			intent.SetDataAndType(Uri.Parse(uri.AbsoluteUri), "application/pdf");

			if (activity.CanResolveActivity(intent))
			{
				activity.StartActivity(intent);
			}
			else
			{
				activity.HandlePdfApplicationNotFound();
			}
		}

		public static void OverrideTransition(
			this Activity activity,
			int animationIn,
			int animationOut,
			bool open = true)
		{
			// API 34 and later use OverrideActivityTransition, which needs the open/close flag.
			// Older versions fall back to the deprecated OverridePendingTransition, which ignores
			// open.
			if (AndroidVersionHelper.IsAtLeast34)
			{
				var openCloseFlag = open ? Android.App.OverrideTransition.Open : Android.App.OverrideTransition.Close;
				activity.OverrideActivityTransition(openCloseFlag, animationIn, animationOut);
			}
			else
			{
				#pragma warning disable CS0618 // Type or member is obsolete
				activity.OverridePendingTransition(animationIn, animationOut);
				#pragma warning restore CS0618 // Type or member is obsolete
			}
		}

		/// <summary>
		/// Logs the miss, then offers the Play Store page for Google Drive if a store resolves,
		/// else shows a toast and logs that the store is missing too.
		/// </summary>
		static void HandlePdfApplicationNotFound(this AppCompatActivity activity)
		{
			DependencyLocator.Current.AnalyticsLogger.LogAction(PdfApplicationNotFound);
			var storeIntent = CreateStoreIntent(GoogleDrivePackageName);
			if (activity.CanResolveActivity(storeIntent))
			{
				activity.CreateStoreDialog(storeIntent);
			}
			else
			{
				DependencyLocator.Current.AnalyticsLogger.LogAction(StoreNotFound);
				Toast.MakeText(activity, AppResources.GooglePlayStoreForGoogleDriveNotFoundMessage, ToastLength.Long).Show();
			}
		}

		static void CreateStoreDialog(this AppCompatActivity activity, Intent storeIntent)
		{
			string alertMessage;

			// Checks run in order. Not installed gives the download message; installed but
			// disabled gives the enable message. Installed and enabled yet still unable to open
			// the PDF intent gives the update message.
			if (!activity.IsPackageInstalled(GoogleDrivePackageName))
			{
				alertMessage = AppResources.GoogleDriveDownloadMessage;
			}
			else if (!activity.IsPackageEnabled(GoogleDrivePackageName))
			{
				alertMessage = AppResources.GoogleDriveEnableMessage;
			}
			else
			{
				alertMessage = AppResources.GoogleDriveUpdateMessage;
			}

			// No has a null listener, so it only dismisses the dialog. Yes starts the store intent
			// passed in by the caller.
			var alertDialog = new AndroidX.AppCompat.App.AlertDialog.Builder(activity)
				.SetMessage(alertMessage)
				.SetNegativeButton(AppResources.No, (IDialogInterfaceOnClickListener)null)
				.SetPositiveButton(
					AppResources.Yes,
					new AlertButtonClickListener(() => activity.StartActivity(storeIntent)))
				.Create();
			alertDialog.Show();
		}

		static Intent CreateStoreIntent(string packageName)
		{
			Intent storeIntent = new Intent(Intent.ActionView);
			var builder = Uri.Parse("market://details").BuildUpon()
			   .AppendQueryParameter("id", packageName);
			storeIntent.SetData(builder.Build());
			return storeIntent;
		}
	}
}
