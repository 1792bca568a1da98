/*
 * Exception for a failed password decryption that carries a FailReason, so callers can tell a
 * canceled decryption apart from any other failure.
 */
using System;

namespace RenleMex.BuyerApp.Core.Services
{
    public class PasswordDecryptionException : Exception
    {
        public enum FailReason { Canceled, UnknownFailure };

        /// <summary>
        /// Every constructor defaults Reason to UnknownFailure, so only an explicit Canceled
        /// argument marks cancellation.
        /// </summary>
        public PasswordDecryptionException(FailReason reason = FailReason.UnknownFailure)
        {
            Reason = reason;
        }

        public PasswordDecryptionException(string message, FailReason reason = FailReason.UnknownFailure)
            : base(message)
        {
            Reason = reason;
        }

        public PasswordDecryptionException(string message, Exception innerException, FailReason reason = FailReason.UnknownFailure)
            : base(message, innerException)
        {
            Reason = reason;
        }

        public FailReason Reason { get; }
    }
}
