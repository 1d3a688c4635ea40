using System;
using System.Runtime.InteropServices;
using App.Merging;
using C;
using Firmware;
using K;

namespace App.ParameterLinks
{
	/// <summary>
	/// The pen / touch level of a device link: the panel's geometry from the information block,
	/// the test commands and image capture.
	/// </summary>
	public class PenDevice : DeviceLink
	{
		private readonly TestCommands commands;

		private readonly FrameCapture capture;

		public PenDevice(DeviceHandle host, byte address)
			: base(host, address)
		{
			this.commands = new TestCommands(this);
			this.capture = new FrameCapture(this);
		}

		/// <summary>
		/// CD channel count.
		/// </summary>
		public int CdCount()
		{
			return this.info[6];
		}

		/// <summary>
		/// CS channel count.
		/// </summary>
		public int CsCount()
		{
			return this.info[7];
		}

		/// <summary>
		/// First and last CD channel of the panel.
		/// </summary>
		public int CdStart()
		{
			return this.info[8];
		}

		public int CdEnd()
		{
			return this.info[9];
		}

		/// <summary>
		/// First and last CS channel of the panel.
		/// </summary>
		public int CsStart()
		{
			return this.info[10];
		}

		public int CsEnd()
		{
			return this.info[11];
		}

		/// <summary>
		/// Orientation: mirror X, mirror Y, swap X / Y.
		/// </summary>
		public bool MirrorX()
		{
			return (this.info[12] & 0x01) != 0;
		}

		public bool MirrorY()
		{
			return (this.info[12] & 0x02) != 0;
		}

		public bool SwapXY()
		{
			return (this.info[12] & 0x04) != 0;
		}

		/// <summary>
		/// Channel counts (FirstIndex CD, FirstCount CS) and the tested ranges (Marker..Offset CD,
		/// SecondIndex..SecondCount CS).
		/// </summary>
		internal RecordLayout Layout()
		{
			RecordLayout layout = new RecordLayout();
			layout.FirstIndex = (ushort)this.CdCount();
			layout.FirstCount = (ushort)this.CsCount();
			layout.Marker = (ushort)this.CdStart();
			layout.Offset = (ushort)this.CdEnd();
			layout.SecondIndex = (ushort)this.CsStart();
			layout.SecondCount = (ushort)this.CsEnd();
			layout.HasPrimary = this.MirrorX();
			layout.HasSecondary = this.MirrorY();
			layout.HasTertiary = this.SwapXY();
			return layout;
		}

		public TestCommands TestCommands()
		{
			return this.commands;
		}

		public FrameCapture FrameCapture()
		{
			return this.capture;
		}

		/// <summary>
		/// Selects which data the controller's reports carry.
		/// </summary>
		internal bool SetReportKind(DeviceAccess.PacketKind kind)
		{
			return this.Send(Command.SetReportKind, (byte)kind);
		}

		/// <summary>
		/// The raw image of the layout's ranges, averaged over frames frames; null when the
		/// controller refuses the capture.
		/// </summary>
		internal FrameImage CaptureImage(int frames, RecordLayout layout)
		{
			if (!this.commands.RunImageTest((byte)frames))
			{
				return null;
			}
			return this.capture.ReadImage(layout.SecondIndex, layout.SecondCount, layout.Marker, layout.Offset);
		}
	}

	/// <summary>
	/// The device as the test items of the sequence take it.
	/// </summary>
	public class Acquisition : PenDevice
	{
		public Acquisition(DeviceHandle host, byte address)
			: base(host, address)
		{
		}
	}

	/// <summary>
	/// The controller's production tests (RUN_TEST and a test code). A test leaves its answer in
	/// the buffered response: a result byte (0 pass), the test code, the data length, then the
	/// data.
	/// </summary>
	public class TestCommands
	{
		public const byte ShortTest = 0xA1;

		public const byte CdOpenTest = 0xA2;

		public const byte CsOpenTest = 0xA3;

		public const byte ImageTest = 0xA4;

		public const byte ChargeTimeShortTest = 0xA5;

		public const byte DeltaTest = 0xA6;

		public const byte PenScan = 0xA7;

		private readonly DeviceLink link;

		public TestCommands(DeviceLink link)
		{
			this.link = link;
		}

		/// <summary>
		/// Runs a test and waits for it; false when the controller refuses it (status bit 1).
		/// </summary>
		private bool Run(byte test, params byte[] arguments)
		{
			byte[] command = new byte[arguments.Length + 1];
			command[0] = test;
			arguments.CopyTo(command, 1);
			if (!this.link.Send(DeviceLink.Command.RunTest, command) || !this.link.Host.WaitReady(5000))
			{
				return false;
			}
			byte[] status;
			return this.link.Host.Write((byte)DeviceLink.Command.ReadDeviceStatus, new byte[] { 0x00, 0x01 })
				&& (status = this.link.Host.Read(1)) != null && (status[0] & 0x02) == 0;
		}

		private static byte[] Words(params int[] values)
		{
			byte[] bytes = new byte[values.Length * 2];
			for (int i = 0; i < values.Length; i++)
			{
				bytes[2 * i] = (byte)values[i];
				bytes[2 * i + 1] = (byte)(values[i] >> 8);
			}
			return bytes;
		}

		/// <summary>
		/// CD / CS short test: every channel's value must reach its threshold (0: that side is not
		/// judged).
		/// </summary>
		public bool RunShortTest(int cdThreshold, int csThreshold)
		{
			return this.Run(ShortTest, Words(cdThreshold, csThreshold));
		}

		/// <summary>
		/// CD open test over frames frames, with the band [lower, upper].
		/// </summary>
		public bool RunCdOpenTest(int frames, int lower, int upper)
		{
			byte[] band = Words(lower, upper);
			return this.Run(CdOpenTest, (byte)frames, band[0], band[1], band[2], band[3]);
		}

		/// <summary>
		/// CS open test over frames frames, with the band [lower, upper].
		/// </summary>
		public bool RunCsOpenTest(int frames, int lower, int upper)
		{
			byte[] band = Words(lower, upper);
			return this.Run(CsOpenTest, (byte)frames, band[0], band[1], band[2], band[3]);
		}

		/// <summary>
		/// Charge-time short test of the selected channels (255: all) of CD and CS.
		/// </summary>
		public bool RunChargeTimeShortTest(int channel, int cdThreshold, int csThreshold)
		{
			byte[] thresholds = Words(cdThreshold, csThreshold);
			return this.Run(ChargeTimeShortTest, (byte)channel, thresholds[0], thresholds[1], thresholds[2], thresholds[3]);
		}

		/// <summary>
		/// Whether the firmware has the test (READ_DEVICE_STATUS 0x05).
		/// </summary>
		public bool HasTest(int test)
		{
			byte[] answer;
			return this.link.Host.Write((byte)DeviceLink.Command.ReadDeviceStatus, new byte[] { 0x05, (byte)test })
				&& (answer = this.link.Host.Read(1)) != null && answer[0] == 1;
		}

		/// <summary>
		/// Captures the raw image averaged over frames frames.
		/// </summary>
		public bool RunImageTest(byte frames)
		{
			return this.Run(ImageTest, frames);
		}

		/// <summary>
		/// Delta (noise) test with its thresholds as the packet lays them out.
		/// </summary>
		public bool RunDeltaTest<T>(T packet) where T : struct
		{
			byte[] bytes = new byte[Marshal.SizeOf(typeof(T))];
			GCHandle pin = GCHandle.Alloc(bytes, GCHandleType.Pinned);
			try
			{
				Marshal.StructureToPtr(packet, pin.AddrOfPinnedObject(), false);
			}
			finally
			{
				pin.Free();
			}
			return this.Run(DeltaTest, bytes);
		}

		/// <summary>
		/// Pen scan of the given kind: count values per group (16 groups: 8 of CD lines from
		/// startCd, 8 of CS lines from startCs); null when refused or the read fails.
		/// </summary>
		public ushort[][] RunPenScan(byte kind, int startCd, int startCs, int count)
		{
			byte[] start = Words(startCd, startCs);
			bool pass;
			byte[] answer;
			if (!this.Run(PenScan, kind, start[0], start[1], start[2], start[3], (byte)count) || (answer = this.ReadAnswer(out pass, 4 + 32 * count)) == null)
			{
				return null;
			}
			ushort[][] groups = new ushort[16][];
			for (int g = 0; g < 16; g++)
			{
				groups[g] = new ushort[count];
				Buffer.BlockCopy(answer, 4 + g * count * 2, groups[g], 0, count * 2);
			}
			return groups;
		}

		/// <summary>
		/// The first length bytes of the last test's answer (header included); pass is its result
		/// byte. Null when the read fails.
		/// </summary>
		public byte[] ReadAnswer(out bool pass, int length)
		{
			byte[] answer = this.link.Host.ReadPacket(length);
			pass = answer != null && answer.Length > 0 && answer[0] == 0;
			return answer;
		}
	}

	/// <summary>
	/// Turns the answer of the image test into an image of the channel ranges asked for.
	/// </summary>
	public class FrameCapture
	{
		private readonly PenDevice device;

		public FrameCapture(PenDevice device)
		{
			this.device = device;
		}

		/// <summary>
		/// Image with one column per CS channel csStart..csEnd and one row per CD channel
		/// cdStart..cdEnd, from the last image test (the answer holds every node, CD-major).
		/// Null when the last test was not an image or the read fails.
		/// </summary>
		internal FrameImage ReadImage(int csStart, int csEnd, int cdStart, int cdEnd)
		{
			int cdCount = this.device.CdCount();
			int csCount = this.device.CsCount();
			bool pass;
			byte[] answer = this.device.TestCommands().ReadAnswer(out pass, 4 + cdCount * csCount * 2);
			if (answer == null || answer[1] != TestCommands.ImageTest || csEnd >= csCount || cdEnd >= cdCount)
			{
				return null;
			}
			FrameImage image = new FrameImage(csEnd - csStart + 1, cdEnd - cdStart + 1);
			for (int cd = cdStart; cd <= cdEnd; cd++)
			{
				for (int cs = csStart; cs <= csEnd; cs++)
				{
					int at = 4 + (cd * csCount + cs) * 2;
					image.SetValue(cs - csStart, cd - cdStart, (ushort)(answer[at] | answer[at + 1] << 8));
				}
			}
			return image;
		}
	}
}
