/*
 * Holds settings for range-based open tests: a frame count, three pairs of lower and upper limits,
 * an image-dump flag and a stride, with an XML round trip and a copy constructor used to clone a
 * definition. SaveXmlSettings appends one element named after the check under the node it is
 * given, while LoadXmlSettings reads child elements straight from its own node, so loading must be
 * handed that per-check element. OpenTestCd and OpenTestCs only supply a name and choose which job
 * CreateTest builds.
 */
using System;
using System.Xml;
using CheckFramework;
using ChannelProfiles;
using Hardware.Layouts;
using Device.Extended;

namespace Device.Extended
{
    abstract class RangeCheckBase : CheckBase
    {
        byte m_numFrames = 16;
        public byte NumFrames
        {
            get { return m_numFrames; }
            set { m_numFrames = value; }
        }

        ushort m_min;
        public ushort Min
        {
            get { return m_min; }
            set { m_min = value; }
        }

        /// <summary>
        /// Upper limits default to 1023 and lower limits to 0, so a fresh definition spans 0 to
        /// 1023 on each of the three pairs.
        /// </summary>
        ushort m_max = 1023;
        public ushort Max
        {
            get { return m_max; }
            set { m_max = value; }
        }

        /// <summary>
        /// The secondary and tertiary limits and Stride are copied by the copy constructor but
        /// neither read nor written by the XML methods, so a load leaves them at their defaults or
        /// at whatever was set before.
        /// </summary>
        ushort m_secondaryMin;
        public ushort SecondaryMin
        {
            get { return m_secondaryMin; }
            set { m_secondaryMin = value; }
        }

        ushort m_secondaryMax = 1023;
        public ushort SecondaryMax
        {
            get { return m_secondaryMax; }
            set { m_secondaryMax = value; }
        }

        ushort m_tertiaryMin;
        public ushort TertiaryMin
        {
            get { return m_tertiaryMin; }
            set { m_tertiaryMin = value; }
        }

        ushort m_tertiaryMax = 1023;
        public ushort TertiaryMax
        {
            get { return m_tertiaryMax; }
            set { m_tertiaryMax = value; }
        }

        bool m_dumpImage = false;
        /// <summary>
        /// Indicate whether dump image to file or not.
        /// </summary>
        public bool DumpImage
        {
            get { return m_dumpImage; }
            set { m_dumpImage = value; }
        }

        ushort m_stride = 1;
        public ushort Stride
        {
            get { return m_stride; }
            set { m_stride = value; }
        }

        /// <summary>
        /// New definitions report with ErrorCode.MiddleFrame, and isEnable defaults to true.
        /// </summary>
        public RangeCheckBase(String name, bool isEnable = true)
            : base(name, true, isEnable, ErrorCode.MiddleFrame)
        {
        }

        /// <summary>
        /// NumFrames is copied here along with the limits, so a copy holds the source's value.
        /// </summary>
        public RangeCheckBase(RangeCheckBase def)
            : base(def)
        {
            this.NumFrames = def.NumFrames;
            this.Min = def.Min;
            this.Max = def.Max;
            this.SecondaryMin = def.SecondaryMin;
            this.SecondaryMax = def.SecondaryMax;
            this.TertiaryMin = def.TertiaryMin;
            this.TertiaryMax = def.TertiaryMax;
            this.DumpImage = def.DumpImage;
            this.Stride = def.Stride;
        }

        /// <summary>
        /// Only elements present in the node are applied; missing ones leave the current values.
        /// NumFrames is written by SaveXmlSettings and read back here.
        /// </summary>
        public override void LoadXmlSettings(XmlNode node)
        {
            XmlNode subnode;

            // NumFrames is parsed as a byte; text that fails, such as "300" or "abc", is skipped
            // silently and the current value stays, unlike Min and Max, which throw.
            if ((subnode = node.SelectSingleNode("NumFrames")) != null)
            {
                byte numFrames = 0;
                if (byte.TryParse(subnode.InnerText.Trim(), out numFrames))
                {
                    this.NumFrames = numFrames;
                }
            }

            if ((subnode = node.SelectSingleNode("Min")) != null)
            {
                ushort min = 0;
                // Min must fit a ushort; "70000" or an empty element throws with the check's name
                // in the message, while NumFrames, already applied earlier in this call, keeps its
                // new value.
                if (ushort.TryParse(subnode.InnerText.Trim(), out min))
                {
                    this.Min = min;
                }
                else
                {
                    throw new Exception("Invalid Min number in " + this.Name);
                }
            }

            if ((subnode = node.SelectSingleNode("Max")) != null)
            {
                ushort max = 0;
                if (ushort.TryParse(subnode.InnerText.Trim(), out max))
                {
                    this.Max = max;
                }
                else
                {
                    throw new Exception("Invalid Max number in " + this.Name);
                }
            }

            if ((subnode = node.SelectSingleNode("Enable")) != null)
            {
                // The match is case-insensitive after trimming: "TRUE" enables, and any other
                // text, including empty, disables.
                if (string.Compare(subnode.InnerText.Trim(), "true", true) == 0)
                {
                    this.Enable = true;
                }
                else
                {
                    this.Enable = false;
                }
            }

            if ((subnode = node.SelectSingleNode("DumpImage")) != null)
            {
                if (string.Compare(subnode.InnerText.Trim(), "true", true) == 0)
                {
                    this.DumpImage = true;
                }
                else
                {
                    this.DumpImage = false;
                }
            }
        }

        public override void SaveXmlSettings(XmlElement node)
        {
            XmlDocument doc = node.OwnerDocument;
            XmlElement ele, ele2;

            // Elements are written in the order NumFrames, Enable, Min, Max, DumpImage; Enable is
            // written from IsEnable, while the loader assigns Enable.
            ele = doc.CreateElement(this.Name);
            node.AppendChild(ele);

            ele2 = doc.CreateElement("NumFrames");
            ele2.InnerText = this.NumFrames.ToString();
            ele.AppendChild(ele2);

            ele2 = doc.CreateElement("Enable");
            ele2.InnerText = this.IsEnable ? "true" : "false";
            ele.AppendChild(ele2);

            ele2 = doc.CreateElement("Min");
            // These write the backing fields directly; they hold the same values the Min and Max
            // properties return.
            ele2.InnerText = this.m_min.ToString();
            ele.AppendChild(ele2);

            ele2 = doc.CreateElement("Max");
            ele2.InnerText = this.m_max.ToString();
            ele.AppendChild(ele2);

            ele2 = doc.CreateElement("DumpImage");
            ele2.InnerText = this.DumpImage ? "true" : "false";
            ele.AppendChild(ele2);
        }
    }
}

namespace Checks
{
    /// <summary>
    /// A range check named CdOpenTest whose job is a CdOpenTest built from this definition; all of
    /// its settings live in RangeCheckBase.
    /// </summary>
    class OpenTestCd : RangeCheckBase
    {
        public OpenTestCd()
            : base("CdOpenTest")
        {
        }

        public OpenTestCd(OpenTestCd def)
            : base(def)
        {
        }

        public override WorkerJob CreateTest()
        {
            return new CdOpenTest(this);
        }
    }

    /// <summary>
    /// Same as OpenTestCd, but named CsOpenTest and building a CsOpenTest job.
    /// </summary>
    class OpenTestCs : RangeCheckBase
    {
        public OpenTestCs()
            : base("CsOpenTest")
        {
        }

        public OpenTestCs(OpenTestCs def)
            : base(def)
        {
        }

        public override WorkerJob CreateTest()
        {
            return new CsOpenTest(this);
        }
    }
}
