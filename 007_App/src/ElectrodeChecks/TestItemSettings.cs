/*
 * Holds the settings of the electrode and image-data checks, copies them between instances and
 * moves them to and from XML. Each abstract base derives from Acquisition.CheckBase and provides
 * four things: a constructor that passes a name, an option flag and a check category; a copy
 * constructor; ReadXml; and WriteXml. The concrete cases in DataChecks and Checks3 fix a name and
 * defaults, and their CreateRunner passes the case itself to a runner. WriteXml appends an element
 * named after the check under the node it is given, while ReadXml looks for children directly
 * under its node, so ReadXml must be handed that per-check element rather than its parent. In
 * ReadXml, missing elements keep their current values. A number that fails to parse throws
 * System.Exception naming the check, and any settings read before it stay applied.
 */
using System;
using System.Xml;
using System.Drawing.Imaging;

namespace ElectrodeChecks {
    /// <summary>
    /// Shared settings of the open tests: a frame count, six ushort limits, an image-dump flag and
    /// a step. The lower limits default to 0, the upper ones to 1023, and the step to 1.
    /// </summary>
    internal abstract class OpenTestBase : Acquisition.CheckBase
    {
        /// <summary>
        /// Declared with new, so it hides any inherited Settings member; a call made through a
        /// CheckBase-typed reference does not reach it. It is the only read path for the frame
        /// count, and WriteXml uses it to write NumFrames.
        /// </summary>
        public new byte Settings()
        {
            return numFrames;
        }
        /// <summary>
        /// Set-only; read the value back through Settings().
        /// </summary>
        public byte NumFrames
        {
            set
            {
                numFrames = value;
            }
        }
        /// <summary>
        /// Min and Max are the only limits that ReadXml and WriteXml handle.
        /// </summary>
        public ushort Min
        {
            get
            {
                return min;
            }
            set
            {
                min = value;
            }
        }
        public ushort Max
        {
            get
            {
                return max;
            }
            set
            {
                max = value;
            }
        }
        /// <summary>
        /// Low, High, Floor, Ceiling and Step have no XML elements here, so they reach another
        /// instance only through the copy constructor or by direct assignment.
        /// </summary>
        public ushort Low
        {
            get
            {
                return low;
            }
            set
            {
                low = value;
            }
        }
        public ushort High
        {
            get
            {
                return high;
            }
            set
            {
                high = value;
            }
        }
        public ushort Floor
        {
            get
            {
                return floor;
            }
            set
            {
                floor = value;
            }
        }
        public ushort Ceiling
        {
            get
            {
                return ceiling;
            }
            set
            {
                ceiling = value;
            }
        }
        public bool DumpImage
        {
            get
            {
                return dumpImage;
            }
            set
            {
                dumpImage = value;
            }
        }
        public ushort Step
        {
            get
            {
                return step;
            }
            set
            {
                step = value;
            }
        }

        /// <summary>
        /// A byte, so any configured frame count lies in 0 to 255; the default is 16.
        /// </summary>
        private byte numFrames = 16;
        private ushort min;
        /// <summary>
        /// The upper bounds (Max, High, Ceiling) start at 1023, and their lower partners start at
        /// 0.
        /// </summary>
        private ushort max = 1023;
        private ushort low;
        private ushort high = 1023;
        private ushort floor;
        private ushort ceiling = 1023;
        private bool dumpImage;
        private ushort step = 1;

        /// <summary>
        /// Passes the name, a fixed true, the option flag and the OpenShort category to CheckBase;
        /// the same category is used by the threshold tests below.
        /// </summary>
        public OpenTestBase(string name, bool option = true) : base(name, true, option, App.Sync.CheckCategory.OpenShort) { }

        /// <summary>
        /// The copy takes numFrames, the limits and DumpImage.
        /// </summary>
        public OpenTestBase(OpenTestBase other)
            : base(other)
        {
            // Reads the private field directly because NumFrames has no getter.
            this.numFrames = other.numFrames;
            this.Min = other.Min;
            this.Max = other.Max;
            this.Low = other.Low;
            this.High = other.High;
            this.Floor = other.Floor;
            this.Ceiling = other.Ceiling;
            this.DumpImage = other.DumpImage;
            this.Step = other.Step;
        }

        /// <summary>
        /// Each element is looked up by name, so the order of the children does not matter.
        /// Elements the method does not know are ignored.
        /// </summary>
        public override void ReadXml(XmlNode node)
        {
            XmlNode child;
            if ((child = node.SelectSingleNode("NumFrames")) != null)
            {
                byte frameCount;
                // The text is trimmed before parsing, so " 20 " gives 20. Values such as "256" or
                // "-1" fail for a byte and throw.
                if (byte.TryParse(child.InnerText.Trim(), out frameCount))
                {
                    this.NumFrames = frameCount;
                }
                else
                {
                    // The throw stops the read. Values already assigned from earlier elements
                    // stay, and later elements are not read.
                    throw new System.Exception("Invalid NumFrames number in " + ((Capture.CryptoKeys)this).GetName());
                }
            }
            // Min and Max are parsed separately, with no check that Min is not above Max.
            if ((child = node.SelectSingleNode("Min")) != null)
            {
                ushort minValue;
                if (ushort.TryParse(child.InnerText.Trim(), out minValue))
                {
                    this.Min = minValue;
                }
                else
                {
                    throw new System.Exception("Invalid Min number in " + ((Capture.CryptoKeys)this).GetName());
                }
            }
            if ((child = node.SelectSingleNode("Max")) != null)
            {
                ushort maxValue;
                if (ushort.TryParse(child.InnerText.Trim(), out maxValue))
                {
                    this.Max = maxValue;
                }
                else
                {
                    throw new System.Exception("Invalid Max number in " + ((Capture.CryptoKeys)this).GetName());
                }
            }
            // The comparison ignores case, so "TRUE" or " true " enables the check. Any other
            // text, including "1", "yes" or an empty element, disables it.
            if ((child = node.SelectSingleNode("Enable")) != null)
            {
                // MAKE THIS VARIABLE TRUE OR FALSE SO THAT THIS ELEMENT IS HAS TO BE TESTED OR NOT DURING TEST.
                if (string.Compare(child.InnerText.Trim(), "true", true) == 0)
                {
                    ((Capture.CryptoKeys)this).SetEnabled(true);
                }
                else
                {
                    ((Capture.CryptoKeys)this).SetEnabled(false);
                }
            }
            // DumpImage follows the same rule: a case-insensitive "true" sets it, and anything
            // else clears it.
            if ((child = node.SelectSingleNode("DumpImage")) != null)
            {
                // Determines if the test will save images.
                if (string.Compare(child.InnerText.Trim(), "true", true) == 0)
                {
                    this.DumpImage = true;
                    // This is the last block, so returning here skips nothing.
                    return;
                }
                this.DumpImage = false;
            }
        }

        /// <summary>
        /// The node passed in is the parent. A new element named after the check is appended to it,
        /// and the settings go inside that element.
        /// </summary>
        public override void WriteXml(XmlElement node)
        {
            XmlDocument doc = node.OwnerDocument;
            XmlElement xmlElement;
            XmlElement xmlElement2 = doc.CreateElement(((Capture.CryptoKeys)this).GetName());
            node.AppendChild(xmlElement2);
            xmlElement = doc.CreateElement("NumFrames");
            // NumFrames is written here and read back by ReadXml.
            xmlElement.InnerText = this.Settings().ToString();
            xmlElement2.AppendChild(xmlElement);
            xmlElement = doc.CreateElement("Enable");
            // Enable is written in lowercase, which ReadXml's case-insensitive comparison reads
            // back unchanged.
            xmlElement.InnerText = ((base.IsEnabled() == true) ? "true" : "false");
            xmlElement2.AppendChild(xmlElement);
            // Only NumFrames, Enable, Min, Max and DumpImage are written, so a save followed by a
            // load restores just those five.
            xmlElement = doc.CreateElement("Min");
            xmlElement.InnerText = this.Min.ToString();
            xmlElement2.AppendChild(xmlElement);
            xmlElement = doc.CreateElement("Max");
            xmlElement.InnerText = this.Max.ToString();
            xmlElement2.AppendChild(xmlElement);
            xmlElement = doc.CreateElement("DumpImage");
            xmlElement.InnerText = ((this.DumpImage == true) ? "true" : "false");
            xmlElement2.AppendChild(xmlElement);
        }
    }
}

namespace DataChecks
{
    /// <summary>
    /// Open test case named "CdOpenTest", with the option flag left at its default of true.
    /// </summary>
    internal class CdOpenTestCase : ElectrodeChecks.OpenTestBase
    {
        public CdOpenTestCase()
            : base("CdOpenTest")
        {
        }

        /// <summary>
        /// The copy carries the base settings through OpenTestBase's copy constructor and adds
        /// nothing of its own.
        /// </summary>
        public CdOpenTestCase(CdOpenTestCase other) : base(other)
        {
        }

        /// <summary>
        /// The runner receives this case object itself, not a copy.
        /// </summary>
        public override ChannelProfiles.WorkerJob CreateRunner()
        {
            return new ElectrodeChecks.CdOpenTest(this);
        }
    }

    /// <summary>
    /// Same shape as CdOpenTestCase, but named "CsOpenTest" and paired with the CsOpenTest runner.
    /// </summary>
    internal class CsOpenTestCase : ElectrodeChecks.OpenTestBase
    {
        public CsOpenTestCase()
            : base("CsOpenTest")
        {
        }

        public CsOpenTestCase(CsOpenTestCase other) : base(other)
        {
        }

        public override ChannelProfiles.WorkerJob CreateRunner()
        {
            return new ElectrodeChecks.CsOpenTest(this);
        }
    }
}
namespace ElectrodeChecks {
/// <summary>
/// Settings shared by the short tests: two ushort thresholds that subclasses expose through hiding
/// members, and a channel number. These tests also use the OpenShort category.
/// </summary>
internal abstract class ThresholdTestBase : Acquisition.CheckBase {
        /// <summary>
        /// Protected, so outside code sets the thresholds through the properties declared in the
        /// subclasses.
        /// </summary>
        protected ushort CdThreshold;
        protected ushort CsThreshold;
        /// <summary>
        /// Defaults to 255, the top of the byte range; an XML value outside 0 to 255 throws in
        /// ReadXml.
        /// </summary>
        public byte Channel = 255;

        public ThresholdTestBase(string name, bool option = true) : base(name, true, option, App.Sync.CheckCategory.OpenShort) { }

        /// <summary>
        /// Copies both thresholds and the channel. The name and enabled state are left to
        /// CheckBase's copy constructor.
        /// </summary>
        public ThresholdTestBase(ThresholdTestBase other) : base(other)
        {
            this.CdThreshold = other.CdThreshold;
            this.CsThreshold = other.CsThreshold;
            this.Channel = other.Channel;
        }

        public override void ReadXml(XmlNode node)
        {
            XmlNode child;
            if ((child = node.SelectSingleNode("CdThreshold")) != null)
            {
                ushort cdValue;
                if (ushort.TryParse(child.InnerText.Trim(), out cdValue))
                {
                    this.CdThreshold = cdValue;
                }
                else
                {
                    // Both threshold elements throw the same message text, so the message alone
                    // does not say which one failed.
                    throw new System.Exception("Invalid Threshold number in " + ((Capture.CryptoKeys)this).GetName());
                }
            }
            if ((child = node.SelectSingleNode("CsThreshold")) != null)
            {
                ushort csValue;
                if (ushort.TryParse(child.InnerText.Trim(), out csValue))
                {
                    this.CsThreshold = csValue;
                }
                else
                {
                    throw new System.Exception("Invalid Threshold number in " + ((Capture.CryptoKeys)this).GetName());
                }
            }
            // The channel element is optional. If it is absent, Channel keeps 255 or whatever was
            // copied in.
            if ((child = node.SelectSingleNode("Channel")) != null)
            {
                byte channel;
                if (byte.TryParse(child.InnerText.Trim(), out channel))
                {
                    this.Channel = channel;
                }
                else
                {
                    throw new System.Exception("Invalid Channel number in " + ((Capture.CryptoKeys)this).GetName());
                }
            }
            if ((child = node.SelectSingleNode("Enable")) != null)
            {
                if (string.Compare(child.InnerText.Trim(), "true", true) == 0)
                {
                    ((Capture.CryptoKeys)this).SetEnabled(true);
                    // Enable is the last element read, so this return skips nothing.
                    return;
                }
                ((Capture.CryptoKeys)this).SetEnabled(false);
            }
        }

        /// <summary>
        /// Writes CdThreshold, CsThreshold, Channel and Enable, in that order, under an element
        /// named after the check.
        /// </summary>
        public override void WriteXml(XmlElement node)
        {
            XmlDocument doc = node.OwnerDocument;
            XmlElement xmlElement;
            XmlElement xmlElement2 = doc.CreateElement(((Capture.CryptoKeys)this).GetName());
            node.AppendChild(xmlElement2);
            xmlElement = doc.CreateElement("CdThreshold");
            xmlElement.InnerText = this.CdThreshold.ToString();
            xmlElement2.AppendChild(xmlElement);
            xmlElement = doc.CreateElement("CsThreshold");
            xmlElement.InnerText = this.CsThreshold.ToString();
            xmlElement2.AppendChild(xmlElement);
            xmlElement = doc.CreateElement("Channel");
            xmlElement.InnerText = this.Channel.ToString();
            xmlElement2.AppendChild(xmlElement);
            xmlElement = doc.CreateElement("Enable");
            xmlElement.InnerText = ((base.IsEnabled() == true) ? "true" : "false");
            xmlElement2.AppendChild(xmlElement);
        }
    }
}

namespace DataChecks
{
    /// <summary>
    /// Short-test case named "CdCsShortTest". Its new members give outside code access to the
    /// protected thresholds.
    /// </summary>
    internal class CdCsShortTestCase : ElectrodeChecks.ThresholdTestBase
    {
        public CdCsShortTestCase()
            : base("CdCsShortTest")
        {
        }

        public CdCsShortTestCase(CdCsShortTestCase other) : base(other)
        {
        }

        /// <summary>
        /// Set-only; the Cd threshold is read back through Settings().
        /// </summary>
        public new ushort CdThreshold
        {
            set
            {
                base.CdThreshold = value;
            }
        }

        /// <summary>
        /// Hides the inherited Settings and returns the Cd threshold. Through a ThresholdTestBase
        /// or CheckBase reference, this method is not the one that runs.
        /// </summary>
        public new ushort Settings()
        {
            return base.CdThreshold;
        }

        /// <summary>
        /// Gives read and write access to the protected Cs threshold.
        /// </summary>
        public new ushort CsThreshold
        {
            get
            {
                return base.CsThreshold;
            }
            set
            {
                base.CsThreshold = value;
            }
        }

        public override ChannelProfiles.WorkerJob CreateRunner()
        {
            return new ElectrodeChecks.CdCsShortTest(this);
        }
    }
}
namespace Checks3 {
    /// <summary>
    /// Its constructor first runs CdCsShortTestCase(), which names the check "CdCsShortTest".
    /// SetName then renames it to "CdShortTest".
    /// </summary>
    internal class CdShortTest : DataChecks.CdCsShortTestCase
    {
        public CdShortTest()
        {
            SetName("CdShortTest");
        }

        public CdShortTest(CdShortTest other) : base(other)
        {
        }

        /// <summary>
        /// Here base.CdThreshold resolves to CdCsShortTestCase's setter, which stores the value in
        /// ThresholdTestBase's Cd field.
        /// </summary>
        public new ushort CdThreshold
        {
            set
            {
                base.CdThreshold = value;
            }
        }

        /// <summary>
        /// Forwards to CdCsShortTestCase.Settings, so the result is the Cd threshold.
        /// </summary>
        public new ushort Settings() {
            return base.Settings();
        }

        public override ChannelProfiles.WorkerJob CreateRunner() {
            return new ElectrodeChecks.CdShortTest(this);
        }
    }

    /// <summary>
    /// Renamed to "CsShortTest" after the CdCsShortTest name set by the base constructor.
    /// </summary>
    internal class CsShortTest : DataChecks.CdCsShortTestCase
    {
        public CsShortTest()
        {
            SetName("CsShortTest");
        }

        public CsShortTest(CsShortTest other)
            : base(other)
        {
        }

        /// <summary>
        /// Redirects the value into CsThreshold. For example, setting CdThreshold to 300 makes
        /// Settings() return 300, writes 300 into the CsThreshold XML element, and leaves the
        /// CdThreshold element at its earlier value.
        /// </summary>
        public new ushort CdThreshold
        {
            set
            {
                CsThreshold = value;
            }
        }

        /// <summary>
        /// Returns the Cs threshold, matching the redirected setter above.
        /// </summary>
        public new ushort Settings()
        {
            return CsThreshold;
        }

        public override ChannelProfiles.WorkerJob CreateRunner()
        {
            return new ElectrodeChecks.CsShortTest(this);
        }
    }
}
namespace ElectrodeChecks {

/// <summary>
/// Settings of the image uniformity checks. All of them are public fields, and the check is
/// registered under the ImageData category.
/// </summary>
internal abstract class UniformityTestBase : Acquisition.CheckBase {
        public byte NumFrames = 16;
        public ushort Min;
        /// <summary>
        /// Holds the value of the "Max" XML element; it defaults to 4095 here and to 1023 in
        /// FrameImageDataCheck.
        /// </summary>
        public ushort CsOpenTestRunner = 4095;
        public bool DumpImage;
        public bool RangeCheck;
        /// <summary>
        /// Holds the value of the "UniformityChk" XML element.
        /// </summary>
        public bool CdShortTestRunner;
        /// <summary>
        /// Defaults to 80 and is written and read as a plain int.
        /// </summary>
        public int UniformityCriteria = 80;

        public UniformityTestBase(string name, bool option = true) : base(name, true, option, App.Sync.CheckCategory.ImageData) { }
        /// <summary>
        /// CopyFrom copies NumFrames with the other settings.
        /// </summary>
        public UniformityTestBase(UniformityTestBase other) : base(other) {
            this.CopyFrom(other);
        }

        /// <summary>
        /// Public, so it can also refresh an existing instance. It copies the seven fields only;
        /// the name and enabled state stay as they are.
        /// </summary>
        public void CopyFrom(UniformityTestBase other) {
            this.NumFrames = other.NumFrames;
            this.Min = other.Min;
            this.CsOpenTestRunner = other.CsOpenTestRunner;
            this.DumpImage = other.DumpImage;
            this.RangeCheck = other.RangeCheck;
            this.CdShortTestRunner = other.CdShortTestRunner;
            this.UniformityCriteria = other.UniformityCriteria;
        }

        /// <summary>
        /// NumFrames is read back as a byte. UniformityCriteria is parsed as any int, with no range
        /// check.
        /// </summary>
        public override void ReadXml(XmlNode node)
        {
            XmlNode child;
            if ((child = node.SelectSingleNode("NumFrames")) != null)
            {
                byte frameCount;
                if (byte.TryParse(child.InnerText.Trim(), out frameCount))
                {
                    this.NumFrames = frameCount;
                }
                else
                {
                    throw new System.Exception("Invalid NumFrames number in " + ((Capture.CryptoKeys)this).GetName());
                }
            }
            if ((child = node.SelectSingleNode("Min")) != null)
            {
                ushort minValue;
                if (ushort.TryParse(child.InnerText.Trim(), out minValue))
                {
                    this.Min = minValue;
                }
                else
                {
                    throw new System.Exception("Invalid Min number in " + ((Capture.CryptoKeys)this).GetName());
                }
            }
            // The "Max" element is stored in CsOpenTestRunner; there is no field named Max.
            if ((child = node.SelectSingleNode("Max")) != null)
            {
                ushort maxValue;
                if (ushort.TryParse(child.InnerText.Trim(), out maxValue))
                {
                    this.CsOpenTestRunner = maxValue;
                }
                else
                {
                    throw new System.Exception("Invalid Max number in " + ((Capture.CryptoKeys)this).GetName());
                }
            }
            if ((child = node.SelectSingleNode("Enable")) != null)
            {
                if (string.Compare(child.InnerText.Trim(), "true", true) == 0)
                {
                    ((Capture.CryptoKeys)this).SetEnabled(true);
                }
                else
                {
                    ((Capture.CryptoKeys)this).SetEnabled(false);
                }
            }
            if ((child = node.SelectSingleNode("UniformityCriteria")) != null)
            {
                int criteria;
                // A signed int parse, so "-5" is accepted while "80.5" throws.
                if (int.TryParse(child.InnerText.Trim(), out criteria))
                {
                    this.UniformityCriteria = criteria;
                }
                else
                {
                    throw new System.Exception("Invalid uniformity critera number in " + ((Capture.CryptoKeys)this).GetName());
                }
            }
            // The XML name is "RangeChk" while the field is RangeCheck. A case-insensitive "true"
            // sets the field, and any other text clears it.
            if ((child = node.SelectSingleNode("RangeChk")) != null)
            {
                if (string.Compare(child.InnerText.Trim(), "true", true) == 0)
                {
                    this.RangeCheck = true;
                }
                else
                {
                    this.RangeCheck = false;
                }
            }
            // The "UniformityChk" element drives CdShortTestRunner, using the same true/false
            // rule.
            if ((child = node.SelectSingleNode("UniformityChk")) != null)
            {
                if (string.Compare(child.InnerText.Trim(), "true", true) == 0)
                {
                    this.CdShortTestRunner = true;
                }
                else
                {
                    this.CdShortTestRunner = false;
                }
            }
            if ((child = node.SelectSingleNode("DumpImage")) != null)
            {
                // Determines if the test will save images.
                if (string.Compare(child.InnerText.Trim(), "true", true) == 0)
                {
                    this.DumpImage = true;
                    // The last block, so returning here skips nothing.
                    return;
                }
                this.DumpImage = false;
            }
        }

        /// <summary>
        /// Writes Enable first and then every setting ReadXml knows. The field CsOpenTestRunner
        /// goes out as "Max" and CdShortTestRunner as "UniformityChk", so a saved file reads back
        /// unchanged.
        /// </summary>
        public override void WriteXml(XmlElement node) {
            XmlDocument doc = node.OwnerDocument;
            XmlElement xmlElement;
            XmlElement xmlElement2 = doc.CreateElement(((Capture.CryptoKeys)this).GetName());
            node.AppendChild(xmlElement2);
            xmlElement = doc.CreateElement("Enable");
            xmlElement.InnerText = ((base.IsEnabled() == true) ? "true" : "false");
            xmlElement2.AppendChild(xmlElement);
            xmlElement = doc.CreateElement("NumFrames");
            xmlElement.InnerText = this.NumFrames.ToString();
            xmlElement2.AppendChild(xmlElement);
            xmlElement = doc.CreateElement("Min");
            xmlElement.InnerText = this.Min.ToString();
            xmlElement2.AppendChild(xmlElement);
            xmlElement = doc.CreateElement("Max");
            xmlElement.InnerText = this.CsOpenTestRunner.ToString();
            xmlElement2.AppendChild(xmlElement);
            xmlElement = doc.CreateElement("UniformityCriteria");
            xmlElement.InnerText = this.UniformityCriteria.ToString();
            xmlElement2.AppendChild(xmlElement);
            xmlElement = doc.CreateElement("RangeChk");
            xmlElement.InnerText = this.RangeCheck == true ? "true" : "false";
            xmlElement2.AppendChild(xmlElement);
            xmlElement = doc.CreateElement("UniformityChk");
            xmlElement.InnerText = this.CdShortTestRunner == true ? "true" : "false";
            xmlElement2.AppendChild(xmlElement);
            xmlElement = doc.CreateElement("DumpImage");
            xmlElement.InnerText = this.DumpImage == true ? "true" : "false";
            xmlElement2.AppendChild(xmlElement);
        }
    }
}

namespace DataChecks
{
    /// <summary>
    /// Uniformity check named "FrameImageDataCheck", with its own defaults.
    /// </summary>
    internal class FrameImageDataCheck : ElectrodeChecks.UniformityTestBase
    {
        public FrameImageDataCheck()
            : base("FrameImageDataCheck")
        {
            // The base constructor registered ImageData; this call passes the FrameImage category
            // to SetSettings afterwards.
            SetSettings(App.Sync.CheckCategory.FrameImage);
            Min = 0;
            // Lowers the "Max" default from the base 4095 to 1023, and turns both RangeCheck and
            // CdShortTestRunner on.
            CsOpenTestRunner = 1023;
            UniformityCriteria = 80;
            RangeCheck = true;
            CdShortTestRunner = true;
        }

        /// <summary>
        /// Accepts any UniformityTestBase. It makes no SetSettings call and sets no defaults, so
        /// every field comes from the source through the base CopyFrom.
        /// </summary>
        public FrameImageDataCheck(ElectrodeChecks.UniformityTestBase other) : base(other)
        {
        }

        /// <summary>
        /// The runner receives this case object itself.
        /// </summary>
        public override ChannelProfiles.WorkerJob CreateRunner()
        {
            return new ElectrodeChecks.FrameCheck(this);
        }
    }
}
namespace ElectrodeChecks {
/// <summary>
/// Settings of the image acquisition checks: a frame count that defaults to 1 and an image count
/// that defaults to 0. Both are registered under ImageData.
/// </summary>
internal abstract class AcquireImageTestBase : Acquisition.CheckBase {
        public byte NumFrames = 1;
        /// <summary>
        /// A ushort, so the XML value must lie in 0 to 65535.
        /// </summary>
        public ushort NumAcquireImage;

        public AcquireImageTestBase(string name, bool option = true) : base(name, true, option, App.Sync.CheckCategory.ImageData) { }

        /// <summary>
        /// CopyFrom leaves out NumFrames, so the copy constructor takes it from the source itself.
        /// </summary>
        public AcquireImageTestBase(AcquireImageTestBase other) : base(other)
        {
            this.CopyFrom(other);
            this.NumFrames = other.NumFrames;
        }

        /// <summary>
        /// Copies only NumAcquireImage; callers that need the frame count copy it separately.
        /// </summary>
        public void CopyFrom(AcquireImageTestBase other)
        {
            this.NumAcquireImage = other.NumAcquireImage;
        }

        public override void ReadXml(XmlNode node)
        {
            XmlNode child;
            // Enable is read first here, but since lookups go by name, the XML order does not
            // matter.
            if ((child = node.SelectSingleNode("Enable")) != null)
            {
                if (string.Compare(child.InnerText.Trim(), "true", true) == 0)
                {
                    ((Capture.CryptoKeys)this).SetEnabled(true);
                }
                else
                {
                    ((Capture.CryptoKeys)this).SetEnabled(false);
                }
            }
            if ((child = node.SelectSingleNode("NumAcquireImage")) != null)
            {
                ushort acquireCount;
                if (ushort.TryParse(child.InnerText.Trim(), out acquireCount))
                {
                    this.NumAcquireImage = acquireCount;
                }
                else
                {
                    throw new System.Exception("Invalid NumAcquireImage number in " + ((Capture.CryptoKeys)this).GetName());
                }
            }
            // NumFrames is a byte in this class, so a value such as "300" throws.
            if ((child = node.SelectSingleNode("NumFrames")) != null)
            {
                byte frameCount;
                if (byte.TryParse(child.InnerText.Trim(), out frameCount))
                {
                    this.NumFrames = frameCount;
                    // NumFrames is the last element, so this return skips nothing.
                    return;
                }
                throw new System.Exception("Invalid NumFrames number in " + ((Capture.CryptoKeys)this).GetName());
            }
        }

        /// <summary>
        /// Writes Enable, NumAcquireImage and NumFrames, in that order.
        /// </summary>
        public override void WriteXml(XmlElement node)
        {
            XmlDocument doc = node.OwnerDocument;
            XmlElement xmlElement;
            XmlElement xmlElement2 = doc.CreateElement(((Capture.CryptoKeys)this).GetName());
            node.AppendChild(xmlElement2);
            xmlElement = doc.CreateElement("Enable");
            xmlElement.InnerText = ((base.IsEnabled() == true) ? "true" : "false");
            xmlElement2.AppendChild(xmlElement);
            xmlElement = doc.CreateElement("NumAcquireImage");
            xmlElement.InnerText = this.NumAcquireImage.ToString();
            xmlElement2.AppendChild(xmlElement);
            xmlElement = doc.CreateElement("NumFrames");
            xmlElement.InnerText = this.NumFrames.ToString();
            xmlElement2.AppendChild(xmlElement);
        }
    }

/// <summary>
/// Settings of the difference checks. NumFrames is a ushort here, unlike the byte in the uniformity
/// and acquisition bases; it defaults to 4, and Diff defaults to 40.
/// </summary>
internal abstract class DiffTestBase : Acquisition.CheckBase {
        public ushort NumFrames = 4;
        public ushort Diff = 40;
        /// <summary>
        /// An int that defaults to 0. ReadXml accepts only values from 0 to 65535.
        /// </summary>
        public int Method;
        /// <summary>
        /// IgnoreStart and IgnoreEnd are ints that default to 1. They are parsed as ushort, so
        /// negative values are rejected.
        /// </summary>
        public int IgnoreStart = 1;
        public int IgnoreEnd = 1;
        public bool DumpImage;

        public DiffTestBase(string name, bool option = true) : base(name, true, option, App.Sync.CheckCategory.ImageData) { }
        public DiffTestBase(DiffTestBase other) : base(other) {
            this.CopyFrom(other);
        }

        /// <summary>
        /// Copies all six settings onto an existing instance, leaving the name and enabled state
        /// alone.
        /// </summary>
        public void CopyFrom(DiffTestBase other) {
            this.Diff = other.Diff;
            this.NumFrames = other.NumFrames;
            this.Method = other.Method;
            this.IgnoreStart = other.IgnoreStart;
            this.IgnoreEnd = other.IgnoreEnd;
            this.DumpImage = other.DumpImage;
        }

        public override void ReadXml(XmlNode node)
        {
            XmlNode child;
            if ((child = node.SelectSingleNode("Diff")) != null)
            {
                ushort diff;
                if (ushort.TryParse(child.InnerText.Trim(), out diff))
                {
                    this.Diff = diff;
                }
                else
                {
                    throw new System.Exception("Invalid Diff number in " + ((Capture.CryptoKeys)this).GetName());
                }
            }
            if ((child = node.SelectSingleNode("NumFrames")) != null)
            {
                ushort frameCount;
                if (ushort.TryParse(child.InnerText.Trim(), out frameCount))
                {
                    this.NumFrames = frameCount;
                }
                else
                {
                    throw new System.Exception("Invalid NumFrames number in " + ((Capture.CryptoKeys)this).GetName());
                }
            }
            if ((child = node.SelectSingleNode("Enable")) != null)
            {
                if (string.Compare(child.InnerText.Trim(), "true", true) == 0)
                {
                    ((Capture.CryptoKeys)this).SetEnabled(true);
                }
                else
                {
                    ((Capture.CryptoKeys)this).SetEnabled(false);
                }
            }
            if ((child = node.SelectSingleNode("Method")) != null)
            {
                // Parsed as ushort and then widened to int, so "-1" or "70000" throw even though
                // the field could hold them.
                ushort method;
                if (ushort.TryParse(child.InnerText.Trim(), out method))
                {
                    this.Method = method;
                }
                else
                {
                    throw new System.Exception("Invalid method number in " + ((Capture.CryptoKeys)this).GetName());
                }
            }
            // Same ushort limit as Method: "0" is accepted, while "-1" throws.
            if ((child = node.SelectSingleNode("IgnoreStart")) != null)
            {
                ushort ignoreStart;
                if (ushort.TryParse(child.InnerText.Trim(), out ignoreStart))
                {
                    this.IgnoreStart = ignoreStart;
                }
                else
                {
                    throw new System.Exception("Invalid IgnoreStart number in " + ((Capture.CryptoKeys)this).GetName());
                }
            }
            if ((child = node.SelectSingleNode("IgnoreEnd")) != null)
            {
                ushort ignoreEnd;
                if (ushort.TryParse(child.InnerText.Trim(), out ignoreEnd))
                {
                    this.IgnoreEnd = ignoreEnd;
                }
                else
                {
                    throw new System.Exception("Invalid IgnoreEnd number in " + ((Capture.CryptoKeys)this).GetName());
                }
            }
            if ((child = node.SelectSingleNode("DumpImage")) != null)
            {
                // Determines if the test will save images.
                if (string.Compare(child.InnerText.Trim(), "true", true) == 0)
                {
                    this.DumpImage = true;
                    return;
                }
                this.DumpImage = false;
            }
        }

        /// <summary>
        /// Writes Enable, then NumFrames, Diff, Method, IgnoreStart, IgnoreEnd and DumpImage.
        /// </summary>
        public override void WriteXml(XmlElement node) {
            XmlDocument doc = node.OwnerDocument;
            XmlElement xmlElement;
            XmlElement xmlElement2 = doc.CreateElement(((Capture.CryptoKeys)this).GetName());
            node.AppendChild(xmlElement2);
            xmlElement = doc.CreateElement("Enable");
            xmlElement.InnerText = ((base.IsEnabled() == true) ? "true" : "false");
            xmlElement2.AppendChild(xmlElement);
            xmlElement = doc.CreateElement("NumFrames");
            xmlElement.InnerText = this.NumFrames.ToString();
            xmlElement2.AppendChild(xmlElement);
            xmlElement = doc.CreateElement("Diff");
            xmlElement.InnerText = this.Diff.ToString();
            xmlElement2.AppendChild(xmlElement);
            xmlElement = doc.CreateElement("Method");
            xmlElement.InnerText = this.Method.ToString();
            xmlElement2.AppendChild(xmlElement);
            xmlElement = doc.CreateElement("IgnoreStart");
            xmlElement.InnerText = this.IgnoreStart.ToString();
            xmlElement2.AppendChild(xmlElement);
            xmlElement = doc.CreateElement("IgnoreEnd");
            xmlElement.InnerText = this.IgnoreEnd.ToString();
            xmlElement2.AppendChild(xmlElement);
            xmlElement = doc.CreateElement("DumpImage");
            xmlElement.InnerText = this.DumpImage == true ? "true" : "false";
            xmlElement2.AppendChild(xmlElement);
        }
    }
}

namespace DataChecks
{
    /// <summary>
    /// Difference check whose name and runner depend on the channel type passed in.
    /// </summary>
    internal class E2EDataCheck : ElectrodeChecks.DiffTestBase
    {
        /// <summary>
        /// Kept for CreateRunner; it is set from the constructor argument, never from XML.
        /// </summary>
        private int channelType;

        public E2EDataCheck(int type)
            : base("E2EDataCheck")
        {
            this.channelType = type;
            // Type 0 gives "E2EDataCheckCS" and type 1 gives "E2EDataCheckCD". Any other type
            // keeps the plain name "E2EDataCheck".
            if (type == 0)
            {
                base.SetName(((Capture.CryptoKeys)this).GetName() + "CS");
            }
            else if (type == 1)
            {
                base.SetName(((Capture.CryptoKeys)this).GetName() + "CD");
            }
            // These match the DiffTestBase field initializers, so they only restate the defaults.
            this.Diff = 40;
            this.NumFrames = 4;
            this.Method = 0;
            this.IgnoreStart = 1;
            this.IgnoreEnd = 1;
        }

        /// <summary>
        /// The base constructor has already run CopyFrom, so these assignments write the same
        /// values again. channelType comes from the argument, not from the source, and this
        /// constructor makes no SetName call.
        /// </summary>
        public E2EDataCheck(E2EDataCheck other, int type) : base(other) {
            this.Diff = other.Diff;
            NumFrames = other.NumFrames;
            Method = other.Method;
            IgnoreStart = other.IgnoreStart;
            IgnoreEnd = other.IgnoreEnd;
            channelType = type;
            DumpImage = other.DumpImage;
        }

        /// <summary>
        /// Passes this case and its channel type to the EdgeToEdgeCheck runner.
        /// </summary>
        public override ChannelProfiles.WorkerJob CreateRunner()
        {
            return new ElectrodeChecks.EdgeToEdgeCheck(this, channelType);
        }
    }

    /// <summary>
    /// Neighbor-difference check named like E2EDataCheck, with a "CS" suffix for type 0 and "CD"
    /// for type 1.
    /// </summary>
    internal class LTLDataCheck : ElectrodeChecks.NeighborDiffTestBase
    {
        private int channelType;

        public LTLDataCheck(int type)
            : base("LTLDataCheck")
        {
            this.channelType = type;
            if (type == 0)
            {
                base.SetName(((Capture.CryptoKeys)this).GetName() + "CS");
            }
            else if (type == 1)
            {
                base.SetName(((Capture.CryptoKeys)this).GetName() + "CD");
            }
            this.Diff = 40;
            this.NumFrames = 4;
            // CheckNeighbor starts off here, the same as the field default.
            this.CheckNeighbor = false;
            this.IgnoreStart = 1;
            this.IgnoreEnd = 1;
        }

        /// <summary>
        /// Repeats the values copied by the base SetSettings and takes channelType from the
        /// argument.
        /// </summary>
        public LTLDataCheck(LTLDataCheck other, int type) : base(other) {
            this.Diff = other.Diff;
            this.NumFrames = other.NumFrames;
            this.CheckNeighbor = other.CheckNeighbor;
            this.IgnoreStart = other.IgnoreStart;
            this.IgnoreEnd = other.IgnoreEnd;
            this.channelType = type;
            DumpImage = other.DumpImage;
        }

        /// <summary>
        /// Passes this case and its channel type to the LineToLineCheck runner.
        /// </summary>
        public override ChannelProfiles.WorkerJob CreateRunner()
        {
            return new ElectrodeChecks.LineToLineCheck(this, channelType);
        }
    }
}

namespace ElectrodeChecks {
/// <summary>
/// Same settings as DiffTestBase, but with a CheckNeighbor flag in place of Method.
/// </summary>
internal abstract class NeighborDiffTestBase : Acquisition.CheckBase {
        public ushort NumFrames = 4;
        public ushort Diff = 40;
        public bool CheckNeighbor;
        public int IgnoreStart = 1;
        public int IgnoreEnd = 1;
        public bool DumpImage;

        public NeighborDiffTestBase(string name, bool option = true) : base(name, true, option, App.Sync.CheckCategory.ImageData) { }
        public NeighborDiffTestBase(NeighborDiffTestBase other) : base(other) {
            this.SetSettings(other);
        }

        /// <summary>
        /// Copies the six settings. Despite the shared name, this SetSettings takes another
        /// instance, not the category that FrameImageDataCheck passes.
        /// </summary>
        public void SetSettings(NeighborDiffTestBase other) {
            this.Diff = other.Diff;
            this.NumFrames = other.NumFrames;
            this.CheckNeighbor = other.CheckNeighbor;
            this.IgnoreStart = other.IgnoreStart;
            this.IgnoreEnd = other.IgnoreEnd;
            this.DumpImage = other.DumpImage;
        }

        public override void ReadXml(XmlNode node)
        {
            XmlNode child;
            if ((child = node.SelectSingleNode("Diff")) != null)
            {
                ushort diff;
                if (ushort.TryParse(child.InnerText.Trim(), out diff))
                {
                    this.Diff = diff;
                }
                else
                {
                    throw new System.Exception("Invalid Diff number in " + ((Capture.CryptoKeys)this).GetName());
                }
            }
            if ((child = node.SelectSingleNode("NumFrames")) != null)
            {
                ushort frameCount;
                if (ushort.TryParse(child.InnerText.Trim(), out frameCount))
                {
                    this.NumFrames = frameCount;
                }
                else
                {
                    throw new System.Exception("Invalid NumFrames number in " + ((Capture.CryptoKeys)this).GetName());
                }
            }
            if ((child = node.SelectSingleNode("Enable")) != null)
            {
                if (string.Compare(child.InnerText.Trim(), "true", true) == 0)
                {
                    ((Capture.CryptoKeys)this).SetEnabled(true);
                }
                else
                {
                    ((Capture.CryptoKeys)this).SetEnabled(false);
                }
            }
            // A case-insensitive "true" sets CheckNeighbor, and any other text clears it.
            if ((child = node.SelectSingleNode("CheckNeighbor")) != null)
            {
                if (string.Compare(child.InnerText.Trim(), "true", true) == 0)
                {
                    this.CheckNeighbor = true;
                }
                else
                {
                    this.CheckNeighbor = false;
                }
            }
            // IgnoreStart and IgnoreEnd take only 0 to 65535 here, even though they are stored as
            // ints.
            if ((child = node.SelectSingleNode("IgnoreStart")) != null)
            {
                ushort ignoreStart;
                if (ushort.TryParse(child.InnerText.Trim(), out ignoreStart))
                {
                    this.IgnoreStart = ignoreStart;
                }
                else
                {
                    throw new System.Exception("Invalid IgnoreStart number in " + ((Capture.CryptoKeys)this).GetName());
                }
            }
            if ((child = node.SelectSingleNode("IgnoreEnd")) != null)
            {
                ushort ignoreEnd;
                if (ushort.TryParse(child.InnerText.Trim(), out ignoreEnd))
                {
                    this.IgnoreEnd = ignoreEnd;
                }
                else
                {
                    throw new System.Exception("Invalid IgnoreEnd number in " + ((Capture.CryptoKeys)this).GetName());
                }
            }
            if ((child = node.SelectSingleNode("DumpImage")) != null)
            {
                // Determines if the test will save images.
                if (string.Compare(child.InnerText.Trim(), "true", true) == 0)
                {
                    this.DumpImage = true;
                    return;
                }
                this.DumpImage = false;
            }
        }

        public override void WriteXml(XmlElement node) {
            XmlDocument doc = node.OwnerDocument;
            XmlElement xmlElement;
            XmlElement xmlElement2 = doc.CreateElement(((Capture.CryptoKeys)this).GetName());
            node.AppendChild(xmlElement2);
            xmlElement = doc.CreateElement("Enable");
            xmlElement.InnerText = ((base.IsEnabled() == true) ? "true" : "false");
            xmlElement2.AppendChild(xmlElement);
            xmlElement = doc.CreateElement("NumFrames");
            xmlElement.InnerText = this.NumFrames.ToString();
            xmlElement2.AppendChild(xmlElement);
            xmlElement = doc.CreateElement("Diff");
            xmlElement.InnerText = this.Diff.ToString();
            xmlElement2.AppendChild(xmlElement);
            xmlElement = doc.CreateElement("CheckNeighbor");
            // bool.ToString writes "True" or "False" with a capital letter, unlike the lowercase
            // flags. ReadXml ignores case, so the value still reads back correctly.
            xmlElement.InnerText = CheckNeighbor.ToString();
            xmlElement2.AppendChild(xmlElement);
            xmlElement = doc.CreateElement("IgnoreStart");
            xmlElement.InnerText = this.IgnoreStart.ToString();
            xmlElement2.AppendChild(xmlElement);
            xmlElement = doc.CreateElement("IgnoreEnd");
            xmlElement.InnerText = this.IgnoreEnd.ToString();
            xmlElement2.AppendChild(xmlElement);
            xmlElement = doc.CreateElement("DumpImage");
            xmlElement.InnerText = this.DumpImage == true ? "true" : "false";
            xmlElement2.AppendChild(xmlElement);
        }

    }
}
