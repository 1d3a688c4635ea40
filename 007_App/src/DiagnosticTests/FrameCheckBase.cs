/*
 * Holds frame-check settings, moves them between objects and XML, and is configured by derived
 * checks such as FrameImageDataCheck. The settings are a frame count, Min and Max bounds, range
 * and uniformity switches, a uniformity criterion and an image dump flag. The copy constructor
 * runs the base copy and then CopyFrom. LoadSettings overwrites only the fields whose element
 * exists, and SaveSettings writes each field under a root named by a().
 */
using System;
using Capture;
using App.FlashImage;
using System.Xml;

namespace DiagnosticTests
{
    abstract class FrameCheckBase : ChannelProfiles.TestConfigBase
    {
        #region "Attributes"

        /// <summary>
        /// A byte, so it holds 0 to 255; LoadSettings throws on larger text such as 300.
        /// </summary>
        public byte NumFrames = 16;
        /// <summary>
        /// Min and Max default to 40 and 120; the FrameImageDataCheck constructor replaces them
        /// with 100 and 234.
        /// </summary>
        public ushort Min = 40;
        public ushort Max = 120;

        public bool DumpImage = false;
        /// <summary>
        /// RangeCheck and UniformityCheck start off here and are switched on by the
        /// FrameImageDataCheck constructor or by XML.
        /// </summary>
        public bool RangeCheck = false;
        public bool UniformityCheck = false;
        public int UniformityCriteria = 80;

        #endregion

        #region Default Constructor

        public FrameCheckBase(string name, bool enable = true)
            : base(name, true, enable, (SensorError)16)
        {
        }

        #endregion

        #region Copy Constructor

        public FrameCheckBase(FrameCheckBase source)
            : base(source)
        {
            this.CopyFrom(source);
        }

        /// <summary>
        /// Copies all seven settings fields. The copy constructor calls it after the base copy
        /// constructor, so base state is copied first.
        /// </summary>
        public void CopyFrom(FrameCheckBase source)
        {
            NumFrames = source.NumFrames;
            Min = source.Min;
            Max = source.Max;
            DumpImage = source.DumpImage;
            RangeCheck = source.RangeCheck;
            UniformityCheck = source.UniformityCheck;
            UniformityCriteria = source.UniformityCriteria;
        }
        #endregion

        #region Overrides IXmlHandler Method

        /// <summary>
        /// A missing element keeps the current value. A number that fails to parse throws with a()
        /// in the message, and fields read before it keep their new values, such as Min when Max is
        /// bad.
        /// </summary>
        public override void LoadSettings(XmlNode node)
        {
            XmlNode child = node.SelectSingleNode("Min");
            if (child != null)
            {
                ushort minValue;
                // TryParse on the trimmed text accepts 0 to 65535; -1 or 65536 throws.
                if (ushort.TryParse(child.InnerText.Trim(), out minValue))
                {
                    this.Min = minValue;
                }
                else
                {
                    throw new Exception("Invalid Min number in " + this.a());
                }
            }
            child = node.SelectSingleNode("Max");
            if (child != null)
            {
                ushort maxValue;
                if (ushort.TryParse(child.InnerText.Trim(), out maxValue))
                {
                    this.Max = maxValue;
                }
                else
                {
                    throw new Exception("Invalid Max number in " + this.a());
                }
            }
            child = node.SelectSingleNode("NumFrames");
            if (child != null)
            {
                byte numFrames;
                if (byte.TryParse(child.InnerText.Trim(), out numFrames))
                {
                    this.NumFrames = numFrames;
                }
                else
                {
                    throw new Exception("Invalid NumFrames number in " + this.a());
                }
            }
            child = node.SelectSingleNode("Enable");
            if (child != null)
            {
                // Any casing of true passes true to A; other text passes false.
                if (string.Compare(child.InnerText.Trim(), "true", true) == 0)
                {
                    this.A(true);
                }
                else
                {
                    this.A(false);
                }
            }

            child = node.SelectSingleNode("UniformityCriteria");
            if (child != null)
            {
                int criteria;
                // Parsed as int, so unlike Min and Max this accepts negative values.
                if (int.TryParse(child.InnerText.Trim(), out criteria))
                {
                    this.UniformityCriteria = criteria;
                }
                else
                {
                    throw new Exception("Invalid uniformity critera number in " + this.a());
                }
            }

            // The XML names RangeChk and UniformityChk differ from the field names; renaming
            // either XML name stops saved files from loading that setting.
            child = node.SelectSingleNode("RangeChk");
            if (child != null)
            {
                // Any casing of true sets the flag; false, empty or other text clears it.
                if (string.Compare(child.InnerText.Trim(), "true", true) == 0)
                {
                    this.RangeCheck = true;
                }
                else
                {
                    this.RangeCheck = false;
                }
            }

            child = node.SelectSingleNode("UniformityChk");
            if (child != null)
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

            child = node.SelectSingleNode("DumpImage");
            if (child != null)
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
        /// Writes Enable from B() and each setting. The booleans go out as lowercase true or false,
        /// which LoadSettings reads back without regard to case.
        /// </summary>
        public override void SaveSettings(XmlElement parent)
        {
            XmlDocument doc = parent.OwnerDocument;
            XmlElement child;
            XmlElement root = doc.CreateElement(this.a());
            parent.AppendChild(root);

            child = doc.CreateElement("Enable");
            child.InnerText = (this.B() ? "true" : "false");
            root.AppendChild(child);
            child = doc.CreateElement("NumFrames");
            child.InnerText = this.NumFrames.ToString();
            root.AppendChild(child);
            child = doc.CreateElement("Min");
            child.InnerText = this.Min.ToString();
            root.AppendChild(child);
            child = doc.CreateElement("Max");
            child.InnerText = this.Max.ToString();
            root.AppendChild(child);

            child = doc.CreateElement("UniformityCriteria");
            child.InnerText = this.UniformityCriteria.ToString();
            root.AppendChild(child);
            child = doc.CreateElement("RangeChk");
            child.InnerText = RangeCheck ? "true" : "false";
            root.AppendChild(child);
            child = doc.CreateElement("UniformityChk");
            child.InnerText = UniformityCheck ? "true" : "false";
            root.AppendChild(child);
            child = doc.CreateElement("DumpImage");
            child.InnerText = DumpImage ? "true" : "false";
            root.AppendChild(child);
        }

        #endregion
    }
}
