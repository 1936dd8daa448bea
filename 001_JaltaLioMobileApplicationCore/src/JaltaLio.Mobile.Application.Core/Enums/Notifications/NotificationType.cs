namespace JaltaLio.Mobile.Application.Core.Enums.Notifications
{
	/// <summary>
	/// Type of notification.
	/// </summary>
	public enum NotificationType
	{
		/// <summary>
		/// The none.
		/// </summary>
		None,

		/// <summary>
		/// The success.
		/// </summary>
		Success,

		/// <summary>
		/// The warning.
		/// </summary>
		Warning,

		/// <summary>
		/// The error.
		/// </summary>
		Error
	}
}
