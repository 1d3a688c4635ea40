/*
 * Programs and checks firmware on a PenDevice from a .wif file. ProgramAsync turns the file's
 * entries into BinBlocks and hands them to a BackgroundWorker as a ProgramTask, so a true result
 * only means the job was started. Verify reads a checksum from the device for each entry and
 * compares it with one computed over the entry's bytes, collecting one PASS or FAIL line per block
 * into Program.C. Hardware ID and serial number are read only while device.U() is TouchEvent.Tap,
 * and any failure while reading them yields an empty string.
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
using Datasets;
using Capture;
using SelsaTiaGui;

namespace Channels {
	internal class Ci40WifHandler : WifHandler {
		PenDevice device;
		internal Ci40WifHandler(PenDevice device) {
			this.device = device;
		}

		public override bool ProgramAsync(string filePath, string target, BackgroundWorker worker, ref string message) {
			// Only the extension is checked, case-insensitively, so "FW.WIF" passes; any other
			// name is rejected before the device or the worker is touched.
			if (filePath.EndsWith(".wif", StringComparison.OrdinalIgnoreCase) == true) {
				List<PacketEntry> entries;
				try {
					entries = D.A(filePath, device);
				} catch (Exception ex) {
					message = "FAIL: Invalid CI4.0 wif file, " + ex.Message;
					return false;
				}

				// The status event is raised only after the entries loaded without throwing, and
				// before the worker starts.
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
				entries = D.A(filePath, device);
			} catch (Exception ex) {
				message = "FAIL: Invalid CI4.0 wif file, " + ex.Message;
				return false;
			}

			foreach (var entry in entries) {
				string blockName;
				// Each entry's B() value must equal one of four device values to get a label; the
				// first entry that matches none of them stops Verify with false, even if earlier
				// blocks were already compared.
				if (entry.B() == device.ao()) {
					blockName = "FW ";
				} else if (entry.B() == device.aP()) {
					blockName = "Parameter ";
				} else if (entry.B() == device.ap()) {
					blockName = "PenTable ";
				} else if (entry.B() == device.aS()) {
					blockName = "AuthorityKey ";
				} else {
					message = "FAIL: Unkown Wif bin_block.";
					return false;
				}

				uint deviceChecksum = ((DeviceConnection)device).A(entry.A());
				uint fileChecksum = Checksum.a(0, entry.a(), 0, entry.a().Length);
				if (deviceChecksum != fileChecksum) {
					// X4 pads to at least four hex digits, so a checksum of 0x3F prints as 0x003F
					// and 0x12345 as 0x12345. A mismatch is only written into the text; Verify
					// still returns true.
					result += string.Format("{0}Checksum FAIL: 0x{1:X4}, Expected: 0x{2:X4}; ", blockName, deviceChecksum, fileChecksum);
				} else {
					result += string.Format("{0}Checksum PASS: 0x{1:X4}; ", blockName, deviceChecksum);
				}
			}

			Program.C = result;
			return true;
		}

		public override bool CanProgram(string path) {
			PenTestConfig config = new PenTestConfig();
			if (config.DiscoveryTest().A(path, false) == false) {
				return false;
			}
			return true;
		}

		public override bool CanVerify(string path) {
			PenTestConfig config = new PenTestConfig();
			if (config.SyncTest().A(path, false) == false) {
				return false;
			}
			return true;
		}

		public override string HardwareId() {
			string hardwareId;
			if (device.U() == TouchEvent.Tap) {
				try {
					hardwareId = device.z().A("System", "Interface", "HARDWARE_ID", false).ToString();
				} catch {
					hardwareId = "";
				}
			} else {
				return "";
			}
			return hardwareId;
		}

		public override string SerialNumber() {
			string serialNumber;
			if (device.U() == TouchEvent.Tap) {
				try {
					serialNumber = device.z().A("System", "Interface", "SERIAL_NO", false).ToString();
				} catch {
					serialNumber = "";
				}
			} else {
				return "";
			}
			return serialNumber;
		}

		public override string FormatResult(IConfigNamer config) {
			return config.GetName();
		}
	}
}
