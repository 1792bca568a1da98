namespace RenleMex.BuyerApp.Core.Extensions
{
    using Newtonsoft.Json;
    using Plugin.Settings.Abstractions;
    using System.Collections.Generic;
    using System.Linq;

    /// <summary>
    /// The Settings extensions.
    /// </summary>
    public static class ISettingsExtensions
    {
        /// <summary>
        /// Gets value from the settings plugin serialized as json, with error handling.
        /// </summary>
        /// <typeparam name="T">The expect type to be deserialized.</typeparam>
        /// <param name="settings">The settings interface instance being extended.</param>
        /// <param name="key">The key to retrieve the setting.</param>
        /// <returns>A deserialized value, null if errors occured</returns>
        public static T GetFromSerializedJson<T>(this ISettings settings, string key)
            where T : class
        {
            // A missing key reads as an empty string, which JSON.NET deserializes to null without
            // an error, so the caller gets null.
            var json = settings.GetValueOrDefault(key, string.Empty);
            List<string> errors = new List<string>();
            // The handler records each error and marks it handled, so a bad value returns null
            // instead of throwing.
            var value = JsonConvert.DeserializeObject<T>(json, new JsonSerializerSettings
            {
                Error = (sender, args) =>
                {
                    errors.Add(args.ErrorContext.Error.Message);
                    args.ErrorContext.Handled = true;
                }
            });
            // Any error at all rejects the whole value, even if a partly built object was
            // returned.
            if (errors.Any())
            {
                return null;
            }

            return value;
        }

        /// <summary>
        /// Sets value in the settings plugin serialized as json, with error handling.
        /// </summary>
        /// <typeparam name="T">The expect type to be deserialized.</typeparam>
        /// <param name="settings">The settings interface instance being extended.</param>
        /// <param name="key">The key to store the setting.</param>
        /// <param name="value">The value to store.</param>
        /// <returns>True if the add or update was successful; otherwise, false.</returns>
        public static bool AddOrUpdateAsSerializedJson<T>(this ISettings settings, string key, T value)
            where T : class
        {
            List<string> errors = new List<string>();
            // Serialization errors are caught the same way. If any occur, nothing is written to
            // settings.
            var json = JsonConvert.SerializeObject(value, new JsonSerializerSettings
            {
                Error = (sender, args) =>
                {
                    errors.Add(args.ErrorContext.Error.Message);
                    args.ErrorContext.Handled = true;
                }
            });
            if (errors.Any())
            {
                return false;
            }

            // The result is whatever the settings plugin reports for the write.
            return settings.AddOrUpdateValue(key, json);
        }
    }
}
