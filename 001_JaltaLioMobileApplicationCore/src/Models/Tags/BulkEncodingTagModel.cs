/*
 * Holds one tag read during bulk encoding: its Tid and Epc, the product found for it, and the
 * generated tag result once one has been assigned.
 */
using Newtonsoft.Json;
using System.ComponentModel.DataAnnotations;

namespace JaltaLio.Mobile.Application.Core.Models.Tags
{
    [System.Diagnostics.DebuggerDisplay("Tid:{Tid}, Epc:{Epc} NewEpc:{GeneratedTagModel?.Epc}")]
    public class BulkEncodingTagModel
    {
        public BulkEncodingTagModel(string tid, string epc, ProductByTagModel productByTagModel)
        {
            Tid = tid;
            Epc = epc;
            Product = productByTagModel;
        }

        public string Tid { get; set; }
        public string Epc { get; set; }
        public ProductByTagModel Product { get; set; }

        /// <summary>
        /// The constructor does not set this, so it stays null until a generation result is
        /// assigned; the debugger display uses ?. so it still works while null.
        /// </summary>
        public TagGenResModel GeneratedTagModel { get; set; }
    }
}
