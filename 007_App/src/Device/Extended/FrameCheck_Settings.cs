/*
 * Defines three setting bases for frame checks, an acquire-count base, a difference base and a
 * neighbor base, plus two channel-bound checks built on the last two. Each base keeps its values
 * in public fields: CopySettings copies them when a definition is cloned, LoadXmlSettings applies
 * only the elements present and throws on unparsable numbers, and SaveXmlSettings writes one
 * element named after the check. E2EDataCheck and LtlDataCheck take a channel number that chooses
 * a name suffix and is handed to the job their CreateTest builds.
 */
using System;
using System.Xml;
using CheckFramework;
using ChannelProfiles;
using Hardware.Layouts;
using Device.Extended;

namespace Device.Extended
{
    /// <summary>
    /// A base holding an image count and a frame count, reported with ErrorCode.Warning.
    /// </summary>
    abstract class AcquireCountBase : CheckBase
    {
        /// <summary>
        /// numAcquireImage starts at 0 and numFrames at 1 until they are set or loaded.
        /// </summary>
        public ushort numAcquireImage;
        public byte numFrames = 1;

        /// <summary>
        /// isEnable defaults to true, and the base is always given ErrorCode.Warning.
        /// </summary>
        public AcquireCountBase(String name, Boolean isEnable = true)
            : base(name, true, isEnable, ErrorCode.Warning)
        {
        }

        public AcquireCountBase(AcquireCountBase def) : base(def)
        {
            this.CopySettings(def);
        }

        /// <summary>
        /// Copies only numAcquireImage, so a copy made through the copy constructor keeps numFrames
        /// at its field default of 1 rather than taking the source's value.
        /// </summary>
        public void CopySettings(AcquireCountBase def)
        {
            this.numAcquireImage = def.numAcquireImage;
        }

        public override void LoadXmlSettings(XmlNode node)
        {
            XmlNode subnode;

            // Trimmed text equal to "true" in any case sets Enable; every other value, including
            // empty, clears it.
            if ((subnode = node.SelectSingleNode("Enable")) != null)
            {
                if (string.Compare(subnode.InnerText.Trim(), "true", true) == 0)
                {
                    this.Enable = true;
                }
                else
                {
                    this.Enable = false;
                }
            }

            // numAcquireImage must fit a ushort; invalid text throws, and Enable, read just before
            // it, has already been applied by then.
            if ((subnode = node.SelectSingleNode("NumAcquireImage")) != null)
            {
                ushort numAcquireImage = 0;
                if (ushort.TryParse(subnode.InnerText.Trim(), out numAcquireImage))
                {
                    this.numAcquireImage = numAcquireImage;
                }
                else
                {
                    throw new Exception("Invalid NumAcquireImage number in " + this.Name);
                }
            }

            // Unlike RangeCheckBase, an unparsable NumFrames throws here; as a byte it is limited
            // to 0 to 255, so "256" is rejected.
            if ((subnode = node.SelectSingleNode("NumFrames")) != null)
            {
                byte numFrames = 0;
                if (byte.TryParse(subnode.InnerText.Trim(), out numFrames))
                {
                    this.numFrames = numFrames;
                }
                else
                {
                    throw new Exception("Invalid NumFrames number in " + this.Name);
                }
            }
        }

        public override void SaveXmlSettings(XmlElement node)
        {
            XmlDocument doc = node.OwnerDocument;
            XmlElement ele, ele2;

            // Writes Enable, NumAcquireImage and NumFrames under one element named after the
            // check; the loader expects to be handed that element.
            ele = doc.CreateElement(this.Name);
            node.AppendChild(ele);

            ele2 = doc.CreateElement("Enable");
            ele2.InnerText = this.IsEnable ? "true" : "false";
            ele.AppendChild(ele2);

            ele2 = doc.CreateElement("NumAcquireImage");
            ele2.InnerText = this.numAcquireImage.ToString();
            ele.AppendChild(ele2);

            ele2 = doc.CreateElement("NumFrames");
            ele2.InnerText = this.numFrames.ToString();
            ele.AppendChild(ele2);
        }
    }

    /// <summary>
    /// A base configured by a difference threshold, a frame count, a method number and counts to
    /// ignore at the start and at the end, reported with ErrorCode.Warning.
    /// </summary>
    abstract class DifferenceCheckBase : CheckBase
    {
        /// <summary>
        /// Defaults are method 0, numFrames 4, diff 40, one ignored at each end and no image dump.
        /// </summary>
        public int method;
        public ushort numFrames = 4;
        public ushort diff = 40;
        public int ignoreStart = 1;
        public int ignoreEnd = 1;

        /// <summary>
        /// If dump frame image to file or not 
        /// </summary>
        public bool dumpImage;

        public DifferenceCheckBase(String name, Boolean isEnable = true)
            : base(name, true, isEnable, ErrorCode.Warning)
        {
        }

        public DifferenceCheckBase(DifferenceCheckBase def) : base(def)
        {
            this.CopySettings(def);
        }

        /// <summary>
        /// Copies every setting field, including dumpImage, so a copy matches its source in all
        /// six.
        /// </summary>
        public void CopySettings(DifferenceCheckBase def)
        {
            this.diff = def.diff;
            this.numFrames = def.numFrames;
            this.method = def.method;
            this.ignoreStart = def.ignoreStart;
            this.ignoreEnd = def.ignoreEnd;
            this.dumpImage = def.dumpImage;
        }

        public override void LoadXmlSettings(XmlNode node)
        {
            XmlNode subnode;

            // Load diff value
            if ((subnode = node.SelectSingleNode("Diff")) != null)
            {
                ushort diff = 0;
                if (ushort.TryParse(subnode.InnerText.Trim(), out diff))
                {
                    this.diff = diff;
                }
                else
                {
                    throw new Exception("Invalid Diff number in " + this.Name);
                }
            }

            // NumFrames is a ushort here, so values above 255 such as "1000" are accepted, unlike
            // the byte frame counts in the other bases.
            if ((subnode = node.SelectSingleNode("NumFrames")) != null)
            {
                ushort numFrames = 0;
                if (ushort.TryParse(subnode.InnerText.Trim(), out numFrames))
                {
                    this.numFrames = numFrames;
                }
                else
                {
                    throw new Exception("Invalid NumFrames number in " + this.Name);
                }
            }

            if ((subnode = node.SelectSingleNode("Enable")) != null)
            {
                if (string.Compare(subnode.InnerText.Trim(), "true", true) == 0)
                {
                    this.Enable = true;
                }
                else
                {
                    this.Enable = false;
                }
            }

            if ((subnode = node.SelectSingleNode("Method")) != null)
            {
                // method is an int but is parsed as a ushort, so only 0 to 65535 load; text such
                // as "-1" throws even though the field could hold it.
                ushort method = 0;
                if (ushort.TryParse(subnode.InnerText.Trim(), out method))
                {
                    this.method = method;
                }
                else
                {
                    throw new Exception("Invalid method number in " + this.Name);
                }
            }

            if ((subnode = node.SelectSingleNode("IgnoreStart")) != null)
            {
                // IgnoreStart and IgnoreEnd follow the same rule: each is parsed as a ushort into
                // an int field, so negative values are rejected.
                ushort ignoreStart = 0;
                if (ushort.TryParse(subnode.InnerText.Trim(), out ignoreStart))
                {
                    this.ignoreStart = ignoreStart;
                }
                else
                {
                    throw new Exception("Invalid IgnoreStart number in " + this.Name);
                }
            }

            if ((subnode = node.SelectSingleNode("IgnoreEnd")) != null)
            {
                ushort ignoreEnd = 0;
                if (ushort.TryParse(subnode.InnerText.Trim(), out ignoreEnd))
                {
                    this.ignoreEnd = ignoreEnd;
                }
                else
                {
                    throw new Exception("Invalid IgnoreEnd number in " + this.Name);
                }
            }

            if ((subnode = node.SelectSingleNode("DumpImage")) != null)
            {
                if (string.Compare(subnode.InnerText.Trim(), "true", true) == 0)
                {
                    this.dumpImage = true;
                }
                else
                {
                    this.dumpImage = false;
                }
            }
        }

        public override void SaveXmlSettings(XmlElement node)
        {
            XmlDocument doc = node.OwnerDocument;
            XmlElement ele, ele2;

            // Save order is Enable, NumFrames, Diff, Method, IgnoreStart, IgnoreEnd, DumpImage;
            // the loader looks each element up by name, so the order does not affect loading.
            ele = doc.CreateElement(this.Name);
            node.AppendChild(ele);

            ele2 = doc.CreateElement("Enable");
            ele2.InnerText = this.IsEnable ? "true" : "false";
            ele.AppendChild(ele2);

            ele2 = doc.CreateElement("NumFrames");
            ele2.InnerText = this.numFrames.ToString();
            ele.AppendChild(ele2);

            ele2 = doc.CreateElement("Diff");
            ele2.InnerText = this.diff.ToString();
            ele.AppendChild(ele2);

            ele2 = doc.CreateElement("Method");
            ele2.InnerText = this.method.ToString();
            ele.AppendChild(ele2);

            ele2 = doc.CreateElement("IgnoreStart");
            ele2.InnerText = this.ignoreStart.ToString();
            ele.AppendChild(ele2);

            ele2 = doc.CreateElement("IgnoreEnd");
            ele2.InnerText = this.ignoreEnd.ToString();
            ele.AppendChild(ele2);

            ele2 = doc.CreateElement("DumpImage");
            ele2.InnerText = this.dumpImage ? "true" : "false";
            ele.AppendChild(ele2);
        }
    }

    /// <summary>
    /// A base configured by a difference threshold, a frame count, a neighbor flag and start and
    /// end ignore counts, reported with ErrorCode.Warning.
    /// </summary>
    abstract class NeighborCheckBase : CheckBase
    {
        /// <summary>
        /// Defaults are checkNeighbor and dumpImage false, numFrames 16, diff 40 and one ignored at
        /// each end.
        /// </summary>
        public bool checkNeighbor;
        public bool dumpImage;
        public ushort numFrames = 16;
        public ushort diff = 40;
        public int ignoreStart = 1;
        public int ignoreEnd = 1;

        public NeighborCheckBase(String name, Boolean isEnable = true)
            : base(name, true, isEnable, ErrorCode.Warning)
        {
        }

        public NeighborCheckBase(NeighborCheckBase def) : base(def)
        {
            this.CopySettings(def);
        }

        /// <summary>
        /// Copies five fields but not dumpImage, so a copy built through the base copy constructor
        /// alone starts with dumpImage false; LtlDataCheck copies that field itself.
        /// </summary>
        public void CopySettings(NeighborCheckBase def)
        {
            this.diff = def.diff;
            this.numFrames = def.numFrames;
            this.checkNeighbor = def.checkNeighbor;
            this.ignoreStart = def.ignoreStart;
            this.ignoreEnd = def.ignoreEnd;
        }

        public override void LoadXmlSettings(XmlNode node)
        {
            XmlNode subnode;

            // Same parsing rules as DifferenceCheckBase: Diff, NumFrames, IgnoreStart and
            // IgnoreEnd must parse as a ushort or throw, with the check name in the message.
            if ((subnode = node.SelectSingleNode("Diff")) != null)
            {
                ushort diff = 0;
                if (ushort.TryParse(subnode.InnerText.Trim(), out diff))
                {
                    this.diff = diff;
                }
                else
                {
                    throw new Exception("Invalid Diff number in " + this.Name);
                }
            }

            if ((subnode = node.SelectSingleNode("NumFrames")) != null)
            {
                ushort numFrames = 0;
                if (ushort.TryParse(subnode.InnerText.Trim(), out numFrames))
                {
                    this.numFrames = numFrames;
                }
                else
                {
                    throw new Exception("Invalid NumFrames number in " + this.Name);
                }
            }

            if ((subnode = node.SelectSingleNode("Enable")) != null)
            {
                if (string.Compare(subnode.InnerText.Trim(), "true", true) == 0)
                {
                    this.Enable = true;
                }
                else
                {
                    this.Enable = false;
                }
            }

            // The comparison ignores case, so the "True" or "False" written by SaveXmlSettings
            // reads back correctly.
            if ((subnode = node.SelectSingleNode("CheckNeighbor")) != null)
            {
                if (string.Compare(subnode.InnerText.Trim(), "true", true) == 0)
                {
                    this.checkNeighbor = true;
                }
                else
                {
                    this.checkNeighbor = false;
                }
            }

            if ((subnode = node.SelectSingleNode("IgnoreStart")) != null)
            {
                ushort ignoreStart = 0;
                if (ushort.TryParse(subnode.InnerText.Trim(), out ignoreStart))
                {
                    this.ignoreStart = ignoreStart;
                }
                else
                {
                    throw new Exception("Invalid IgnoreStart number in " + this.Name);
                }
            }

            if ((subnode = node.SelectSingleNode("IgnoreEnd")) != null)
            {
                ushort ignoreEnd = 0;
                if (ushort.TryParse(subnode.InnerText.Trim(), out ignoreEnd))
                {
                    this.ignoreEnd = ignoreEnd;
                }
                else
                {
                    throw new Exception("Invalid IgnoreEnd number in " + this.Name);
                }
            }

            // DumpImage is loaded and saved here even though CopySettings does not carry it.
            if ((subnode = node.SelectSingleNode("DumpImage")) != null)
            {
                if (string.Compare(subnode.InnerText.Trim(), "true", true) == 0)
                {
                    this.dumpImage = true;
                }
                else
                {
                    this.dumpImage = false;
                }
            }
        }

        public override void SaveXmlSettings(XmlElement node)
        {
            XmlDocument doc = node.OwnerDocument;
            XmlElement ele, ele2;

            ele = doc.CreateElement(this.Name);
            node.AppendChild(ele);

            ele2 = doc.CreateElement("Enable");
            ele2.InnerText = this.IsEnable ? "true" : "false";
            ele.AppendChild(ele2);

            ele2 = doc.CreateElement("NumFrames");
            ele2.InnerText = this.numFrames.ToString();
            ele.AppendChild(ele2);

            ele2 = doc.CreateElement("Diff");
            ele2.InnerText = this.diff.ToString();
            ele.AppendChild(ele2);

            ele2 = doc.CreateElement("CheckNeighbor");
            // bool.ToString writes a capitalised "True" or "False", unlike the "true" and "false"
            // literals used for the other flags.
            ele2.InnerText = this.checkNeighbor.ToString();
            ele.AppendChild(ele2);

            ele2 = doc.CreateElement("IgnoreStart");
            ele2.InnerText = this.ignoreStart.ToString();
            ele.AppendChild(ele2);

            ele2 = doc.CreateElement("IgnoreEnd");
            ele2.InnerText = this.ignoreEnd.ToString();
            ele.AppendChild(ele2);

            ele2 = doc.CreateElement("DumpImage");
            ele2.InnerText = this.dumpImage ? "true" : "false";
            ele.AppendChild(ele2);
        }
    }
}

namespace Checks
{
    class E2EDataCheck : DifferenceCheckBase
    {
        int m_channel;

        /// <summary>
        /// fbnum 0 appends CS and 1 appends CD, giving E2EDataCheckCS or E2EDataCheckCD; any other
        /// number keeps the bare name E2EDataCheck, and the number is still stored as the channel.
        /// </summary>
        public E2EDataCheck(int fbnum)
            : base("E2EDataCheck")
        {
            m_channel = fbnum;

            if (fbnum == 0)
            {
                this.Name = this.Name + "CS";
            }
            else if (fbnum == 1)
            {
                this.Name = this.Name + "CD";
            }
            
            // These values equal the DifferenceCheckBase field defaults, so a new instance starts
            // from them either way.
            diff = 40;
            numFrames = 4;
            method = 0;
            ignoreStart = 1;
            ignoreEnd = 1;
        }

        /// <summary>
        /// base(def) already runs CopySettings and the assignments below repeat it; the channel
        /// comes from fbnum rather than from def, so one definition can be cloned for another
        /// channel.
        /// </summary>
        public E2EDataCheck(E2EDataCheck def, int fbnum)
            : base(def)
        {
            this.diff = def.diff;
            this.numFrames = def.numFrames;
            this.method = def.method;
            this.ignoreStart = def.ignoreStart;
            this.ignoreEnd = def.ignoreEnd;
            this.m_channel = fbnum;
            this.dumpImage = def.dumpImage;
        }

        public override WorkerJob CreateTest()
        {
            // The stored channel number goes to the job along with this definition.
            return new EdgeToEdgeCheck(this, this.m_channel);
        }
    }

    class LtlDataCheck : NeighborCheckBase
    {
        int m_channel;

        /// <summary>
        /// Names follow the same rule as E2EDataCheck: LTLDataCheckCS for 0, LTLDataCheckCD for 1,
        /// otherwise LTLDataCheck.
        /// </summary>
        public LtlDataCheck(int fbnum)
            : base("LTLDataCheck")
        {
            m_channel = fbnum;

            if (fbnum == 0)
            {
                this.Name = this.Name + "CS";
            }
            else if (fbnum == 1)
            {
                this.Name = this.Name + "CD";
            }

            // diff 10 and numFrames 4 replace the base defaults of 40 and 16 for this check.
            diff = 10;
            numFrames = 4;
            checkNeighbor = false;
            ignoreStart = 1;
            ignoreEnd = 1;
        }

        public LtlDataCheck(LtlDataCheck def, int fbnum)
            : base(def)
        {
            this.diff = def.diff;
            this.numFrames = def.numFrames;
            this.checkNeighbor = def.checkNeighbor;
            this.ignoreStart = def.ignoreStart;
            this.ignoreEnd = def.ignoreEnd;
            this.m_channel = fbnum;
            // dumpImage is copied here because NeighborCheckBase.CopySettings leaves it out.
            this.dumpImage = def.dumpImage;
        }

        public override WorkerJob CreateTest()
        {
            // Builds a LineToLineCheck job for the stored channel.
            return new LineToLineCheck(this, this.m_channel);
        }
    }
}
