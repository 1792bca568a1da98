/*
 * Keeps per-account passwords encrypted in app settings with an RSA key pair held in the Android
 * keystore, and lets them be read only after biometric authentication. Encryption uses the public
 * key, which needs no authentication. Decryption uses the private key, which was generated to
 * require user authentication, so GetPasswordAsync builds the decryption cipher, passes it to the
 * attached presenter to authenticate, and only then runs it on the stored ciphertext. Both key
 * lookups create the pair when it is missing. Most encrypt or decrypt failures delete the pair so
 * that the next lookup creates a new one.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Security.Keystore;
using AndroidX.Biometric;
using AndroidX.Core.Hardware.Fingerprint;
using RenleMex.BuyerApp.Core.Services;
using RenleMex.BuyerApp.Droid.Extensions;
using Java.Lang;
using Java.Security;
using Java.Security.Cert;
using Java.Security.Spec;
using Javax.Crypto;
using Javax.Crypto.Spec;
using Microsoft.AppCenter.Crashes;
using Plugin.Settings;
using Plugin.Settings.Abstractions;

namespace RenleMex.BuyerApp.Droid.BiometricAuthentication
{
    public class BiometricAuthenticationService : IBiometricAuthenticationService
    {
        private const string AndroidKeyStore = "AndroidKeyStore";
        private const string KeyPairAlias = "OBROVIOBuyerAppBiometricKeyPairAlias";
        /// <summary>
        /// Joined with the account by SettingsKey, so each account gets its own settings entry.
        /// </summary>
        private const string EncryptedPasswordSettingsKeyPrefix = "OBROVIOEncryptedPassword";

        private readonly ISettings _settings;
        /// <summary>
        /// Serializes keystore creation in GenerateKeyPair and deletion in DeleteKeyPair.
        /// </summary>
        private readonly object _locker = new object();

        /// <summary>
        /// Held weakly so the process-wide singleton does not keep the presenter alive; it starts
        /// empty, so GetPasswordAsync fails until a presenter is attached.
        /// </summary>
        WeakReference<IBiometricAuthenticationPresenter> _biometricAuthenticationPresenter =
            new WeakReference<IBiometricAuthenticationPresenter>(null);

        /// <summary>
        /// Private; the only instance comes from Current.
        /// </summary>
        private BiometricAuthenticationService(ISettings settings)
        {
            _settings = settings;
        }

        public static BiometricAuthenticationService Current => _current.Value;

        public bool HasBiometricAuthentication
        {
            get
            {
                try
                {
                    // A null manager yields null, which does not equal BiometricSuccess, so the
                    // result is false; only strong biometrics count.
                    return BuyerApp.Current.GetBiometricManager()?.CanAuthenticate(BiometricManager.Authenticators.BiometricStrong) == BiometricManager.BiometricSuccess;
                }
                catch
                {
                    // In case there was an error when getting the status
                    return false;
                }
            }
        }

        public Task<bool> SetPasswordAsync(string account, string password)
        {
            try
            {
                // No biometric prompt is needed here, since only private-key use requires
                // authentication; if no pair exists yet, RetrievePublicKey creates it first.
                string base64EncryptedPassword = Convert.ToBase64String(
                    InitEncryptionCipher().DoFinal(System.Text.Encoding.UTF8.GetBytes(password)));
                var settingsKey = SettingsKey(account);
                _settings.AddOrUpdateValue(settingsKey, base64EncryptedPassword);
                return Task.FromResult(true);
            }
            catch (System.Exception exception)
            {
                // Deletes the key pair so the next attempt starts with a fresh one.
                HandleGetOrSetPasswordFailure(exception);
                return Task.FromResult(false);
            }
        }
        
        public Task<bool> RemovePasswordAsync(string account)
        {
            // Only the settings entry is removed; the key pair stays, and true is returned
            // regardless.
            var settingsKey = SettingsKey(account);
            _settings.Remove(settingsKey);
            return Task.FromResult(true);
        }

        public async Task<string> GetPasswordAsync(string account)
        {
            try
            {
                // Built before the prompt because the presenter must authenticate this exact
                // cipher; the private key's authentication requirement means DoFinal below can
                // succeed only after that.
                Cipher cipher = InitDecryptionCipher();

                new BiometricPrompt.CryptoObject(cipher);

                // With no attached presenter, or one already collected, this ends in
                // UnknownFailure; that exception type passes the catch filter below, so the key
                // pair survives.
                if (_biometricAuthenticationPresenter.TryGetTarget(out var target))
                {
                    await target.PresentBiometricAuthenticationAsync(cipher);

                    // A missing entry throws PasswordDecryptionException here, which also keeps
                    // the key pair.
                    var encryptedPasswordBase64 = GetEncryptedPasswordBase64(account);
                    var encryptedPasswordBytes = Convert.FromBase64String(encryptedPasswordBase64);
                    // Ciphertext made under a different key pair, for example after a reset, fails
                    // here and, through the catch below, deletes the current pair.
                    var passwordBytes = cipher.DoFinal(encryptedPasswordBytes);
                    return System.Text.Encoding.UTF8.GetString(passwordBytes);
                }
                else
                {
                    throw new PasswordDecryptionException(PasswordDecryptionException.FailReason.UnknownFailure);
                }
            }
            // A decryption exception, such as the presenter's cancel, keeps its reason and the key
            // pair; any other failure resets the key pair.
            catch (System.Exception exception) when (exception is not PasswordDecryptionException)
            {
                HandleGetOrSetPasswordFailure(exception);
                throw new PasswordDecryptionException(PasswordDecryptionException.FailReason.UnknownFailure);
            }
        }

        /// <summary>
        /// Callers cannot await an async void, so errors are caught inside and sent to crash
        /// reporting; nothing runs without strong biometrics. Deleting first means passwords
        /// already stored can no longer be decrypted.
        /// </summary>
        public async void GenerateKeyPairInBackground()
        {
            if (HasBiometricAuthentication)
            {
                await Task.Run(() =>
                {
                    try
                    {
                        DeleteKeyPair();
                        GenerateKeyPair();
                    }
                    catch (System.Exception e)
                    {
                        Crashes.TrackError(e);
                    }
                });
            }
        }

        public void AttachBiometricAuthenticationPresenter(IBiometricAuthenticationPresenter authenticationPresenter)
        {
            _biometricAuthenticationPresenter = new WeakReference<IBiometricAuthenticationPresenter>(authenticationPresenter);
        }

        private Cipher InitEncryptionCipher()
        {
            // The keystore public key is rebuilt through KeyFactory from its X.509 encoding, so
            // the cipher gets a new key object with the same key material.
            return InitCipher(CipherMode.EncryptMode, FixPublicKey(RetrievePublicKey()));
        }

        private Cipher InitDecryptionCipher()
        {
            return InitCipher(CipherMode.DecryptMode, RetrievePrivateKey());
        }

        private Cipher InitCipher(CipherMode cipherMode, IKey key)
        {
            // Both directions must use these same settings, OAEP with SHA-512 as the main digest
            // and SHA-1 for MGF1; ciphertext made with other parameters will not decrypt.
            Cipher cipher = Cipher.GetInstance("RSA/ECB/OAEPPadding");
            var oaepSpec = new OAEPParameterSpec("SHA-512", "MGF1", new MGF1ParameterSpec("SHA-1"), PSource.PSpecified.Default);
            cipher.Init(cipherMode, key, oaepSpec);
            return cipher;
        }

        private IPublicKey FixPublicKey(IPublicKey publicKey)
        {
            return KeyFactory.GetInstance(publicKey.Algorithm).GeneratePublic(new X509EncodedKeySpec(publicKey.GetEncoded()));
        }

        private IPublicKey RetrievePublicKey()
        {
            var keyStore = KeyStore.GetInstance(AndroidKeyStore);
            // The Android keystore is opened with Load(null); it takes no stream or password.
            keyStore.Load(null);
            var certificate = keyStore.GetCertificate(KeyPairAlias);

            // No certificate under the alias means no pair yet, so one is generated and its public
            // half used.
            return certificate?.PublicKey ?? GenerateKeyPair().Public;
        }

        private IPrivateKey RetrievePrivateKey()
        {
            var keyStore = KeyStore.GetInstance(AndroidKeyStore);
            keyStore.Load(null);
            var privateKey = keyStore.GetKey(KeyPairAlias, null);

            // GetKey returns a general key; JavaCast gives the private-key view that InitCipher
            // needs.
            return privateKey != null ? privateKey.JavaCast<IPrivateKey>() : GenerateKeyPair().Private;
        }

        private KeyPair GenerateKeyPair()
        {
            lock (_locker)
            {
                var keyPairGenerator = KeyPairGenerator.GetInstance(KeyProperties.KeyAlgorithmRsa, AndroidKeyStore);
                // Encrypt and decrypt purposes with SHA-512 and OAEP padding match InitCipher;
                // requiring user authentication makes private-key use depend on the biometric
                // prompt.
                var builder = new KeyGenParameterSpec.Builder(KeyPairAlias, KeyStorePurpose.Encrypt | KeyStorePurpose.Decrypt);
                var keySpec = builder.SetDigests(KeyProperties.DigestSha512)
                                             .SetEncryptionPaddings(KeyProperties.EncryptionPaddingRsaOaep)
                                             .SetUserAuthenticationRequired(true)
                                             .Build();
                keyPairGenerator.Initialize(keySpec);
                return keyPairGenerator.GenerateKeyPair();
            }
        }

        private void DeleteKeyPair()
        {
            lock (_locker)
            {
                var keyStore = KeyStore.GetInstance(AndroidKeyStore);
                keyStore.Load(null);
                // Removes both halves, so passwords encrypted with this pair become unreadable.
                keyStore.DeleteEntry(KeyPairAlias);
            }
        }

        private void HandleGetOrSetPasswordFailure(System.Exception previousException)
        {
            try
            {
                // A failed delete is only reported, with the earlier stack trace attached, and
                // never rethrown, so callers still return their own failure result.
                DeleteKeyPair();
            }
            catch (System.Exception exception)
            {
                var properties = new Dictionary<string, string>
                {
                    { "PreviousFailure", previousException.StackTrace }
                };
                Crashes.TrackError(exception, properties);
            }
        }

        private string SettingsKey(string account)
        {
            // For example, account "a1" gives the prefix followed by "_a1"; a null account gives
            // the prefix with a trailing underscore.
            return $"{EncryptedPasswordSettingsKeyPrefix}_{account}";
        }

        private string GetEncryptedPasswordBase64(string account)
        {
            var settingsKey = SettingsKey(account);
            // A missing value and an empty one are treated alike.
            string base64EncryptedPassword = _settings.GetValueOrDefault(settingsKey, string.Empty);
            if (string.IsNullOrEmpty(base64EncryptedPassword))
            {
                throw new PasswordDecryptionException(PasswordDecryptionException.FailReason.UnknownFailure);
            }

            return base64EncryptedPassword;
        }

        /// <summary>
        /// Created on first use of Current, with the shared cross-platform settings store.
        /// </summary>
        static readonly Lazy<BiometricAuthenticationService> _current =
            new Lazy<BiometricAuthenticationService>(() => { return new BiometricAuthenticationService(CrossSettings.Current); });

        public class BiometricAuthenticationException : System.Exception
        {
            public BiometricAuthenticationException() { }
            public BiometricAuthenticationException(string message) : base(message) { }
            public BiometricAuthenticationException(string message, System.Exception inner) : base(message, inner) { }
        }

        /// <summary>
        /// The task should complete only after the user has authenticated with the given cipher; a
        /// PasswordDecryptionException thrown here keeps its reason, while any other exception
        /// deletes the key pair.
        /// </summary>
        public interface IBiometricAuthenticationPresenter
        {
            Task PresentBiometricAuthenticationAsync(Cipher cipher);
        }
    }
}
