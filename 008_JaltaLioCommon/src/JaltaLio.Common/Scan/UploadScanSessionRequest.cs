/*
 * Request for uploading one scan session with its tag list, time range, location, vendor and
 * optional subtype. Type defaults to "add", and the constructor starts Tags as an empty list so it
 * is not null unless reassigned.
 */
using System;
using System.Collections.Generic;
using JaltaLio.Constant.Enums;

namespace JaltaLio.Common.Scan
{
	public class UploadScanSessionRequest : IVendorSpecificModel
	{
		public Guid ScanSessionId { get; set; }

		public string Type { get; set; } = "add";

		public DateTime StartTimeUtc { get; set; }

		public DateTime EndTimeUtc { get; set; }

		public IList<string> Tags { get; set; }
		public string Comment { get; set; }

		public string LocationType { get; set; }

		public int LocationId { get; set; }

		public int VendorId { get; set; }

		public ScanSubTypes? ScanSubType { get; set; }

		public UploadScanSessionRequest()
		{
			Tags = new List<string>();
		}
	}
}
