/*
 * Base configuration that stores a frame count, Min and Max byte limits, two pairs of ushort
 * bounds and a dump-image switch, registered with the Image measurement flag. Values come from the
 * field defaults, the copy constructor, the setters or ReadConfig. WriteConfig emits exactly the
 * elements ReadConfig parses, so a written element reloads to the same frame count, Min, Max and
 * dump setting.
 */
using System;
using System.Linq;
using System.Xml;

namespace Checks
{
    abstract class RangeTestBase : App.Test.TestConfigBase
    {
        /// <summary>
        /// Defaults to 16 and, being a byte, can hold at most 255 frames.
        /// </summary>
        private byte frameCount = 16;
        /// <summary>
        /// Declared with new, so it hides the inherited Settings(): through a RangeTestBase
        /// reference it returns the frame count, but through a TestConfigBase reference it still
        /// returns the measurement flag.
        /// </summary>
        public new byte Settings()
        {
            return frameCount;
        }
        public void SetFrameCount(byte value)
        {
            frameCount = value;
        }

        private byte min = 120;
        public byte Min()
        {
            return min;
        }
        public void SetMin(byte value)
        {
            min = value;
        }

        private byte max = 200;
        public byte Max()
        {
            return max;
        }
        public void SetMax(byte value)
        {
            max = value;
        }

        /// <summary>
        /// These four bounds are set only through their setters and the copy constructor;
        /// ReadConfig and WriteConfig do not touch them.
        /// </summary>
        private ushort lowerBound = 120;
        public ushort LowerBound()
        {
            return lowerBound;
        }
        public void SetLowerBound(ushort value)
        {
            lowerBound = value;
        }

        private ushort upperBound = 200;
        public ushort UpperBound()
        {
            return upperBound;
        }
        public void SetUpperBound(ushort value)
        {
            upperBound = value;
        }

        private ushort secondLowerBound = 120;
        public ushort SecondLowerBound()
        {
            return secondLowerBound;
        }
        public void SetSecondLowerBound(ushort value)
        {
            secondLowerBound = value;
        }

        private ushort secondUpperBound = 200;
        public ushort SecondUpperBound()
        {
            return secondUpperBound;
        }
        public void SetSecondUpperBound(ushort value)
        {
            secondUpperBound = value;
        }

        private bool dumpImage = false;
        public bool DumpImage()
        {
            return dumpImage;
        }
        public void SetDumpImage(bool value)
        {
            dumpImage = value;
        }

        /// <summary>
        /// Registers the configuration with the Image flag only and passes true for the base
        /// option.
        /// </summary>
        public RangeTestBase(string name, bool enabled = true)
            : base(name, true, enabled, App.Sweep.MeasureFlag.Image)
        {
        }

        /// <summary>
        /// Copies all seven values field by field after the base copy.
        /// </summary>
        public RangeTestBase(RangeTestBase other)
            : base(other)
        {
            SetMin(other.Min());
            SetMax(other.Max());
            SetLowerBound(other.LowerBound());
            SetUpperBound(other.UpperBound());
            SetSecondLowerBound(other.SecondLowerBound());
            SetSecondUpperBound(other.SecondUpperBound());
            SetDumpImage(other.DumpImage());
            SetFrameCount(other.Settings());
        }

        /// <summary>
        /// Absent elements leave the current value unchanged, so reading a partial element
        /// overrides only what it contains.
        /// </summary>
        public override void ReadConfig(XmlNode node)
        {
            XmlNode child;
            if ((child = node.SelectSingleNode("Min")) != null)
            {
                byte value;
                if (byte.TryParse(child.InnerText.Trim(), out value))
                {
                    SetMin(value);
                }
                else
                {
                    // Min and Max must parse as whole numbers 0 to 255 after trimming; anything
                    // else, such as "300" or "-1", stops the read with an exception whose text
                    // includes a().
                    throw new Exception("Invalid Min number in " + a());
                }
            }
            if ((child = node.SelectSingleNode("Max")) != null)
            {
                byte value;
                if (byte.TryParse(child.InnerText.Trim(), out value))
                {
                    SetMax(value);
                }
                else
                {
                    throw new Exception("Invalid Max number in " + a());
                }
            }
            // Unlike Min and Max, an unparsable NumFrames is ignored and the previous frame count
            // stays.
            if ((child = node.SelectSingleNode("NumFrames")) != null)
            {
                byte value;
                if (byte.TryParse(child.InnerText.Trim(), out value))
                {
                    SetFrameCount(value);
                }
            }

            // Any text other than "true" in any letter case, including an empty element, disables
            // the test.
            if ((child = node.SelectSingleNode("Enable")) != null)
            {
                if (string.Compare(child.InnerText.Trim(), "true", true) == 0)
                {
                    A(true);
                }
                else
                {
                    A(false);
                }
            }

            if ((child = node.SelectSingleNode("DumpImage")) != null)
            {
                if (string.Compare(child.InnerText.Trim(), "true", true) == 0)
                {
                    SetDumpImage(true);
                }
                else
                {
                    SetDumpImage(false);
                }
            }
        }

        /// <summary>
        /// Writes one child element named by a() holding NumFrames, Enable, Min, Max and DumpImage;
        /// ReadConfig finds them by name, so their order does not matter on reading.
        /// </summary>
        public override void WriteConfig(XmlElement parent)
        {
            XmlDocument document = parent.OwnerDocument;
            XmlElement child;

            XmlElement element = document.CreateElement(a());
            parent.AppendChild(element);

            child = document.CreateElement("NumFrames");
            child.InnerText = Settings().ToString();
            element.AppendChild(child);

            child = document.CreateElement("Enable");
            child.InnerText = B() ? "true" : "false";
            element.AppendChild(child);

            child = document.CreateElement("Min");
            child.InnerText = Min().ToString();
            element.AppendChild(child);

            child = document.CreateElement("Max");
            child.InnerText = Max().ToString();
            element.AppendChild(child);

            child = document.CreateElement("DumpImage");
            child.InnerText = DumpImage() ? "true" : "false";
            element.AppendChild(child);
        }
    }
}
