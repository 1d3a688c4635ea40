/*
 * Holds the settings for an image-frame test: a value range, a frame count, an image-dump flag,
 * and two optional checks, range and uniformity, with a uniformity criterion. The constructor
 * fixes BusStatus.Image for the base. CopyFrom copies the range, the dump flag and the check
 * settings, and the copy constructor also runs it. ReadXmlNode and ReadXmlElement load and save
 * these values under an element named after the test. Subclasses set their own defaults and create
 * the check in CreateReport.
 */
using System;
using App.Monitor;
using DeviceAccess;
using System.Windows.Forms;
using System.Xml;

namespace Inspection.Core
{
    abstract class FrameSettings : TestBase
    {
        /// <summary>
        /// Default range is 0 to 4095; FrameImageDataCheckConfig narrows Max to 1023.
        /// </summary>
        public ushort Min = 0;
        public byte NumFrames = 16;
        public ushort Max = 4095;
        public bool DumpImage = false;

        public bool RangeCheck = false;
        public bool UniformityCheck = false;
        /// <summary>
        /// An int criterion, default 80, stored in XML as UniformityCriteria.
        /// </summary>
        public int UniformityCriteria = 80;

        public FrameSettings(string name, bool active = true)
            : base(name, true, active, BusStatus.Image)
        { }

        public FrameSettings(FrameSettings source)
            : base(source)
        {
            this.CopyFrom(source);
        }

        /// <summary>
        /// Public, so settings can be copied onto an existing object. It touches only this class's
        /// fields and leaves the name and enabled state as they were.
        /// </summary>
        public void CopyFrom(FrameSettings source)
        {
            this.Min = source.Min;
            this.NumFrames = source.NumFrames;
            this.Max = source.Max;
            this.DumpImage = source.DumpImage;
            this.RangeCheck = source.RangeCheck;
            this.UniformityCheck = source.UniformityCheck;
            this.UniformityCriteria = source.UniformityCriteria;
        }

        /// <summary>
        /// Absent elements keep their current values, and malformed numbers throw an exception
        /// naming the test.
        /// </summary>
        public override void ReadXmlNode(XmlNode node)
        {
            XmlNode child = null;
            if ((child = node.SelectSingleNode("NumFrames")) != null)
            {
                byte frames;
                if (byte.TryParse(child.InnerText.Trim(), out frames))
                {
                    this.NumFrames = frames;
                }
                else
                {
                    throw new Exception("Invalid NumFrames number in " + this.GetName());
                }
            }
            if ((child = node.SelectSingleNode("Min")) != null)
            {
                ushort status;
                if (ushort.TryParse(child.InnerText.Trim(), out status))
                {
                    this.Min = status;
                }
                else
                {
                    throw new Exception("Invalid Min number in " + this.GetName());
                }
            }
            if ((child = node.SelectSingleNode("Max")) != null)
            {
                ushort status;
                if (ushort.TryParse(child.InnerText.Trim(), out status))
                {
                    this.Max = status;
                }
                else
                {
                    throw new Exception("Invalid Max number in " + this.GetName());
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

            // Parsed as an int, so '-5' is accepted and stored, while '80%' or '8.5' throws.
            if ((child = node.SelectSingleNode("UniformityCriteria")) != null)
            {
                int result;
                if (int.TryParse(child.InnerText.Trim(), out result))
                {
                    this.UniformityCriteria = result;
                }
                else
                {
                    throw new Exception("Invalid uniformity critera number in " + this.GetName());
                }
            }
            // The XML names are RangeChk and UniformityChk, not the field names. Only 'true' in
            // any letter case sets a flag, and any other text clears it.
            if ((child = node.SelectSingleNode("RangeChk")) != null)
            {
                if (string.Compare(child.InnerText.Trim(), "true", true) == 0)
                {
                    this.RangeCheck = true;
                }
                else
                {
                    this.RangeCheck = false;
                }

            }
            if ((child = node.SelectSingleNode("UniformityChk")) != null)
            {
                if (string.Compare(child.InnerText.Trim(), "true", true) == 0)
                {
                    this.UniformityCheck = true;
                }
                else
                {
                    this.UniformityCheck = false;
                }

            }

            if ((child = node.SelectSingleNode("DumpImage")) != null)
            {
                if (string.Compare(child.InnerText.Trim(), "true", true) == 0)
                {
                    this.DumpImage = true;
                }
                else
                {
                    this.DumpImage = false;
                }
            }
        }

        /// <summary>
        /// Writes Enable, NumFrames, Min, Max, UniformityCriteria, RangeChk, UniformityChk and
        /// DumpImage, in that order, under a new element named by GetName. The element is appended
        /// after anything already in parent.
        /// </summary>
        public override void WriteXmlElement(XmlElement parent)
        {
            XmlDocument xmlDocument = parent.OwnerDocument;
            XmlElement child;
            XmlElement xmlElement = xmlDocument.CreateElement(this.GetName());
            parent.AppendChild(xmlElement);
            child = xmlDocument.CreateElement("Enable");
            child.InnerText = ((this.IsEnabled() == true) ? "true" : "false");
            xmlElement.AppendChild(child);
            child = xmlDocument.CreateElement("NumFrames");
            child.InnerText = this.NumFrames.ToString();
            xmlElement.AppendChild(child);
            child = xmlDocument.CreateElement("Min");
            child.InnerText = this.Min.ToString();
            xmlElement.AppendChild(child);
            child = xmlDocument.CreateElement("Max");
            child.InnerText = this.Max.ToString();
            xmlElement.AppendChild(child);
            child = xmlDocument.CreateElement("UniformityCriteria");
            child.InnerText = this.UniformityCriteria.ToString();
            xmlElement.AppendChild(child);
            child = xmlDocument.CreateElement("RangeChk");
            child.InnerText = ((this.RangeCheck == true) ? "true" : "false");
            xmlElement.AppendChild(child);

            child = xmlDocument.CreateElement("UniformityChk");
            child.InnerText = ((this.UniformityCheck == true) ? "true" : "false");
            xmlElement.AppendChild(child);
            child = xmlDocument.CreateElement("DumpImage");
            child.InnerText = ((this.DumpImage == true) ? "true" : "false");
            xmlElement.AppendChild(child);
        }
    }
}
