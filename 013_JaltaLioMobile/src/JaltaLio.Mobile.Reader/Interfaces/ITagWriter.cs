using System;
using System.Threading.Tasks;

namespace JaltaLio.Mobile.Reader.Interfaces
{
    /// <summary>
    /// Enables tag write operations.
    /// </summary>
    public interface ITagWriter
    {
        /// <summary>
        /// Happens when <see cref="IsConnected"/> changed.
        /// </summary>
        event EventHandler IsConnectedChanged;

        /// <summary>
        /// Writes the EPC.
        /// </summary>
        /// <param name="epc">EPC to write.</param>
        /// <returns>true if action was successful; otherwise false.</returns>
        Task<bool> WriteAsync(string epc);

        /// <summary>
        /// Writes the specified EPC by tag identifier.
        /// </summary>
        /// <param name="tid">The tid.</param>
        /// <param name="epc">EPC to write.</param>
        /// <returns>true if action was successful; otherwise false.</returns>
        Task<bool> WriteByTidAsync(string tid, string epc);

        /// <summary>
        /// Writes the specified EPC by old EPC.
        /// </summary>
        /// <param name="epcID">Old EPC value.</param>
        /// <param name="epc">EPC to write.</param>
        /// <returns>true if action was successful; otherwise false.</returns>
        Task<bool> WriteByEpcAsync(string epcID, string epc);

        /// <summary>
        /// Locks the specified epc.
        /// </summary>
        /// <param name="epc">The epc.</param>
        /// <returns>true if action was successful; otherwise false.</returns>
        Task<bool> LockAsync(string epc);

        /// <summary>
        /// Gets a value indicating whether <see cref="ITagWriter"/> is connected to the target..
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is connected; otherwise, <c>false</c>.
        /// </value>
        bool IsConnected { get; }
    }
}
