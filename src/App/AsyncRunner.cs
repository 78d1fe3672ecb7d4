/*
 * Runs an async delegate on the default thread-pool scheduler and blocks the caller until it
 * finishes, returning its result or rethrowing its exception.
 */
using System;
using System.Threading.Tasks;
using System.Threading;

namespace App
{
    static class AsyncRunner
    {
        private static readonly TaskFactory RunnerTaskFactory = new TaskFactory(CancellationToken.None,TaskCreationOptions.None, TaskContinuationOptions.None, TaskScheduler.Default);

        public static T RunSync<T>(Func<Task<T>> func)
        {
            // StartNew yields a task of a task, and Unwrap flattens it so that GetResult waits for
            // the whole async body rather than only its start.
            return RunnerTaskFactory.StartNew<Task<T>>(func).Unwrap<T>().GetAwaiter().GetResult();
        }

        public static void RunSync(Func<Task> func)
        {
            RunnerTaskFactory.StartNew(func).Unwrap().GetAwaiter().GetResult();
        }
    }
}
