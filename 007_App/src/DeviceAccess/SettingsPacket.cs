/*
 * Wraps a configuration store keyed "0035" and exposes seven of its named nodes as typed
 * accessors. ParseFrame reads the 16-byte header and the nodes after it, then LoadNamedNodes binds
 * each accessor to its node by name. BuildFrame goes the other way, putting a checksummed header
 * before the payload. Until the nodes are bound, or when a name is absent, reads give 0 or false
 * and writes do nothing.
 */
using System;
using CheckFramework;
using Control;
using Device;

namespace DeviceAccess
{
	internal class SettingsPacket : ConfigStore
	{
		private ConfigNode logX1Node;

		private ConfigNode logXnNode;

		private ConfigNode logY1Node;

		private ConfigNode logYnNode;

		private ConfigNode swapXyNode;

		private ConfigNode flipYNode;

		private ConfigNode flipXNode;

		protected ConfigNode GetLogX1Node()
		{
			return logX1Node;
		}

		private void SetLogX1Node(ConfigNode node)
		{
			logX1Node = node;
		}

		protected ConfigNode GetLogXnNode()
		{
			return logXnNode;
		}

		private void SetLogXnNode(ConfigNode node)
		{
			logXnNode = node;
		}

		protected ConfigNode GetLogY1Node()
		{
			return logY1Node;
		}

		private void SetLogY1Node(ConfigNode node)
		{
			logY1Node = node;
		}

		protected ConfigNode GetLogYnNode()
		{
			return logYnNode;
		}

		private void SetLogYnNode(ConfigNode node)
		{
			logYnNode = node;
		}

		public int ReadLogX1()
		{
			// An unbound node reads as 0; otherwise the node value is cast to int.
			return (int)(GetLogX1Node()?.GetValue() ?? 0);
		}

		public void WriteLogX1(int value)
		{
			GetLogX1Node()?.SetValue(value);
		}

		public int ReadLogXn()
		{
			return (int)(GetLogXnNode()?.GetValue() ?? 0);
		}

		public void WriteLogXn(int value)
		{
			GetLogXnNode()?.SetValue(value);
		}

		public int ReadLogY1()
		{
			return (int)(GetLogY1Node()?.GetValue() ?? 0);
		}

		public void WriteLogY1(int value)
		{
			GetLogY1Node()?.SetValue(value);
		}

		public int ReadLogYn()
		{
			return (int)(GetLogYnNode()?.GetValue() ?? 0);
		}

		public void WriteLogYn(int value)
		{
			GetLogYnNode()?.SetValue(value);
		}

		protected ConfigNode GetSwapXyNode()
		{
			return swapXyNode;
		}

		private void SetSwapXyNode(ConfigNode node)
		{
			swapXyNode = node;
		}

		protected ConfigNode GetFlipXNode()
		{
			return flipXNode;
		}

		private void SetFlipXNode(ConfigNode node)
		{
			flipXNode = node;
		}

		protected ConfigNode GetFlipYNode()
		{
			return flipYNode;
		}

		private void SetFlipYNode(ConfigNode node)
		{
			flipYNode = node;
		}

		public bool ReadSwapXy()
		{
			// Any nonzero node value reads as true; the matching write stores 1 or 0.
			return (GetSwapXyNode()?.GetValue() ?? 0) != 0;
		}

		public void WriteSwapXy(bool value)
		{
			GetSwapXyNode()?.SetValue(value ? 1u : 0u);
		}

		public bool ReadFlipX()
		{
			return (GetFlipXNode()?.GetValue() ?? 0) != 0;
		}

		public void WriteFlipX(bool value)
		{
			GetFlipXNode()?.SetValue(value ? 1u : 0u);
		}

		public bool ReadFlipY()
		{
			return (GetFlipYNode()?.GetValue() ?? 0) != 0;
		}

		public void WriteFlipY(bool value)
		{
			GetFlipYNode()?.SetValue(value ? 1u : 0u);
		}

		public SettingsPacket(uint id = 0, int index = 0)
			: base("0035", id, index)
		{
		}

		public override ConfigStore CreateBlank()
		{
			// A blank packet has id 0 and index 0.
			return new SettingsPacket();
		}

		public override bool ParseFrame(byte[] frame)
		{
			PacketHeader header = new PacketHeader(frame, 0);
			// The id is taken from the header before the nodes are parsed, so it is set even when
			// ParseNodes fails.
			base.SetId((uint)header.GetId());
			// Node data starts right after the 16-byte header. Named nodes are rebound only on
			// success, so a failed parse keeps the earlier bindings.
			if (ParseNodes(frame, 16))
			{
				LoadNamedNodes();
				return true;
			}
			return false;
		}

		public override byte[] BuildFrame(uint sequence)
		{
			PacketHeader header = new PacketHeader((uint)base.GetId(), sequence, 0u);
			byte[] array = base.GetPayload();
			// The checksum field is cleared before the sum over the header base and the whole
			// payload is taken; the result is then stored in the header.
			header.ResetChecksum();
			ushort num = global::Capture.Checksum.Compute(header.GetChecksumBase(), array, 0, array.Length);
			header.SetChecksum(num);
			// The frame is 16 bytes plus the payload, so a 40-byte payload gives a 56-byte frame.
			byte[] array2 = new byte[16 + array.Length];
			Buffer.BlockCopy(header.ToArray(), 0, array2, 0, 16);
			Buffer.BlockCopy(array, 0, array2, 16, array.Length);
			return array2;
		}

		public void LoadNamedNodes()
		{
			// Node names map directly: LOG_X1 binds the X1 accessor, LOG_XN the Xn one, and
			// LOG_Y1 and LOG_YN the Y ones.
			SetLogX1Node(FindNode("LOG_X1", false) as ConfigNode);
			// A result that is not a ConfigNode becomes null through "as", and the accessors then
			// treat that node as unbound.
			SetLogXnNode(FindNode("LOG_XN", false) as ConfigNode);
			SetLogY1Node(FindNode("LOG_Y1", false) as ConfigNode);
			SetLogYnNode(FindNode("LOG_YN", false) as ConfigNode);
			SetSwapXyNode(FindNode("OUT_SWAP_XY", false) as ConfigNode);
			SetFlipXNode(FindNode("OUT_FLIP_X", false) as ConfigNode);
			SetFlipYNode(FindNode("OUT_FLIP_Y", false) as ConfigNode);
		}
	}
}
