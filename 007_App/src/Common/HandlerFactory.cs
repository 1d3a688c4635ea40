/*
 * Picks a WifHandler for a connection by its runtime type, trying Sr13Device, then PenDevice, then
 * FirmwareDevice. The first cast that succeeds wins, and null comes back when none match, so
 * callers must check for it.
 */
using System.ComponentModel;
using Channels;
using Control;
using CheckFramework;

namespace Common {
    internal static class HandlerFactory {
        public static WifHandler Create(DeviceConnection device) {
			Sr13Device sr13Device = device as Sr13Device;
			if (sr13Device != null) {
				return new Sr13WifHandler(sr13Device);
			}

            PenDevice penDevice = device as PenDevice;
            if (penDevice != null) {
                return new Ci40WifHandler(penDevice);
            }
            FirmwareDevice firmwareDevice = device as FirmwareDevice;
            if (firmwareDevice != null) {
                return new WifFileProcessor(firmwareDevice);
            }
            return null;
        }
    }

	internal abstract class WifHandler {
		public abstract bool CanProgram(string path);
		public abstract bool CanVerify(string path);

		public abstract string HardwareId();
		public abstract string SerialNumber();

		/// <summary>
		/// Subclasses that do not override ProgramAsync or Verify report a Not Implemented failure
		/// through message and return false.
		/// </summary>
		public virtual bool ProgramAsync(string filePath, string target, BackgroundWorker worker, ref string message) {
			message = "FAIL: Program Wif function Not Implemented.";
			return false;
		}
		public virtual bool Verify(string filePath, ref string message) {
			message = "FAIL: Verify Wif function Not Implemented.";
			return false;
		}

		/// <summary>
		/// Unless overridden, the formatted result is an empty string.
		/// </summary>
		public virtual string FormatResult(IConfigNamer config) {
			return "";
		}
	}
}
