// Stand-in for Prism.Core (not served here): Prism.Ioc container interfaces, the locator and the generic extensions.
using System;

namespace Prism.Ioc
{
    /// <summary>
    /// Only Resolve(Type) is declared here; Prism's IContainerProvider also has named and
    /// parameterised Resolve overloads and CreateScope.
    /// </summary>
    public interface IContainerProvider
    {
        object Resolve(Type type);
    }

    /// <summary>
    /// Holds only some of the members of Prism's IContainerRegistry.
    /// </summary>
    public interface IContainerRegistry
    {
        IContainerRegistry Register(Type from, Type to);
        IContainerRegistry RegisterSingleton(Type from, Type to);
        IContainerRegistry RegisterSingleton(Type type, Func<IContainerProvider, object> factory);
        IContainerRegistry RegisterScoped(Type from, Type to);
        IContainerRegistry RegisterInstance(Type type, object instance);
        IContainerRegistry Register(Type from, Type to, string name);
        bool IsRegistered(Type type);
    }

    public interface IContainerExtension : IContainerProvider, IContainerRegistry
    {
        void FinalizeExtension();
    }

    public static class ContainerLocator
    {
        private static Func<IContainerExtension> _factory;
        private static IContainerExtension _current;

        public static IContainerExtension Current => _current ??= _factory?.Invoke();
        public static IContainerProvider Container => Current;

        public static void SetContainerExtension(Func<IContainerExtension> factory) => _factory = factory;

        public static void ResetContainer()
        {
            _current = null;
            _factory = null;
        }
    }

    public static class IContainerProviderExtensions
    {
        public static T Resolve<T>(this IContainerProvider provider) => (T)provider.Resolve(typeof(T));
    }

    public static class IContainerRegistryExtensions
    {
        public static IContainerRegistry Register<T>(this IContainerRegistry r) => r.Register(typeof(T), typeof(T));
        public static IContainerRegistry Register<TFrom, TTo>(this IContainerRegistry r) where TTo : TFrom => r.Register(typeof(TFrom), typeof(TTo));
        public static IContainerRegistry RegisterSingleton<T>(this IContainerRegistry r) => r.RegisterSingleton(typeof(T), typeof(T));
        public static IContainerRegistry RegisterSingleton<TFrom, TTo>(this IContainerRegistry r) where TTo : TFrom => r.RegisterSingleton(typeof(TFrom), typeof(TTo));
        public static IContainerRegistry RegisterSingleton<T>(this IContainerRegistry r, Func<IContainerProvider, object> factory) => r.RegisterSingleton(typeof(T), factory);
        public static IContainerRegistry RegisterScoped<T>(this IContainerRegistry r) => r.RegisterScoped(typeof(T), typeof(T));
        public static IContainerRegistry RegisterInstance<T>(this IContainerRegistry r, T instance) => r.RegisterInstance(typeof(T), instance);
        public static bool IsRegistered<T>(this IContainerRegistry r) => r.IsRegistered(typeof(T));
    }
}
