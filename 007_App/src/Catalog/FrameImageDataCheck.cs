/*
 * Holds the settings for a frame image data check and moves them to and from XML. The catalog
 * class supplies its own defaults and hands itself to a separate runner class. The abstract base
 * keeps the shared fields, copies them from another instance, and reads and writes them as child
 * elements named after each field. LoadXml only changes a field whose element is present. It
 * throws when a numeric element does not parse, so a partly applied load can stop midway.
 */
using System.Xml;

namespace Catalog
{
    /// <summary>
    /// Catalog entry that sets the frame-check values and creates the runner; all parsing and
    /// saving is inherited from Checks.FrameCheckBase.
    /// </summary>
    internal class FrameImageDataCheck : Checks.FrameCheckBase
    {
        /// <summary>
        /// Overrides the base defaults: Min goes from 40 to 100 and Max from 120 to 234, and both
        /// range and uniformity checks are switched on. NumFrames keeps 16 and DumpImage stays
        /// false.
        /// </summary>
        public FrameImageDataCheck() : base("FrameImageDataCheck", true)
        {
            Min = 100;
            Max = 234;
            UniformityCriteria = 80;
            RangeCheck = true;
            UniformityCheck = true;
        }

        /// <summary>
        /// Through the base copy constructor, all seven settings are copied from source, so the
        /// runner gets the same values as the original.
        /// </summary>
        public FrameImageDataCheck(Checks.FrameCheckBase source) : base(source) { }


        /// <summary>
        /// The runner is given this configuration object itself, so it sees these settings.
        /// </summary>
        public override App.ParameterLinks.IMapView CreateRunner()
        {
            return new Checks.FrameImageDataCheck(this);
        }
    }
}
namespace Checks
{
    /// <summary>
    /// Shared base for frame checks that measure raw data. Derived classes only need to set
    /// defaults and implement CreateRunner.
    /// </summary>
    internal abstract class FrameCheckBase : App.Test.TestConfigBase
    {

        public FrameCheckBase(string name, bool enabled = true) : base(name, true, enabled, App.Sweep.MeasureFlag.RawData) { }

        public FrameCheckBase(FrameCheckBase source) : base(source)
        {
            CopySettings(source);
        }

        /// <summary>
        /// Each field's type limits what LoadXml accepts: NumFrames 0 to 255, Min and Max 0 to
        /// 65535, UniformityCriteria any int. Min and Max are parsed separately, so a loaded Min
        /// above Max is kept as given.
        /// </summary>
        public byte NumFrames = 16;
        public ushort Min = 40;
        public ushort Max = 120;
        public bool DumpImage;
        public bool RangeCheck;
        public bool UniformityCheck;
        public int UniformityCriteria = 80;

        /// <summary>
        /// Copies every setting field except the enabled state and name, which are handled by the
        /// TestConfigBase copy constructor.
        /// </summary>
        public void CopySettings(FrameCheckBase source)
        {
            NumFrames = source.NumFrames;
            Min = source.Min;
            Max = source.Max;
            DumpImage = source.DumpImage;
            RangeCheck = source.RangeCheck;
            UniformityCheck = source.UniformityCheck;
            UniformityCriteria = source.UniformityCriteria;
        }

        /// <summary>
        /// Each value is trimmed before parsing. A missing element leaves the field as it was, so
        /// defaults survive partial XML. Elements are processed in the order shown, so any field
        /// set before a bad number stays changed.
        /// </summary>
        public override void LoadXml(XmlNode node)
        {
            XmlNode child;
            if ((child = node.SelectSingleNode("Min")) != null)
            {
                ushort value;
                // Parse failure, including a negative value such as "-1" or text like "12a",
                // throws with the check name in the message.
                if (ushort.TryParse(child.InnerText.Trim(), out value))
                {
                    Min = value;
                }
                else
                {
                    throw new System.Exception("Invalid Min number in " + Name());
                }
            }

            if ((child = node.SelectSingleNode("Max")) != null)
            {
                ushort value;
                if (ushort.TryParse(child.InnerText.Trim(), out value))
                {
                    Max = value;
                }
                else
                {
                    throw new System.Exception("Invalid Max number in " + Name());
                }
            }

            if ((child = node.SelectSingleNode("NumFrames")) != null)
            {
                byte value;
                // The byte range applies here, so "300" throws rather than being clamped.
                if (byte.TryParse(child.InnerText.Trim(), out value))
                {
                    NumFrames = value;
                }
                else
                {
                    throw new System.Exception("Invalid NumFrames number in " + Name());
                }
            }

            if ((child = node.SelectSingleNode("Enable")) != null)
            {
                // Only "true" in any letter case enables the check; any other text, including an
                // empty element, disables it.
                if (string.Compare(child.InnerText.Trim(), "true", true) == 0)
                {
                    SetEnabled(true);
                }
                else
                {
                    SetEnabled(false);
                }
            }

            if ((child = node.SelectSingleNode("UniformityCriteria")) != null)
            {
                int value;
                if (int.TryParse(child.InnerText.Trim(), out value))
                {
                    UniformityCriteria = value;
                }
                else
                {
                    throw new System.Exception("Invalid uniformity critera number in " + Name());
                }
            }

            if ((child = node.SelectSingleNode("RangeChk")) != null)
            {
                if (string.Compare(child.InnerText.Trim(), "true", true) == 0)
                {
                    RangeCheck = true;
                }
                else
                {
                    RangeCheck = false;
                }
            }

            if ((child = node.SelectSingleNode("UniformityChk")) != null)
            {
                if (string.Compare(child.InnerText.Trim(), "true", true) == 0)
                {
                    UniformityCheck = true;
                }
                else
                {
                    UniformityCheck = false;
                }
            }

            if ((child = node.SelectSingleNode("DumpImage")) != null)
            {
                if (string.Compare(child.InnerText.Trim(), "true", true) == 0)
                {
                    DumpImage = true;
                }
                else
                {
                    DumpImage = false;
                }
            }
        }

        /// <summary>
        /// Writes one element named after the check, with a child per setting, using the same names
        /// LoadXml reads. A saved element loaded back therefore restores the same values. Booleans
        /// are written as lower-case "true"/"false".
        /// </summary>
        public override void SaveXml(XmlElement parent)
        {
            XmlDocument doc = parent.OwnerDocument;

            XmlElement element;

            XmlElement root = doc.CreateElement(Name());
            parent.AppendChild(root);
            element = doc.CreateElement("Enable");
            element.InnerText = this.IsEnabled() ? "true" : "false";
            root.AppendChild(element);
            element = doc.CreateElement("NumFrames");

            element.InnerText = this.NumFrames.ToString();

            root.AppendChild(element);

            element = doc.CreateElement("Min");
            element.InnerText = this.Min.ToString();
            root.AppendChild(element);
            element = doc.CreateElement("Max");
            element.InnerText = this.Max.ToString();
            root.AppendChild(element);

            element = doc.CreateElement("UniformityCriteria");
            element.InnerText = this.UniformityCriteria.ToString();
            root.AppendChild(element);
            element = doc.CreateElement("RangeChk");
            element.InnerText = this.RangeCheck ? "true" : "false";
            root.AppendChild(element);
            element = doc.CreateElement("UniformityChk");
            element.InnerText = this.UniformityCheck ? "true" : "false";
            root.AppendChild(element);
            element = doc.CreateElement("DumpImage");
            element.InnerText = this.DumpImage ? "true" : "false";
            root.AppendChild(element);
        }


    }
}
