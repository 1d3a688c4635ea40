/*
 * Base configuration holding a per-channel threshold byte array, a channel bit mask and a
 * dump-image switch, registered with both the Image and Raw measurement flags. The constructor
 * sizes both arrays from the channel and mask-byte counts, the copy path clones them, and the
 * thresholds travel through XML as a comma list whose length must match the channel count. The two
 * Catalog classes differ only in their name and in the check CreateTest builds.
 */
using System;
using System.Text;
using System.Xml;

namespace Checks
{
    abstract class RawTestBase : App.Test.TestConfigBase
    {
        /// <summary>
        /// ReadConfig checks the threshold list against channelCount but indexes by
        /// channelThresholds.Length, so anyone replacing these public fields must keep the two in
        /// agreement.
        /// </summary>
        public int channelCount;
        public int maskLength;
        public byte[] channelThresholds;
        public byte[] channelMask;
        public bool dumpImage;

        /// <summary>
        /// Every threshold starts at the given value, 130 unless passed, and the mask marks each
        /// even-numbered channel.
        /// </summary>
        public RawTestBase(string name, int channels, int maskBytes, byte threshold = 130, bool enabled = true)
            : base(name, true, enabled, App.Sweep.MeasureFlag.Image | App.Sweep.MeasureFlag.Raw)
        {
            channelCount = channels;

            channelThresholds = new byte[channelCount];
            for (int i = 0; i < channelThresholds.Length; i++)
            {
                channelThresholds[i] = threshold;
            }
            maskLength = maskBytes;

            // maskBytes must be at least the channel count divided by 8, rounded up, or the loop
            // indexes past the array; with 10 channels and 2 bytes, byte 0 becomes 0x55 and byte 1
            // becomes 0x01.
            channelMask = new byte[maskLength];
            for (int i = 0; i < channelCount; i++)
            {
                int j = i / 8;
                int k = i % 8;
                if (k % 2 == 0)
                    channelMask[j] |= (byte)(1 << k);
            }
        }

        public RawTestBase(RawTestBase other)
            : base(other)
        {
            CopyFrom(other);
        }

        /// <summary>
        /// Public so an existing configuration can take over another's values; it replaces the
        /// arrays instead of writing into the old ones.
        /// </summary>
        public void CopyFrom(RawTestBase other)
        {
            channelCount = other.channelCount;
            this.maskLength = other.maskLength;
            // The threshold and mask arrays are copied from the source, so each configuration's
            // thresholds can be edited without changing the other's.
            channelThresholds = (byte[])other.channelThresholds.Clone();
            channelMask = (byte[])other.channelMask.Clone();
            dumpImage = other.dumpImage;
        }

        public override void ReadConfig(XmlNode node)
        {
            XmlNode child;
            if ((child = node.SelectSingleNode("ChannelThreshold")) != null)
            {
                // Empty entries are dropped, so the trailing comma WriteConfig leaves, as in
                // "130,130,", still yields two values.
                string[] parts = child.InnerText.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                // The count must match exactly; "130,140" for three channels throws before any
                // threshold changes.
                if (parts.Length != channelCount)
                {
                    throw new Exception("Channel number mismatch in " + a());
                }

                for (int i = 0; i < channelThresholds.Length; i++)
                {
                    byte value;
                    // byte.TryParse with default styles accepts surrounding whitespace, so "130,
                    // 140" parses; a value above 255 throws, but thresholds parsed before it keep
                    // their new values.
                    if (byte.TryParse(parts[i], out value))
                    {
                        channelThresholds[i] = value;
                    }
                    else
                    {
                        throw new Exception("Invalid ChannelThreshold in " + a());
                    }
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

            if ((child = node.SelectSingleNode("DumpImage")) != null)
            {
                if (string.Compare(child.InnerText.Trim(), "true", true) == 0)
                {
                    dumpImage = true;
                }
                else
                {
                    dumpImage = false;
                }
            }
        }

        /// <summary>
        /// The channel mask is not written, so it always comes from the constructor or a copy.
        /// </summary>
        public override void WriteConfig(XmlElement parent)
        {
            XmlDocument document = parent.OwnerDocument;
            XmlElement child;

            XmlElement element = document.CreateElement(a());
            parent.AppendChild(element);

            // Each value is followed by a comma, giving "130,150," for two channels, which
            // ReadConfig accepts.
            StringBuilder thresholds = new StringBuilder();
            for (int i = 0; i < channelThresholds.Length; i++)
            {
                thresholds.AppendFormat("{0},", channelThresholds[i]);
            }

            child = document.CreateElement("ChannelThreshold");
            child.InnerText = thresholds.ToString();
            element.AppendChild(child);

            child = document.CreateElement("Enable");
            child.InnerText = B() ? "true" : "false";
            element.AppendChild(child);

            child = document.CreateElement("DumpImage");
            child.InnerText = dumpImage ? "true" : "false";
            element.AppendChild(child);
        }
    }
}

namespace Catalog
{
    /// <summary>
    /// Raw configuration whose default threshold is 150 rather than the base 130; CreateTest builds
    /// the matching Checks test from this configuration.
    /// </summary>
    class CdShortRawTest : Checks.RawTestBase
    {
        public CdShortRawTest(int channels, int maskBytes, byte threshold = 150)
            : base("CdShorRaw", channels, maskBytes, threshold)
        {
        }

        public CdShortRawTest(CdShortRawTest other)
            : base(other)
        {
        }

        public override App.ParameterLinks.IMapView CreateTest()
        {
            return new Checks.CdShortRawTest(this);
        }
    }

    /// <summary>
    /// Same as CdShortRawTest except for its name and the check type it creates.
    /// </summary>
    class CsShortRawTest : Checks.RawTestBase
    {
        public CsShortRawTest(int channels, int maskBytes, byte threshold = 150)
            : base("CsShortRaw", channels, maskBytes, threshold)
        {
        }

        public CsShortRawTest(CsShortRawTest other)
            : base(other)
        {
        }

        public override App.ParameterLinks.IMapView CreateTest()
        {
            return new Checks.CsShortRawTest(this);
        }
    }
}
