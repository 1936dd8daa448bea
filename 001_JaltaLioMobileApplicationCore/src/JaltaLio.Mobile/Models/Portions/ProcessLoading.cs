/*
 * Event arguments that report loading progress as a loaded count out of a total count.
 */
using System;

namespace JaltaLio.Mobile.Application.Core.Models.Portions
{
    public class ProcessLoading : EventArgs
    {
        public ProcessLoading(int loadedCount, int totalCount)
        {
            LoadedCount = loadedCount;
            TotalCount = totalCount;
        }

        public int LoadedCount { get; }

        public int TotalCount { get; }
    }
}
