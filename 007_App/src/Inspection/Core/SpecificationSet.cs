/*
 * Holds the line-to-line difference settings: a frame count, the difference limit Diff, a
 * neighbour-check flag, counts ignored at the start and end, and an image-dump flag. The
 * constructor fixes BusStatus.Image, and the copy constructor runs CopyFrom. ReadXmlNode and
 * ReadXmlElement move the same fields between the object and an XML element named after the test.
 * LineCheckSpecification is the subclass that sets the name suffix and builds the check.
 */
using System;
using App.Monitor;
using DeviceAccess;
using System.Windows.Forms;
using System.Xml;

namespace Inspection.Core
{
    abstract class SpecificationSet : TestBase
    {
        public ushort NumFrames = 4;
        public ushort Diff = 40;
        public bool CheckNeighbor = false;
        /// <summary>
        /// IgnoreStart and IgnoreEnd are ints but load as ushort, so only values from 0 to 65535
        /// survive a save and reload; a negative value fails to load.
        /// </summary>
        public int IgnoreStart = 1;
        public int IgnoreEnd = 1;

        public bool DumpImage = false;

        public SpecificationSet(string name, bool active = true)
            : base(name, true, active, BusStatus.Image)
        { }

        public SpecificationSet(SpecificationSet source)
            : base(source)
        {
            this.CopyFrom(source);
        }

        /// <summary>
        /// Copies only this class's fields; the name and enabled state stay as they were.
        /// </summary>
        public void CopyFrom(SpecificationSet source)
        {
            this.Diff = source.Diff;
            this.NumFrames = source.NumFrames;
            this.CheckNeighbor = source.CheckNeighbor;
            this.IgnoreStart = source.IgnoreStart;
            this.IgnoreEnd = source.IgnoreEnd;
            this.DumpImage = source.DumpImage;
        }

        /// <summary>
        /// Each element is optional. An absent one keeps the current value, and a malformed number
        /// throws an exception naming the test.
        /// </summary>
        public override void ReadXmlNode(XmlNode node)
        {
            XmlNode child = null;
            if ((child = node.SelectSingleNode("Diff")) != null)
            {
                ushort status;
                if (ushort.TryParse(child.InnerText.Trim(), out status))
                {
                    this.Diff = status;
                }
                else
                {
                    throw new Exception("Invalid Diff number in " + this.GetName());
                }
            }
            if ((child = node.SelectSingleNode("NumFrames")) != null)
            {
                ushort status;
                if (ushort.TryParse(child.InnerText.Trim(), out status))
                {
                    this.NumFrames = status;
                }
                else
                {
                    throw new Exception("Invalid NumFrames number in " + this.GetName());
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
            // The compare ignores case, so 'True' written by ReadXmlElement reads back as true;
            // any text other than 'true' clears the flag.
            if ((child = node.SelectSingleNode("CheckNeighbor")) != null)
            {
                if (string.Compare(child.InnerText.Trim(), "true", true) == 0)
                {
                    this.CheckNeighbor = true;
                }
                else
                {
                    this.CheckNeighbor = false;
                }
            }
            if ((child = node.SelectSingleNode("IgnoreStart")) != null)
            {
                ushort status;
                if (ushort.TryParse(child.InnerText.Trim(), out status))
                {
                    this.IgnoreStart = status;
                }
                else
                {
                    throw new Exception("Invalid IgnoreStart number in " + this.GetName());
                }
            }
            if ((child = node.SelectSingleNode("IgnoreEnd")) != null)
            {
                ushort status;
                if (ushort.TryParse(child.InnerText.Trim(), out status))
                {
                    this.IgnoreEnd = status;
                }
                else
                {
                    throw new Exception("Invalid IgnoreEnd number in " + this.GetName());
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
        /// Appends one element named by GetName with Enable, NumFrames, Diff, CheckNeighbor,
        /// IgnoreStart, IgnoreEnd and DumpImage, in that order.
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
            child = xmlDocument.CreateElement("Diff");
            child.InnerText = this.Diff.ToString();
            xmlElement.AppendChild(child);
            child = xmlDocument.CreateElement("CheckNeighbor");
            // bool.ToString gives 'True' or 'False', unlike the lower-case text the other flags
            // write; ReadXmlNode ignores case, so both forms load.
            child.InnerText = this.CheckNeighbor.ToString();
            xmlElement.AppendChild(child);
            child = xmlDocument.CreateElement("IgnoreStart");
            child.InnerText = this.IgnoreStart.ToString();
            xmlElement.AppendChild(child);
            child = xmlDocument.CreateElement("IgnoreEnd");
            child.InnerText = this.IgnoreEnd.ToString();
            xmlElement.AppendChild(child);
            child = xmlDocument.CreateElement("DumpImage");
            child.InnerText = ((this.DumpImage == true) ? "true" : "false");
            xmlElement.AppendChild(child);
        }
    }
}
