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
