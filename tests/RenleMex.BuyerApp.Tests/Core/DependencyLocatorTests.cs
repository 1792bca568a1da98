using System.Reflection;
using RenleMex.BuyerApp.Core;
using RenleMex.BuyerApp.Tests.Jobs;
using Xunit;

namespace RenleMex.BuyerApp.Tests.Core
{
    [Collection(AppCollection.Name)]
    public class DependencyLocatorTests
    {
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
            // AppFixture has called RegisterDependencies with the services the host supplies.
            var locator = DependencyLocator.Current;

            foreach (var factory in typeof(DependencyLocator).GetMethods().Where(m => m.Name.StartsWith("Create") && m.Name.EndsWith("ViewModel")))
            {
                var parameter = factory.GetParameters().SingleOrDefault();
                foreach (var input in parameter == null ? new object[] { null } : Inputs(parameter.ParameterType))
                {
                    factory.Invoke(locator, parameter == null ? null : new[] { input });
                }
            }
        }
    }
}
