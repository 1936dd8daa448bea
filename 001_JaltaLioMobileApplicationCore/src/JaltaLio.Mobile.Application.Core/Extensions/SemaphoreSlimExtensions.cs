using System;
using System.Threading;
using System.Threading.Tasks;

namespace JaltaLio.Mobile.Application.Core.Extensions
{
    public static class SemaphoreSlimExtensions
    {
        /// <summary>
        /// Runs the task when the semaphore is free; a call made while another one runs is ignored.
        /// </summary>
        public static async Task ExecuteTaskWithSemaphoreAndIgnoreOthers(this SemaphoreSlim semaphore, Func<Task> task)
        {
            if (!await semaphore.WaitAsync(0))
            {
                return;
            }

            try
            {
                await task();
            }
            finally
            {
                semaphore.ReleaseSemaphore();
            }
        }

        /// <summary>
        /// Runs the task when the semaphore is free, resuming on the captured context or not; a call made while another one runs is ignored.
        /// </summary>
        public static Task ExecuteTaskWithSemaphoreAndIgnoreOthers(this SemaphoreSlim semaphore, Func<Task> task, bool continueOnCapturedContext) =>
            semaphore.ExecuteTaskWithSemaphoreAndIgnoreOthers(async () => await task().ConfigureAwait(continueOnCapturedContext));

        /// <summary>
        /// Runs the task when the semaphore is free; a call made while another one runs is ignored and gives the default result.
        /// </summary>
        public static async Task<T> ExecuteTaskWithSemaphoreAndIgnoreOthers<T>(this SemaphoreSlim semaphore, Func<Task<T>> task)
        {
            if (!await semaphore.WaitAsync(0))
            {
                return default;
            }

            try
            {
                return await task();
            }
            finally
            {
                semaphore.ReleaseSemaphore();
            }
        }

        /// <summary>
        /// Releases the semaphore only when it is taken.
        /// </summary>
        public static void ReleaseSemaphore(this SemaphoreSlim semaphore)
        {
            if (semaphore.CurrentCount == 0)
            {
                semaphore.Release();
            }
        }
    }
}
