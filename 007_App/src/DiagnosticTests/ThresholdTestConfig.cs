/*
 * Stores one byte threshold and one byte channel for threshold tests, starting with
 * SensorError.Warn, and exchanges them plus the enable flag with XML. The copy constructor copies
 * both fields after the base copies the rest.
 */
using System;
using System.Xml;

namespace DiagnosticTests
{
	internal abstract class ThresholdTestConfig : ChannelProfiles.TestConfigBase
	{
		public byte threshold;

		/// <summary>
		/// Starts at 255, and threshold at 0, until Load reads values or a caller assigns them.
		/// </summary>
		public byte channel = byte.MaxValue;

		public ThresholdTestConfig(string name, bool enabled = true)
			: base(name, true, enabled, global::App.FlashImage.SensorError.Warn)
		{
		}

		public ThresholdTestConfig(ThresholdTestConfig other)
			: base(other)
		{
			threshold = other.threshold;
			channel = other.channel;
		}

		public override void Load(XmlNode n)
		{
			XmlNode xmlNode;
			if ((xmlNode = n.SelectSingleNode("Threshold")) != null)
			{
				byte value;
				// Threshold and Channel must parse as 0..255 or Load throws; a missing element
				// keeps the current value.
				if (!byte.TryParse(xmlNode.InnerText.Trim(), out value))
				{
					throw new Exception("Invalid Threshold number in " + this.GetName());
				}
				threshold = value;
			}
			if ((xmlNode = n.SelectSingleNode("Channel")) != null)
			{
				byte value2;
				if (!byte.TryParse(xmlNode.InnerText.Trim(), out value2))
				{
					throw new Exception("Invalid Channel number in " + this.GetName());
				}
				channel = value2;
			}
			if ((xmlNode = n.SelectSingleNode("Enable")) != null)
			{
				// Any value other than "true" in any letter case disables the test.
				if (string.Compare(xmlNode.InnerText.Trim(), "true", true) == 0)
				{
					SetEnabled(true);
				}
				else
				{
					SetEnabled(false);
				}
			}
		}

		/// <summary>
		/// The config type is not written, so a loaded config keeps the type its constructor set.
		/// </summary>
		public override void Save(XmlElement n)
		{
			XmlDocument ownerDocument = n.OwnerDocument;
			XmlElement xmlElement = ownerDocument.CreateElement(GetName());
			n.AppendChild(xmlElement);
			XmlElement xmlElement2 = ownerDocument.CreateElement("Threshold");
			xmlElement2.InnerText = threshold.ToString();
			xmlElement.AppendChild(xmlElement2);
			xmlElement2 = ownerDocument.CreateElement("Channel");
			xmlElement2.InnerText = this.channel.ToString();
			xmlElement.AppendChild(xmlElement2);
			xmlElement2 = ownerDocument.CreateElement("Enable");
			xmlElement2.InnerText = (IsEnabled() ? "true" : "false");
			xmlElement.AppendChild(xmlElement2);
		}
	}
}
