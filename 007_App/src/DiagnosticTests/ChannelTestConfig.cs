/*
 * Holds per-channel byte thresholds and an even-bit channel mask for channel tests, and reads and
 * writes the thresholds, enable flag and image-dump flag as XML. The constructor fills every
 * threshold with one value and builds the mask. The copy constructor and CopyFrom clone both
 * arrays. Load overwrites only what the node contains, and Save writes everything under an element
 * named by GetName.
 */
using System;
using System.Xml;

namespace DiagnosticTests
{
	internal abstract class ChannelTestConfig : ChannelProfiles.TestConfigBase
	{
		public int channelCount;

		public int maskLength;

		public byte[] channelThresholds;

		public byte[] evenChannelMask;

		public bool dumpImage;

		public ChannelTestConfig(string name, int channels, int maskBytes, byte threshold = 130, bool enabled = true)
			: base(name, true, enabled, global::App.FlashImage.SensorError.Warn)
		{
			channelCount = channels;
			channelThresholds = new byte[channelCount];
			for (int i = 0; i < channelThresholds.Length; i++)
			{
				channelThresholds[i] = threshold;
			}
			maskLength = maskBytes;
			// maskBytes must be at least (channels + 7) / 8, or the loop below indexes past the
			// array and throws.
			evenChannelMask = new byte[maskLength];
			for (int j = 0; j < channelCount; j++)
			{
				int byteIndex = j / 8;
				int bitIndex = j % 8;
				// Only even bit positions within each byte are set: with 10 channels, byte 0
				// becomes 0x55 (bits 0, 2, 4, 6) and byte 1 becomes 0x01 (channel 8).
				if (bitIndex % 2 == 0)
				{
					evenChannelMask[byteIndex] |= (byte)(1 << bitIndex);
				}
			}
		}

		public ChannelTestConfig(ChannelTestConfig other)
			: base(other)
		{
			CopyFrom(other);
		}

		public void CopyFrom(ChannelTestConfig other)
		{
			channelCount = other.channelCount;
			maskLength = other.maskLength;
			// The arrays are copied, so changing a copy's thresholds leaves the source as it was.
			channelThresholds = (byte[])other.channelThresholds.Clone();
			evenChannelMask = (byte[])other.evenChannelMask.Clone();
			dumpImage = other.dumpImage;
		}

		public override void Load(XmlNode n)
		{
			XmlNode xmlNode;
			if ((xmlNode = n.SelectSingleNode("ChannelThreshold")) != null)
			{
				// Empty entries are dropped, so the trailing comma Save writes (as in "150,150,")
				// still yields exactly channelCount values.
				string[] array = xmlNode.InnerText.Split(new char[1] { ',' }, StringSplitOptions.RemoveEmptyEntries);
				if (array.Length != channelCount)
				{
					throw new Exception("Channel number mismatch in " + this.GetName());
				}
				for (int i = 0; i < channelThresholds.Length; i++)
				{
					byte value;
					if (!byte.TryParse(array[i], out value))
					{
						throw new Exception("Invalid ChannelThreshold in " + this.GetName());
					}
					channelThresholds[i] = value;
				}
			}
			if ((xmlNode = n.SelectSingleNode("Enable")) != null)
			{
				// Any text other than "true" in any letter case, including an empty element,
				// disables the test; a missing element leaves the state unchanged.
				if (string.Compare(xmlNode.InnerText.Trim(), "true", true) == 0)
				{
					SetEnabled(true);
				}
				else
				{
					SetEnabled(false);
				}
			}
			if ((xmlNode = n.SelectSingleNode("DumpImage")) != null)
			{
				if (string.Compare(xmlNode.InnerText.Trim(), "true", true) == 0)
				{
					dumpImage = true;
				}
				else
				{
					dumpImage = false;
				}
			}
		}

		public override void Save(XmlElement n)
		{
			XmlDocument ownerDocument = n.OwnerDocument;
			XmlElement xmlElement = ownerDocument.CreateElement(GetName());
			n.AppendChild(xmlElement);
			System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
			// channelCount and maskLength are not written, so Load relies on this config having
			// been constructed with the same channel count.
			for (int i = 0; i < channelThresholds.Length; i++)
			{
				stringBuilder.AppendFormat("{0},", channelThresholds[i]);
			}
			XmlElement xmlElement2 = ownerDocument.CreateElement("ChannelThreshold");
			xmlElement2.InnerText = stringBuilder.ToString();
			xmlElement.AppendChild(xmlElement2);
			xmlElement2 = ownerDocument.CreateElement("Enable");
			xmlElement2.InnerText = (IsEnabled() ? "true" : "false");
			xmlElement.AppendChild(xmlElement2);
			xmlElement2 = ownerDocument.CreateElement("DumpImage");
			xmlElement2.InnerText = (dumpImage ? "true" : "false");
			xmlElement.AppendChild(xmlElement2);
		}
	}
}
