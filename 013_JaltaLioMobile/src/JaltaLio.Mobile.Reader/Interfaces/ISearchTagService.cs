using System;
using System.Threading.Tasks;

using JaltaLio.Mobile.Reader.Models;

namespace JaltaLio.Mobile.Reader.Interfaces
{
    /// <summary>
    /// Enables tag searching operations.
    /// </summary>
    public interface ISearchTagService : IDisposable
    {
        /// <summary>
        /// A tag has been found.
        /// </summary>
        event EventHandler<TagFoundArgs> FindUpdate;

        /// <summary>
        /// Applies the filter.
        /// </summary>
        /// <param name="data">Filter data.</param>
        /// <param name="ignoreFilterValue">If set to <c>true</c> ignore filter value.</param>
        Task ApplyFilter(byte[] data, bool ignoreFilterValue);

        /// <summary>
        /// Start tag searching mode.
        /// </summary>
        Task Start();

        /// <summary>
        /// Stop tag searching mode.
        /// </summary>
        Task Stop();
    }
}
