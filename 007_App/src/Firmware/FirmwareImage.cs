/*
 * Classifies a firmware byte image as variant 0 or 1 by its leading 16-byte signature, and turns
 * that variant into the 196608-byte-step offset used by CreateDeviceImage and the size flags. The
 * constructor also reads a payload offset and a section header; IsValid and VerifyChecksum check
 * signature and section data on their own, and ReadImages loads segments from a container file.
 */
using System;
using System.IO;
using System.Collections.Generic;

namespace Firmware
{
	internal class FirmwareImage
	{
		private static readonly byte[] PrimarySignature = new byte[16]
		{
			238,
			34,
			54,
			14,
			91,
			59,
			252,
			56,
			125,
			151,
			12,
			46,
			117,
			45,
			83,
			58
		};

		private static readonly byte[] AlternateSignature = new byte[16]
		{
			238,
			34,
			54,
			14,
			91,
			59,
			252,
			56,
			212,
			147,
			67,
			102,
			15,
			152,
			89,
			164
		};

		private static readonly int RegionSize = 196608;

		public byte[] Data { get; private set; }

		public int Variant { get; private set; }

		public uint RegionLength { get; private set; }

		public uint PayloadOffset { get; private set; }

		public bool SpansBeyondRegion { get; private set; }

		public bool ExceedsLimit { get; private set; }

		public bool IsHeaderValid { get; private set; }

		public bool IsAlternate { get; private set; }

		public bool IsCompact { get; private set; }

		public FirmwareImage(byte[] data)
		{
			Data = data;
			Variant = 0;
			byte[] signature = new byte[16];
			// Images of 16 bytes or fewer skip the signature check and stay variant 0, as do
			// images matching neither signature.
			if (Data.Length > signature.Length)
			{
				Buffer.BlockCopy(Data, 0, signature, 0, signature.Length);
				if (System.Linq.Enumerable.SequenceEqual(signature, PrimarySignature))
				{
					Variant = 0;
				}
				else if (System.Linq.Enumerable.SequenceEqual(signature, AlternateSignature))
				{
					Variant = 1;
				}
			}
			// Payload offset is the uint at byte 40; the section header is read at byte 512.
			PayloadOffset = BitConverter.ToUInt32(Data, 40);
			SectionHeader header = new SectionHeader(Data, 512);
			RegionLength = header.GetAddress();
			// Compares the image end, shifted by its variant offset, against the payload offset
			// minus that same offset.
			SpansBeyondRegion = (long)(ulong)OffsetOf(Variant) + Data.Length > (long)(ulong)(PayloadOffset - OffsetOf(Variant));
			// The limit is two regions, 393216 bytes; for variant 1 the image may hold at most
			// 196608 bytes before this is set.
			ExceedsLimit = (long)(ulong)OffsetOf(Variant) + Data.Length > (long)RegionSize * 2L;
		}

		public bool IsValid()
		{
			byte[] signature = new byte[16];
			Buffer.BlockCopy(Data, 0, signature, 0, signature.Length);
			if (!System.Linq.Enumerable.SequenceEqual(signature, PrimarySignature) && !System.Linq.Enumerable.SequenceEqual(signature, AlternateSignature))
			{
				return false;
			}
			// The section check starts at byte 16, right after the signature.
			if (!SectionValidator.IsValid(Data, 16))
			{
				return false;
			}
			return true;
		}

		public static bool VerifyChecksum(byte[] data, int offset)
		{
			try
			{
				SectionHeader header;
				global::App.Sweep.StructMarshaller.A<SectionHeader>(data, offset, out header);
				// The header plus its declared length must fit in data past offset; otherwise the
				// thrown exception is caught and false is returned.
				if ((long)offset + (long)System.Runtime.InteropServices.Marshal.SizeOf(typeof(SectionHeader)) + header.GetLength() > data.Length)
				{
					throw new Exception("Invalid data size");
				}
				uint expected = header.GetFlags();
				// Skips the header's first 4 bytes, covers the rest of the header and the payload,
				// and compares the result against GetFlags().
				return global::C.Checksum.a(0, data, offset + 4, System.Runtime.InteropServices.Marshal.SizeOf(typeof(SectionHeader)) - 4 + (int)header.GetLength()) == expected;
			}
			catch (Exception)
			{
				return false;
			}
		}

		public static uint OffsetOf(int variant)
		{
			// Variant 0 maps to 0, variant 1 to 196608.
			return (uint)((long)RegionSize * (long)variant);
		}

		public global::App.ParameterLinks.DataSegment CreateDeviceImage()
		{
			uint offset = OffsetOf(Variant);
			return new global::App.ParameterLinks.DataSegment(Data, offset);
		}

		public static void WriteFile(string path, byte[] data)
		{
			File.WriteAllBytes(path, data);
		}

		public static List<global::App.ParameterLinks.DataSegment> ReadImages(string path)
		{
			List<global::App.ParameterLinks.DataSegment> segments = null;
			global::f.y container = new global::f.y(File.ReadAllBytes(path));
			if (container != null && container.B() != null)
			{
				segments = container.B();
			}
			else
			{
				throw new Exception("Not a Device0035 wif file.");
			}
			return segments;
		}
	}
}
