using System.Globalization;
using RenleMex.BuyerApp.Core.Localization;

namespace RenleMex.BuyerApp.Droid.Localization
{
    /// <summary>
    /// The device's locale as a .NET culture, and the app's threads set to a culture.
    /// </summary>
    public class Localize : ILocalize
    {
        /// <summary>
        /// A locale .NET does not know falls back to its language alone, then to English.
        /// </summary>
        public CultureInfo GetCurrentCultureInfo()
        {
            var locale = Java.Util.Locale.Default;
            foreach (var name in new[] { locale.ToLanguageTag(), locale.Language })
            {
                try
                {
                    if (!string.IsNullOrEmpty(name))
                        return CultureInfo.GetCultureInfo(name);
                }
                catch (CultureNotFoundException)
                {
                }
            }

            return CultureInfo.GetCultureInfo("en");
        }

        public void SetLocale(CultureInfo ci)
        {
            Thread.CurrentThread.CurrentCulture = ci;
            Thread.CurrentThread.CurrentUICulture = ci;
            CultureInfo.DefaultThreadCurrentCulture = ci;
            CultureInfo.DefaultThreadCurrentUICulture = ci;
        }
    }
}
