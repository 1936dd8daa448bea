/*
 * Optional identifying attributes for a tag; every field is nullable, so any of them may be left
 * unset.
 */
using System;

#nullable enable

namespace JaltaLio.Mobile.Application.Core.Models.Tags
{
    public class TagIdentifierFieldsModel
    {
        public DateTime? ExpDate { get; set; }

        public string? LotNumber { get; set; }

        public DateTime? SellBy { get; set; }

        public string? SN { get; set; }

        public decimal? Cost { get; set; }

        public int? SubLocationId { get; set; }
    }
}
