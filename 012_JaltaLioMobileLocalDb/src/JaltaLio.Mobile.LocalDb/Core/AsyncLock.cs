/*
 * Provides an awaitable mutual-exclusion lock built on a SemaphoreSlim with one slot. LockAsync
 * completes once the slot is taken and yields a releaser whose Dispose frees it, so callers hold
 * the lock inside a using block. The lock is not reentrant.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

namespace JaltaLio.Mobile.LocalDb.Core;

public sealed class AsyncLock
{
	private readonly Task<IDisposable> _releaser;
	private readonly SemaphoreSlim _semaphore = new(1, 1);

	public AsyncLock()
	{
		// One releaser task is built here and cached, so a LockAsync call that gets the slot at
		// once allocates no new task.
		_releaser = Task.FromResult<IDisposable>(new Releaser(this));
	}

	public Task<IDisposable> LockAsync()
	{
		var wait = _semaphore.WaitAsync();
		return wait.IsCompleted
			? _releaser
			: wait.ContinueWith(
				(_, state) => (IDisposable)state!,
				_releaser.Result,
				CancellationToken.None,
				TaskContinuationOptions.ExecuteSynchronously,
				TaskScheduler.Default);
	}

	private sealed class Releaser : IDisposable
	{
		private readonly AsyncLock m_toRelease;

		internal Releaser(AsyncLock toRelease)
		{
			m_toRelease = toRelease;
		}

		public void Dispose()
		{
			m_toRelease._semaphore.Release();
		}
	}
}
