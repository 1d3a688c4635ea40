/*
 * Follows the same program-and-verify flow as the pen handler, but for an Sr13Device: entries come
 * from FirmwareImage.SplitFile, Verify recognises three block kinds (firmware, parameter and
 * backup parameter), and the capability checks and identity queries read nothing from the device.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;

using CheckFramework;
using Control;
using Common;
using App.FlashImage;
using ChannelProfiles;
using Capture;
using SelsaTiaGui;

namespace Channels {
	internal class Sr13WifHandler : WifHandler {
		Sr13Device device;
		internal Sr13WifHandler(Sr13Device device) {
			this.device = device;
		}

		public override bool ProgramAsync(string filePath, string target, BackgroundWorker worker, ref string message) {
			if (filePath.EndsWith(".wif", StringComparison.OrdinalIgnoreCase) == true) {
				List<PacketEntry> entries;
				try {
					entries = FirmwareImage.SplitFile(filePath);
				} catch (Exception ex) {
					message = "FAIL: Invalid SR1.3 wif file, " + ex.Message;
					return false;
				}

				AppEvents.cgi.Invoke(this, new StatusEventArgs(device, true));

				List<BinBlock> blocks = entries.ConvertAll<BinBlock>(entry => entry);

				worker.RunWorkerAsync(new ProgramTask((DeviceConnection)device, blocks, Program.OutputMessage, target));

				return true;
			}
			message = "FAIL: Unsupported file format.";
			return false;
		}
		public override bool Verify(string filePath, ref string message) {
			string result = "";
			List<PacketEntry> entries;

			try {
				entries = FirmwareImage.SplitFile(filePath);
			} catch (Exception ex) {
				message = "FAIL: Invalid SR1.3 wif file, " + ex.Message;
				return false;
			}

			foreach (var entry in entries) {
				string blockName;
				// A block whose B() matches none of the three device values stops Verify with
				// false; the lines built so far are dropped, because Program.C is only set after
				// the loop.
				if (entry.B() == device.ap()) {
					blockName = "FW ";
				} else if (entry.B() == device.aT()) {
					blockName = "Parameter ";
				} else if (entry.B() == device.aU()) {
					blockName = "Backup Parameter Section ";
				} else {
					message = "FAIL: Unkown Wif bin_block.";
					return false;
				}

				uint deviceChecksum = ((DeviceConnection)device).A(entry.A());
				uint fileChecksum = Checksum.a(0, entry.a(), 0, entry.a().Length);
				if (deviceChecksum != fileChecksum) {
					result += string.Format("{0}Checksum FAIL: 0x{1:X4}, Expected: 0x{2:X4}; ", blockName, deviceChecksum, fileChecksum);
				} else {
					result += string.Format("{0}Checksum PASS: 0x{1:X4}; ", blockName, deviceChecksum);
				}
			}

			// Program.C receives all lines joined into one string, e.g. "FW Checksum PASS: 0x1A2B;
			// Parameter Checksum FAIL: 0x0001, Expected: 0x0002; ", and true is returned whatever
			// the comparisons show.
			Program.C = result;
			return true;
		}

		/// <summary>
		/// Always true: no check is made on the path for this device, unlike the pen handler.
		/// </summary>
		public override bool CanProgram(string path) {
			return true;
		}

		public override bool CanVerify(string path) {
			return true;
		}

		/// <summary>
		/// No identity is read from this device; both queries return an empty string.
		/// </summary>
		public override string HardwareId() {
			return "";
		}

		public override string SerialNumber() {
			return "";
		}
	}
}
