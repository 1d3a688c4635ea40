/*
 * Holds the open-test limits that CdOpenLimits and CsOpenLimits share: a frame count, three
 * min/max pairs, an image-dump flag and a count, each behind a get/set pair. The constructor fixes
 * BusStatus.DC for the base. ReadXmlNode loads NumFrames, Min, Max, Enable and DumpImage from child elements
 * of a settings node and leaves any absent value as it was. ReadXmlElement writes the settings as
 * a new child element named after the test. Subclasses supply only the name and the check object
 * that CreateReport builds.
 */
using System;
using App.Monitor;
using DeviceAccess;
using System.Xml;
using System.Windows.Forms;
namespace Inspection.Core
{
    abstract class OpenLimitsBase : TestBase
    {
        /// <summary>
        /// Frame count, default 16; GetNumFrames and SetNumFrames read and set it, and it is written
        /// to XML as NumFrames.
        /// </summary>
        byte numFrames = 16;
        /// <summary>
        /// Each of the three min/max pairs starts with the range 0 to 1023.
        /// </summary>
        ushort min = 0;
        ushort max = 1023;
        ushort min2 = 0;
        ushort max2 = 1023;
        ushort min3 = 0;
        ushort max3 = 1023;
        bool dumpImage = false;
        /// <summary>
        /// Defaults to 1. Like Min2 through Max3, it is carried by the copy constructor and the
        /// accessors but is not part of the XML.
        /// </summary>
        ushort count = 1;

        public byte GetNumFrames()
        {
            return this.numFrames;
        }

        public void SetNumFrames(byte value)
        {
            this.numFrames = value;
        }


        public ushort GetMin()
        {
            return this.min;
        }

        public void SetMin(ushort value)
        {
            this.min = value;
        }

        public ushort GetMax()
        {
            return this.max;
        }

        public void SetMax(ushort value)
        {
            this.max = value;
        }

        public ushort GetMin2()
        {
            return this.min2;
        }

        public void SetMin2(ushort value)
        {
            this.min2 = value;
        }

        public ushort GetMax2()
        {
            return this.max2;
        }

        public void SetMax2(ushort value)
        {
            this.max2 = value;
        }

        public ushort GetMin3()
        {
            return this.min3;
        }

        public void SetMin3(ushort value)
        {
            this.min3 = value;
        }

        public ushort GetMax3()
        {
            return this.max3;
        }

        public void SetMax3(ushort value)
        {
            this.max3 = value;
        }

        public bool GetDumpImage()
        {
            return this.dumpImage;
        }

        public void SetDumpImage(bool value)
        {
            this.dumpImage = value;
        }

        public ushort GetCount()
        {
            return this.count;
        }

        public void SetCount(ushort value)
        {
            this.count = value;
        }
        public OpenLimitsBase(string name, bool active = true)
            : base(name, true, active, BusStatus.DC)
        { }

        /// <summary>
        /// After base(source) has run, copies the frame count, limits, DumpImage and count from source through
        /// the accessors.
        /// </summary>
        public OpenLimitsBase(OpenLimitsBase source)
            : base(source)
        {
            this.SetNumFrames(source.GetNumFrames());
            this.SetMin(source.GetMin());
            this.SetMax(source.GetMax());
            this.SetMin2(source.GetMin2());
            this.SetMax2(source.GetMax2());
            this.SetMin3(source.GetMin3());
            this.SetMax3(source.GetMax3());
            this.SetDumpImage(source.GetDumpImage());
            this.SetCount(source.GetCount());
        }

        public override void ReadXmlNode(XmlNode node)
        {
            XmlNode child = null;
            // Each block runs only when its element exists, so a partial node updates just those
            // values. Text is trimmed first, so ' 12 ' gives 12, while '-1', '70000' or empty text
            // fail ushort.TryParse and throw 'Invalid Min number in CdOpenTest' for that test.
            if ((child = node.SelectSingleNode("NumFrames")) != null)
            {
                byte frames;
                if (byte.TryParse(child.InnerText.Trim(), out frames))
                {
                    this.SetNumFrames(frames);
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
                    this.SetMin(status);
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
                    this.SetMax(status);
                }
                else
                {
                    throw new Exception("Invalid Max number in " + this.GetName());
                }
            }
            // Enable becomes true only for 'true' in any letter case after trimming; 'TRUE'
            // enables, while 'yes', '1' or empty text disable.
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
            if ((child = node.SelectSingleNode("DumpImage")) != null)
            {
                if (string.Compare(child.InnerText.Trim(), "true", true) == 0)
                {
                    this.SetDumpImage(true);
                }
                else
                {
                    this.SetDumpImage(false);
                }
            }
        }

        /// <summary>
        /// Appends one element named by GetName to parent, created from parent's own document, and
        /// fills it with NumFrames, Enable, Min, Max and DumpImage in that order. Nothing already
        /// under parent is removed, so two calls add two elements.
        /// </summary>
        public override void WriteXmlElement(XmlElement parent)
        {
            XmlDocument xmlDocument = parent.OwnerDocument;
            XmlElement child;
            XmlElement xmlElement = xmlDocument.CreateElement(this.GetName());
            parent.AppendChild(xmlElement);
            child = xmlDocument.CreateElement("NumFrames");
            child.InnerText = this.GetNumFrames().ToString();
            xmlElement.AppendChild(child);
            child = xmlDocument.CreateElement("Enable");
            child.InnerText = ((this.IsEnabled() == true) ? "true" : "false");
            xmlElement.AppendChild(child);
            child = xmlDocument.CreateElement("Min");
            child.InnerText = this.GetMin().ToString();
            xmlElement.AppendChild(child);
            child = xmlDocument.CreateElement("Max");
            child.InnerText = this.GetMax().ToString();
            xmlElement.AppendChild(child);
            child = xmlDocument.CreateElement("DumpImage");
            child.InnerText = ((this.GetDumpImage() == true) ? "true" : "false");
            xmlElement.AppendChild(child);
        }

    }
}
