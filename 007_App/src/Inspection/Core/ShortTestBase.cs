/*
 * Holds the settings the short tests share: two ushort thresholds, which subclasses reach directly
 * as protected fields, and a public channel byte. The constructor fixes BusStatus.DC for the base,
 * and the copy constructor copies all three values. The XML pair reads and writes them, together
 * with the enabled state, under an element named after the test.
 */
using System;
using App.Monitor;
using DeviceAccess;
using System.Windows.Forms;
using System.Xml;

namespace Inspection.Core
{
    abstract class ShortTestBase : TestBase
    {
        /// <summary>
        /// Both thresholds start at 0 until a subclass sets them or they are loaded from
        /// CdThreshold and CsThreshold.
        /// </summary>
        protected ushort cdThreshold;
        protected ushort csThreshold;
        /// <summary>
        /// Defaults to 255, the largest byte value; it is read and written as the Channel element.
        /// </summary>
        public byte Channel = 255;        // Channel selection

        public ShortTestBase(string name, bool active = true)
            : base(name, true, active, BusStatus.DC)
        { }

        public ShortTestBase(ShortTestBase source)
            : base(source)
        {
            this.cdThreshold = source.cdThreshold;
            this.csThreshold = source.csThreshold;
            this.Channel = source.Channel;
        }

        /// <summary>
        /// Absent elements keep their current values. Both threshold elements throw the same
        /// 'Invalid Threshold number' message, so the text does not tell a CdThreshold failure from
        /// a CsThreshold failure.
        /// </summary>
        public override void ReadXmlNode(XmlNode node)
        {
            XmlNode child = null;
            if ((child = node.SelectSingleNode("CdThreshold")) != null)
            {
                ushort status;
                if (ushort.TryParse(child.InnerText.Trim(), out status))
                {
                    this.cdThreshold = status;
                }
                else
                {
                    throw new Exception("Invalid Threshold number in " + this.GetName());
                }
            }
            if ((child = node.SelectSingleNode("CsThreshold")) != null)
            {
                ushort status;
                if (ushort.TryParse(child.InnerText.Trim(), out status))
                {
                    this.csThreshold = status;
                }
                else
                {
                    throw new Exception("Invalid Threshold number in " + this.GetName());
                }
            }

            if ((child = node.SelectSingleNode("Channel")) != null)
            {
                byte status;
                // Channel must parse as a byte: '7' is stored, while '256' or '-1' throws.
                if (byte.TryParse(child.InnerText.Trim(), out status))
                {
                    this.Channel = status;
                }
                else
                {
                    throw new Exception("Invalid Channel number in " + this.GetName());
                }
            }

            if ((child = node.SelectSingleNode("Enable")) != null)
            {
                if (string.Compare(child.InnerText.Trim(), "true", true) == 0)
                {
                    this.SetEnabled(true);
                }
                else
                {
                    this.SetEnabled(false);
                }
            }
        }

        /// <summary>
        /// Writes CdThreshold, CsThreshold, Channel and Enable, the names ReadXmlNode looks for, so
        /// a saved element loads back to the same values.
        /// </summary>
        public override void WriteXmlElement(XmlElement parent)
        {
            XmlDocument xmlDocument = parent.OwnerDocument;
            XmlElement child;
            XmlElement xmlElement = xmlDocument.CreateElement(this.GetName());
            parent.AppendChild(xmlElement);
            child = xmlDocument.CreateElement("CdThreshold");
            child.InnerText = this.cdThreshold.ToString();
            xmlElement.AppendChild(child);
            child = xmlDocument.CreateElement("CsThreshold");
            child.InnerText = this.csThreshold.ToString();
            xmlElement.AppendChild(child);
            child = xmlDocument.CreateElement("Channel");
            child.InnerText = this.Channel.ToString();
            xmlElement.AppendChild(child);
            child = xmlDocument.CreateElement("Enable");
            child.InnerText = ((this.IsEnabled() == true) ? "true" : "false");
            xmlElement.AppendChild(child);

        }
    }
}
