/*
 * Defines settings for a frame-image check that holds a frame count, a minimum and a maximum, a
 * uniformity criterion, flags named for range and uniformity checking, and an image-dump flag.
 * UniformityCheckBase holds the fields, copies them for cloning and moves them to and from XML.
 * FrameImageDataCheck fills in its own defaults and builds a FrameImageCheck job from itself.
 */
using System;
using System.Xml;
using CheckFramework;
using ChannelProfiles;
using Hardware.Layouts;
using Device.Extended;

namespace Device.Extended
{
    /// <summary>
    /// Reports with ErrorCode.Warning; field defaults are 16 frames, minimum 0, maximum 4095,
    /// criterion 80 and all flags false.
    /// </summary>
    abstract class UniformityCheckBase : CheckBase
    {
        public ushort minimum;
        public bool dumpImage;
        public bool rangeCheck;
        public bool uniformityCheck;
        public byte numFrames = 16;
        public ushort maximum = 4095;
        public int uniformityCriteria = 80;

        public UniformityCheckBase(String name, Boolean isEnable = true)
            : base(name, true, isEnable, ErrorCode.Warning)
        {
        }

        public UniformityCheckBase(UniformityCheckBase def) : base(def)
        {
            this.CopySettings(def);
        }

        /// <summary>
        /// numFrames is copied along with the other settings.
        /// </summary>
        public void CopySettings(UniformityCheckBase def)
        {
            this.numFrames = def.numFrames;
            this.minimum = def.minimum;
            this.maximum = def.maximum;
            this.dumpImage = def.dumpImage;
            this.rangeCheck = def.rangeCheck;
            this.uniformityCheck = def.uniformityCheck;
            this.uniformityCriteria = def.uniformityCriteria;
        }

        /// <summary>
        /// numFrames is read back from the NumFrames element when it holds a valid number.
        /// </summary>
        public override void LoadXmlSettings(XmlNode node)
        {
            XmlNode subnode;

            if ((subnode = node.SelectSingleNode("NumFrames")) != null)
            {
                byte frames = 0;
                // An invalid or out-of-range value such as "300" is ignored without an error, and
                // the current frame count stays.
                if (byte.TryParse(subnode.InnerText.Trim(), out frames))
                {
                    this.numFrames = frames;
                }
            }

            // Min and Max must fit a ushort; invalid text throws with the check name, after
            // NumFrames has already been applied.
            if ((subnode = node.SelectSingleNode("Min")) != null)
            {
                ushort min = 0;
                if (ushort.TryParse(subnode.InnerText.Trim(), out min))
                {
                    this.minimum = min;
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
                    this.maximum = max;
                }
                else
                {
                    throw new Exception("Invalid Max number in " + this.Name);
                }
            }

            // Enable follows the same trimmed, case-insensitive "true" rule; any other text
            // disables the check.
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

            // UniformityCriteria is parsed as a full int, so negative values such as "-5" load,
            // unlike Min and Max.
            if ((subnode = node.SelectSingleNode("UniformityCriteria")) != null)
            {
                int criteria = 0;
                if (int.TryParse(subnode.InnerText.Trim(), out criteria))
                {
                    this.uniformityCriteria = criteria;
                }
                else
                {
                    throw new Exception("Invalid uniformity critera number in " + this.Name);
                }
            }

            // RangeChk, UniformityChk and DumpImage are set only by a trimmed, case-insensitive
            // "true"; any other text clears them.
            if ((subnode = node.SelectSingleNode("RangeChk")) != null)
            {
                if (string.Compare(subnode.InnerText.Trim(), "true", true) == 0)
                {
                    this.rangeCheck = true;
                }
                else
                {
                    this.rangeCheck = false;
                }
            }

            if ((subnode = node.SelectSingleNode("UniformityChk")) != null)
            {
                if (string.Compare(subnode.InnerText.Trim(), "true", true) == 0)
                {
                    this.uniformityCheck = true;
                }
                else
                {
                    this.uniformityCheck = false;
                }
            }

            if ((subnode = node.SelectSingleNode("DumpImage")) != null)
            {
                if (string.Compare(subnode.InnerText.Trim(), "true", true) == 0)
                {
                    this.dumpImage = true;
                }
                else
                {
                    this.dumpImage = false;
                }
            }
        }

        public override void SaveXmlSettings(XmlElement node)
        {
            XmlDocument doc = node.OwnerDocument;
            XmlElement ele, ele2;

            // Writes all eight settings under one element named after the check; the loader must
            // be handed that element, and it reads the tags Min, Max, RangeChk and UniformityChk
            // into minimum, maximum, rangeCheck and uniformityCheck.
            ele = doc.CreateElement(this.Name);
            node.AppendChild(ele);

            ele2 = doc.CreateElement("Enable");
            ele2.InnerText = this.IsEnable ? "true" : "false";
            ele.AppendChild(ele2);

            ele2 = doc.CreateElement("NumFrames");
            ele2.InnerText = this.numFrames.ToString();
            ele.AppendChild(ele2);

            ele2 = doc.CreateElement("Min");
            ele2.InnerText = this.minimum.ToString();
            ele.AppendChild(ele2);

            ele2 = doc.CreateElement("Max");
            ele2.InnerText = this.maximum.ToString();
            ele.AppendChild(ele2);

            ele2 = doc.CreateElement("UniformityCriteria");
            ele2.InnerText = this.uniformityCriteria.ToString();
            ele.AppendChild(ele2);

            ele2 = doc.CreateElement("RangeChk");
            ele2.InnerText = this.rangeCheck ? "true" : "false";
            ele.AppendChild(ele2);

            ele2 = doc.CreateElement("UniformityChk");
            ele2.InnerText = this.uniformityCheck ? "true" : "false";
            ele.AppendChild(ele2);

            ele2 = doc.CreateElement("DumpImage");
            ele2.InnerText = this.dumpImage ? "true" : "false";
            ele.AppendChild(ele2);
        }
    }
}

namespace Checks
{
    /// <summary>
    /// A frame-image check whose job is a FrameImageCheck built from this definition.
    /// </summary>
    class FrameImageDataCheck : UniformityCheckBase
    {
        public FrameImageDataCheck()
            : base("FrameImageDataCheck")
        {
            this.SetDefinition(ErrorCode.Warning);
            this.minimum = 0;
            // Lowers maximum from the base default of 4095 to 1023 and turns both the range and
            // the uniformity flags on; minimum and criterion restate the defaults.
            this.maximum = 1023;
            this.uniformityCriteria = 80;
            this.rangeCheck = true;
            this.uniformityCheck = true;
        }

        /// <summary>
        /// Accepts any UniformityCheckBase, so settings from another subclass can be cloned into a
        /// FrameImageDataCheck; none of the parameterless constructor's defaults are applied.
        /// </summary>
        public FrameImageDataCheck(UniformityCheckBase def)
            : base(def)
        {
        }

        public override WorkerJob CreateTest()
        {
            return new FrameImageCheck(this);
        }
    }
}
