/*
 * Keeps only digits and plus signs, so "+44 (0) 123-456" becomes "+440123456".
 */
using System.Text.RegularExpressions;

namespace RenleMex.BuyerApp.Core.Helpers
{
    public static class PhoneNumberFormatter
    {
        public static string RemoveFormattingCharacters(string phoneNumber)
        {
            return Regex.Replace(phoneNumber, @"[^0-9+]", string.Empty);
        }
    }
}
