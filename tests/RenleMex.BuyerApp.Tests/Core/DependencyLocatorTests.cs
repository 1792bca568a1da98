using System.Reflection;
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
using Xunit;

namespace RenleMex.BuyerApp.Tests.Core
{
    public class DependencyLocatorTests
    {
        /// <summary>
        /// Test double for a platform service: every call returns the default of its type.
        /// </summary>
        public class NullService : DispatchProxy
        {
            protected override object Invoke(MethodInfo method, object[] args) =>
                method.ReturnType.IsValueType && method.ReturnType != typeof(void) ? Activator.CreateInstance(method.ReturnType) : null;
        }

        /// <summary>
        /// The services the Android host registers, as test doubles.
        /// </summary>
        private class PlatformModule : Autofac.Module
        {
            protected override void Load(ContainerBuilder builder)
            {
                builder.Register(c => (IAnalyticsLogger)DispatchProxy.Create(typeof(IAnalyticsLogger), typeof(NullService)))
                    .Keyed<IAnalyticsLogger>(DependencyLocator.AnalyticsDecoratorContainerName);
                builder.RegisterType<SameThreadDispatcher>().As<IDispatcher>();
                foreach (var type in new[] { typeof(ILocalize), typeof(IDialogService), typeof(IDeviceInfoService), typeof(ICurrentAppVersion),
                             typeof(IBiometricAuthenticationService), typeof(BiometricEnrollmentViewModel.IBiometricEnrollmentUiInfo),
                             typeof(INotificationDeviceTokenService), typeof(IUrlOpener), typeof(ITargetService),
                             typeof(IVersionAcknowledgementDialogService), typeof(IDeepLinkNavigator) })
                {
                    builder.Register(c => DispatchProxy.Create(type, typeof(NullService))).As(type);
                }
            }
        }

        /// <summary>
        /// An abstract input stands for each of its concrete kinds, so every case of a switching
        /// factory is tried. Inputs are filled in depth with empty strings and collections.
        /// </summary>
        private static IEnumerable<object> Inputs(Type type) => type.IsAbstract
            ? type.Assembly.GetTypes().Where(t => !t.IsAbstract && type.IsAssignableFrom(t)).Select(t => Input(t, 0))
            : new[] { Input(type, 0) };

        private static object Input(Type type, int depth)
        {
            if (type == typeof(string)) return "";
            if (type.IsValueType) return Activator.CreateInstance(type);
            if (type.IsArray) return Array.CreateInstance(type.GetElementType(), 0);
            if (type.IsGenericType && typeof(System.Collections.IEnumerable).IsAssignableFrom(type))
            {
                var arguments = type.GetGenericArguments();
                var collection = Activator.CreateInstance((arguments.Length == 2 ? typeof(Dictionary<,>) : typeof(List<>)).MakeGenericType(arguments));
                // One element, since some screens start with the first item selected.
                (collection as System.Collections.IList)?.Add(Input(arguments[0], depth + 1));
                return collection;
            }
            if (type.IsAbstract || depth > 3) return null;
            var input = type.GetConstructor(Type.EmptyTypes) != null ? Activator.CreateInstance(type) : System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(type);
            for (var declaring = type; declaring != null; declaring = declaring.BaseType)
            {
                foreach (var field in declaring.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly).Where(f => f.GetValue(input) == null))
                {
                    field.SetValue(input, Input(field.FieldType, depth + 1));
                }
            }
            return input;
        }

        [Fact]
        public void RegisterDependencies_ResolvesEveryCreateViewModelFactory()
        {
            var locator = DependencyLocator.Current;
            locator.RegisterDependencies(() => new HttpClientHandler(), new PlatformModule());

            foreach (var factory in typeof(DependencyLocator).GetMethods().Where(m => m.Name.StartsWith("Create") && m.Name.EndsWith("ViewModel")))
            {
                var parameter = factory.GetParameters().SingleOrDefault();
                foreach (var input in parameter == null ? new object[] { null } : Inputs(parameter.ParameterType))
                {
                    var viewModel = factory.Invoke(locator, parameter == null ? null : new[] { input });
                    Assert.True(viewModel != null, $"{factory.Name}({input?.GetType().Name})");
                }
            }
        }
    }
}
