// Stand-in for the DryIoc container (DryIoc and DryIoc.WebApi are not served here): only the
// members that the program calls. Registrations are kept in a ServiceCollection and resolved by
// Microsoft.Extensions.DependencyInjection; disposing the container disposes its singletons.
// As in DryIoc, a transient registered with allowDisposableTransient is not tracked: whoever
// resolves it disposes it.
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Extensions.DependencyInjection;

namespace DryIoc
{
    public interface IResolverContext
    {
        object Resolve(Type serviceType);
    }

    public interface IContainer : IResolverContext, IDisposable
    {
        void Register(Type serviceType, Type implementationType, IReuse reuse, Setup setup);

        void RegisterDelegate<TService>(Func<IResolverContext, TService> factory, IReuse reuse, Setup setup);
    }

    public interface IReuse { }

    public static class Reuse
    {
        public static readonly IReuse Singleton = new SingletonReuse();

        private class SingletonReuse : IReuse { }
    }

    public class Setup
    {
        public bool AllowDisposableTransient { get; private set; }

        public static Setup With(bool allowDisposableTransient = false) => new Setup { AllowDisposableTransient = allowDisposableTransient };
    }

    public class Container : IContainer
    {
        private readonly IServiceCollection _services = new ServiceCollection();
        private readonly Dictionary<Type, Func<IServiceProvider, object>> _untracked = new Dictionary<Type, Func<IServiceProvider, object>>();
        private ServiceProvider _provider;

        public Container()
        {
            _services.AddSingleton<IResolverContext>(this);
        }

        /// <summary>
        /// The provider is built at the first resolve, once every registration is in.
        /// </summary>
        public IServiceProvider Provider => _provider ??= _services.BuildServiceProvider();

        /// <summary>
        /// Registrations made after the first resolve are not seen, since the provider is built
        /// once, unlike DryIoc, which accepts registrations at any time. Nothing here rejects a
        /// disposable transient registered without allowDisposableTransient, which DryIoc refuses
        /// by default.
        /// </summary>
        public void Register(Type serviceType, Type implementationType, IReuse reuse, Setup setup)
        {
            _services.Add(new ServiceDescriptor(serviceType, implementationType, Lifetime(reuse)));
            if (setup?.AllowDisposableTransient == true && reuse == null)
                _untracked[serviceType] = provider => ActivatorUtilities.CreateInstance(provider, implementationType);
        }

        public void RegisterDelegate<TService>(Func<IResolverContext, TService> factory, IReuse reuse, Setup setup)
        {
            _services.Add(new ServiceDescriptor(typeof(TService), _ => factory(this), Lifetime(reuse)));
            if (setup?.AllowDisposableTransient == true && reuse == null)
                _untracked[typeof(TService)] = _ => factory(this);
        }

        /// <summary>
        /// An unregistered service gives null in this stub, unlike DryIoc, whose Resolve throws by
        /// default.
        /// </summary>
        public object Resolve(Type serviceType) => _untracked.TryGetValue(serviceType, out var create) ? create(Provider) : Provider.GetService(serviceType);

        public void Dispose() => _provider?.Dispose();

        private static ServiceLifetime Lifetime(IReuse reuse) => reuse == Reuse.Singleton ? ServiceLifetime.Singleton : ServiceLifetime.Transient;
    }

    public static class Registrator
    {
        public static void Register<TService>(this IContainer container, IReuse reuse = null, Setup setup = null) => container.Register(typeof(TService), typeof(TService), reuse, setup);

        public static void Register<TService, TImplementation>(this IContainer container, IReuse reuse = null, Setup setup = null) where TImplementation : TService => container.Register(typeof(TService), typeof(TImplementation), reuse, setup);

        public static void RegisterDelegate<TService>(this IContainer container, Func<IResolverContext, TService> factory, IReuse reuse = null, Setup setup = null) => container.RegisterDelegate(factory, reuse, setup);
    }

    public static class Resolver
    {
        public static object Resolve(this IResolverContext context, Type serviceType) => context.Resolve(serviceType);

        public static TService Resolve<TService>(this IResolverContext context) => (TService)context.Resolve(typeof(TService));
    }
}

namespace DryIoc.ImTools
{
    public static class ArrayTools
    {
        public static T FindFirst<T>(this IEnumerable<T> source, Func<T, bool> predicate) => source.FirstOrDefault(predicate);
    }
}
