namespace JaltaLio.Mobile.Application.Core.Enums
{
	/// <summary>
	/// Enum that contained supported dashboard items
	/// </summary>
	public enum DashboardItem
	{
		/// <summary>
		/// Inventory dashboard item
		/// </summary>
		Inventory,
		/// <summary>
		/// Connection dashboard item
		/// </summary>
		Connection,
		/// <summary>
		/// RawTags dashboard item
		/// </summary>
		RawTags,
		/// <summary>
		/// Settings dashboard item
		/// </summary>
		Settings,
		/// <summary>
		/// TestProducts dashboard item
		/// </summary>
		TestProducts,
		/// <summary>
		/// SearchSeek dashboard item
		/// </summary>
		SearchSeek,
		/// <summary>
		/// WriteTags dashboard item
		/// </summary>
		WriteTags,
		/// <summary>
		/// Transfer order shipping dashboard item
		/// </summary>
		TransferOrdersShipping,
		/// <summary>
		/// Transfer order receiving dashboard item
		/// </summary>
		TransferOrdersReceiving,
		/// <summary>
		/// Add To Inventory dashboard item
		/// </summary>
		AddToInventory,
		/// <summary>
		/// Archive Tags dashboard item
		/// </summary>
		ArchiveTags
	}
}
