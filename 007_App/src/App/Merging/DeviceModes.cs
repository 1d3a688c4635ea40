using Firmware;

namespace App.Merging
{
	/// <summary>
	/// The states a device link switches between around a measurement.
	/// </summary>
	public class DeviceModes
	{
		/// <summary>
		/// Measurement: the controller stops reporting touches and runs test commands.
		/// </summary>
		public DeviceState MeasurementMode()
		{
			return DeviceState.Measurement;
		}

		/// <summary>
		/// Sensing: normal touch reporting, the state after power-on.
		/// </summary>
		public DeviceState SensingMode()
		{
			return DeviceState.Sensing;
		}
	}
}
