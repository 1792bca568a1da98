/*
 * Context helpers that the other extensions build on: theme-aware colour and drawable lookup,
 * posting work to the main thread, checking whether an intent can be resolved, and asking the
 * package manager about a package. From API 33 the package queries use the flags-object overloads,
 * and below that the older overloads. Both treat NameNotFoundException as a false answer.
 */
using System;
using Android.Content;
using Android.Content.PM;
using Android.Graphics.Drawables;
using Android.OS;
using AndroidX.Biometric;
using AndroidX.Core.Content.Resources;
using RenleMex.BuyerApp.Droid.Helpers;

namespace RenleMex.BuyerApp.Droid.Extensions
{
	public static class ContextExtensions
	{
		public static Android.Graphics.Color GetColorCompat(this Context context, int colorId)
		{
			var color = ResourcesCompat.GetColor(context.Resources, colorId, context.Theme);
			return new Android.Graphics.Color(color);
		}

		public static Drawable GetDrawableCompat(this Context context, int drawableId)
		{
			return ResourcesCompat.GetDrawable(context.Resources, drawableId, context.Theme);
		}

		public static void InvokeOnMainThread(this Context context, Action action)
		{
			// Post only queues the action on the main looper and returns at once. The action
			// therefore runs later, even when this is called from the main thread.
			using (var handler = new Handler(context.MainLooper))
				handler.Post(action);
		}

		public static bool CanResolveActivity(this Context context, Intent intent)
		{
			// ResolveActivity returns null when no activity matches the intent, which gives false.
			return intent.ResolveActivity(context.PackageManager) != null;
		}

		public static bool IsPackageInstalled(this Context context, string packageName)
		{
			PackageInfo packageInfo;

			try
			{
				if (AndroidVersionHelper.IsAtLeast33)
				{
					// The fetched PackageInfo is not inspected; only whether the lookup throws
					// decides the result.
					packageInfo = context.PackageManager.GetPackageInfo(packageName, PackageManager.PackageInfoFlags.Of(default(PackageInfoFlagsLong)));
				}
				else
				{
					packageInfo = context.PackageManager.GetPackageInfo(packageName, PackageInfoFlags.None);
				}
			}
			catch (PackageManager.NameNotFoundException)
			{
				return false;
			}

			return true;
		}

		public static bool IsPackageEnabled(this Context context, string packageName)
		{
			ApplicationInfo applicationInfo;

			try
			{
				if (AndroidVersionHelper.IsAtLeast33)
				{
					applicationInfo = context.PackageManager.GetApplicationInfo(packageName, PackageManager.ApplicationInfoFlags.Of(0));
				}
				else
				{
					applicationInfo = context.PackageManager.GetApplicationInfo(packageName, PackageInfoFlags.None);
				}
			}
			catch (PackageManager.NameNotFoundException)
			{
				return false;
			}

			// A package that exists but is disabled returns false, the same as one that is
			// missing.
			return applicationInfo.Enabled;
		}

		public static BiometricManager GetBiometricManager(this Context context)
		{
			return BiometricManager.From(context);
		}
	}
}
