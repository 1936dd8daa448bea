/*
 * Plain record of one tag session: optional UTC start and end, host id, IP, comment, and a HashSet
 * that keeps each tag string once.
 */
using System;
using System.Collections.Generic;

namespace JaltaLio.Common
{
	public class TagSessionModel
	{
		public DateTime? StartUtc { get; set; }

		public DateTime? EndUtc { get; set; }

		public HashSet<string> Tags { get; set; }

		public Guid HostId { get; set; }

		public string Ip { get; set; }
		public string Comment { get; set; }
	}
}
