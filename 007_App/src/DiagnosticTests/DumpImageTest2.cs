/*
 * Configures an image dump test by a list of channel sources. The list starts with the raw channel
 * and is stored in XML as the comma-separated A() text of each channel. Each copy gets its own
 * list, and CreateTest hands the configuration to a DumpImageTest worker job.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Capture;
using App.FlashImage;
using System.Xml;
using ChannelProfiles;

namespace DiagnosticTests
{
    class DumpImageTest2 : TestConfigBase
    {
        #region Attributes

        /// <summary>
        /// LoadSettings never leaves this empty: a list with no recognised entries is discarded and
        /// the previous sources stay.
        /// </summary>
        public List<ChannelDescriptor> ImageSources = new List<ChannelDescriptor>();

        #endregion

        #region Constructors

        /// <summary>
        /// Here enable defaults to false, and the list begins with one RawChannel entry.
        /// </summary>
        public DumpImageTest2(bool enable = false)
            : base("DumpImage", true, enable, (SensorError)16)
        {
            this.ImageSources.Add(ChannelProfile.RawChannel());
        }

        public DumpImageTest2(DumpImageTest2 source)
            : base(source)
        {
            this.CopyFrom(source);
        }

        public void CopyFrom(DumpImageTest2 source)
        {
            // new List copies the descriptor references into a fresh list. Adding or removing
            // sources on one copy leaves the other unchanged, while the descriptors themselves are
            // shared.
            this.ImageSources = new List<ChannelDescriptor>(source.ImageSources);
        }
        #endregion

        #region Imp. of ixmlhandler
        public override void LoadSettings(XmlNode node)
        {
            XmlNode child = node.SelectSingleNode("Enable");
            if (child != null)
            {
                if (string.Compare(child.InnerText.Trim(), "true", true) == 0)
                {
                    this.A(true);
                }
                else
                {
                    this.A(false);
                }
            }

            child = node.SelectSingleNode("ImageSource");
            if (child != null)
            {
                List<ChannelDescriptor> list = new List<ChannelDescriptor>();
                // Each token is trimmed and compared, ignoring case, with the A() text of the raw,
                // third and second channels in that order. A match adds that channel, unknown
                // tokens are skipped, and repeated tokens add repeated entries.
                foreach (string s in child.InnerText.Split(','))
                {
                    if (string.Compare(s.Trim(), ChannelProfile.RawChannel().A(), true) == 0)
                    {
                        list.Add(ChannelProfile.RawChannel());
                    }
                    else if (string.Compare(s.Trim(), ChannelProfile.GetChannel3().A(), true) == 0)
                    {
                        list.Add(ChannelProfile.GetChannel3());
                    }
                    else if (string.Compare(s.Trim(), ChannelProfile.GetChannel2().A(), true) == 0)
                    {
                        list.Add(ChannelProfile.GetChannel2());
                    }
                }
                if (list.Count > 0)
                {
                    this.ImageSources = list;
                }
            }
        }

        public override void SaveSettings(XmlElement parent)
        {
            XmlDocument doc = parent.OwnerDocument;
            XmlElement root = doc.CreateElement(this.a());
            parent.AppendChild(root);

            XmlElement child = doc.CreateElement("Enable");
            child.InnerText = (this.B() ? "true" : "false");
            root.AppendChild(child);

            child = doc.CreateElement("ImageSource");

            StringBuilder builder = new StringBuilder();
            for (int i = 0; i < this.ImageSources.Count; i++)
            {
                // Puts a comma only between entries, so three sources give two commas and none at
                // the end.
                builder.Append(this.ImageSources[i].A());
                if (i + 1 < this.ImageSources.Count)
                {
                    builder.Append(',');
                }
            }
            child.InnerText = builder.ToString();
            root.AppendChild(child);
        }

        public override WorkerJob CreateTest()
        {
            return new DumpImageTest(this);
        }
        #endregion
    }
}
