using System.Reflection;
using Autofac;
using BuyerBackend;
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

namespace RenleMex.BuyerApp.Tests.Jobs
{
    [CollectionDefinition(Name)]
    public class AppCollection : ICollectionFixture<AppFixture>
    {
        public const string Name = "App";
    }

    /// <summary>
    /// The program as the Android host joins it: the backend stand-in on loopback (its sale clock
    /// stepped by the tests), and DependencyLocator registered with a real HttpClientHandler and
    /// the platform services the host supplies, as recording doubles.
    /// </summary>
    public class AppFixture : IAsyncLifetime
    {
        private IDisposable _backendLock;

        public BackendServer Backend { get; private set; }
        public DependencyLocator Locator => DependencyLocator.Current;

        /// <summary>Every call made on a platform double: member name and arguments.</summary>
        public List<(string Member, object[] Args)> Calls { get; } = new();

        /// <summary>What a platform double answers, by member name (e.g. "ShowMessage", "get_VersionCode").</summary>
        public Dictionary<string, object> Answers { get; } = new();

        /// <summary>Where the calls made from now on start.</summary>
        public int Mark()
        {
            lock (Calls)
                return Calls.Count;
        }

        public List<object[]> CallsTo(string member, int since = 0)
        {
            lock (Calls)
                return Calls.Skip(since).Where(c => c.Member == member).Select(c => c.Args).ToList();
        }

        public async Task InitializeAsync()
        {
            (Backend, _backendLock) = await TestBackend.StartAsync();
            Answers["ShowMessage"] = true;
            Answers["get_Platform"] = Platform.Android;
            Answers["get_VersionCode"] = 1;
            Answers["get_Version"] = "1.0";
            Answers["GetCurrentCultureInfo"] = System.Globalization.CultureInfo.GetCultureInfo("en-GB");
            Answers["RequestDeviceTokenAsync"] = new RenleMex.BuyerApp.Core.Data.DeviceNotificationData { DeviceToken = "fcm-test-device", Platform = "gcm" };
            Locator.RegisterDependencies(() => new HttpClientHandler(), new HostModule(this));
            // As the host's start does: from here on a 401 signs in again or signs out.
            _ = Locator.SessionReauthenticationService;
        }

        public async Task DisposeAsync()
        {
            await Backend.DisposeAsync();
            _backendLock.Dispose();
        }


        /// <summary>A service as the container joins it (what a screen's view model is handed).</summary>
        public T Resolve<T>() =>
            ((IContainer)typeof(DependencyLocator).GetField("_container", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(Locator)).Resolve<T>();

        /// <summary>Signs in through the login screen's view model, as a user would.</summary>
        public async Task<LoginViewModel> SignInAsync(string email = TestBackend.Trader, string password = TestBackend.TraderPassword)
        {
            var login = Locator.CreateLoginViewModel();
            login.EmailAddress = email;
            login.Password = password;
            await login.LoginAsync();
            return login;
        }



        private class HostModule : Autofac.Module
        {
            private readonly AppFixture _fixture;

            public HostModule(AppFixture fixture) => _fixture = fixture;

            protected override void Load(ContainerBuilder builder)
            {
                builder.Register(c => Double<IAnalyticsLogger>()).Keyed<IAnalyticsLogger>(DependencyLocator.AnalyticsDecoratorContainerName);
                builder.RegisterType<SameThreadDispatcher>().As<IDispatcher>();
                foreach (var type in new[] { typeof(ILocalize), typeof(IDialogService), typeof(IDeviceInfoService), typeof(ICurrentAppVersion),
                             typeof(IBiometricAuthenticationService), typeof(BiometricEnrollmentViewModel.IBiometricEnrollmentUiInfo),
                             typeof(INotificationDeviceTokenService), typeof(IUrlOpener), typeof(ITargetService),
                             typeof(IVersionAcknowledgementDialogService), typeof(IDeepLinkNavigator) })
                {
                    builder.Register(c => Double(type)).As(type).SingleInstance();
                }
            }

            private T Double<T>() => (T)Double(typeof(T));

            private object Double(Type type)
            {
                var proxy = DispatchProxy.Create(type, typeof(HostDouble));
                ((HostDouble)proxy).Fixture = _fixture;
                return proxy;
            }
        }

        /// <summary>A platform service of the host: records each call and answers from Answers, else with the default.</summary>
        public class HostDouble : DispatchProxy
        {
            public AppFixture Fixture;

            protected override object Invoke(MethodInfo method, object[] args)
            {
                lock (Fixture.Calls)
                    Fixture.Calls.Add((method.Name, args));
                Fixture.Answers.TryGetValue(method.Name, out var answer);
                return Answer(method.ReturnType, answer);
            }

            /// <summary>The answer as the method returns it: a value, or a task of it; the type's default where there is none.</summary>
            public static object Answer(Type type, object answer)
            {
                var isTask = typeof(Task).IsAssignableFrom(type);
                var resultType = isTask ? (type.IsGenericType ? type.GetGenericArguments()[0] : null) : type;
                if (answer == null && resultType != null && resultType.IsValueType && resultType != typeof(void))
                    answer = Activator.CreateInstance(resultType);
                if (!isTask)
                    return answer;
                return resultType == null
                    ? Task.CompletedTask
                    : typeof(Task).GetMethod(nameof(Task.FromResult)).MakeGenericMethod(resultType).Invoke(null, new[] { answer });
            }
        }
    }

    /// <summary>A screen's navigation callbacks, recorded (any INavigationService of a view model, or several joined in one interface).</summary>
    public class Screen : DispatchProxy
    {
        public readonly List<(string Member, object[] Args)> Calls = new();

        public static T Of<T>(out Screen screen)
        {
            var proxy = Create<T, Screen>();
            screen = (Screen)(object)proxy;
            return proxy;
        }

        public object[] Args(string member) => Calls.ToList().Last(c => c.Member == member).Args;

        public T Arg<T>(string member) => (T)Args(member)[0];

        public int Count(string member) => Calls.ToList().Count(c => c.Member == member);

        public bool Went(string member) => Count(member) > 0;

        protected override object Invoke(MethodInfo method, object[] args)
        {
            lock (Calls)
                Calls.Add((method.Name, args));
            return AppFixture.HostDouble.Answer(method.ReturnType, null);
        }

        /// <summary>Waits for what the screen shows to come true (socket frames and replies arrive on other threads).</summary>
        public static async Task Until(Func<bool> condition, string what, int seconds = 10)
        {
            for (var end = DateTime.UtcNow.AddSeconds(seconds); !condition(); await Task.Delay(20))
                Assert.True(DateTime.UtcNow < end, "Timed out waiting for " + what);
        }
    }
}
