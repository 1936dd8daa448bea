namespace JaltaLio.Mobile.Application.Core.Enums.Messages
{
	/// <summary>
	/// Keys for using in application messages manner
	/// </summary>
	public enum AppMessagesKey
	{
		/// <summary>
		/// App go to sleep state
		/// </summary>
		Sleep,

		/// <summary>
		/// Application resumed
		/// </summary>
		Resume
	}
}
