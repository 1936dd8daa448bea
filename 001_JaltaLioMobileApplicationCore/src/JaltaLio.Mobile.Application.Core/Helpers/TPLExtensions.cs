using System;
using System.Threading.Tasks;

namespace JaltaLio.Mobile
{
    public static class TPLExtensions
    {
        private static Action<Exception> _defaultExceptionHandler;

        /// <summary>
        /// Sets the handler for exceptions of tasks that nobody awaits.
        /// </summary>
        public static void SetDefaultExceptionHandling(ref Action<Exception> onException)
        {
            _defaultExceptionHandler = onException;
        }

        /// <summary>
        /// Runs the task without awaiting it; its exception goes to onException, else to the default handler.
        /// </summary>
        public static async void SafeFireAndForget(this Task task, bool continueOnCapturedContext = false, Action<Exception> onException = null)
        {
            try
            {
                await task.ConfigureAwait(continueOnCapturedContext);
            }
            catch (Exception ex) when (onException != null || _defaultExceptionHandler != null)
            {
                (onException ?? _defaultExceptionHandler).Invoke(ex);
            }
        }

        /// <summary>
        /// Runs the task on the thread pool; its exception goes to onException.
        /// </summary>
        public static Task RunInTask(this Task task, Action<Exception> onException = null)
        {
            return Task.Run(async () =>
            {
                try
                {
                    await task;
                }
                catch (Exception ex) when (onException != null)
                {
                    onException(ex);
                }
            });
        }
    }
}
