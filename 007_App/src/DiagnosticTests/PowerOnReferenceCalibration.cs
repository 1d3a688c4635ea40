/*
 * Configures a power-on reference calibration with two dump flags and an action kind, and hands
 * the configuration to a PowerOnCalibration worker job. SaveSettings writes Enable, the flags and
 * the action as text under a root named by a(). LoadSettings reads the same elements back, and
 * each is optional, so a missing element keeps the current value.
 */
using System;
using Capture;
using App.FlashImage;
using System.Xml;

namespace DiagnosticTests
{
    class PowerOnReferenceCalibration : ChannelProfiles.TestConfigBase
    {
        /// <summary>
        /// Stored as a byte with values 0 to 3 in declaration order. A new instance has ActionType
        /// SetMask, the zero value.
        /// </summary>
        public enum ActionKind : byte
        {
            SetMask,
            Reserved,
            RemoveMask,
            PopCheck
        }

        #region "Attributes"
        /// <summary>
        /// These fields start at false, SetMask and false, and the copy constructor copies them one
        /// by one.
        /// </summary>
        public bool DumpImage;
        public ActionKind ActionType;
        public bool DumpMask;
        #endregion

        #region Default Constructor

        public PowerOnReferenceCalibration()
            : base("PowerOnReferenceCalibration", true, true, (SensorError)16)
        {
        }

        #endregion

        #region Copy Constructor

        public PowerOnReferenceCalibration(PowerOnReferenceCalibration source)
            : base(source)
        {
            this.DumpImage = source.DumpImage;
            this.DumpMask = source.DumpMask;
            this.ActionType = source.ActionType;
        }
        #endregion

        public override ChannelProfiles.WorkerJob CreateTest()
        {
            return new PowerOnCalibration(this);
        }

        #region Overrides IXmlHandler Method

        public override void SaveSettings(XmlElement parent)
        {
            XmlDocument doc = parent.OwnerDocument;
            XmlElement child;
            XmlElement root = doc.CreateElement(this.a());
            parent.AppendChild(root);

            child = doc.CreateElement("Enable");
            child.InnerText = (this.B() ? "true" : "false");
            root.AppendChild(child);

            child = doc.CreateElement("DumpImage");
            child.InnerText = DumpImage ? "true" : "false";
            root.AppendChild(child);

            child = doc.CreateElement("DumpMask");
            child.InnerText = DumpMask ? "true" : "false";
            root.AppendChild(child);
            child = doc.CreateElement("ActionType");
            // Writes the text SetMask for ActionKind.Reserved. LoadSettings maps SetMask back to
            // Reserved, so that pairing round-trips.
            if (ActionType == ActionKind.Reserved)
            {
                child.InnerText = "SetMask";
            }
            else if (ActionType == ActionKind.RemoveMask)
            {
                child.InnerText = "RemoveMask";
            }
            else if (ActionType == ActionKind.PopCheck)
            {
                child.InnerText = "PopCheck";
            }
            root.AppendChild(child);
        }
        public override void LoadSettings(XmlNode node)
        {
            XmlNode child = node.SelectSingleNode("Enable");
            if (child != null)
            {
                // A case-insensitive match to true passes true to A; any other text passes false.
                this.A(string.Compare(child.InnerText.Trim(), "true", true) == 0);
            }
            child = node.SelectSingleNode("DumpImage");
            if (child != null)
            {
                // Reads booleans without regard to case, so the lowercase true that SaveSettings
                // writes reads back as true.
                DumpImage = string.Compare(child.InnerText.Trim(), "true", true) == 0;
            }

            child = node.SelectSingleNode("DumpMask");
            if (child != null)
            {
                DumpMask = string.Compare(child.InnerText.Trim(), "true", true) == 0;
            }

            child = node.SelectSingleNode("ActionType");
            if (child != null)
            {
                // The trimmed text is compared ignoring case. Text that matches none of the three
                // names leaves ActionType as it was and throws nothing.
                if (string.Compare(child.InnerText.Trim(), "SetMask", true) == 0)
                {
                    ActionType = ActionKind.Reserved;
                }
                else if (string.Compare(child.InnerText.Trim(), "RemoveMask", true) == 0)
                {
                    ActionType = ActionKind.RemoveMask;
                }
                else if (string.Compare(child.InnerText.Trim(), "PopCheck", true) == 0)
                {
                    ActionType = ActionKind.PopCheck;
                }
            }
        }
        #endregion
    }
}
