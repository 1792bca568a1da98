/*
 * Loads platform settings once, from a JSON file embedded in this assembly, and exposes them
 * through Current. The first read of Current runs Read through Lazy, and later reads return the
 * same object; JsonProperty lets the private setter be filled.
 */
using System;
using System.IO;
using System.Reflection;
using Newtonsoft.Json;

namespace RenleMex.BuyerApp.Droid.Configuration
{
    public class PlatformConfiguration : IPlatformConfiguration
    {
        [JsonProperty("AppCenterToken")]
        public string AppCenterToken { get; private set; }

        public static IPlatformConfiguration Current => _current.Value;

        static PlatformConfiguration Read()
        {
            // A wrong resource name gives a null stream, and StreamReader then throws, so Current
            // fails on first access.
            using (var streamReader = new StreamReader(typeof(PlatformConfiguration).GetTypeInfo().Assembly.GetManifestResourceStream("RenleMex.BuyerApp.Droid.Configuration.Resources.PlatformConfiguration.json")))
            using (var jsonReader = new JsonTextReader(streamReader))
            {
                return new JsonSerializer().Deserialize<PlatformConfiguration>(jsonReader);
            }
        }
        static Lazy<PlatformConfiguration> _current = new Lazy<PlatformConfiguration>(Read);
    }
}
