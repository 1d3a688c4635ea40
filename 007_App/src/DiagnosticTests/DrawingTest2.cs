/*
 * Holds a drawing test's settings: three path widths, a fail limit, a time limit and a background
 * flag. It moves them between objects and XML. The copy constructor copies all six fields after
 * the base copy. LoadSettings overwrites only the fields whose element exists, and SaveSettings
 * writes each field under a fixed DrawingTest2 element.
 */
using System;
using Capture;
using System.Xml;
using App.FlashImage;
namespace DiagnosticTests
{
    class DrawingTest2 : ChannelProfiles.TestConfigBase
    {
    #region "Attributes"

        /// <summary>
        /// The path widths default to 1, 15 and 1 and change only through values read from XML or
        /// copied from a source.
        /// </summary>
        public int PathWidthA = 1;
        public int PathWidthB = 15;
        public int PathWidthC = 1;
        public int FailLimits = 3;
        public int TimeLimits = 60;
        /// <summary>
        /// Defaults to false; LoadSettings and SaveSettings both use the element name BlackBkgnd
        /// exactly.
        /// </summary>
        public bool BlackBkgnd = false;
        #endregion

    #region Default Constructor

        public DrawingTest2()
            : base("DrawingTest2", true, true, (SensorError)255)
            {
            }

    #endregion

    #region Copy Constructor

        /// <summary>
        /// Copies all six fields after the base copy constructor has copied the shared state.
        /// </summary>
        public DrawingTest2(DrawingTest2 source)
            : base(source)
        {
            this.PathWidthA = source.PathWidthA;
            this.PathWidthB = source.PathWidthB;
            this.PathWidthC = source.PathWidthC;
            this.FailLimits = source.FailLimits;
            this.TimeLimits = source.TimeLimits;
            this.BlackBkgnd = source.BlackBkgnd;
        }

        #endregion

        #region Overrides IXmlHandler Method
        /// <summary>
        /// Each element is optional, and a missing one keeps the current value. A number that is
        /// not a valid int throws with a() in the message, after the earlier fields in this method
        /// have already been set.
        /// </summary>
        public override void LoadSettings(XmlNode node)
        {
            XmlNode child = node.SelectSingleNode("PathWidthA");
            if (child != null)
            {
                int value;
                // Trims the text, then parses it as int: 7 and -2 parse, while 7.5 or an empty
                // element throws.
                if (int.TryParse(child.InnerText.Trim(), out value))
                {
                    this.PathWidthA = value;
                }
                else
                {
                    throw new Exception("Invalid PathWidthA value in " + this.a());
                }
            }

            child = node.SelectSingleNode("PathWidthB");
            if (child != null)
            {
                int value;
                if (int.TryParse(child.InnerText.Trim(), out value))
                {
                    this.PathWidthB = value;
                }
                else
                {
                    throw new Exception("Invalid PathWidthB value in " + this.a());
                }
            }

            child = node.SelectSingleNode("PathWidthC");
            if (child != null)
            {
                int value;
                if (int.TryParse(child.InnerText.Trim(), out value))
                {
                    this.PathWidthC = value;
                }
                else
                {
                    throw new Exception("Invalid PathWidthC value in " + this.a());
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

            // TimeLimits defaults to 60 and FailLimits to 3 until an element like these overrides
            // them.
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

            child = node.SelectSingleNode("BlackBkgnd");
            if (child != null)
            {
                // Any casing of true, such as TRUE or True, sets the flag; any other text clears
                // it.
                this.BlackBkgnd = string.Equals(child.InnerText.Trim(), "true", StringComparison.OrdinalIgnoreCase);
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
        }

        /// <summary>
        /// Writes the six settings and Enable under an element named DrawingTest2, whatever a()
        /// returns. LoadSettings reads children by name, so the order does not matter.
        /// </summary>
        public override void SaveSettings(XmlElement parent)
        {
            XmlDocument doc = parent.OwnerDocument;
            XmlElement child;
            XmlElement root = doc.CreateElement("DrawingTest2");
            parent.AppendChild(root);

            child = doc.CreateElement("PathWidthA");
            child.InnerText = this.PathWidthA.ToString();
            root.AppendChild(child);

            child = doc.CreateElement("PathWidthB");
            child.InnerText = this.PathWidthB.ToString();
            root.AppendChild(child);

            child = doc.CreateElement("PathWidthC");
            child.InnerText = this.PathWidthC.ToString();
            root.AppendChild(child);

            child = doc.CreateElement("FailLimits");
            child.InnerText = this.FailLimits.ToString();
            root.AppendChild(child);

            child = doc.CreateElement("TimeLimits");
            child.InnerText = this.TimeLimits.ToString();
            root.AppendChild(child);

            child = doc.CreateElement("BlackBkgnd");
            // Writes lowercase true or false, which LoadSettings reads back without regard to
            // case.
            child.InnerText = this.BlackBkgnd ? "true" : "false";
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
