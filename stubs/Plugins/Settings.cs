// Stand-in for the Xam.Plugins.Settings package (not served here): only the members Core calls.
// The values are kept in memory for the life of the process.
using System.Collections.Concurrent;
using System.Globalization;
using Plugin.Settings.Abstractions;

namespace Plugin.Settings.Abstractions
{
    public interface ISettings
    {
        string GetValueOrDefault(string key, string defaultValue);
        bool GetValueOrDefault(string key, bool defaultValue);
        int GetValueOrDefault(string key, int defaultValue);
        bool AddOrUpdateValue(string key, string value);
        bool AddOrUpdateValue(string key, bool value);
        bool AddOrUpdateValue(string key, int value);
        void Remove(string key);
    }
}

namespace Plugin.Settings
{
    public static class CrossSettings
    {
        public static ISettings Current { get; } = new InMemorySettings();
    }

    public class InMemorySettings : ISettings
    {
        /// <summary>
        /// Every value is kept as text, so the bool and int getters parse it back and throw on text
        /// that does not parse; the plugin keeps each value in its own type.
        /// </summary>
        private readonly ConcurrentDictionary<string, string> _values = new();

        public string GetValueOrDefault(string key, string defaultValue) =>
            _values.TryGetValue(key, out var value) ? value : defaultValue;

        public bool GetValueOrDefault(string key, bool defaultValue) =>
            _values.TryGetValue(key, out var value) ? bool.Parse(value) : defaultValue;

        public int GetValueOrDefault(string key, int defaultValue) =>
            _values.TryGetValue(key, out var value) ? int.Parse(value, CultureInfo.InvariantCulture) : defaultValue;

        public bool AddOrUpdateValue(string key, string value)
        {
            _values[key] = value;
            return true;
        }

        public bool AddOrUpdateValue(string key, bool value) => AddOrUpdateValue(key, value.ToString());

        public bool AddOrUpdateValue(string key, int value) =>
            AddOrUpdateValue(key, value.ToString(CultureInfo.InvariantCulture));

        public void Remove(string key) => _values.TryRemove(key, out _);
    }
}
