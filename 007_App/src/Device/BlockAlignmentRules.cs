/*
 * Holds five size constants for block handling, which the constructor fills once. It answers
 * alignment questions by taking an address or length modulo one of them. Subclasses can replace
 * the values through the protected setters before any check runs.
 */
using System;

namespace Device
{
	internal class BlockAlignmentRules
	{
		private Int32 sectorSize;
		/// <summary>
		/// Sector size in byte.
		/// </summary>
		public Int32 GetSectorSize()
		{
			return this.sectorSize;
		}
		protected void SetSectorSize(Int32 r)
		{
			this.sectorSize = r;
		}


		private Int32 pageSize;
		/// <summary>
		/// Page size in byte.
		/// </summary>
		public Int32 GetPageSize()
		{
			return this.pageSize;
		}
		protected void SetPageSize(Int32 r)
		{
			this.pageSize = r;
		}


		private Int32 writeSize;
		/// <summary>
		/// Write size in byte.
		/// </summary>
		public Int32 GetWriteSize()
		{
			return this.writeSize;
		}
		protected void SetWriteSize(Int32 r)
		{
			this.writeSize = r;
		}


		private Int32 writeWords;
		/// <summary>
		/// Write size in word(32bit).
		/// </summary>
		public Int32 GetWriteWords()
		{
			return this.writeWords;
		}
		protected void SetWriteWords(Int32 r)
		{
			this.writeWords = r;
		}


		private Int32 readWords;
		/// <summary>
		/// Read size in word(32bit).
		/// </summary>
		public Int32 GetReadWords()
		{
			return this.readWords;
		}
		protected void SetReadWords(Int32 r)
		{
			this.readWords = r;
		}


		public BlockAlignmentRules()
		{
			// Defaults: sector 0x80000, page 0x100 and write 0x1000 bytes, plus writeWords 0x8000
			// and readWords 0x10000.
			this.SetSectorSize (0x80000);
			this.SetPageSize (0x100);
			this.SetWriteSize (0x1000);
			this.SetWriteWords (0x8000);
			this.SetReadWords (0x10000);
		}

		/// <summary>
		/// The UInt32 and Int32 operands widen to long, so no value of r overflows. A zero size set
		/// by a subclass makes this throw DivideByZeroException.
		/// </summary>
		public Boolean IsAlignedToTiny (UInt32 r)
		{
			return (r % this.GetPageSize ()) == 0;
		}

		public Boolean IsAlignedToSmall (UInt32 r)
		{
			return (r % this.GetWriteSize ()) == 0;
		}

		/// <summary>
		/// Uses the writeWords count directly as the divisor. Example: 0x3000 passes
		/// IsAlignedToSmall (0x3000 % 0x1000 = 0) but fails here (0x3000 % 0x8000 = 0x3000).
		/// </summary>
		public Boolean IsAlignedToMedium (UInt32 r)
		{
			return (r % this.GetWriteWords ()) == 0;
		}

		public Boolean IsAlignedToLarge (UInt32 r)
		{
			return (r % this.GetReadWords ()) == 0;
		}
	}
}
