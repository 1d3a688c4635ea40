/*
 * Holds the settings for a power-on reference calibration step: two dump flags and an action kind.
 * It converts them to and from XML and creates the calibration test runner from itself. The action
 * kind is stored in XML as its name, and only the three non-None names are recognized.
 */
using System;
using System.Xml;

namespace Checks
{
    internal class PowerOnReferenceCalibration : App.Test.TestConfigBase
    {
        public PowerOnReferenceCalibration() : base("PowerOnReferenceCalibration", true, true, App.Sweep.MeasureFlag.RawData) { }
        public PowerOnReferenceCalibration(PowerOnReferenceCalibration source) : base(source)
        {
            DumpImage = source.DumpImage;
            DumpMask = source.DumpMask;
            ActionType = source.ActionType;
        }
        public bool DumpImage;
        public bool DumpMask;
        /// <summary>
        /// Defaults to None, the enum's zero value.
        /// </summary>
        public ActionKind ActionType;
        public override App.ParameterLinks.IMapView CreateRunner()
        {
            return new PowerOnCalibrationTest(this);
        }
        /// <summary>
        /// An element that is missing leaves its field unchanged. Booleans are true only for "true"
        /// in any letter case.
        /// </summary>
        public override void LoadXml(XmlNode node)
        {
            XmlNode child;
            if ((child = node.SelectSingleNode("Enable")) != null)
            {
                SetEnabled(string.Compare(child.InnerText.Trim(), "true", true) == 0 ? true : false);
            }
            if ((child = node.SelectSingleNode("DumpImage")) != null)
            {
                DumpImage = string.Compare(child.InnerText.Trim(), "true", true) == 0 ? true : false;
            }
            if ((child = node.SelectSingleNode("DumpMask")) != null)
            {
                this.DumpMask = string.Compare(child.InnerText.Trim(), "true", true) == 0 ? true : false;
            }
            // Text that matches none of the three names, including empty text, leaves ActionType
            // unchanged instead of resetting it to None.
            if ((child = node.SelectSingleNode("ActionType")) != null)
            {
                if (string.Compare(child.InnerText.Trim(), "SetMask", true) == 0)
                {
                    ActionType = ActionKind.SetMask;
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
        /// <summary>
        /// Writes one element named after the step, with Enable, DumpImage, DumpMask and ActionType
        /// children.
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
            element = doc.CreateElement("DumpImage");
            element.InnerText = DumpImage ? "true" : "false";
            root.AppendChild(element);
            element = doc.CreateElement("DumpMask");
            element.InnerText = this.DumpMask ? "true" : "false";
            root.AppendChild(element);
            element = doc.CreateElement("ActionType");

            // None matches no branch, so an empty ActionType element is written. On reload it
            // matches nothing and the current value is kept.
            if (ActionType == ActionKind.SetMask)
            {
                element.InnerText = "SetMask";
            }
            else if(ActionType == ActionKind.RemoveMask)
            {
                element.InnerText = "RemoveMask";
            }
            else if(ActionType == ActionKind.PopCheck)
            {
                element.InnerText = "PopCheck";
            }
            root.AppendChild(element);
        }
        /// <summary>
        /// Stored as a byte, with None as 0 and the other kinds numbered 1 to 3 in declaration
        /// order.
        /// </summary>
        public enum ActionKind : byte
        {
            None = 0,
            SetMask,
            RemoveMask,
            PopCheck
        }
    }
}
