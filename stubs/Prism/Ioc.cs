// Stand-in for Prism's Prism.Ioc (Prism.Core 8) over the Unity container: the registry and provider
// as QuickCastUI and this stand-in call them.
using System;
using Unity;

namespace Prism.Ioc
{
    public interface IContainerRegistry
    {
        IContainerRegistry Register(Type from, Type to, string name);
    }

    public interface IContainerProvider
    {
        object Resolve(Type type);

        object Resolve(Type type, string name);
    }

    public static class ContainerExtensions
    {
        public static T Resolve<T>(this IContainerProvider provider)
        {
            return (T)provider.Resolve(typeof(T));
        }
    }

    /// <summary>
    /// Both faces of the Unity container; it registers itself as the provider for constructors
    /// that ask for one.
    /// </summary>
    public class UnityContainerExtension : IContainerRegistry, IContainerProvider
    {
        public IUnityContainer Instance { get; } = new UnityContainer();

        public UnityContainerExtension()
        {
            Instance.RegisterInstance<IContainerProvider>(this);
        }

        public IContainerRegistry Register(Type from, Type to, string name)
        {
            Instance.RegisterType(from, to, name);
            return this;
        }

        public object Resolve(Type type)
        {
            return Instance.Resolve(type);
        }

        public object Resolve(Type type, string name)
        {
            return Instance.Resolve(type, name);
        }
    }
}
