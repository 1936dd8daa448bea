using System;

namespace JaltaLio.Mobile.Application.Core.Models.Scanning
{
	/// <summary>
	/// Tag counters event arguments.
	/// </summary>
	public class TagCountersArgs : EventArgs
	{
		/// <summary>
		/// Gets or sets the counters.
		/// </summary>
		/// <value>The counters.</value>
		public TagTypesCountersModel Counters { get; set; }
	}
}
