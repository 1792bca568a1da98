using Android.Content;
using Android.OS;
using Newtonsoft.Json;

namespace RenleMex.BuyerApp.Droid.Extensions
{
	public static class BundleExtensions
	{
		public static T GetFromSerializedJson<T>(this Bundle bundle, string key) where T : class
		{
			// A missing key gives an empty string, and the deserializer returns null for it rather
			// than throwing.
			return JsonConvert.DeserializeObject<T>(bundle.GetString(key, string.Empty));
		}

		public static void PutAsSerializedJson<T>(this Bundle bundle, string key, T value) where T : class
		{
			var json = JsonConvert.SerializeObject(value);
			bundle.PutString(key, json);
		}

		public static T GetFromSerializedJson<T>(this Intent intent, string key) where T : class
		{
			// GetStringExtra has no default parameter, so a missing extra is mapped to an empty
			// string here, as in the Bundle overload.
			return JsonConvert.DeserializeObject<T>(intent.GetStringExtra(key) ?? string.Empty);
		}

		public static void PutAsSerializedJson<T>(this Intent intent, string key, T value) where T : class
		{
			var json = JsonConvert.SerializeObject(value);
			intent.PutExtra(key, json);
		}
	}
}
