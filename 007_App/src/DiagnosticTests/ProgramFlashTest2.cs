/*
 * Configures a flash programming test by a file path, a retry count and a verify-only flag, and
 * hands the configuration to a ProgramFlashTest worker job. The copy constructor copies the three
 * fields after the base copy. LoadSettings overwrites only the fields whose element exists, and
 * SaveSettings writes all of them under a fixed ProgramFlashTest element.
 */
using System;
using Capture;
using System.Xml;
using App.FlashImage;

namespace DiagnosticTests
{
    class ProgramFlashTest2 : ChannelProfiles.TestConfigBase
    {
        /// <summary>
        /// Empty until loaded or copied; LoadSettings stores the trimmed text without checking that
        /// the path exists.
        /// </summary>
        public string WifFilePathName = string.Empty;
        /// <summary>
        /// A uint defaulting to 2; LoadSettings throws with a() in the message on negative or
        /// non-numeric text such as -1.
        /// </summary>
        public uint RetryTimes = 2;
        public bool IsVerifyOnly;
        public ProgramFlashTest2()
            : base("ProgramFlashTest", true, true, (SensorError)255)
        {
        }

        public ProgramFlashTest2(ProgramFlashTest2 source)
            : base(source)
        {
            this.WifFilePathName = source.WifFilePathName;
            this.RetryTimes = source.RetryTimes;
            this.IsVerifyOnly = source.IsVerifyOnly;
        }

        public override void LoadSettings(XmlNode node)
        {
            XmlNode child = node.SelectSingleNode("WifFilePathName");
            if (child != null)
            {
                this.WifFilePathName = child.InnerText.Trim();
            }
            child = node.SelectSingleNode("RetryTimes");
            if (child != null)
            {
                uint value;
                if (uint.TryParse(child.InnerText.Trim(), out value))
                {
                    this.RetryTimes = value;
                }
                else
                {
                    throw new Exception("Invalid RetryTimes number in " + this.a());
                }
            }
            // Spelled isVerifyOnly with a lowercase i. XPath matches names by case, so an
            // IsVerifyOnly element in the file is ignored.
            child = node.SelectSingleNode("isVerifyOnly");
            if (child != null)
            {
                if (string.Compare(child.InnerText.Trim(), "true", true) == 0)
                {
                    this.IsVerifyOnly = true;
                }
                else
                {
                    this.IsVerifyOnly = false;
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
        }

        public override void SaveSettings(XmlElement parent)
        {
            XmlDocument doc = parent.OwnerDocument;
            XmlElement child;
            // The root name ProgramFlashTest is written literally and matches the name given to
            // the base constructor.
            XmlElement root = doc.CreateElement("ProgramFlashTest");
            parent.AppendChild(root);

            child = doc.CreateElement("WifFilePathName");
            child.InnerText = this.WifFilePathName.ToString();
            root.AppendChild(child);

            child = doc.CreateElement("RetryTimes");
            child.InnerText = this.RetryTimes.ToString();
            root.AppendChild(child);

            child = doc.CreateElement("isVerifyOnly");
            child.InnerText = IsVerifyOnly ? "true" : "false";
            root.AppendChild(child);

            child = doc.CreateElement("Enable");
            child.InnerText = (this.B() ? "true" : "false");
            root.AppendChild(child);
        }
        public override ChannelProfiles.WorkerJob CreateTest()
        {
            return new ProgramFlashTest(this);
        }
    }
}
