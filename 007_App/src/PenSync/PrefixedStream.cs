/*
 * Wraps a framed stream so that every outgoing write starts with one register byte chosen at
 * construction, while reads pass through unchanged. The register is the first value from 128 that
 * differs from the host's current value and from five of its parameters. It is 0 when the host is
 * neither catalog type or gives no parameters.
 */
using System;
using Axis.Config;
using ConfigFiles;
using Firmware;

namespace PenSync
{
	internal class PrefixedStream : FramedStream
	{
		private byte reservedRegister;

		public PrefixedStream(IControlHost host, byte channel = 255) : base(host, channel)
		{
			ParameterSet parameters = default(ParameterSet);
			bool found = false;
			ushort current = 0;
			IControlHost source = this.agu;
			Catalog.o primary = source as Catalog.o;
			if (primary != null)
			{
				if (primary.K() && primary.A(out parameters))
				{
					current = primary.e().D;
					found = true;
				}
			}
			else
			{
				Catalog.O secondary = source as Catalog.O;
				if (secondary != null && secondary.K() && secondary.A(out parameters))
				{
					current = secondary.e().D;
					found = true;
				}
			}
			if (found)
			{
				int register = 128;
				// At most six values are excluded, so the loop stops by 134 and the byte cast
				// never wraps. For example, current 128 and E 129 give 130.
				while (register <= 255 && (register == current || register == parameters.E || register == parameters.e || register == parameters.b || register == parameters.D || register == parameters.C))
				{
					register++;
				}
				this.reservedRegister = (byte)register;
			}
			else
			{
				this.reservedRegister = 0;
			}
		}

		public override bool ReadSegment(Array buffer, int offset, int count)
		{
			return base.ReadSegment(buffer, offset, count);
		}

		public override bool ReadSegmentRaw(Array buffer, int offset, int count)
		{
			return base.ReadSegmentRaw(buffer, offset, count);
		}

		/// <summary>
		/// The caller's bytes go one position later into a new array of count + 1, with the
		/// register at index 0. The caller's buffer is left unchanged.
		/// </summary>
		public override bool WriteSegment(Array buffer, int offset, int count)
		{
			byte[] array = new byte[count + 1];
			Buffer.BlockCopy(buffer, offset, array, 1, count);
			array[0] = this.reservedRegister;
			return base.WriteSegment(array, 0, array.Length);
		}

		/// <summary>
		/// Only output gets the prefix, and it is copied whole; input, offset and count go to the
		/// base unchanged.
		/// </summary>
		public override bool WriteFramedSegment(Array output, Array input, int offset, int count)
		{
			byte[] array = new byte[output.Length + 1];
			Buffer.BlockCopy(output, 0, array, 1, output.Length);
			array[0] = this.reservedRegister;
			return base.WriteFramedSegment(array, input, offset, count);
		}
	}
}
