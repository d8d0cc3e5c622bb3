/*
 * Runs queued tasks on a fixed set of background threads in the single-threaded apartment.
 * QueueTask puts each task on one shared blocking queue. Every thread started in the constructor
 * takes tasks from that queue and runs them one at a time.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Cydebex.Interop.ActionInvokers
{
    /// <summary>
    /// Runs tasks on a fixed number of background threads in the single-threaded apartment.
    /// </summary>
    public sealed class StaTaskScheduler : TaskScheduler
    {
        private readonly BlockingCollection<Task> _tasks = new BlockingCollection<Task>();
        private readonly List<Thread> _threads;

        public StaTaskScheduler(int numberOfThreads)
        {
            _threads = Enumerable.Range(0, numberOfThreads).Select(_ =>
            {
                var thread = new Thread(() =>
                {
                    // GetConsumingEnumerable blocks while the queue is empty, so an idle thread
                    // waits instead of spinning; the loop ends only once the queue is marked
                    // complete for adding.
                    foreach (var task in _tasks.GetConsumingEnumerable())
                        TryExecuteTask(task);
                }) { IsBackground = true };
                // The apartment has to be set before Start, because a started thread's apartment
                // can no longer be changed.
                thread.SetApartmentState(ApartmentState.STA);
                thread.Start();
                return thread;
            }).ToList();
        }

        /// <summary>
        /// Each thread runs one task at a time, so two threads run at most two tasks at once.
        /// </summary>
        public override int MaximumConcurrencyLevel => _threads.Count;

        protected override void QueueTask(Task task) => _tasks.Add(task);

        protected override IEnumerable<Task> GetScheduledTasks() => _tasks.ToArray();

        /// <summary>
        /// A task is run inline only on an STA thread. Otherwise it stays queued for one of this
        /// scheduler's threads.
        /// </summary>
        protected override bool TryExecuteTaskInline(Task task, bool taskWasPreviouslyQueued) =>
            Thread.CurrentThread.GetApartmentState() == ApartmentState.STA && TryExecuteTask(task);
    }
}
