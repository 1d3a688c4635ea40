/*
 * Base configuration holding one Threshold byte, one Channel byte and the enable state, registered
 * with the Image and Raw measurement flags and exchanging all three with XML. The three Catalog
 * subclasses differ only in the name they pass and the check CreateTest builds from them.
 */
using System;
using System.Xml;
using C;

namespace Checks
{
    abstract class ShortTestBase : App.Test.TestConfigBase
    {
        /// <summary>
        /// Starts at 0 until ReadConfig or a copy sets it.
        /// </summary>
        public byte Threshold;
        /// <summary>
        /// Starts at 255, the highest byte value, unless configured.
        /// </summary>
        public byte Channel = 255;

        /// <summary>
        /// Registers with both the Image and Raw flags and passes true for the base option.
        /// </summary>
        public ShortTestBase(string name, bool enabled = true)
            : base(name, true, enabled, App.Sweep.MeasureFlag.Image | App.Sweep.MeasureFlag.Raw)
        {

        }

        public ShortTestBase(ShortTestBase other)
            : base(other)
        {
            Threshold = other.Threshold;
            this.Channel = other.Channel;
        }

        /// <summary>
        /// Threshold and Channel must parse as bytes 0 to 255 after trimming or the read stops with
        /// an exception; absent elements keep their values, and Enable follows the same
        /// case-insensitive "true" rule as the other configurations.
        /// </summary>
        public override void ReadConfig(XmlNode node)
        {
            XmlNode child;
            if ((child = node.SelectSingleNode("Threshold")) != null)
            {
                byte value;
                if (byte.TryParse(child.InnerText.Trim(), out value))
                {
                    Threshold = value;
                }
                else
                {
                    throw new Exception("Invalid Threshold number in " + a());
                }
            }

            if ((child = node.SelectSingleNode("Channel")) != null)
            {
                byte value;
                if (byte.TryParse(child.InnerText.Trim(), out value))
                {
                    Channel = value;
                }
                else
                {
                    throw new Exception("Invalid Channel number in " + a());
                }
            }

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
        }

        /// <summary>
        /// Writes Threshold, Channel and Enable under one element named by a(), using the names
        /// ReadConfig looks for.
        /// </summary>
        public override void WriteConfig(XmlElement parent)
        {
            XmlDocument document = parent.OwnerDocument;
            XmlElement child;

            XmlElement element = document.CreateElement(a());
            parent.AppendChild(element);

            child = document.CreateElement("Threshold");
            child.InnerText = Threshold.ToString();
            element.AppendChild(child);

            child = document.CreateElement("Channel");
            child.InnerText = Channel.ToString();
            element.AppendChild(child);
            
            child = document.CreateElement("Enable");
            child.InnerText = B() ? "true" : "false";
            element.AppendChild(child);
        }
    }
}

namespace Catalog
{
    /// <summary>
    /// The three configurations here share all behaviour and differ only in the name passed to the
    /// base and the Checks type CreateTest builds.
    /// </summary>
    class CdShortTest : Checks.ShortTestBase
    {
        public CdShortTest()
            : base("CdShortTest")
        {
        }

        public CdShortTest(CdShortTest other)
            : base(other)
        {
        }

        public override App.ParameterLinks.IMapView CreateTest()
        {
            return new Checks.CdShortTest(this);
        }
    }
    class CsShortTest : Checks.ShortTestBase
    {
        public CsShortTest()
            : base("CsShortTest")
        {
        }

        public CsShortTest(CsShortTest other)
            : base(other)
        {
        }

        public override App.ParameterLinks.IMapView CreateTest()
        {
            return new Checks.CsShortTest(this);
        }
    }

    class CdCsShortTest : Checks.ShortTestBase
    {
        public CdCsShortTest()
            : base("CdCsShortTest")
        {
        }

        public CdCsShortTest(CdCsShortTest other)
            : base(other)
        {
        }

        public override App.ParameterLinks.IMapView CreateTest()
        {
            return new Checks.CdCsShortTest(this);
        }
    }
}
