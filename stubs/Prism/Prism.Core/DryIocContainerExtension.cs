// Stand-in for Prism.DryIoc + DryIoc (not served here): the Prism container, handed on to Unity (served). Like Prism's DryIoc
// set-up it resolves while registrations are still being added, builds unregistered concrete types and lets the last
// registration win.
using System;
using Prism.Ioc;
using Unity;
using Unity.Lifetime;

namespace DryIoc
{
    public interface IContainer
    {
        T Resolve<T>();
    }
}

namespace Prism.DryIoc
{
    public class DryIocContainerExtension : IContainerExtension, global::DryIoc.IContainer
    {
        /// <summary>
        /// Instance is a Unity container here, whereas Prism.DryIoc exposes a DryIoc IContainer.
        /// </summary>
        public IUnityContainer Instance { get; } = new UnityContainer();

        public DryIocContainerExtension()
        {
            Instance.RegisterInstance<IContainerExtension>(this);
            Instance.RegisterInstance<IContainerProvider>(this);
            Instance.RegisterInstance<IContainerRegistry>(this);
        }

        public object Resolve(Type type) => Instance.Resolve(type);
        public T Resolve<T>() => (T)Instance.Resolve(typeof(T));
        public void FinalizeExtension() { }

        public IContainerRegistry Register(Type from, Type to) { Instance.RegisterType(from, to); return this; }
        public IContainerRegistry Register(Type from, Type to, string name) { Instance.RegisterType(from, to, name); return this; }
        public IContainerRegistry RegisterSingleton(Type from, Type to) { Instance.RegisterSingleton(from, to); return this; }
        public IContainerRegistry RegisterScoped(Type from, Type to) { Instance.RegisterType(from, to, new HierarchicalLifetimeManager()); return this; }
        public IContainerRegistry RegisterInstance(Type type, object instance) { Instance.RegisterInstance(type, instance); return this; }

        public IContainerRegistry RegisterSingleton(Type type, Func<IContainerProvider, object> factory)
        {
            Instance.RegisterFactory(type, _ => factory(this), new SingletonLifetimeManager());
            return this;
        }

        public bool IsRegistered(Type type) => Instance.IsRegistered(type);
    }
}

namespace Prism.Ioc
{
    public static class PrismIocExtensions
    {
        /// <summary>
        /// Gives back the extension itself, not the DryIoc container that Prism.DryIoc returns, so
        /// only Resolve&lt;T&gt; is available on it.
        /// </summary>
        public static global::DryIoc.IContainer GetContainer(this IContainerRegistry registry) => (global::DryIoc.IContainer)registry;
    }
}
