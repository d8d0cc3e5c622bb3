using System;
using System.ComponentModel;
using System.Web.Http.Dependencies;
using Cydebex.Interop.Services;
using DryIoc;

namespace Cydebex.Interop.Extensions
{
    public static class ServiceProviderExtensions
    {
        public static T GetService<T>(this IServiceProvider serviceProvider) => (T)serviceProvider.GetService(typeof(T));

        public static T GetService<T>(this IDependencyScope scope) => (T)scope.GetService(typeof(T));

        /// <summary>
        /// Registers BindingList&lt;T&gt; as one SafeBindingList&lt;T&gt; over the setting with this key,
        /// saved when the container is disposed.
        /// </summary>
        public static void RegisterConfigurationList<T>(this DryIoc.IContainer container, string key)
        {
            container.RegisterDelegate<BindingList<T>>(c => new SafeBindingList<T>(c.Resolve<ConfiguracaoService>(), key), Reuse.Singleton);
        }
    }
}
