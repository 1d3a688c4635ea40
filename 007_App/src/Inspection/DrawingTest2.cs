/*
 * Holds the settings for a second drawing inspection step: three path widths, fail and time
 * limits, and a background flag. It reads and writes them under a fixed "DrawingTest2" element and
 * creates no runner. Numeric elements must parse as int or LoadXml throws. Missing elements leave
 * fields unchanged.
 */
using System;
using System.Linq;
using System.Xml;

namespace Inspection
{
    /// <summary>
    /// Configuration holder only; the path widths and limits are stored and serialized but not
    /// computed with here.
    /// </summary>
    internal class DrawingTest2 : App.Test.TestConfigBase
    {
        public DrawingTest2() : base("DrawingTest2", true, true, App.Sweep.MeasureFlag.All) { }
        public DrawingTest2(DrawingTest2 source) : base(source)
        {
            PathWidthA = source.PathWidthA;
            PathWidthB = source.PathWidthB;
            PathWidthC = source.PathWidthC;
            FailLimits = source.FailLimits;
            TimeLimits = source.TimeLimits;
            BlackBkgnd = source.BlackBkgnd;
        }
        /// <summary>
        /// Default widths are 1, 15 and 1. Fail limit is 3, time limit is 60, and the black
        /// background is off. No range is enforced on any of them.
        /// </summary>
        public int PathWidthA = 1;
        public int PathWidthB = 15;
        public int PathWidthC = 1;
        public int FailLimits = 3;
        public int TimeLimits = 60;
        public bool BlackBkgnd;

        /// <summary>
        /// Each child is selected by name, so element order in the XML does not matter. Text is
        /// trimmed before parsing.
        /// </summary>
        public override void LoadXml(XmlNode node)
        {
            XmlNode child;
            if ((child = node.SelectSingleNode("PathWidthA")) != null)
            {
                int value;
                if (int.TryParse(child.InnerText.Trim(), out value))
                {
                    PathWidthA = value;
                }
                else
                {
                    throw new Exception("Invalid PathWidthA value in " + Name());
                }
            }
            if ((child = node.SelectSingleNode("PathWidthB")) != null)
            {
                int value;
                if (int.TryParse(child.InnerText.Trim(), out value))
                {
                    this.PathWidthB = value;
                }
                else
                {
                    throw new Exception("Invalid PathWidthB value in " + Name());
                }
            }

            if ((child = node.SelectSingleNode("PathWidthC")) != null)
            {
                int value;
                if (int.TryParse(child.InnerText.Trim(), out value))
                {
                    PathWidthC = value;
                }
                else
                {
                    throw new Exception("Invalid PathWidthC value in " + Name());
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

            // Ordinal case-insensitive equality gives the same result as the string.Compare form
            // used for the other flags. Only "true" in any case sets it.
            if ((child = node.SelectSingleNode("BlackBkgnd")) != null)
            {
                BlackBkgnd = child.InnerText.Trim().Equals("true", StringComparison.OrdinalIgnoreCase);
            }

            // Any text other than "true", ignoring case, disables the step, including an empty
            // Enable element.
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
        /// Writes a fixed "DrawingTest2" element whose children use the names LoadXml reads, with
        /// booleans in lower case.
        /// </summary>
        public override void SaveXml(XmlElement parent)
        {
            XmlDocument doc = parent.OwnerDocument;

            XmlElement element;

            XmlElement root = doc.CreateElement("DrawingTest2");
            parent.AppendChild(root);
            element = doc.CreateElement("PathWidthA");

            element.InnerText = PathWidthA.ToString();
            root.AppendChild(element);

            element = doc.CreateElement("PathWidthB");
            element.InnerText = this.PathWidthB.ToString();
            root.AppendChild(element);

            element = doc.CreateElement("PathWidthC");
            element.InnerText = this.PathWidthC.ToString();
            root.AppendChild(element);

            element = doc.CreateElement("FailLimits");
            element.InnerText = FailLimits.ToString();
            root.AppendChild(element);

            element = doc.CreateElement("TimeLimits");
            element.InnerText = TimeLimits.ToString();
            root.AppendChild(element);

            element = doc.CreateElement("BlackBkgnd");
            element.InnerText = this.BlackBkgnd ? "true" : "false";
            root.AppendChild(element);
            element = doc.CreateElement("Enable");
            element.InnerText = this.IsEnabled() ? "true" : "false";
            root.AppendChild(element);
        }

        /// <summary>
        /// No runner is created for this step; CreateRunner returns null.
        /// </summary>
        public override App.ParameterLinks.IMapView CreateRunner()
        {
            return null;
        }
    }
}
