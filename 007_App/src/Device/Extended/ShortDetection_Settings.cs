/*
 * Defines threshold-based short-test settings. ThresholdCheckBase holds a CD threshold, a CS
 * threshold and a channel byte, copies them, and moves them to and from XML. Its subclasses expose
 * the thresholds as properties and choose which job CreateTest builds: ShortTestBase builds a
 * CdCsShortTest, while ShortTestCd and ShortTestCs rename themselves and build CdShortTest and
 * CsShortTest jobs.
 */
using System;
using System.Xml;
using CheckFramework;
using ChannelProfiles;
using Hardware.Layouts;
using Device.Extended;
using Checks;

namespace Device.Extended
{
    abstract class ThresholdCheckBase : CheckBase
    {
        protected ushort cdThreshold;
        protected ushort csThreshold;
        /// <summary>
        /// channel starts at 255 until it is set or loaded, and both thresholds start at 0.
        /// </summary>
        public byte channel = 255;

        public ThresholdCheckBase(String name, bool isEnable = true)
            : base(name, true, isEnable, ErrorCode.MiddleFrame)
        {
        }

        public ThresholdCheckBase(ThresholdCheckBase def)
            : base(def)
        {
            this.cdThreshold = def.cdThreshold;
            this.csThreshold = def.csThreshold;
            this.channel = def.channel;
        }

        public override void LoadXmlSettings(XmlNode node)
        {
            XmlNode subnode;

            if ((subnode = node.SelectSingleNode("CdThreshold")) != null)
            {
                ushort thres = 0;
                // Both thresholds must fit a ushort and throw the same message on failure, so the
                // message does not say which of the two was bad.
                if (ushort.TryParse(subnode.InnerText.Trim(), out thres))
                {
                    this.cdThreshold = thres;
                }
                else
                {
                    throw new Exception("Invalid Threshold number in " + this.Name);
                }
            }

            if ((subnode = node.SelectSingleNode("CsThreshold")) != null)
            {
                ushort thres = 0;
                if (ushort.TryParse(subnode.InnerText.Trim(), out thres))
                {
                    this.csThreshold = thres;
                }
                else
                {
                    throw new Exception("Invalid Threshold number in " + this.Name);
                }
            }

            if ((subnode = node.SelectSingleNode("Channel")) != null)
            {
                byte ch = 0;
                // Channel is a byte, so "0" to "255" load, while "256" or a negative value throws.
                if (byte.TryParse(subnode.InnerText.Trim(), out ch))
                {
                    this.channel = ch;
                }
                else
                {
                    throw new Exception("Invalid Channel number in " + this.Name);
                }
            }

            if ((subnode = node.SelectSingleNode("Enable")) != null)
            {
                if (string.Compare(subnode.InnerText.Trim(), "true", true) == 0)
                {
                    this.Enable = true;
                }
                else
                {
                    this.Enable = false;
                }
            }
        }

        public override void SaveXmlSettings(XmlElement node)
        {
            XmlDocument doc = node.OwnerDocument;
            XmlElement ele, ele2;

            // Writes CdThreshold, CsThreshold, Channel and Enable under one element named after
            // the check; the loader expects to be handed that element.
            ele = doc.CreateElement(this.Name);
            node.AppendChild(ele);

            ele2 = doc.CreateElement("CdThreshold");
            ele2.InnerText = this.cdThreshold.ToString();
            ele.AppendChild(ele2);

            ele2 = doc.CreateElement("CsThreshold");
            ele2.InnerText = this.csThreshold.ToString();
            ele.AppendChild(ele2);

            ele2 = doc.CreateElement("Channel");
            ele2.InnerText = this.channel.ToString();
            ele.AppendChild(ele2);

            ele2 = doc.CreateElement("Enable");
            ele2.InnerText = this.IsEnable ? "true" : "false";
            ele.AppendChild(ele2);
        }
    }
}

namespace Checks
{
    class ShortTestBase : ThresholdCheckBase
    {
        public ShortTestBase()
            : base("CdCsShortTest")
        {
        }

        public ShortTestBase(ShortTestBase def)
            : base(def)
        {
        }

        /// <summary>
        /// These expose the protected thresholds: CdThresholdValue maps to cdThreshold and
        /// CsThresholdValue to csThreshold.
        /// </summary>
        public ushort CdThresholdValue
        {
            get { return cdThreshold; }
            set { cdThreshold = value; }
        }

        public ushort CsThresholdValue
        {
            get { return csThreshold; }
            set { csThreshold = value; }
        }

        public override WorkerJob CreateTest()
        {
            return new CdCsShortTest(this);
        }
    }
}

namespace Checks3
{
    class ShortTestCd : ShortTestBase
    {
        /// <summary>
        /// The base constructor first names the check CdCsShortTest, and this line renames it
        /// CdShortTest.
        /// </summary>
        public ShortTestCd()
        {
            this.Name = "CdShortTest";
        }

        public ShortTestCd(ShortTestCd def) : base(def)
        {
        }

        /// <summary>
        /// Hides the inherited property with new but reads and writes the same cdThreshold field,
        /// so it behaves the same through either type.
        /// </summary>
        public new ushort CdThresholdValue
        {
            get { return cdThreshold; }
            set { cdThreshold = value; }
        }

        public override WorkerJob CreateTest()
        {
            return new CdShortTest(this);
        }
    }

    class ShortTestCs : ShortTestBase
    {
        public ShortTestCs()
        {
            // Renames the check from the base's CdCsShortTest to CsShortTest.
            this.Name = "CsShortTest";
        }

        public ShortTestCs(ShortTestCs def)
            : base(def)
        {
        }

        /// <summary>
        /// Named CdThresholdValue but maps to csThreshold; because new hides rather than overrides,
        /// a ShortTestCs reference reads csThreshold, while a ShortTestBase reference to the same
        /// object reads cdThreshold.
        /// </summary>
        public new ushort CdThresholdValue
        {
            get { return csThreshold; }
            set { csThreshold = value; }
        }

        public override WorkerJob CreateTest()
        {
            return new CsShortTest(this);
        }
    }
}
