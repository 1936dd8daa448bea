/*
 * Holds how many records make up one product loading chunk.
 */
namespace JaltaLio.Mobile.Application.Core.Models.Settings
{
    public class ProductLoaderSettings
    {
        public int RecordsPerChunk { get; set; }
    }
}
