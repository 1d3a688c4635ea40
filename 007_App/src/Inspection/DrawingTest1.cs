/*
 * Holds the settings for a drawing inspection step: pattern number and text, finger count, width
 * and height limits, a fail limit, a time limit and a grid-mode flag. It reads and writes them as
 * child elements under a fixed "DrawingTest1" element, and it creates no runner. Each numeric
 * element must parse as an int or LoadXml throws. Fields whose elements are missing keep their
 * current values.
 */
using System;
using System.Linq;
using System.Xml;

namespace Inspection
{
    /// <summary>
    /// Pure configuration holder; this class does not use the values for any computation.
    /// </summary>
    internal class DrawingTest1 : App.Test.TestConfigBase
    {
        public DrawingTest1() : base("DrawingTest1", true, true, App.Sweep.MeasureFlag.All) { }
        /// <summary>
        /// Copies all eight settings. The pattern text string is shared by reference, which is
        /// harmless because strings are immutable.
        /// </summary>
        public DrawingTest1(DrawingTest1 source) : base(source)
        {
            DrawingPattern = source.DrawingPattern;
            DrawingPatternText = source.DrawingPatternText;
            DrawingFingers = source.DrawingFingers;
            WidthLimits = source.WidthLimits;
            HeightLimits = source.HeightLimits;
            FailLimits = source.FailLimits;
            TimeLimits = source.TimeLimits;
            IsGridMode = source.IsGridMode;
        }
        /// <summary>
        /// DrawingPattern and DrawingFingers default to 0. DrawingPatternText defaults to null
        /// until it is loaded or set.
        /// </summary>
        public int DrawingPattern;
        public string DrawingPatternText;
        public int DrawingFingers;
        /// <summary>
        /// Defaults: width and height limits of 30, fail limit of 3, time limit of 60, grid mode
        /// on. No range is enforced, so loaded negatives are accepted.
        /// </summary>
        public int WidthLimits = 30;
        public int HeightLimits = 30;
        public int FailLimits = 3;
        public int TimeLimits = 60;
        public bool IsGridMode = true;

        /// <summary>
        /// Text is trimmed before parsing. A value like "12.5" fails int parsing and throws with
        /// the step name.
        /// </summary>
        public override void LoadXml(XmlNode node)
        {
            XmlNode child;
            if ((child = node.SelectSingleNode("DrawingPattern")) != null)
            {
                int value;
                if (int.TryParse(child.InnerText.Trim(), out value))
                {
                    DrawingPattern = value;
                }
                else
                {
                    throw new Exception("Invalid DrawingPattern value in " + Name());
                }
            }
            // The text is taken as is after trimming, so an empty element sets it to an empty
            // string rather than null.
            if ((child = node.SelectSingleNode("DrawingPatternText")) != null)
            {
                DrawingPatternText = child.InnerText.Trim();
            }

            if ((child = node.SelectSingleNode("DrawingFingers")) != null)
            {
                int value;
                if (int.TryParse(child.InnerText.Trim(), out value))
                {
                    DrawingFingers = value;
                }
                else
                {
                    throw new Exception("Invalid DrawingFingers value in " + Name());
                }
            }

            if ((child = node.SelectSingleNode("WidthLimits")) != null)
            {
                int value;
                if (int.TryParse(child.InnerText.Trim(), out value))
                {
                    WidthLimits = value;
                }
                else
                {
                    throw new Exception("Invalid WidthLimits value in " + Name());
                }
            }

            if ((child = node.SelectSingleNode("HeightLimits")) != null)
            {
                int value;
                if (int.TryParse(child.InnerText.Trim(), out value))
                {
                    HeightLimits = value;
                }
                else
                {
                    throw new Exception("Invalid HeightLimits value in " + Name());
                }
            }

            if ((child = node.SelectSingleNode("FailLimits")) != null)
            {
                int value;
                if (int.TryParse(child.InnerText.Trim(), out value))
                {
                    FailLimits = value;
                }
                else
                {
                    throw new Exception("Invalid FailLimits value in " + Name());
                }
            }

            if ((child = node.SelectSingleNode("TimeLimits")) != null)
            {
                int value;
                if (int.TryParse(child.InnerText.Trim(), out value))
                {
                    TimeLimits = value;
                }
                else
                {
                    throw new Exception("Invalid TimeLimits value in " + Name());
                }
            }

            // The element name starts with lower-case "is", the same name SaveXml writes. Only
            // "true" in any letter case turns grid mode on.
            if ((child = node.SelectSingleNode("isGridMode")) != null)
            {
                if (string.Compare(child.InnerText.Trim(), "true", true) == 0)
                {
                    IsGridMode = true;
                }
                else
                {
                    IsGridMode = false;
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
        }

        /// <summary>
        /// The root element name is fixed as "DrawingTest1" rather than Name(). Its children match
        /// the names LoadXml selects.
        /// </summary>
        public override void SaveXml(XmlElement parent)
        {
            XmlDocument doc = parent.OwnerDocument;

            XmlElement element;

            XmlElement root = doc.CreateElement("DrawingTest1");
            parent.AppendChild(root);
            element = doc.CreateElement("DrawingPattern");

            element.InnerText = DrawingPattern.ToString();

            root.AppendChild(element);
            element = doc.CreateElement("DrawingPatternText");

            // Null text is written as an empty element. A null value therefore reloads as an empty
            // string, not null.
            element.InnerText = DrawingPatternText ?? string.Empty;

            root.AppendChild(element);

            element = doc.CreateElement("DrawingFingers");

            element.InnerText = DrawingFingers.ToString();

            root.AppendChild(element);

            element = doc.CreateElement("WidthLimits");
            element.InnerText = this.WidthLimits.ToString();
            root.AppendChild(element);
            element = doc.CreateElement("HeightLimits");
            element.InnerText = HeightLimits.ToString();
            root.AppendChild(element);
            element = doc.CreateElement("FailLimits");
            element.InnerText = FailLimits.ToString();
            root.AppendChild(element);
            element = doc.CreateElement("TimeLimits");
            element.InnerText = TimeLimits.ToString();
            root.AppendChild(element);
            element = doc.CreateElement("isGridMode");
            element.InnerText = this.IsGridMode ? "true" : "false";
            root.AppendChild(element);
            element = doc.CreateElement("Enable");
            element.InnerText = this.IsEnabled() ? "true" : "false";
            root.AppendChild(element);
        }

        /// <summary>
        /// No runner is created for this step; callers of CreateRunner receive null.
        /// </summary>
        public override App.ParameterLinks.IMapView CreateRunner()
        {
            return null;
        }
    }
}
