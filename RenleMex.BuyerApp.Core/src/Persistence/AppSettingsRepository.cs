using System;
using RenleMex.BuyerApp.Core.Extensions;
using Plugin.Settings.Abstractions;

namespace RenleMex.BuyerApp.Core.Persistence
{
    /// <summary>
    /// A lazyloading generic repository. Any reads will go through <see cref="ISettings"/> to
    /// ensure any updates to settings by other instances of the repository will be this instance.
    ///
    /// Note: any objects read or written will undergo serialization and deserialization.
    /// </summary>
    public class AppSettingsRepository<T> where T : class
    {
        private Lazy<T> _lazyLoader;
        private readonly ISettings _appSettings;
        private readonly string _key;

        public AppSettingsRepository(ISettings appSettings, string key)
        {
            // This can run before the fields are assigned because Lazy defers ReadValue until the
            // first read of Value.
            ResetLazyLoader();

            _appSettings = appSettings;
            _key = key;
        }

        public T Value
        {
            // Deserialized on first read, then the same object is returned until this instance
            // stores or removes a value.
            get { return _lazyLoader.Value; }

            set
            {
                // Null means delete the key, so a later read gets whatever settings return for a
                // missing key.
                if (value == null)
                {
                    RemoveValue();
                    return;
                }

                StoreValue(value);
            }
        }

        private T ReadValue()
        {
            return _appSettings.GetFromSerializedJson<T>(_key);
        }

        private void RemoveValue()
        {
            _appSettings.Remove(_key);

            ResetLazyLoader();
        }

        private void StoreValue(T value)
        {
            bool isSuccess = _appSettings.AddOrUpdateAsSerializedJson(_key, value);
            if (isSuccess)
            {
                // A new loader makes the next read go back to settings rather than return the
                // assigned object.
                ResetLazyLoader();
            }
            else
            {
                // If the write reports failure, the key is cleared so an earlier stored value is
                // not read back.
                RemoveValue();
            }
        }

        private void ResetLazyLoader()
        {
            _lazyLoader = new Lazy<T>(ReadValue);
        }
    }
}
