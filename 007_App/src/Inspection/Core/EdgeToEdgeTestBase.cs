/*
 * Holds the settings for an edge-to-edge difference test: a frame count, the difference limit
 * Diff, a method number, counts to ignore at the start and end, and an image-dump flag. The
 * constructor fixes BusStatus.Image, and the copy constructor runs CopyFrom. ReadXmlNode and
 * ReadXmlElement exchange the same fields with an XML element named after the test.
 * E2EDataCheckCsConfig is the concrete subclass and adds the channel type.
 */
using System;
using App.Monitor;
using DeviceAccess;
using System.Windows.Forms;
using System.Xml;
namespace Inspection.Core
{
    abstract class EdgeToEdgeTestBase : TestBase
    {
        /// <summary>
        /// Defaults are 4 frames, Diff 40, Method 1, and 1 ignored at each end.
        /// </summary>
        public ushort NumFrames = 4;
        public ushort Diff = 40;
        /// <summary>
        /// Method, IgnoreStart and IgnoreEnd are int fields, but ReadXmlNode parses them as ushort,
        /// so a saved value must lie between 0 and 65535. A negative value written out by
        /// ReadXmlElement throws when it is read back.
        /// </summary>
        public int Method = 1;
        public int IgnoreStart = 1;
        public int IgnoreEnd = 1;

        public bool DumpImage = false;

        public EdgeToEdgeTestBase(string name, bool active = true)
            : base(name, true, active, BusStatus.Image)
        { }

        public EdgeToEdgeTestBase(EdgeToEdgeTestBase source)
            : base(source)
        {
            this.CopyFrom(source);
        }

        /// <summary>
        /// Touches only this class's fields, not the name or the enabled state.
        /// </summary>
        public void CopyFrom(EdgeToEdgeTestBase source)
        {
            this.Diff = source.Diff;
            this.NumFrames = source.NumFrames;
            this.Method = source.Method;
            this.IgnoreStart = source.IgnoreStart;
            this.IgnoreEnd = source.IgnoreEnd;
            this.DumpImage = source.DumpImage;
        }

        /// <summary>
        /// Each element is optional and keeps the current value when absent; a bad number throws
        /// with the test name.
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
            if ((child = node.SelectSingleNode("Method")) != null)
            {
                // Parsed as a ushort and widened to int: '2' gives Method 2, while '-1' throws
                // 'Invalid method number'.
                ushort result;
                if (ushort.TryParse(child.InnerText.Trim(), out result))
                {
                    this.Method = result;
                }
                else
                {
                    throw new Exception("Invalid method number in " + this.GetName());
                }
            }
            if ((child = node.SelectSingleNode("IgnoreStart")) != null)
            {
                ushort result;
                if (ushort.TryParse(child.InnerText.Trim(), out result))
                {
                    this.IgnoreStart = result;
                }
                else
                {
                    throw new Exception("Invalid IgnoreStart number in " + this.GetName());
                }
            }
            if ((child = node.SelectSingleNode("IgnoreEnd")) != null)
            {
                ushort result;
                if (ushort.TryParse(child.InnerText.Trim(), out result))
                {
                    this.IgnoreEnd = result;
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
        /// Appends one element named by GetName that holds Enable, NumFrames, Diff, Method,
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
            child = xmlDocument.CreateElement("Method");
            child.InnerText = this.Method.ToString();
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
