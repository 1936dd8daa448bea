namespace JaltaLio.Mobile.Application.Core.Models.Reader
{
	/// <summary>
	/// Defines the state of BlueTooth adapter for current device.
	/// </summary>
	public class BluetoothStateInfo
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="BluetoothStateInfo" /> class.
		/// </summary>
		/// <param name="isTurnedOn">if set to <c>true</c> [is turned on].</param>
		/// <param name="isGrantedAccess">if set to <c>true</c> [is granted access].</param>
		/// <param name="isShouldRequestToTurnOn">if set to <c>true</c> [is should request to turn on].</param>
		public BluetoothStateInfo(bool isTurnedOn, bool isGrantedAccess, bool isShouldRequestToTurnOn)
		{
            // A snapshot taken at construction. The values do not change if the adapter is
            // switched on or off later, so read a new instance to get the current state.
            IsTurnedOn = isTurnedOn;
            IsGrantedAccess = isGrantedAccess;
            IsShouldRequestToTurnOn = isShouldRequestToTurnOn;
        }

		/// <summary>
		/// Gets a value indicating whether this instance is turned on.
		/// </summary>
		/// <value>
		///   <c>true</c> if this instance is turned on; otherwise, <c>false</c>.
		/// </value>
		public bool IsTurnedOn { get; }

		/// <summary>
		/// Gets a value indicating whether this instance is granted access.
		/// </summary>
		/// <value>
		///   <c>true</c> if this instance is granted access; otherwise, <c>false</c>.
		/// </value>
		public bool IsGrantedAccess { get; }

		/// <summary>
		/// Gets a value indicating whether this instance is should request to turn on.
		/// </summary>
		/// <value>
		///   <c>true</c> if this instance is should request to turn on; otherwise, <c>false</c>.
		/// </value>
		public bool IsShouldRequestToTurnOn { get; }
	}
}
