/*
 * Wraps a report device so that verify and transfer payloads carry one extra leading key byte. The
 * constructor picks that byte from the bridge's report IDs. VerifyBlock and TransferBlock put it
 * at the front of a new buffer before calling the base, while ReadBlock and WriteBlock pass data
 * through unchanged.
 */
using System;
using CheckFramework;
using Checks2;
using Device;
using DeviceAccess;

namespace Adapters
{
	internal class KeyPrefixedChannel : ReportDevice
	{
		private byte keyPrefix;

		public KeyPrefixedChannel(IDeviceBridge bridge, byte level = byte.MaxValue)
			: base(bridge, level)
		{
			ReportIdSet ids = default(ReportIdSet);
			bool found = false;
			ushort reportId = 0;
			if (device is PrimaryBridge)
			{
				PrimaryBridge primary = device as PrimaryBridge;
				if (primary.IsReady() && primary.TryGetReportIds(out ids))
				{
					reportId = primary.GetDescriptor().ReportId;
					found = true;
				}
			}
			else if (device is SecondaryBridge)
			{
				SecondaryBridge secondary = device as SecondaryBridge;
				if (secondary.IsReady() && secondary.TryGetReportIds(out ids))
				{
					reportId = secondary.GetDescriptor().ReportId;
					found = true;
				}
			}
			if (found)
			{
				int num = 128;
				// Takes the lowest value from 128 up that matches neither the descriptor's report
				// ID nor Id1 to Id5. With only six values to avoid, it stops by 134. Example:
				// reportId 128 and Id1 129 give 130.
				while (num <= 255 && (num == reportId || num == ids.Id1 || num == ids.Id2 || num == ids.Id3 || num == ids.Id4 || num == ids.Id5))
				{
					num++;
				}
				keyPrefix = (byte)num;
				return;
			}
			// If the bridge is neither kind, or is not ready, or has no IDs, the prefix stays 0.
			keyPrefix = 0;
		}

		public override bool ReadBlock(Array buffer, int offset, int count)
		{
			return base.ReadBlock(buffer, offset, count);
		}

		public override bool WriteBlock(Array buffer, int offset, int count)
		{
			return base.WriteBlock(buffer, offset, count);
		}

		public override bool VerifyBlock(Array buffer, int offset, int count)
		{
			// Builds count + 1 bytes: the prefix, then count bytes copied from offset.
			byte[] array = new byte[count + 1];
			Buffer.BlockCopy(buffer, offset, array, 1, count);
			array[0] = keyPrefix;
			return base.VerifyBlock(array, 0, array.Length);
		}

		public override bool TransferBlock(Array output, Array input, int offset, int count)
		{
			// Copies all of output after the prefix, whatever offset and count say; those two
			// reach the base unchanged.
			byte[] array = new byte[output.Length + 1];
			Buffer.BlockCopy(output, 0, array, 1, output.Length);
			array[0] = keyPrefix;
			return base.TransferBlock(array, input, offset, count);
		}
	}
}
