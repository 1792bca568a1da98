/*
 * Binds Core's service interfaces to their Android implementations in an Autofac container when
 * Load runs. Most are single instances built by the container. Some are objects that already
 * exist, handed in as instances. The biometric service is read from its static Current through a
 * lambda. The analytics logger goes in under a key instead of directly as its interface, and the
 * version-acknowledgement service gets its platform name once it is activated.
 */
using Autofac;
using RenleMex.BuyerApp.Core;
using RenleMex.BuyerApp.Core.Analytics;
using RenleMex.BuyerApp.Core.DeepLink;
using RenleMex.BuyerApp.Core.Device;
using RenleMex.BuyerApp.Core.Helpers;
using RenleMex.BuyerApp.Core.Localization;
using RenleMex.BuyerApp.Core.Services;
using RenleMex.BuyerApp.Core.Threading;
using RenleMex.BuyerApp.Core.ViewModels.Startup;
using RenleMex.BuyerApp.Core.Views;
using RenleMex.BuyerApp.Core.Views.Navigation;
using RenleMex.BuyerApp.Droid.BiometricAuthentication;
using RenleMex.BuyerApp.Droid.DeepLink;
using RenleMex.BuyerApp.Droid.Helpers;
using RenleMex.BuyerApp.Droid.Localization;
using RenleMex.BuyerApp.Droid.Threading;
using RenleMex.BuyerApp.Droid.Tracking;

namespace RenleMex.BuyerApp.Droid.DependencyInjection
{
    /// <summary>
    /// The Android services the container needs; DependencyLocator registers it last, so these
    /// registrations win over Core's.
    /// </summary>
    public class PlatformModule : Module
    {
        /// <summary>The platform name the app-versions request sends.</summary>
        public const string PlatformName = "android";

        protected override void Load(ContainerBuilder builder)
        {
            // Keyed under AnalyticsDecoratorContainerName, so a plain resolve of IAnalyticsLogger
            // without that key does not reach this registration.
            builder.RegisterType<AndroidAnalyticsLogger>().Keyed<IAnalyticsLogger>(DependencyLocator.AnalyticsDecoratorContainerName).SingleInstance();
            builder.RegisterType<MainThreadDispatcher>().As<IDispatcher>().SingleInstance();
            builder.RegisterType<Localize>().As<ILocalize>().SingleInstance();
            // RegisterInstance reads DialogService.Current once, when Load runs; a later change to
            // Current is not seen by the container.
            builder.RegisterInstance(DialogService.Current).As<IDialogService>();
            builder.RegisterType<DeviceInfoService>().As<IDeviceInfoService>().SingleInstance();
            builder.RegisterType<AppVersion>().As<ICurrentAppVersion>().SingleInstance();
            // Here the lambda reads Current on every resolve, because no lifetime is set and
            // Autofac's default is a new activation per dependency.
            builder.Register(context => BiometricAuthenticationService.Current).As<IBiometricAuthenticationService>();
            builder.RegisterType<BiometricEnrollmentUiInfo>().As<BiometricEnrollmentViewModel.IBiometricEnrollmentUiInfo>().SingleInstance();
            builder.RegisterType<TargetService>().As<ITargetService>().SingleInstance();
            builder.RegisterInstance(VersionAcknowledgementDialogService.Current).As<IVersionAcknowledgementDialogService>();
            // One application object serves both interfaces; ExternallyOwned stops the container
            // from disposing it when the container is disposed.
            builder.RegisterInstance(BuyerApp.Current).As<INotificationDeviceTokenService>().As<IUrlOpener>().ExternallyOwned();
            builder.RegisterType<DeepLinkNavigator>().As<IDeepLinkNavigator>().SingleInstance();

            // Core registers the service without the platform it asks versions for.
            builder.RegisterType<VersionAcknowledgementService>().As<IVersionAcknowledgementService>().SingleInstance()
                   .OnActivated(e => e.Instance.PlatformName = PlatformName);
        }
    }
}
