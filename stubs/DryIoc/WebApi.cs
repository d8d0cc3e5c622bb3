// Stand-in for DryIoc.WebApi (not served here): registers the program's ApiControllers and makes
// the container Web API's dependency resolver, with a scope a request.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Web.Http;
using System.Web.Http.Dependencies;
using Microsoft.Extensions.DependencyInjection;

namespace DryIoc.WebApi
{
    public static class DryIocWebApi
    {
        public static IContainer WithWebApi(this Container container, HttpConfiguration config)
        {
            foreach (var controller in Assembly.GetExecutingAssembly().GetTypes().Where(t => typeof(ApiController).IsAssignableFrom(t) && !t.IsAbstract))
                container.Register(controller, controller, null, null);

            config.DependencyResolver = new DryIocDependencyResolver(container);
            return container;
        }
    }

    public class DryIocDependencyResolver : IDependencyResolver
    {
        private readonly Container _container;
        private readonly IServiceScope _scope;

        public DryIocDependencyResolver(Container container, IServiceScope scope = null)
        {
            _container = container;
            _scope = scope;
        }

        private IServiceProvider Provider => _scope?.ServiceProvider ?? _container.Provider;

        public object GetService(Type serviceType) => Provider.GetService(serviceType);

        public IEnumerable<object> GetServices(Type serviceType) => Provider.GetServices(serviceType);

        public IDependencyScope BeginScope() => new DryIocDependencyResolver(_container, _container.Provider.CreateScope());

        /// <summary>
        /// Ends a request's scope; the container itself is disposed by its owner.
        /// </summary>
        public void Dispose() => _scope?.Dispose();
    }
}
