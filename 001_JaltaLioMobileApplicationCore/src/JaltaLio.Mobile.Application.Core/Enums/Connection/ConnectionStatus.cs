namespace JaltaLio.Mobile.Application.Core.Enums.Connection
{
	/// <summary>
	/// Defines a reader connection statuses.
	/// </summary>
	public enum ConnectionStatus
	{
		/// <summary>
		/// Refers to not established connection.
		/// </summary>
		Disconnected,

		/// <summary>
		/// Refers to an attempt to establish a connection to the reader.
		/// </summary>
		Connecting,

		/// <summary>
		/// Refers to a successful connection to the reader.
		/// </summary>
		Connected,

		/// <summary>
		/// Refers to an unsuccessful attempt to connect to a reader.
		/// </summary>
		ConnectionFailed
	}
}
