/*
 * Holds a section's axis log bounds and its output swap and flip flags as named value slots.
 * ParseFrame stores the section header flags, passes the frame on at offset 16 and then binds the
 * slots by name; until that binding the getters return 0 or false and the setters do nothing.
 * Serialize builds a 16-byte header from the stored flags and a seed, writes a checksum over the
 * body into it, and puts it in front of the body.
 */
using System;
using App.Merging;
using App.ParameterLinks;
using C;
using Firmware;

namespace Axis.Config
{
	internal class AxisLogConfig : DeviceContext
	{
		/// <summary>
		/// Each slot stays null until BindNamedSettings finds it, and every accessor treats null as
		/// 0 or false.
		/// </summary>
		private ValueSlot logX1Node;

		private ValueSlot logXNNode;

		private ValueSlot logY1Node;

		private ValueSlot logYNNode;

		private ValueSlot outSwapXyNode;

		private ValueSlot outFlipXNode;

		private ValueSlot outFlipYNode;

		public AxisLogConfig(uint header = 0U, int position = 0) : base("0035", header, position)
		{
		}

		protected ValueSlot GetLogX1Node()
		{
			return this.logX1Node;
		}

		private void SetLogX1Node(ValueSlot node)
		{
			this.logX1Node = node;
		}

		protected ValueSlot GetLogXNNode()
		{
			return this.logXNNode;
		}

		private void SetLogXNNode(ValueSlot node)
		{
			this.logXNNode = node;
		}

		protected ValueSlot GetLogY1Node()
		{
			return this.logY1Node;
		}

		private void SetLogY1Node(ValueSlot node)
		{
			this.logY1Node = node;
		}

		protected ValueSlot GetLogYNNode()
		{
			return this.logYNNode;
		}

		private void SetLogYNNode(ValueSlot node)
		{
			this.logYNNode = node;
		}

		/// <summary>
		/// The slot's long value is cast to int, which keeps only its low 32 bits.
		/// </summary>
		public int GetLogX1()
		{
			ValueSlot node = this.GetLogX1Node();
			return (int)((node != null) ? node.b() : 0L);
		}

		/// <summary>
		/// Writes made before a successful ParseFrame are dropped without error.
		/// </summary>
		public void SetLogX1(int value)
		{
			ValueSlot node = this.GetLogX1Node();
			if (node == null)
			{
				return;
			}
			node.A((long)value);
		}

		public int GetLogXN()
		{
			ValueSlot node = this.GetLogXNNode();
			return (int)((node != null) ? node.b() : 0L);
		}

		public void SetLogXN(int value)
		{
			ValueSlot node = this.GetLogXNNode();
			if (node == null)
			{
				return;
			}
			node.A((long)value);
		}

		public int GetLogY1()
		{
			ValueSlot node = this.GetLogY1Node();
			return (int)((node != null) ? node.b() : 0L);
		}

		public void SetLogY1(int value)
		{
			ValueSlot node = this.GetLogY1Node();
			if (node == null)
			{
				return;
			}
			node.A((long)value);
		}

		public int GetLogYN()
		{
			ValueSlot node = this.GetLogYNNode();
			return (int)((node != null) ? node.b() : 0L);
		}

		public void SetLogYN(int value)
		{
			ValueSlot node = this.GetLogYNNode();
			if (node == null)
			{
				return;
			}
			node.A((long)value);
		}

		protected ValueSlot GetOutSwapXyNode()
		{
			return this.outSwapXyNode;
		}

		private void SetOutSwapXyNode(ValueSlot node)
		{
			this.outSwapXyNode = node;
		}

		protected ValueSlot GetOutFlipXNode()
		{
			return this.outFlipXNode;
		}

		private void SetOutFlipXNode(ValueSlot node)
		{
			this.outFlipXNode = node;
		}

		protected ValueSlot GetOutFlipYNode()
		{
			return this.outFlipYNode;
		}

		private void SetOutFlipYNode(ValueSlot node)
		{
			this.outFlipYNode = node;
		}

		/// <summary>
		/// Any nonzero slot value reads as true, and the setter always writes exactly 1 or 0.
		/// </summary>
		public bool GetOutSwapXy()
		{
			ValueSlot node = this.GetOutSwapXyNode();
			return ((node != null) ? node.b() : 0L) != 0L;
		}

		public void SetOutSwapXy(bool value)
		{
			ValueSlot node = this.GetOutSwapXyNode();
			if (node == null)
			{
				return;
			}
			node.A(value ? 1L : 0L);
		}

		public bool GetOutFlipX()
		{
			ValueSlot node = this.GetOutFlipXNode();
			return ((node != null) ? node.b() : 0L) != 0L;
		}

		public void SetOutFlipX(bool value)
		{
			ValueSlot node = this.GetOutFlipXNode();
			if (node == null)
			{
				return;
			}
			node.A(value ? 1L : 0L);
		}

		public bool GetOutFlipY()
		{
			ValueSlot node = this.GetOutFlipYNode();
			return ((node != null) ? node.b() : 0L) != 0L;
		}

		public void SetOutFlipY(bool value)
		{
			ValueSlot node = this.GetOutFlipYNode();
			if (node == null)
			{
				return;
			}
			node.A(value ? 1L : 0L);
		}

		/// <summary>
		/// The new instance has header and position 0 and stays unbound until it parses a frame.
		/// </summary>
		public override DeviceContext CreateBlank()
		{
			return new AxisLogConfig(0U, 0);
		}

		/// <summary>
		/// The flags are stored before the body is handed on at offset 16, the same header length
		/// that Serialize writes. On failure the method returns false without rebinding, so the
		/// slots stay as they were.
		/// </summary>
		public override bool ParseFrame(byte[] frame)
		{
			SectionHeader header = new SectionHeader(frame, 0);
			base.B((uint)header.GetFlags());
			if (!this.A(frame, 16))
			{
				return false;
			}
			this.BindNamedSettings();
			return true;
		}

		/// <summary>
		/// UpdateChecksum must run before GetChecksum is read, because that checksum seeds
		/// Checksum.a over the body. The result of Checksum.a goes into the header's flags field,
		/// and the output is the 16 header bytes followed by the body.
		/// </summary>
		public override byte[] Serialize(uint seed)
		{
			SectionHeader header = new SectionHeader((uint)base.B(), seed, 0U);
			byte[] array = base.d();
			header.UpdateChecksum();
			header.WriteFlags(Checksum.a(header.GetChecksum(), array, 0, array.Length));
			byte[] array2 = new byte[16 + array.Length];
			Buffer.BlockCopy(header.ToBytes(), 0, array2, 0, 16);
			Buffer.BlockCopy(array, 0, array2, 16, array.Length);
			return array2;
		}

		/// <summary>
		/// The log slots are bound crosswise. LOG_X1 backs GetLogY1, LOG_XN backs GetLogYN, LOG_Y1
		/// backs GetLogX1 and LOG_YN backs GetLogXN. Each lookup goes through as, so a missing name
		/// or a slot of another type leaves its field null.
		/// </summary>
		public void BindNamedSettings()
		{
			this.SetLogY1Node(this.B("LOG_X1", false) as ValueSlot);
			this.SetLogYNNode(this.B("LOG_XN", false) as ValueSlot);
			this.SetLogX1Node(this.B("LOG_Y1", false) as ValueSlot);
			this.SetLogXNNode(this.B("LOG_YN", false) as ValueSlot);
			this.SetOutSwapXyNode(this.B("OUT_SWAP_XY", false) as ValueSlot);
			this.SetOutFlipXNode(this.B("OUT_FLIP_X", false) as ValueSlot);
			this.SetOutFlipYNode(this.B("OUT_FLIP_Y", false) as ValueSlot);
		}
	}
}
