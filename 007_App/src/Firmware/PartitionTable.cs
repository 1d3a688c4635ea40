/*
 * Holds flash addresses of named partitions, starting from variant-based defaults that a valid
 * table in the supplied data can override, and maps an address back to its partition name.
 */
namespace Firmware
{
	internal class PartitionTable
	{
		public uint ParameterMap { get; protected set; }

		public uint MainLoader { get; protected set; }

		public uint Parameter { get; protected set; }

		public uint ParameterBackup { get; protected set; }

		public uint AfterFirmwareRegion { get; protected set; } = 458752u;

		public uint RecoveryFirmware { get; protected set; } = 462848u;

		public uint AteFirmware { get; protected set; } = 479232u;

		public uint AteInfo { get; protected set; } = 520192u;

		private PartitionTable(global::ConfigFiles.ll config, int variant)
		{
			// Defaults shift by the variant offset: variant 1 gives ParameterMap 197120 and
			// MainLoader 204800.
			ParameterMap = FirmwareImage.OffsetOf(variant) + 512u;
			MainLoader = FirmwareImage.OffsetOf(variant) + 8192u;
			Parameter = 303104u;
			ParameterBackup = Parameter + 8192u;
		}

		private void Load(byte[] data)
		{
			// Data shorter than 32 bytes or failing the section check leaves every default in
			// place.
			if (data.Length >= 32)
			{
				int offset = 16;
				if (SectionValidator.IsValid(data, 0))
				{
					// Four uints at bytes 16, 20, 24 and 28 replace the defaults.
					ParameterMap = System.BitConverter.ToUInt32(data, offset);
					MainLoader = System.BitConverter.ToUInt32(data, offset + 4);
					Parameter = System.BitConverter.ToUInt32(data, offset + 8);
					uint backup = System.BitConverter.ToUInt32(data, offset + 12);
					// A zero backup falls back to 8192 past Parameter.
					if (backup == 0)
					{
						backup = Parameter + 8192u;
					}
					ParameterBackup = backup;
				}
			}
		}

		public static PartitionTable Create(global::ConfigFiles.ll config, int variant, byte[] data)
		{
			PartitionTable table = new PartitionTable(config, variant);
			table.Load(data);
			return table;
		}

		public string DescribeAddress(uint address)
		{
			// Checks run in this order, so when two partitions share an address the earlier name
			// wins.
			if (address == ParameterMap)
			{
				return "ParameterMap";
			}
			if (address == MainLoader)
			{
				return "MainLoader";
			}
			if (address == Parameter)
			{
				return "Parameter";
			}
			if (address == ParameterBackup)
			{
				return "ParameterBackup";
			}
			if (address == AfterFirmwareRegion)
			{
				return "AfterFirmwareRegion";
			}
			if (address == RecoveryFirmware)
			{
				return "RecoveryFirmware";
			}
			if (address == AteFirmware)
			{
				return "AteFirmware";
			}
			if (address == AteInfo)
			{
				return "AteInfo";
			}
			return "Unknown";
		}
	}
}
