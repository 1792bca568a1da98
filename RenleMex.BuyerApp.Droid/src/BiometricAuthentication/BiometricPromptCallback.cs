/*
 * Adapts BiometricPrompt's authentication callback to three optional delegates, for failure,
 * success and error. Each override forwards to its delegate and does nothing when that delegate
 * was not given. The success delegate receives no result, and the error delegate gets the prompt's
 * error code and message.
 */
using System;
using AndroidX.Biometric;
using Java.Lang;

namespace RenleMex.BuyerApp.Droid.BiometricAuthentication
{
    public class BiometricPromptCallback : BiometricPrompt.AuthenticationCallback
    {
        Action _authenticationFailedAction;
        Action _authenticationSuccededAction;
        Action<int, ICharSequence> _authenticationErrorAction;

        public BiometricPromptCallback(Action authenticationFailedAction = null, Action authenticationSuccededAction = null, Action<int, ICharSequence> authenticationErrorAction = null)
        {
            _authenticationFailedAction = authenticationFailedAction;
            _authenticationSuccededAction = authenticationSuccededAction;
            _authenticationErrorAction = authenticationErrorAction;
        }

        /// <summary>
        /// Fires for a rejected attempt while the prompt stays open; errors that end the prompt
        /// arrive through OnAuthenticationError.
        /// </summary>
        public override void OnAuthenticationFailed()
        {
            _authenticationFailedAction?.Invoke();
        }

        public override void OnAuthenticationSucceeded(BiometricPrompt.AuthenticationResult result)
        {
            _authenticationSuccededAction?.Invoke();
        }

        public override void OnAuthenticationError(int errorCode, ICharSequence errString)
        {
            _authenticationErrorAction?.Invoke(errorCode, errString);
        }
    }
}
