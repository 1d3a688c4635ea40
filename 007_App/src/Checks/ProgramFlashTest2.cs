/*
 * Holds the settings for a flash programming step: a file path, a retry count and a verify-only
 * flag. It converts them to and from XML under the fixed element name "ProgramFlashTest" and
 * creates a ProgramFlashTest runner from itself.
 */
using System;
using System.Xml;

namespace Checks
{
    internal class ProgramFlashTest2 : App.Test.TestConfigBase
    {
        /// <summary>
        /// The base name is "ProgramFlashTest", which matches the fixed root element name used in
        /// SaveXml.
        /// </summary>
        public ProgramFlashTest2() : base("ProgramFlashTest", true, true, App.Sweep.MeasureFlag.All) { }
        public ProgramFlashTest2(ProgramFlashTest2 source) : base(source)
        {
            WifFilePathName = source.WifFilePathName;
            RetryTimes = source.RetryTimes;
            IsVerifyOnly = source.IsVerifyOnly;
        }
        /// <summary>
        /// Defaults: an empty path, 2 retries, and verification turned off.
        /// </summary>
        public string WifFilePathName = String.Empty;
        public uint RetryTimes = 2;
        public bool IsVerifyOnly = false;

        /// <summary>
        /// Elements can appear in any order because each is selected by name. A missing element
        /// keeps the current value.
        /// </summary>
        public override void LoadXml(XmlNode node)
        {
            XmlNode child;
            if ((child = node.SelectSingleNode("WifFilePathName")) != null)
            {
                // The path is stored trimmed as given, with no check that the file exists.
                WifFilePathName = child.InnerText.Trim();
            }

            // uint parsing rejects negative or non-numeric text by throwing, so "-1" fails rather
            // than wrapping.
            if ((child = node.SelectSingleNode("RetryTimes")) != null)
            {
                uint value;
                if (uint.TryParse(child.InnerText.Trim(), out value))
                {
                    RetryTimes = value;
                }
                else
                {
                    throw new Exception("Invalid RetryTimes number in " + Name());
                }
            }

            if ((child = node.SelectSingleNode("isVerifyOnly")) != null)
            {
                if (string.Compare(child.InnerText.Trim(), "true", true) == 0)
                {
                    IsVerifyOnly = true;
                }
                else
                {
                    IsVerifyOnly = false;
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


        public override void SaveXml(XmlElement parent)
        {
            XmlDocument doc = parent.OwnerDocument;

            XmlElement element;

            // The root element name is a fixed string, not Name(), so a renamed instance still
            // saves under "ProgramFlashTest". The "isVerifyOnly" child starts lower-case, the same
            // way LoadXml selects it.
            XmlElement root = doc.CreateElement("ProgramFlashTest");
            parent.AppendChild(root);
            element = doc.CreateElement("WifFilePathName");
            element.InnerText = WifFilePathName.ToString();
            root.AppendChild(element);
            element = doc.CreateElement("RetryTimes");
            element.InnerText = RetryTimes.ToString();
            root.AppendChild(element);
            element = doc.CreateElement("isVerifyOnly");
            element.InnerText = this.IsVerifyOnly ? "true" : "false";
            root.AppendChild(element);
            element = doc.CreateElement("Enable");
            element.InnerText = this.IsEnabled() ? "true" : "false";
            root.AppendChild(element);
        }

        public override App.ParameterLinks.IMapView CreateRunner()
        {
            return new ProgramFlashTest(this);
        }
    }
}
