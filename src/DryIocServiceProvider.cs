/*
 * Adapts a DryIoc resolver context to the standard IServiceProvider interface, passing each
 * GetService request to Resolver.Resolve on that context.
 */
using System;
using DryIoc;

namespace Cydebex.Interop
{
    public class DryIocServiceProvider : IServiceProvider
    {
        readonly IResolverContext _context;

        public DryIocServiceProvider(IResolverContext context)
        {
            _context = context;
        }

        public object GetService(Type serviceType)
        {
            return Resolver.Resolve(_context, serviceType);
        }
    }
}
