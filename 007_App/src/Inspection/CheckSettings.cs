/*
 * Holds the parameters of several inspection checks and moves them between objects and XML. Each
 * abstract settings base keeps its values in fields, copies them from another instance, and writes
 * or reads them as child elements of one element named after the check. The classes in Checks3 set
 * a check name and, in some cases, defaults. Their CreateRunner passes the settings object itself
 * to the matching Inspection job. Load expects the element that Save created: a missing child
 * leaves the current value unchanged, and unparsable numbers mostly throw an Exception that names
 * the check.
 */
namespace Inspection { 
    using System; 
    using System.Xml; 
    using Channels; 
    using Datasets; 
    /// <summary>
    /// Settings for a check that uses frame count, Min/Max values, limit and bound pairs, a step
    /// and an image-dump flag. The fields are private and are reached only through the get and set
    /// pairs below.
    /// </summary>
    internal abstract class MinMaxSettings : CheckSettingsBase { 
        /// <summary>
        /// Stored as a byte, so the value is 0–255. It is read back through Settings(), not through
        /// a Get-prefixed accessor.
        /// </summary>
        byte numFrames = 16; 
        ushort min; 
        /// <summary>
        /// Min starts at 0, and Max, MaxLimit and MaxBound start at 1023. The code here does not
        /// enforce any ordering between these pairs.
        /// </summary>
        ushort max = 1023; 
        ushort minLimit; 
        ushort maxLimit = 1023; 
        ushort minBound; 
        ushort maxBound = 1023; 
        bool dumpImage; 
        ushort step = 1; 
        /// <summary>
        /// Returns numFrames. Save writes this value as the NumFrames element.
        /// </summary>
        public byte Settings() { 
            return this.numFrames;
        } 
        public void SetNumFrames(byte value) { 
            this.numFrames = value;
        } 
        public ushort GetMin() { 
            return this.min;
        } 
        public void SetMin(ushort value) { 
            this.min = value;
        } 
        public ushort GetMax() { 
            return this.max;
        } 
        public void SetMax(ushort value) { 
            this.max = value;
        } 
        public ushort GetMinLimit() { 
            return this.minLimit;
        } 
        public void SetMinLimit(ushort value) { 
            this.minLimit = value;
        } 
        public ushort GetMaxLimit() { 
            return this.maxLimit;
        } 
        public void SetMaxLimit(ushort value) { 
            this.maxLimit = value;
        } 
        public ushort GetMinBound() { 
            return this.minBound;
        } 
        public void SetMinBound(ushort value) { 
            this.minBound = value;
        } 
        /// <summary>
        /// Returns maxBound, the counterpart of SetMaxBound. The copy constructor pairs the two.
        /// </summary>
        public ushort CsShortTestRunner() { 
            return this.maxBound;
        } 
        public void SetMaxBound(ushort value) { 
            this.maxBound = value;
        } 
        /// <summary>
        /// Returns dumpImage, the counterpart of SetDumpImage. Save writes it as the DumpImage
        /// element.
        /// </summary>
        public bool CdCsShortTestRunner() { 
            return this.dumpImage;
        } 
        public void SetDumpImage(bool value) { 
            this.dumpImage = value;
        } 
        public ushort GetStep() { 
            return this.step;
        } 
        public void SetStep(ushort value) { 
            this.step = value;
        } 
        /// <summary>
        /// Passes the name, a fixed true, the enabled flag and a fault level cast from 17 to the
        /// base. Callers that omit enabled get an enabled check.
        /// </summary>
        public MinMaxSettings(string name, bool enabled = true) : base(name, true, 
                                                       enabled, 
                                                       (FaultLevel)17) { 
        } 
        /// <summary>
        /// The copy constructor copies numFrames along with the limits.
        /// </summary>
        public MinMaxSettings(MinMaxSettings other) : base(other) { 
            // Each of the nine fields is read through its own getter. That is why maxBound comes
            // from CsShortTestRunner and dumpImage from CdCsShortTestRunner.
            this.SetNumFrames(other.Settings());
            this.SetMin(other.GetMin());
            this.SetMax(other.GetMax());
            this.SetMinLimit(other.GetMinLimit());
            this.SetMaxLimit(other.GetMaxLimit());
            this.SetMinBound(other.GetMinBound());
            this.SetMaxBound(other.CsShortTestRunner());
            this.SetDumpImage(other.CdCsShortTestRunner());
            this.SetStep(other.GetStep());
        } 
        /// <summary>
        /// node must be the element named after the check, because the children are looked up
        /// relative to it. The children are read by name, so their order in the XML does not
        /// matter.
        /// </summary>
        public override void Load(XmlNode node) { 
            XmlNode child; 
            if ((child = node.SelectSingleNode("NumFrames")) !=
                    null) { 
                byte frameCount; 
                // Unlike Min and Max, text that does not parse as a byte, such as "300" or "abc",
                // is ignored without error, and the previous frame count stays.
                if (byte.TryParse(child.InnerText.Trim(), out frameCount)) {
                    this.SetNumFrames(frameCount);
                }
            } 
            if ((child = node.SelectSingleNode("Min")) !=
                    null) { 
                ushort minValue; 
                // Text outside 0–65535, such as "70000", throws. Values assigned earlier in this
                // call, like NumFrames, stay assigned.
                if (ushort.TryParse(child.InnerText.Trim(), out minValue)) {
                    this.SetMin(minValue);
                }
                else { 
                    throw new Exception(("Invalid Min number in " + this.GetName()));
                } 
            } 
            if ((child = node.SelectSingleNode("Max")) !=
                    null) { 
                ushort maxValue; 
                if (ushort.TryParse(child.InnerText.Trim(), out maxValue)) {
                    this.SetMax(maxValue);
                }
                else { 
                    throw new Exception(("Invalid Max number in " + this.GetName()));
                } 
            } 
            if ((child = node.SelectSingleNode("Enable")) !=
                    null) { 
                // The comparison trims the text and ignores case, so " TRUE " enables the check.
                // Any other text, including "1" or "yes", disables it.
                if ((string.Compare(child.InnerText.Trim(), "true", true) ==
                            0)) { 
                    this.SetEnabled(true);
                }
                else { 
                    this.SetEnabled(false);
                } 
            } 
            if ((child = node.SelectSingleNode("DumpImage")) !=
                    null) { 
                if ((string.Compare(child.InnerText.Trim(), "true", true) ==
                            0)) { 
                    this.SetDumpImage(true);
                    // DumpImage is the last element read, so returning here skips nothing. The
                    // return only avoids setting the flag back to false.
                    return;
                } 
                this.SetDumpImage(false);
            } 
        } 
        /// <summary>
        /// Save writes NumFrames and Load reads it back. MinLimit, MaxLimit, MinBound, MaxBound and Step are neither
        /// saved nor loaded and stay at their defaults or copied values.
        /// </summary>
        public override void Save(XmlElement parent) { 
            XmlDocument doc = parent.OwnerDocument;
            XmlElement child;
            // Save creates one element per check under parent, named by GetName(). Load must later
            // be given this element.
            XmlElement root = doc.CreateElement(this.GetName());
            parent.AppendChild(root);
            // The children are written as NumFrames, Enable, Min, Max and DumpImage. Load reads
            // them by name, so this order is not required.
            child = doc.CreateElement("NumFrames");
            child.InnerText = this.Settings().ToString();
            root.AppendChild(child);
            child = doc.CreateElement("Enable");
            // Writes lowercase "true" or "false", which Load's case-insensitive comparison reads
            // back.
            child.InnerText = (this.IsEnabled() ? "true" : "false");
            root.AppendChild(child);
            child = doc.CreateElement("Min");
            child.InnerText = this.GetMin().ToString();
            root.AppendChild(child);
            child = doc.CreateElement("Max");
            child.InnerText = this.GetMax().ToString();
            root.AppendChild(child);
            child = doc.CreateElement("DumpImage");
            child.InnerText = (this.CdCsShortTestRunner() ? "true" : "false");
            root.AppendChild(child);
        } 
    } 
} 
namespace Checks3 { 
    using ChannelProfiles; 
    /// <summary>
    /// Settings for the CdOpenTest check, which is enabled by default. "CdOpenTest" is also the
    /// element name Save and Load use.
    /// </summary>
    internal class CdOpenTest : Inspection.MinMaxSettings { 
        public CdOpenTest() : base("CdOpenTest", true) { 
        } 
        public CdOpenTest(CdOpenTest other) : base(other) { 
        } 
        /// <summary>
        /// Passes this settings object to a new Inspection.CdOpenTest job. Each call creates a
        /// separate job.
        /// </summary>
        public override WorkerJob CreateRunner() { 
            return new Inspection.CdOpenTest(this);
        } 
    } 
    /// <summary>
    /// Same as CdOpenTest, with "CsOpenTest" as the name and Inspection.CsOpenTest as the job.
    /// </summary>
    internal class CsOpenTest : Inspection.MinMaxSettings { 
        public CsOpenTest() : base("CsOpenTest", true) { 
        } 
        public CsOpenTest(CsOpenTest other) : base(other) { 
        } 
        public override WorkerJob CreateRunner() { 
            return new Inspection.CsOpenTest(this);
        } 
    } 
} 
namespace Inspection { 
    using System; 
    using System.Xml; 
    using Channels; 
    using Datasets; 
    /// <summary>
    /// Settings for checks with two thresholds and a channel number. The thresholds are protected
    /// so that the Checks3 subclasses can expose their own accessors for them.
    /// </summary>
    internal abstract class DualThresholdSettings : CheckSettingsBase { 
        protected ushort cdThreshold;
        protected ushort csThreshold;
        /// <summary>
        /// Public and stored as a byte, with a default of 255. Load accepts only 0–255 for it.
        /// </summary>
        public byte channel = 255; 
        /// <summary>
        /// Uses the same fixed base arguments as MinMaxSettings, including the fault level cast
        /// from 17.
        /// </summary>
        public DualThresholdSettings(string name, bool enabled = true) : base(name, true, 
                                                       enabled, 
                                                       (FaultLevel)17) 
        { 
        } 
        /// <summary>
        /// Copies the three fields directly. Any state the base holds is left to base(other).
        /// </summary>
        public DualThresholdSettings(DualThresholdSettings other) : base(other) { 
            this.cdThreshold = other.cdThreshold;
            this.csThreshold = other.csThreshold;
            this.channel = other.channel;
        } 
        /// <summary>
        /// Each child is optional. In this Load, every numeric child throws when its text does not
        /// parse; none is skipped silently.
        /// </summary>
        public override void Load(XmlNode node) { 
            XmlNode child; 
            if ((child = node.SelectSingleNode("CdThreshold")) !=
                    null) { 
                ushort cdValue; 
                if (ushort.TryParse(child.InnerText.Trim(), out cdValue)) {
                    this.cdThreshold = cdValue;
                }
                else { 
                    // CdThreshold and CsThreshold produce the same message, so the text alone does
                    // not tell which of the two was rejected.
                    throw new Exception(("Invalid Threshold number in " +
                                    this.GetName()));
                } 
            } 
            if ((child = node.SelectSingleNode("CsThreshold")) !=
                    null) { 
                ushort csValue; 
                if (ushort.TryParse(child.InnerText.Trim(), out csValue)) {
                    this.csThreshold = csValue;
                }
                else { 
                    throw new Exception(("Invalid Threshold number in " +
                                    this.GetName()));
                } 
            } 
            if ((child = node.SelectSingleNode("Channel")) !=
                    null) { 
                byte channelValue; 
                // "256" or a negative number fails the byte parse and throws.
                if (byte.TryParse(child.InnerText.Trim(), out channelValue)) {
                    this.channel = channelValue;
                }
                else { 
                    throw new Exception(("Invalid Channel number in " +
                                    this.GetName()));
                } 
            } 
            if ((child = node.SelectSingleNode("Enable")) !=
                    null) { 
                if ((string.Compare(child.InnerText.Trim(), "true", true) ==
                            0)) { 
                    this.SetEnabled(true);
                    // Enable is the last child read, so the return only skips the assignment to
                    // false.
                    return;
                } 
                this.SetEnabled(false);
            } 
        } 
        public override void Save(XmlElement parent) { 
            XmlDocument doc = parent.OwnerDocument;
            XmlElement child;
            // Writes CdThreshold, CsThreshold, Channel and Enable under an element named after the
            // check. These are the names Load looks up.
            XmlElement root = doc.CreateElement(this.GetName());
            parent.AppendChild(root);
            child = doc.CreateElement("CdThreshold");
            child.InnerText = this.cdThreshold.ToString();
            root.AppendChild(child);
            child = doc.CreateElement("CsThreshold");
            child.InnerText = this.csThreshold.ToString();
            root.AppendChild(child);
            child = doc.CreateElement("Channel");
            child.InnerText = this.channel.ToString();
            root.AppendChild(child);
            child = doc.CreateElement("Enable");
            child.InnerText = (this.IsEnabled() ? "true" : "false");
            root.AppendChild(child);
        } 
    } 
} 
namespace Checks3 { 
    using ChannelProfiles; 
    /// <summary>
    /// Exposes both thresholds of DualThresholdSettings. Settings returns cdThreshold, and
    /// GetCsThreshold returns csThreshold.
    /// </summary>
    internal class CdCsShortTest : Inspection.DualThresholdSettings { 
        public CdCsShortTest() : base("CdCsShortTest", true) { 
        } 
        public CdCsShortTest(CdCsShortTest other) : base(other) { 
        } 
        public void SetCdThreshold(ushort value) { 
            this.cdThreshold = value;
        } 
        public ushort Settings() { 
            return this.cdThreshold;
        } 
        public void SetCsThreshold(ushort value) { 
            this.csThreshold = value;
        } 
        public ushort GetCsThreshold() { 
            return this.csThreshold;
        } 
        /// <summary>
        /// Passes this object to a new Inspection.CdCsShortTest job.
        /// </summary>
        public override WorkerJob CreateRunner() { 
            return new Inspection.CdCsShortTest(this);
        } 
    } 
    /// <summary>
    /// Reuses CdCsShortTest. The parameterless CdCsShortTest constructor runs first and names the
    /// check "CdCsShortTest"; this constructor then renames it to "CdShortTest", so Save writes
    /// that element name.
    /// </summary>
    internal class CdShortTest2 : CdCsShortTest { 
        public CdShortTest2() { 
            this.SetName("CdShortTest");
        } 
        public CdShortTest2(CdShortTest2 other) : base(other) { 
        } 
        /// <summary>
        /// These two members hide, not override, the base members with the same signatures. Both
        /// versions use cdThreshold, so the result is the same whichever one a call binds to.
        /// </summary>
        public void SetCdThreshold(ushort value) { 
            this.cdThreshold = value;
        } 
        public ushort Settings() { 
            return this.cdThreshold;
        } 
        /// <summary>
        /// CreateRunner is an override, so it is chosen by runtime type even through a base
        /// reference, and it yields an Inspection.CdShortTest job.
        /// </summary>
        public override WorkerJob CreateRunner() { 
            return new Inspection.CdShortTest(this);
        } 
    } 
    /// <summary>
    /// Renamed to "CsShortTest" after the CdCsShortTest constructor has set "CdCsShortTest".
    /// </summary>
    internal class CsShortTest2 : CdCsShortTest { 
        public CsShortTest2() { 
            this.SetName("CsShortTest");
        } 
        public CsShortTest2(CsShortTest2 other) : base(other) { 
        } 
        /// <summary>
        /// These hide the base members and use csThreshold. A call through a CdCsShortTest-typed
        /// reference reaches the base versions instead, which use cdThreshold. For example, with r
        /// declared as CdCsShortTest holding a CsShortTest2, r.SetCdThreshold(5) sets cdThreshold,
        /// while ((CsShortTest2)r).SetCdThreshold(5) sets csThreshold.
        /// </summary>
        public void SetCdThreshold(ushort value) { 
            this.csThreshold = value;
        } 
        public ushort Settings() { 
            return this.csThreshold;
        } 
        /// <summary>
        /// Chosen by runtime type, so even a CdCsShortTest-typed reference holding this object
        /// yields an Inspection.CsShortTest job.
        /// </summary>
        public override WorkerJob CreateRunner() { 
            return new Inspection.CsShortTest(this);
        } 
    } 
    /// <summary>
    /// Adds a byte level to the two thresholds and the channel. The Save and Load it inherits
    /// handle only the DualThresholdSettings fields.
    /// </summary>
    internal class ShortTest : Inspection.DualThresholdSettings { 
        /// <summary>
        /// Defaults to 0 and is set only by SetLevel or the copy constructor. The inherited Save
        /// does not write it, and Load does not read it.
        /// </summary>
        byte level;
        public ShortTest() : base("ShortTest", true) { 
        } 
        public ShortTest(ShortTest other) : base(other) { 
            this.level = other.level;
        } 
        public void SetLevel(byte value) { 
            this.level = value;
        } 
        /// <summary>
        /// In this class, Settings returns level, not a threshold.
        /// </summary>
        public byte Settings() { 
            return this.level;
        } 
        public void SetCdThreshold(ushort value) { 
            this.cdThreshold = value;
        } 
        public ushort GetCdThreshold() { 
            return this.cdThreshold;
        } 
        public void SetCsThreshold(ushort value) { 
            this.csThreshold = value;
        } 
        public ushort GetCsThreshold() { 
            return this.csThreshold;
        } 
        public override WorkerJob CreateRunner() { 
            return new Inspection.ShortTest(this);
        } 
    } 
} 
namespace Inspection { 
    using System; 
    using System.Xml; 
    using Channels; 
    using Datasets; 
    /// <summary>
    /// Settings for a frame check that has a value range, a range flag, a uniformity flag and a
    /// uniformity criterion. All of its fields are public.
    /// </summary>
    internal abstract class UniformitySettings : CheckSettingsBase { 
        public byte numFrames = 16;
        public ushort min;
        /// <summary>
        /// Max defaults to 4095 here, compared with 1023 in MinMaxSettings.
        /// </summary>
        public ushort max = 4095;
        public bool dumpImage;
        public bool rangeCheck;
        public bool uniformityCheck;
        /// <summary>
        /// Stored as an int. Load accepts any int text, including negative values.
        /// </summary>
        public int uniformityCriteria = 80;
        /// <summary>
        /// Passes a fault level cast from 16 instead of the 17 used by MinMaxSettings and
        /// DualThresholdSettings.
        /// </summary>
        public UniformitySettings(string name, bool enabled = true) : base(name, true, 
                                                       enabled, 
                                                       (FaultLevel)16) { 
        } 
        /// <summary>
        /// CopyFrom copies numFrames along with the other settings.
        /// </summary>
        public UniformitySettings(UniformitySettings other) : base(other) { 
            this.CopyFrom(other);
        } 
        /// <summary>
        /// Copies only the seven fields declared here. When it is called on an existing object,
        /// anything kept by CheckSettingsBase stays as it was.
        /// </summary>
        public void CopyFrom(UniformitySettings other) { 
            this.numFrames = other.numFrames;
            this.min = other.min;
            this.max = other.max;
            this.dumpImage = other.dumpImage;
            this.rangeCheck = other.rangeCheck;
            this.uniformityCheck = other.uniformityCheck;
            this.uniformityCriteria = other.uniformityCriteria;
        } 
        public override void Load(XmlNode node) { 
            XmlNode child; 
            if ((child = node.SelectSingleNode("NumFrames")) !=
                    null) { 
                byte frameCount; 
                // As in MinMaxSettings, text that does not parse, such as "300", is ignored and
                // the current frame count stays.
                if (byte.TryParse(child.InnerText.Trim(), out frameCount)) {
                    this.numFrames = frameCount;
                }
            } 
            if ((child = node.SelectSingleNode("Min")) !=
                    null) { 
                ushort minValue; 
                if (ushort.TryParse(child.InnerText.Trim(), out minValue)) {
                    this.min = minValue;
                }
                else { 
                    throw new Exception(("Invalid Min number in " + this.GetName()));
                } 
            } 
            if ((child = node.SelectSingleNode("Max")) !=
                    null) { 
                ushort maxValue; 
                if (ushort.TryParse(child.InnerText.Trim(), out maxValue)) {
                    this.max = maxValue;
                }
                else { 
                    throw new Exception(("Invalid Max number in " + this.GetName()));
                } 
            } 
            if ((child = node.SelectSingleNode("Enable")) !=
                    null) { 
                if ((string.Compare(child.InnerText.Trim(), "true", true) ==
                            0)) { 
                    this.SetEnabled(true);
                }
                else { 
                    this.SetEnabled(false);
                } 
            } 
            if ((child = node.SelectSingleNode("UniformityCriteria")) !=
                    null) { 
                int criteria; 
                // Any value that fits an int is stored, for example "-5". Non-numeric text throws.
                if (int.TryParse(child.InnerText.Trim(), out criteria)) {
                    this.uniformityCriteria = criteria;
                }
                else { 
                    throw new Exception(("Invalid uniformity critera number in " +
                                    this.GetName()));
                } 
            } 
            // The XML names RangeChk and UniformityChk are shorter than the field names, and Save
            // uses the same short names.
            if ((child = node.SelectSingleNode("RangeChk")) !=
                    null) { 
                if ((string.Compare(child.InnerText.Trim(), "true", true) ==
                            0)) { 
                    this.rangeCheck = true;
                }
                else { 
                    this.rangeCheck = false;
                } 
            } 
            if ((child = node.SelectSingleNode("UniformityChk")) !=
                    null) { 
                if ((string.Compare(child.InnerText.Trim(), "true", true) ==
                            0)) { 
                    this.uniformityCheck = true;
                }
                else { 
                    this.uniformityCheck = false;
                } 
            } 
            if ((child = node.SelectSingleNode("DumpImage")) !=
                    null) { 
                if ((string.Compare(child.InnerText.Trim(), "true", true) ==
                            0)) { 
                    this.dumpImage = true;
                    // DumpImage is read last, so the return only avoids the assignment to false.
                    return;
                } 
                this.dumpImage = false;
            } 
        } 
        /// <summary>
        /// NumFrames is written and read back by Load.
        /// </summary>
        public override void Save(XmlElement parent) { 
            XmlDocument doc = parent.OwnerDocument;
            XmlElement child;
            XmlElement root = doc.CreateElement(this.GetName());
            parent.AppendChild(root);
            // Enable is written first here, unlike MinMaxSettings. Load reads by name, so the
            // order has no effect on reading.
            child = doc.CreateElement("Enable");
            child.InnerText = (this.IsEnabled() ? "true" : "false");
            root.AppendChild(child);
            child = doc.CreateElement("NumFrames");
            child.InnerText = this.numFrames.ToString();
            root.AppendChild(child);
            child = doc.CreateElement("Min");
            child.InnerText = this.min.ToString();
            root.AppendChild(child);
            child = doc.CreateElement("Max");
            child.InnerText = this.max.ToString();
            root.AppendChild(child);
            child = doc.CreateElement("UniformityCriteria");
            child.InnerText = this.uniformityCriteria.ToString();
            root.AppendChild(child);
            child = doc.CreateElement("RangeChk");
            child.InnerText = (this.rangeCheck ? "true" : "false");
            root.AppendChild(child);
            child = doc.CreateElement("UniformityChk");
            child.InnerText = (this.uniformityCheck ? "true" : "false");
            root.AppendChild(child);
            child = doc.CreateElement("DumpImage");
            child.InnerText = (this.dumpImage ? "true" : "false");
            root.AppendChild(child);
        } 
    } 
} 
namespace Checks3 { 
    using ChannelProfiles; 
    using Datasets; 
    /// <summary>
    /// Uniformity settings with their own defaults. It starts enabled, with Min 0, Max 1023,
    /// criterion 80, and both range and uniformity checks turned on.
    /// </summary>
    internal class FrameImageDataCheck : Inspection.UniformitySettings { 
        public FrameImageDataCheck() : base("FrameImageDataCheck", true) { 
            // Runs after the base constructor and calls the inherited Settings with
            // FaultLevel.Warn.
            this.Settings(FaultLevel.Warn);
            this.min = 0;
            // Narrows the range from the base default of 4095 to 1023.
            this.max = 1023;
            this.uniformityCriteria = 80;
            this.rangeCheck = true;
            this.uniformityCheck = true;
        } 
        /// <summary>
        /// Accepts any UniformitySettings and copies its fields through the base CopyFrom. The
        /// defaults set by the parameterless constructor are not applied here.
        /// </summary>
        public FrameImageDataCheck(Inspection.UniformitySettings other) : base(other) { 
        } 
        public override WorkerJob CreateRunner() { 
            // Passes this object to a new Inspection.FrameImageTest job.
            return new Inspection.FrameImageTest(this);
        } 
    } 
} 
namespace Inspection { 
    using System; 
    using System.Xml; 
    using Channels; 
    using Datasets; 
    /// <summary>
    /// Settings for an acquisition step: a frame count and a number of images to acquire.
    /// </summary>
    internal abstract class AcquireSettings : CheckSettingsBase { 
        /// <summary>
        /// Defaults to 1, unlike the 16 or 4 used by the other settings classes.
        /// </summary>
        public byte numFrames = 1; 
        public ushort numAcquireImages; 
        public AcquireSettings(string name, bool enabled = true) : base(name, true, 
                                                       enabled, 
                                                       (FaultLevel)16) { 
        } 
        public AcquireSettings(AcquireSettings other) : base(other) { 
            this.CopyFrom(other);
        } 
        /// <summary>
        /// Copies only numAcquireImages. A copy made through the copy constructor keeps numFrames
        /// at its initial value of 1, whatever the source holds.
        /// </summary>
        public void CopyFrom(AcquireSettings other) { 
            this.numAcquireImages = other.numAcquireImages;
        } 
        public override void Load(XmlNode node) { 
            XmlNode child; 
            if ((child = node.SelectSingleNode("Enable")) !=
                    null) { 
                if ((string.Compare(child.InnerText.Trim(), "true", true) ==
                            0)) { 
                    this.SetEnabled(true);
                }
                else { 
                    this.SetEnabled(false);
                } 
            } 
            // The element name is singular, NumAcquireImage, both here and in Save.
            if ((child = node.SelectSingleNode("NumAcquireImage")) !=
                    null) { 
                ushort imageCount; 
                if (ushort.TryParse(child.InnerText.Trim(), out imageCount)) {
                    this.numAcquireImages = imageCount;
                }
                else { 
                    throw new Exception(("Invalid NumAcquireImage number in " +
                                    this.GetName()));
                } 
            } 
            if ((child = node.SelectSingleNode("NumFrames")) !=
                    null) { 
                byte frameCount; 
                // Unlike MinMaxSettings and UniformitySettings, bad NumFrames text, such as "256",
                // throws here.
                if (byte.TryParse(child.InnerText.Trim(), out frameCount)) {
                    this.numFrames = frameCount;
                    // NumFrames is the last child read, so the return leaves nothing unread.
                    return;
                } 
                throw new Exception(("Invalid NumFrames number in " + this.GetName()));
            } 
        } 
        public override void Save(XmlElement parent) { 
            XmlDocument doc = parent.OwnerDocument;
            XmlElement child;
            XmlElement root = doc.CreateElement(this.GetName());
            parent.AppendChild(root);
            child = doc.CreateElement("Enable");
            child.InnerText = (this.IsEnabled() ? "true" : "false");
            root.AppendChild(child);
            child = doc.CreateElement("NumAcquireImage");
            child.InnerText = this.numAcquireImages.ToString();
            root.AppendChild(child);
            child = doc.CreateElement("NumFrames");
            child.InnerText = this.numFrames.ToString();
            root.AppendChild(child);
        } 
    } 
    /// <summary>
    /// Settings for a difference-based check: a threshold, frame count, method number, start and
    /// end values to ignore, and an image-dump flag.
    /// </summary>
    internal abstract class DifferenceSettings : CheckSettingsBase { 
        /// <summary>
        /// Stored as an int, but Load parses it as a ushort, so only 0–65535 can be read from XML.
        /// </summary>
        public int method; 
        public ushort numFrames = 4; 
        public ushort diff = 40; 
        /// <summary>
        /// Both ignore values default to 1. Like method, they are ints that Load reads as ushort
        /// text.
        /// </summary>
        public int ignoreStart = 1; 
        public int ignoreEnd = 1; 
        public bool dumpImage; 
        public DifferenceSettings(string name, bool enabled = true) : base(name, true, 
                                                       enabled, 
                                                       (FaultLevel)16) { 
        } 
        public DifferenceSettings(DifferenceSettings other) : base(other) { 
            this.CopyFrom(other);
        } 
        /// <summary>
        /// Copies all six fields declared here. Base state is not touched.
        /// </summary>
        public void CopyFrom(DifferenceSettings other) { 
            this.diff = other.diff;
            this.numFrames = other.numFrames;
            this.method = other.method;
            this.ignoreStart = other.ignoreStart;
            this.ignoreEnd = other.ignoreEnd;
            this.dumpImage = other.dumpImage;
        } 
        public override void Load(XmlNode node) { 
            XmlNode child; 
            if ((child = node.SelectSingleNode("Diff")) !=
                    null) { 
                ushort diffValue; 
                if (ushort.TryParse(child.InnerText.Trim(), out diffValue)) {
                    this.diff = diffValue;
                }
                else { 
                    throw new Exception(("Invalid Diff number in " + this.GetName()));
                } 
            } 
            if ((child = node.SelectSingleNode("NumFrames")) !=
                    null) { 
                ushort frameCount; 
                // Here the frame count is a ushort, so values above 255, such as "300", are
                // accepted.
                if (ushort.TryParse(child.InnerText.Trim(), out frameCount)) {
                    this.numFrames = frameCount;
                }
                else { 
                    throw new Exception(("Invalid NumFrames number in " +
                                    this.GetName()));
                } 
            } 
            if ((child = node.SelectSingleNode("Enable")) !=
                    null) { 
                if ((string.Compare(child.InnerText.Trim(), "true", true) ==
                            0)) { 
                    this.SetEnabled(true);
                }
                else { 
                    this.SetEnabled(false);
                } 
            } 
            if ((child = node.SelectSingleNode("Method")) !=
                    null) { 
                ushort methodValue; 
                // The ushort is widened to int. Text such as "-1" or "70000" throws, so values set
                // in code must stay within 0–65535 for Save's output to load back.
                if (ushort.TryParse(child.InnerText.Trim(), out methodValue)) {
                    this.method = methodValue;
                }
                else { 
                    throw new Exception(("Invalid method number in " + this.GetName()));
                } 
            } 
            if ((child = node.SelectSingleNode("IgnoreStart")) !=
                    null) { 
                ushort startValue; 
                if (ushort.TryParse(child.InnerText.Trim(), out startValue)) {
                    // Same ushort rule as method. A negative ignoreStart written by Save makes
                    // Load throw.
                    this.ignoreStart = startValue;
                }
                else { 
                    throw new Exception(("Invalid IgnoreStart number in " +
                                    this.GetName()));
                } 
            } 
            if ((child = node.SelectSingleNode("IgnoreEnd")) !=
                    null) { 
                ushort endValue; 
                if (ushort.TryParse(child.InnerText.Trim(), out endValue)) {
                    this.ignoreEnd = endValue;
                }
                else { 
                    throw new Exception(("Invalid IgnoreEnd number in " +
                                    this.GetName()));
                } 
            } 
            if ((child = node.SelectSingleNode("DumpImage")) !=
                    null) { 
                if ((string.Compare(child.InnerText.Trim(), "true", true) ==
                            0)) { 
                    this.dumpImage = true;
                    // DumpImage is read last, so the return only skips the assignment to false.
                    return;
                } 
                this.dumpImage = false;
            } 
        } 
        public override void Save(XmlElement parent) { 
            XmlDocument doc = parent.OwnerDocument;
            XmlElement child;
            XmlElement root = doc.CreateElement(this.GetName());
            parent.AppendChild(root);
            // Writes Enable, NumFrames, Diff, Method, IgnoreStart, IgnoreEnd and DumpImage, which
            // are the names Load reads.
            child = doc.CreateElement("Enable");
            child.InnerText = (this.IsEnabled() ? "true" : "false");
            root.AppendChild(child);
            child = doc.CreateElement("NumFrames");
            child.InnerText = this.numFrames.ToString();
            root.AppendChild(child);
            child = doc.CreateElement("Diff");
            child.InnerText = this.diff.ToString();
            root.AppendChild(child);
            child = doc.CreateElement("Method");
            child.InnerText = this.method.ToString();
            root.AppendChild(child);
            child = doc.CreateElement("IgnoreStart");
            child.InnerText = this.ignoreStart.ToString();
            root.AppendChild(child);
            child = doc.CreateElement("IgnoreEnd");
            child.InnerText = this.ignoreEnd.ToString();
            root.AppendChild(child);
            child = doc.CreateElement("DumpImage");
            child.InnerText = (this.dumpImage ? "true" : "false");
            root.AppendChild(child);
        } 
    } 
} 
namespace Checks3 { 
    using ChannelProfiles; 
    /// <summary>
    /// A DifferenceSettings check whose name and job depend on an integer channel type.
    /// </summary>
    internal class E2EDataCheck : Inspection.DifferenceSettings { 
        /// <summary>
        /// Passed to the EdgeToEdgeCheck job by CreateRunner.
        /// </summary>
        int channelType;
        public E2EDataCheck(int type) : base("E2EDataCheck", true) { 
            this.channelType = type;
            // Type 0 gives "E2EDataCheckCS" and type 1 gives "E2EDataCheckCD". Any other value,
            // for example 2, keeps "E2EDataCheck".
            if ((type == 0)) { 
                this.SetName((this.GetName() + "CS"));
            }
            else { 
                if ((type == 1)) { 
                    this.SetName((this.GetName() + "CD"));
                } 
            } 
            // These assignments set the same values as the field initializers in
            // DifferenceSettings.
            this.diff = 40;
            this.numFrames = 4;
            this.method = 0;
            this.ignoreStart = 1;
            this.ignoreEnd = 1;
        } 
        /// <summary>
        /// base(other) has already copied these fields through CopyFrom, and the assignments below
        /// set the same values again. The channel type comes from the type parameter, not from
        /// other, and this constructor does not change the name.
        /// </summary>
        public E2EDataCheck(E2EDataCheck other, int type) : base(other) { 
            this.diff = other.diff;
            this.numFrames = other.numFrames;
            this.method = other.method;
            this.ignoreStart = other.ignoreStart;
            this.ignoreEnd = other.ignoreEnd;
            this.channelType = type;
            this.dumpImage = other.dumpImage;
        } 
        public override WorkerJob CreateRunner() { 
            // Forwards channelType together with this settings object.
            return new Inspection.EdgeToEdgeCheck(this, this.channelType);
        } 
    } 
    /// <summary>
    /// The neighbour-difference version of E2EDataCheck. It uses the same name suffixes for types 0
    /// and 1 and a checkNeighbor flag instead of a method number.
    /// </summary>
    internal class LTLDataCheck : Inspection.NeighborDifferenceSettings { 
        int channelType;
        /// <summary>
        /// Type 0 appends "CS" and type 1 appends "CD". Any other type keeps "LTLDataCheck".
        /// </summary>
        public LTLDataCheck(int type) : base("LTLDataCheck", true) { 
            this.channelType = type;
            if ((type == 0)) { 
                this.SetName((this.GetName() + "CS"));
            }
            else { 
                if ((type == 1)) { 
                    this.SetName((this.GetName() + "CD"));
                } 
            } 
            this.diff = 40;
            this.numFrames = 4;
            this.checkNeighbor = false;
            this.ignoreStart = 1;
            this.ignoreEnd = 1;
        } 
        /// <summary>
        /// As in E2EDataCheck, base(other) already copied these fields. The channel type comes from
        /// the parameter.
        /// </summary>
        public LTLDataCheck(LTLDataCheck other, int type) : base(other) { 
            this.diff = other.diff;
            this.numFrames = other.numFrames;
            this.checkNeighbor = other.checkNeighbor;
            this.ignoreStart = other.ignoreStart;
            this.ignoreEnd = other.ignoreEnd;
            this.channelType = type;
            this.dumpImage = other.dumpImage;
        } 
        public override WorkerJob CreateRunner() { 
            // Passes this object and channelType to a new Inspection.LineToLineCheck job.
            return new Inspection.LineToLineCheck(this, this.channelType);
        } 
    } 
} 
namespace Inspection { 
    using System; 
    using System.Xml; 
    using Channels; 
    using Datasets; 
    /// <summary>
    /// Like DifferenceSettings, with a checkNeighbor flag in place of the method number and the
    /// same defaults for the other fields.
    /// </summary>
    internal abstract class NeighborDifferenceSettings : CheckSettingsBase { 
        public bool checkNeighbor;
        public bool dumpImage;
        public ushort numFrames = 4;
        public ushort diff = 40;
        public int ignoreStart = 1;
        public int ignoreEnd = 1;
        public NeighborDifferenceSettings(string name, bool enabled = true) : base(name, true, 
                                                       enabled, 
                                                       (FaultLevel)16) { 
        } 
        public NeighborDifferenceSettings(NeighborDifferenceSettings other) : base(other) { 
            this.CopyFrom(other);
        } 
        /// <summary>
        /// Copies the six fields declared here and nothing held by the base.
        /// </summary>
        public void CopyFrom(NeighborDifferenceSettings other) { 
            this.diff = other.diff;
            this.numFrames = other.numFrames;
            this.checkNeighbor = other.checkNeighbor;
            this.ignoreStart = other.ignoreStart;
            this.ignoreEnd = other.ignoreEnd;
            this.dumpImage = other.dumpImage;
        } 
        public override void Load(XmlNode node) { 
            XmlNode child; 
            if ((child = node.SelectSingleNode("Diff")) !=
                    null) { 
                ushort diffValue; 
                if (ushort.TryParse(child.InnerText.Trim(), out diffValue)) {
                    this.diff = diffValue;
                }
                else { 
                    throw new Exception(("Invalid Diff number in " + this.GetName()));
                } 
            } 
            if ((child = node.SelectSingleNode("NumFrames")) !=
                    null) { 
                ushort frameCount; 
                if (ushort.TryParse(child.InnerText.Trim(), out frameCount)) {
                    this.numFrames = frameCount;
                }
                else { 
                    throw new Exception(("Invalid NumFrames number in " +
                                    this.GetName()));
                } 
            } 
            if ((child = node.SelectSingleNode("Enable")) !=
                    null) { 
                if ((string.Compare(child.InnerText.Trim(), "true", true) ==
                            0)) { 
                    this.SetEnabled(true);
                }
                else { 
                    this.SetEnabled(false);
                } 
            } 
            if ((child = node.SelectSingleNode("CheckNeighbor")) !=
                    null) { 
                // Case-insensitive after trimming, so the "True" or "False" that Save writes reads
                // back correctly.
                if ((string.Compare(child.InnerText.Trim(), "true", true) ==
                            0)) { 
                    this.checkNeighbor = true;
                }
                else { 
                    this.checkNeighbor = false;
                } 
            } 
            if ((child = node.SelectSingleNode("IgnoreStart")) !=
                    null) { 
                ushort startValue; 
                if (ushort.TryParse(child.InnerText.Trim(), out startValue)) {
                    // Parsed as a ushort and stored in an int, so negative text throws.
                    this.ignoreStart = startValue;
                }
                else { 
                    throw new Exception(("Invalid IgnoreStart number in " +
                                    this.GetName()));
                } 
            } 
            if ((child = node.SelectSingleNode("IgnoreEnd")) !=
                    null) { 
                ushort endValue; 
                if (ushort.TryParse(child.InnerText.Trim(), out endValue)) {
                    this.ignoreEnd = endValue;
                }
                else { 
                    throw new Exception(("Invalid IgnoreEnd number in " +
                                    this.GetName()));
                } 
            } 
            if ((child = node.SelectSingleNode("DumpImage")) !=
                    null) { 
                if ((string.Compare(child.InnerText.Trim(), "true", true) ==
                            0)) { 
                    this.dumpImage = true;
                    // DumpImage is read last, so the return only skips the assignment to false.
                    return;
                } 
                this.dumpImage = false;
            } 
        } 
        public override void Save(XmlElement parent) { 
            XmlDocument doc = parent.OwnerDocument;
            XmlElement child;
            XmlElement root = doc.CreateElement(this.GetName());
            parent.AppendChild(root);
            child = doc.CreateElement("Enable");
            child.InnerText = (this.IsEnabled() ? "true" : "false");
            root.AppendChild(child);
            child = doc.CreateElement("NumFrames");
            child.InnerText = this.numFrames.ToString();
            root.AppendChild(child);
            child = doc.CreateElement("Diff");
            child.InnerText = this.diff.ToString();
            root.AppendChild(child);
            child = doc.CreateElement("CheckNeighbor");
            // bool.ToString writes "True" or "False" with a capital letter, unlike the lowercase
            // text used for the other flags. Load ignores case, so both forms read back the same
            // way.
            child.InnerText = this.checkNeighbor.ToString();
            root.AppendChild(child);
            child = doc.CreateElement("IgnoreStart");
            child.InnerText = this.ignoreStart.ToString();
            root.AppendChild(child);
            child = doc.CreateElement("IgnoreEnd");
            child.InnerText = this.ignoreEnd.ToString();
            root.AppendChild(child);
            child = doc.CreateElement("DumpImage");
            child.InnerText = (this.dumpImage ? "true" : "false");
            root.AppendChild(child);
        } 
    } 
} 
