/*
 * Holds a frame count, min/max byte limits, low and high ushort limits and a dump-image flag for
 * range tests, starting with SensorError.Ok. Load and Save exchange only NumFrames, Enable, Min,
 * Max and DumpImage. The low and high limits keep their defaults unless set through the setters or
 * the copy constructor.
 */
using System;
using System.Xml;

namespace DiagnosticTests
{
	internal abstract class RangeTestConfig : ChannelProfiles.TestConfigBase
	{
		/// <summary>
		/// Defaults are 16 frames, and every min/max pair starts at 120 to 200.
		/// </summary>
		private byte frameCount = 16;

		private byte minValue = 120;

		private byte maxValue = 200;

		private ushort minLow = 120;

		private ushort maxLow = 200;

		private ushort minHigh = 120;

		private ushort maxHigh = 200;

		private bool dumpImage;

		/// <summary>
		/// Returns the frame count. It hides TestConfigBase.GetConfigType, so a call through a
		/// TestConfigBase reference returns the SensorError instead.
		/// </summary>
		public byte GetConfigType()
		{
			return this.frameCount;
		}

		public void SetFrameCount(byte n)
		{
			this.frameCount = n;
		}

		public byte GetMinValue()
		{
			return this.minValue;
		}

		public void SetMinValue(byte n)
		{
			this.minValue = n;
		}

		public byte GetMaxValue()
		{
			return this.maxValue;
		}

		public void SetMaxValue(byte n)
		{
			this.maxValue = n;
		}

		public ushort GetMinLow()
		{
			return this.minLow;
		}

		public void SetMinLow(ushort n)
		{
			this.minLow = n;
		}

		public ushort GetMaxLow()
		{
			return this.maxLow;
		}

		public void SetMaxLow(ushort n)
		{
			this.maxLow = n;
		}

		public ushort GetMinHigh()
		{
			return this.minHigh;
		}

		public void SetMinHigh(ushort n)
		{
			this.minHigh = n;
		}

		public ushort GetMaxHigh()
		{
			return this.maxHigh;
		}

		public void SetMaxHigh(ushort n)
		{
			this.maxHigh = n;
		}

		public bool GetDumpImage()
		{
			return this.dumpImage;
		}

		public void SetDumpImage(bool n)
		{
			this.dumpImage = n;
		}

		public RangeTestConfig(string name, bool enabled = true)
			: base(name, true, enabled, global::App.FlashImage.SensorError.Ok)
		{
		}

		/// <summary>
		/// The frame count is copied along with the other settings.
		/// </summary>
		public RangeTestConfig(RangeTestConfig other)
			: base(other)
		{
			// The base constructor has already copied the config type before these fields are
			// copied.
			this.SetMinValue(other.GetMinValue());
			this.SetMaxValue(other.GetMaxValue());
			this.SetMinLow(other.GetMinLow());
			this.SetMaxLow(other.GetMaxLow());
			this.SetMinHigh(other.GetMinHigh());
			this.SetMaxHigh(other.GetMaxHigh());
			this.SetDumpImage(other.GetDumpImage());
			this.SetFrameCount(other.GetConfigType());
		}

		public override void Load(XmlNode n)
		{
			XmlNode xmlNode;
			if ((xmlNode = n.SelectSingleNode("Min")) != null)
			{
				byte min;
				// Min and Max must parse as 0..255 or Load throws; a bad Max leaves an
				// already-read Min applied.
				if (!byte.TryParse(xmlNode.InnerText.Trim(), out min))
				{
					throw new Exception("Invalid Min number in " + this.GetName());
				}
				this.SetMinValue(min);
			}
			if ((xmlNode = n.SelectSingleNode("Max")) != null)
			{
				byte max;
				if (!byte.TryParse(xmlNode.InnerText.Trim(), out max))
				{
					throw new Exception("Invalid Max number in " + this.GetName());
				}
				this.SetMaxValue(max);
			}
			if ((xmlNode = n.SelectSingleNode("NumFrames")) != null)
			{
				byte numFrames;
				// An unparsable NumFrames is ignored and the current frame count kept, unlike Min
				// and Max.
				if (byte.TryParse(xmlNode.InnerText.Trim(), out numFrames))
				{
					this.SetFrameCount(numFrames);
				}
			}
			if ((xmlNode = n.SelectSingleNode("Enable")) != null)
			{
				// Any value other than "true" in any letter case disables the test; a missing
				// element keeps the current state.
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
					SetDumpImage(true);
				}
				else
				{
					SetDumpImage(false);
				}
			}
		}

		public override void Save(XmlElement n)
		{
			XmlDocument ownerDocument = n.OwnerDocument;
			// The child order does not matter to Load, which looks each child up by name.
			XmlElement xmlElement = ownerDocument.CreateElement(GetName());
			n.AppendChild(xmlElement);
			XmlElement xmlElement2 = ownerDocument.CreateElement("NumFrames");
			// NumFrames is read back by Load.
			xmlElement2.InnerText = this.GetConfigType().ToString();
			xmlElement.AppendChild(xmlElement2);
			xmlElement2 = ownerDocument.CreateElement("Enable");
			xmlElement2.InnerText = (IsEnabled() ? "true" : "false");
			xmlElement.AppendChild(xmlElement2);
			xmlElement2 = ownerDocument.CreateElement("Min");
			xmlElement2.InnerText = this.GetMinValue().ToString();
			xmlElement.AppendChild(xmlElement2);
			xmlElement2 = ownerDocument.CreateElement("Max");
			xmlElement2.InnerText = this.GetMaxValue().ToString();
			xmlElement.AppendChild(xmlElement2);
			xmlElement2 = ownerDocument.CreateElement("DumpImage");
			xmlElement2.InnerText = (GetDumpImage() ? "true" : "false");
			xmlElement.AppendChild(xmlElement2);
		}
	}
}
