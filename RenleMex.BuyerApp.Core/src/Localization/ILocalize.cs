/*
 * Reads and sets the culture used for localization.
 */
using System.Globalization;

namespace RenleMex.BuyerApp.Core.Localization
{
    public interface ILocalize
    {
        CultureInfo GetCurrentCultureInfo();
        void SetLocale(CultureInfo ci);
    }
}
