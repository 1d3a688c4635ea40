/*
 * Holds the settings for an image-acquisition test: a frame count and a number of acquired images.
 * The constructor fixes BusStatus.Image. The copy constructor runs CopyFrom, which copies both
 * counts. The XML pair reads and writes them, with the enabled state, under an element named after
 * the test.
 */
using System;
using App.Monitor;
using DeviceAccess;
using System.Windows.Forms;
using System.Xml;

namespace Inspection.Core
{
    abstract class AcquireImageTestBase : TestBase
    {
        /// <summary>
        /// NumFrames is a byte defaulting to 1; NumAcquireImage starts at 0.
        /// </summary>
        public byte NumFrames = 1;
        public ushort NumAcquireImage;

        public AcquireImageTestBase(string name, bool active = true)
            : base(name, true, active, BusStatus.Image)
        { }

        public AcquireImageTestBase(AcquireImageTestBase source)
            : base(source)
        {
            this.CopyFrom(source);
        }

        public void CopyFrom(AcquireImageTestBase source)
        {
            this.NumAcquireImage = source.NumAcquireImage;
            this.NumFrames = source.NumFrames;
        }

        /// <summary>
        /// Reads Enable, then NumAcquireImage, then NumFrames, and skips each one that is absent.
        /// </summary>
        public override void ReadXmlNode(XmlNode node)
        {
            XmlNode child = null;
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
            if ((child = node.SelectSingleNode("NumAcquireImage")) != null)
            {
                ushort status;
                if (ushort.TryParse(child.InnerText.Trim(), out status))
                {
                    this.NumAcquireImage = status;
                }
                else
                {
                    throw new Exception("Invalid NumAcquireImage number in " + this.GetName());
                }
            }
            if ((child = node.SelectSingleNode("NumFrames")) != null)
            {
                byte status;
                // NumFrames must fit in a byte: '4' is stored, while '300' throws 'Invalid
                // NumFrames number'.
                if (byte.TryParse(child.InnerText.Trim(), out status))
                {
                    this.NumFrames = status;
                    return;
                }
                else
                {
                    throw new Exception("Invalid NumFrames number in " + this.GetName());
                }
            }
        }

        /// <summary>
        /// Writes Enable, NumAcquireImage and NumFrames, the same names ReadXmlNode reads, so a
        /// saved element loads back unchanged.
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
            child = xmlDocument.CreateElement("NumAcquireImage");
            child.InnerText = this.NumAcquireImage.ToString();
            xmlElement.AppendChild(child);
            child = xmlDocument.CreateElement("NumFrames");
            child.InnerText = this.NumFrames.ToString();
            xmlElement.AppendChild(child);


        }

    }
}
