/*
 * Gives TaskFactory a StartNewSta extension that queues work on one static StaTaskScheduler shared
 * by every caller, with no cancellation token and default task options.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Cydebex.Interop.ActionInvokers
{
    public static class TaskFactoryExtensions
    {
        private static readonly TaskScheduler StaScheduler = new StaTaskScheduler(10);
        
        public static Task<TResult> StartNewSta<TResult>(this TaskFactory factory, Func<TResult> action)
        {
           return factory.StartNew(action, CancellationToken.None, TaskCreationOptions.None, StaScheduler);
        }
    }
}
