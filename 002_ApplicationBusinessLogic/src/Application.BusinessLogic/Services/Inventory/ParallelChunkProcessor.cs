/*
 * Splits a total item count into consecutive (skip, take) ranges of chunkSize and runs the
 * callback for every range, with at most maxThreads running at once through a SemaphoreSlim.
 * Example: total 250 with chunk 100 gives (0,100), (100,100), (200,50). A failed chunk does not
 * stop later ones from starting; awaiting Task.WhenAll rethrows once all have finished.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace JaltaLio.Mobile.Application.BusinessLogic.Services.Inventory
{
    public class ParallelChunkProcessor
    {
        private readonly int _totalSize;
        private readonly int _chunkSize;
        private readonly int _maxThreads;

        public ParallelChunkProcessor(int totalSize, int chunkSize, int maxThreads)
        {
            _totalSize = totalSize;
            _chunkSize = chunkSize;
            _maxThreads = maxThreads;
        }

        public async Task ProcessChunksAsync(Func<int, int, Task> processChunkAction)
        {
            if (processChunkAction == null)
            {
                throw new ArgumentNullException(nameof(processChunkAction));
            }

            var chunks = DivideDataIntoChunks(_totalSize, _chunkSize);
            var semaphore = new SemaphoreSlim(_maxThreads);
            var tasks = new List<Task>();

            try
            {
                foreach (var (skip, take) in chunks)
                {
                    // Waits for a free slot before starting the next chunk, so the loop itself
                    // paces the scheduling.
                    await semaphore.WaitAsync();
                    tasks.Add(Task.Run(async () =>
                    {
                        try
                        {
                            await processChunkAction(skip, take);
                        }
                        finally
                        {
                            // The slot is released even when the callback throws; the count check
                            // keeps it from exceeding maxThreads.
                            if (semaphore.CurrentCount < _maxThreads)
                                semaphore.Release();
                        }
                    }));
                }

                // Finished tasks are dropped; faulted ones stay, so their exceptions still reach
                // the caller.
                tasks.RemoveAll(t => t.Status == TaskStatus.RanToCompletion);
                await Task.WhenAll(tasks);
            }
            finally
            {
                semaphore.Dispose();
            }
        }

        private List<(int Skip, int Take)> DivideDataIntoChunks(int totalSize, int chunkSize)
        {
            var chunks = new List<(int Skip, int Take)>();

            // chunkSize must be positive; a total of zero or less yields no chunks.
            for (int i = 0; i < totalSize; i += chunkSize)
            {
                int take = Math.Min(chunkSize, totalSize - i);
                chunks.Add((Skip: i, Take: take));
            }

            return chunks;
        }
    }
}
