/*
 * Holds a drawing test's settings: finger count, pattern number and text, time, width, height and
 * fail limits, and a grid mode flag. It moves them between objects and XML. The copy constructor
 * copies each field after the base copy. LoadSettings overwrites only the fields whose element is
 * present, and SaveSettings writes all of them under a fixed DrawingTest1 element.
 */
using System;
using Capture;
using System.Xml;
using App.FlashImage;

namespace DiagnosticTests
{
    class DrawingTest1 : ChannelProfiles.TestConfigBase
    {
        #region "Attributes"
        /// <summary>
        /// DrawingFingers and DrawingPattern start at 0 and take whatever int LoadSettings reads,
        /// including negative values.
        /// </summary>
        public int DrawingFingers;
        public int DrawingPattern;
        public string DrawingPatternText = "";
        /// <summary>
        /// The defaults are 60 for time, 30 for width and height, and 3 for failures. Each survives
        /// a load whose XML lacks its element.
        /// </summary>
        public int TimeLimits = 60;
        public int WidthLimits = 30;
        public int HeightLimits = 30;
        public int FailLimits = 3;
        public bool IsGridMode = true;
        #endregion

        #region Default Constructor

        public DrawingTest1()
            : base("DrawingTest1", true, true, (SensorError)255)
        {
        }

        #endregion

        #region Copy Constructor

        /// <summary>
        /// Copies all eight drawing fields after the base copy constructor, so the new object
        /// matches source field for field.
        /// </summary>
        public DrawingTest1(DrawingTest1 source)
            : base(source)
        {
            this.DrawingPattern = source.DrawingPattern;
            this.DrawingPatternText = source.DrawingPatternText;
            this.DrawingFingers = source.DrawingFingers;
            this.WidthLimits = source.WidthLimits;
            this.HeightLimits = source.HeightLimits;
            this.FailLimits = source.FailLimits;
            this.TimeLimits = source.TimeLimits;
            this.IsGridMode = source.IsGridMode;
        }

        #endregion

        #region Overrides IXmlHandler Method
        /// <summary>
        /// Reads each setting only when its element exists. A number that does not parse as int
        /// throws with a() in the message, and fields read earlier in this method keep their new
        /// values.
        /// </summary>
        public override void LoadSettings(XmlNode node)
        {
            XmlNode child = node.SelectSingleNode("DrawingPattern");
            if (child != null)
            {
                int value;
                // int.TryParse on the trimmed text accepts 12 or -3; 12.5 or an empty element
                // throws.
                if (int.TryParse(child.InnerText.Trim(), out value))
                {
                    this.DrawingPattern = value;
                }
                else
                {
                    throw new Exception("Invalid DrawingPattern value in " + this.a());
                }
            }

            child = node.SelectSingleNode("DrawingPatternText");
            if (child != null)
            {
                // The text is stored trimmed and never parsed, so any string is accepted,
                // including an empty one.
                this.DrawingPatternText = child.InnerText.Trim();
            }

            child = node.SelectSingleNode("DrawingFingers");
            if (child != null)
            {
                int value;
                if (int.TryParse(child.InnerText.Trim(), out value))
                {
                    this.DrawingFingers = value;
                }
                else
                {
                    throw new Exception("Invalid DrawingFingers value in " + this.a());
                }
            }

            child = node.SelectSingleNode("WidthLimits");
            if (child != null)
            {
                int value;
                if (int.TryParse(child.InnerText.Trim(), out value))
                {
                    this.WidthLimits = value;
                }
                else
                {
                    throw new Exception("Invalid WidthLimits value in " + this.a());
                }
            }

            child = node.SelectSingleNode("HeightLimits");
            if (child != null)
            {
                int value;
                if (int.TryParse(child.InnerText.Trim(), out value))
                {
                    this.HeightLimits = value;
                }
                else
                {
                    throw new Exception("Invalid HeightLimits value in " + this.a());
                }
            }

            child = node.SelectSingleNode("FailLimits");
            if (child != null)
            {
                int value;
                if (int.TryParse(child.InnerText.Trim(), out value))
                {
                    this.FailLimits = value;
                }
                else
                {
                    throw new Exception("Invalid FailLimits value in " + this.a());
                }
            }


            child = node.SelectSingleNode("TimeLimits");
            if (child != null)
            {
                int value;
                if (int.TryParse(child.InnerText.Trim(), out value))
                {
                    this.TimeLimits = value;
                }
                else
                {
                    throw new Exception("Invalid TimeLimits value in " + this.a());
                }
            }

            // The element is spelled isGridMode with a lowercase i. XPath names are
            // case-sensitive, so an IsGridMode element is ignored and the current value is kept.
            child = node.SelectSingleNode("isGridMode");
            if (child != null)
            {
                // Only a case-insensitive match to true sets grid mode; false, yes or an empty
                // element clears it.
                if (string.Compare(child.InnerText.Trim(), "true", true) == 0)
                {
                    this.IsGridMode = true;
                }
                else
                {
                    this.IsGridMode = false;
                }
            }

            child = node.SelectSingleNode("Enable");
            if (child != null)
            {
                // Any casing of true passes true to A; any other text, including empty, passes
                // false.
                if (string.Compare(child.InnerText.Trim(), "true", true) == 0)
                {
                    this.A(true);
                }
                else
                {
                    this.A(false);
                }
            }
        }

        /// <summary>
        /// Writes the settings under an element literally named DrawingTest1, not one taken from
        /// a(). LoadSettings looks children up by name, so the element order does not matter.
        /// </summary>
        public override void SaveSettings(XmlElement parent)
        {
            XmlDocument doc = parent.OwnerDocument;
            XmlElement child;
            XmlElement root = doc.CreateElement("DrawingTest1");
            parent.AppendChild(root);

            child = doc.CreateElement("DrawingPattern");
            child.InnerText = this.DrawingPattern.ToString();
            root.AppendChild(child);

            child = doc.CreateElement("DrawingPatternText");
            // ToString on a string returns the same text, so the pattern text is written as
            // stored.
            child.InnerText = this.DrawingPatternText.ToString();
            root.AppendChild(child);

            child = doc.CreateElement("DrawingFingers");
            child.InnerText = this.DrawingFingers.ToString();
            root.AppendChild(child);

            child = doc.CreateElement("WidthLimits");
            child.InnerText = this.WidthLimits.ToString();
            root.AppendChild(child);

            child = doc.CreateElement("HeightLimits");
            child.InnerText = this.HeightLimits.ToString();
            root.AppendChild(child);

            child = doc.CreateElement("FailLimits");
            child.InnerText = this.FailLimits.ToString();
            root.AppendChild(child);

            child = doc.CreateElement("TimeLimits");
            child.InnerText = this.TimeLimits.ToString();
            root.AppendChild(child);

            child = doc.CreateElement("isGridMode");
            // Writes lowercase true or false, which the case-insensitive compare in LoadSettings
            // reads back.
            child.InnerText = IsGridMode ? "true" : "false";
            root.AppendChild(child);

            child = doc.CreateElement("Enable");
            child.InnerText = (this.B() ? "true" : "false");
            root.AppendChild(child);
        }
        #endregion

        public override ChannelProfiles.WorkerJob CreateTest()
        {
            return null;
        }
    }
}
