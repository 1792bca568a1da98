// Stand-in for Android.OS.Bundle (see stubs/Android/README.md).
namespace Android.OS
{
    public sealed partial class Bundle : Java.Lang.Object
    {
        readonly Dictionary<string, object> _values = new Dictionary<string, object>();

        public Bundle()
        {
        }

        public Bundle(Bundle bundle)
        {
            PutAll(bundle);
        }

        /// <summary>
        /// One shared bundle that accepts puts here, so a write to Empty is seen by every reader;
        /// Android's empty bundle rejects changes.
        /// </summary>
        public static Bundle Empty { get; } = new Bundle();

        public ICollection<string> KeySet() => _values.Keys;

        public bool ContainsKey(string key) => _values.ContainsKey(key);

        public void Remove(string key) => _values.Remove(key);

        public void PutAll(Bundle bundle)
        {
            foreach (var pair in bundle._values)
                _values[pair.Key] = pair.Value;
        }

        public void PutBoolean(string key, bool value) => _values[key] = value;

        public void PutInt(string key, int value) => _values[key] = value;

        public void PutString(string key, string value) => _values[key] = value;

        public void PutIntArray(string key, int[] value) => _values[key] = value;

        public void PutStringArray(string key, string[] value) => _values[key] = value;

        public bool GetBoolean(string key) => GetBoolean(key, false);

        public bool GetBoolean(string key, bool defaultValue) => _values.TryGetValue(key, out var value) && value is bool b ? b : defaultValue;

        public int GetInt(string key) => GetInt(key, 0);

        public int GetInt(string key, int defaultValue) => _values.TryGetValue(key, out var value) && value is int i ? i : defaultValue;

        public string GetString(string key) => _values.TryGetValue(key, out var value) ? value as string : null;

        public string GetString(string key, string defaultValue) => _values.TryGetValue(key, out var value) && value is string s ? s : defaultValue;

        public int[] GetIntArray(string key) => _values.TryGetValue(key, out var value) ? value as int[] : null;

        public string[] GetStringArray(string key) => _values.TryGetValue(key, out var value) ? value as string[] : null;
    }
}
