/*
 * Holds the settings for a line-to-line difference check and converts them to and from XML. The
 * catalog class picks a variant number, which can add a suffix to its name, and passes that
 * variant to the runner it creates. The abstract base holds the difference limit, frame count,
 * neighbor flag and ignore margins. Its LoadXml changes only the fields whose elements are
 * present, and throws on numbers that do not parse.
 */
using System;
using System.Xml;

namespace Catalog
{
    internal class LtlDataCheck : Checks.NeighborDiffCheckBase
    {

        /// <summary>
        /// For variant 0 the name becomes the current name plus "CS", and for variant 1 plus "CD".
        /// Any other variant keeps the plain base name, so two such instances would share one XML
        /// element name.
        /// </summary>
        public LtlDataCheck(int variant) : base("LTLDataCheck", true)
        {
            Variant = variant;
            if (variant == 0)
            {
                SetName(Name() + "CS");
            }
            else if (variant == 1)
            {
                SetName(Name() + "CD");
            }
            
            // Replaces the base defaults of Diff 40 and NumFrames 16 with 10 and 4. It also
            // explicitly sets neighbor checking off and both ignore margins to 1.
            Diff = 10;
            NumFrames = 4;
            CheckNeighbor = false;
            IgnoreStart = 1;
            IgnoreEnd = 1;
        }

        /// <summary>
        /// The variant is supplied by the caller rather than copied from source. A copy can
        /// therefore run as a different variant, though its name comes from source through the base
        /// copy.
        /// </summary>
        public LtlDataCheck(LtlDataCheck source, int variant) : base(source)
        {
            Diff = source.Diff;
            NumFrames = source.NumFrames;
            CheckNeighbor = source.CheckNeighbor;
            IgnoreStart = source.IgnoreStart;
            IgnoreEnd = source.IgnoreEnd;
            Variant = variant;
        }
        /// <summary>
        /// Given to the runner in CreateRunner; LoadXml and SaveXml neither read nor write it.
        /// </summary>
        public int Variant;
        public override App.ParameterLinks.IMapView CreateRunner()
        {
            return new Checks.LineToLineTest(this, Variant);
        }
    }
}
namespace Checks
{
    /// <summary>
    /// Base for checks that compare neighboring values in raw data. Derived classes set defaults
    /// and provide CreateRunner.
    /// </summary>
    internal abstract class NeighborDiffCheckBase : App.Test.TestConfigBase
    {
        public NeighborDiffCheckBase(string name, bool enabled = true) : base(name, true, enabled, App.Sweep.MeasureFlag.RawData) { }

        public NeighborDiffCheckBase(NeighborDiffCheckBase source) : base(source)
        {
            CopySettings(source);
        }

        /// <summary>
        /// NumFrames here is a ushort (0 to 65535), unlike the byte used by FrameCheckBase.
        /// </summary>
        public ushort NumFrames = 16;
        public ushort Diff = 40;
        public bool CheckNeighbor;
        public int IgnoreStart = 1;
        public int IgnoreEnd = 1;
        public bool DefaultFlag = true;
        /// <summary>
        /// Copies the five check settings. Name and enabled state come through the TestConfigBase
        /// copy constructor.
        /// </summary>
        public void CopySettings(NeighborDiffCheckBase source)
        {
            Diff = source.Diff;
            NumFrames = source.NumFrames;
            CheckNeighbor = source.CheckNeighbor;
            IgnoreStart = source.IgnoreStart;
            IgnoreEnd = source.IgnoreEnd;
        }

        /// <summary>
        /// A missing element keeps the current value. Text is trimmed, and a non-parsing number
        /// throws with the check name. Booleans count as true only for "true" in any letter case.
        /// </summary>
        public override void LoadXml(XmlNode node)
        {
            XmlNode child;
            if ((child = node.SelectSingleNode("Diff")) != null)
            {
                ushort value;
                if (ushort.TryParse(child.InnerText.Trim(), out value))
                {
                    this.Diff = value;
                }
                else
                {
                    throw new System.Exception("Invalid Diff number in " + Name());
                }
            }

            if ((child = node.SelectSingleNode("NumFrames")) != null)
            {
                ushort value;
                if (ushort.TryParse(child.InnerText.Trim(), out value))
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
                if (string.Compare(child.InnerText.Trim(), "true", true) == 0)
                {
                    SetEnabled(true);
                }
                else
                {
                    SetEnabled(false);
                }
            }

            if ((child = node.SelectSingleNode("CheckNeighbor")) != null)
            {
                if (string.Compare(child.InnerText.Trim(), "true", true) == 0)
                {
                    CheckNeighbor = true;
                }
                else
                {
                    CheckNeighbor = false;
                }
            }


            // IgnoreStart and IgnoreEnd are stored as int but parsed as ushort. A negative value
            // such as "-1" therefore throws, and loaded values are limited to 0 to 65535.
            if ((child = node.SelectSingleNode("IgnoreStart")) != null)
            {
                ushort value;
                if (ushort.TryParse(child.InnerText.Trim(), out value))
                {
                    IgnoreStart = value;
                }
                else
                {
                    throw new System.Exception("Invalid IgnoreStart number in " + Name());
                }
            }

            if ((child = node.SelectSingleNode("IgnoreEnd")) != null)
            {
                ushort value;
                if (ushort.TryParse(child.InnerText.Trim(), out value))
                {
                    IgnoreEnd = value;
                }
                else
                {
                    throw new System.Exception("Invalid IgnoreEnd number in " + Name());
                }
            }


        }

        /// <summary>
        /// Writes a single element named after the check, with children that LoadXml reads back by
        /// the same names.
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

            element = doc.CreateElement("Diff");
            element.InnerText = this.Diff.ToString();
            root.AppendChild(element);

            element = doc.CreateElement("CheckNeighbor");
            // bool.ToString yields "True"/"False" instead of the lower-case form used elsewhere.
            // LoadXml still reads it back because its compare ignores case.
            element.InnerText = this.CheckNeighbor.ToString();
            root.AppendChild(element);

            element = doc.CreateElement("IgnoreStart");
            element.InnerText = this.IgnoreStart.ToString();
            root.AppendChild(element);

            element = doc.CreateElement("IgnoreEnd");
            element.InnerText = this.IgnoreEnd.ToString();
            root.AppendChild(element);

        }

        
    }
}
