/*
 * Holds Diff, NumFrames, CheckNeighbor and the IgnoreStart and IgnoreEnd counts for derived
 * checks, and moves them between objects and XML. Derived constructors preset values. The copy
 * constructor runs the base copy and then CopyFrom. LoadSettings overwrites only the fields whose
 * element exists, and SaveSettings writes each field under a root named by a(). Active is not
 * copied, loaded or saved here.
 */
using System;
using System.Xml;
using Capture;
using App.FlashImage;

namespace DiagnosticTests
{
    abstract class DiffCheckBase : ChannelProfiles.TestConfigBase
    {
        #region "Attributes"

        /// <summary>
        /// These defaults hold until a constructor, CopyFrom or LoadSettings overwrites them;
        /// LtlDataCheck, for example, sets Diff to 10 and NumFrames to 4.
        /// </summary>
        public ushort Diff = 40;
        public ushort NumFrames = 16;
        public bool CheckNeighbor = false;
        /// <summary>
        /// These are int fields, but LoadSettings parses them as ushort, so loaded values fall in 0
        /// to 65535 and negative text throws.
        /// </summary>
        public int IgnoreStart = 1;
        public int IgnoreEnd = 1;
        public bool Active = true;

        #endregion

        #region Default Constructor

        public DiffCheckBase(string name, bool enable = true)
            : base(name, true, enable, (SensorError)16)
        {
        }

        #endregion

        #region Copy Constructor

        public DiffCheckBase(DiffCheckBase source)
            : base(source)
        {
            this.CopyFrom(source);
        }

        /// <summary>
        /// Copies the five settings fields from source. The copy constructor calls it only after
        /// the base copy constructor has run.
        /// </summary>
        public void CopyFrom(DiffCheckBase source)
        {
            Diff = source.Diff;
            NumFrames = source.NumFrames;
            CheckNeighbor = source.CheckNeighbor;
            IgnoreStart = source.IgnoreStart;
            IgnoreEnd = source.IgnoreEnd;
        }
        #endregion

        #region Overrides IXmlHandler Method

        /// <summary>
        /// Each element is optional, and a missing one keeps the current value. A number that fails
        /// to parse throws, and fields read before it keep their new values: a bad IgnoreEnd leaves
        /// Diff and NumFrames already updated.
        /// </summary>
        public override void LoadSettings(XmlNode node)
        {
            XmlNode child = node.SelectSingleNode("Diff");
            if (child != null)
            {
                ushort value;
                // TryParse on the trimmed text accepts 0 to 65535; text such as -5 or 70000 throws
                // with a() in the message.
                if (ushort.TryParse(child.InnerText.Trim(), out value))
                {
                    this.Diff = value;
                }
                else
                {
                    throw new Exception("Invalid Diff number in " + this.a());
                }
            }
            child = node.SelectSingleNode("NumFrames");
            if (child != null)
            {
                ushort value;
                if (ushort.TryParse(child.InnerText.Trim(), out value))
                {
                    this.NumFrames = value;
                }
                else
                {
                    throw new Exception("Invalid NumFrames number in " + this.a());
                }
            }

            child = node.SelectSingleNode("Enable");
            if (child != null)
            {
                // The compare ignores case, so True or TRUE passes true to A; any other text,
                // including empty, passes false.
                if (string.Compare(child.InnerText.Trim(), "true", true) == 0)
                {
                    this.A(true);
                }
                else
                {
                    this.A(false);
                }
            }

            child = node.SelectSingleNode("CheckNeighbor");
            if (child != null)
            {
                // SaveSettings writes this flag with bool.ToString as True or False, and this
                // case-insensitive compare reads either back correctly.
                if (string.Compare(child.InnerText.Trim(), "true", true) == 0)
                {
                    this.CheckNeighbor = true;
                }
                else
                {
                    this.CheckNeighbor = false;
                }
            }

            child = node.SelectSingleNode("IgnoreStart");
            if (child != null)
            {
                ushort value;
                if (ushort.TryParse(child.InnerText.Trim(), out value))
                {
                    this.IgnoreStart = value;
                }
                else
                {
                    throw new Exception("Invalid IgnoreStart number in " + this.a());
                }
            }
            child = node.SelectSingleNode("IgnoreEnd");
            if (child != null)
            {
                ushort value;
                if (ushort.TryParse(child.InnerText.Trim(), out value))
                {
                    this.IgnoreEnd = value;
                }
                else
                {
                    throw new Exception("Invalid IgnoreEnd number in " + this.a());
                }
            }
        }

        /// <summary>
        /// Writes Enable from B() and each setting as text. The order differs from LoadSettings,
        /// but SelectSingleNode finds children by name, so order has no effect.
        /// </summary>
        public override void SaveSettings(XmlElement parent)
        {
            XmlDocument doc = parent.OwnerDocument;
            XmlElement child;
            XmlElement root = doc.CreateElement(this.a());
            parent.AppendChild(root);

            child = doc.CreateElement("Enable");
            child.InnerText = (this.B() ? "true" : "false");
            root.AppendChild(child);
            child = doc.CreateElement("NumFrames");
            child.InnerText = this.NumFrames.ToString();
            root.AppendChild(child);
            child = doc.CreateElement("Diff");
            child.InnerText = this.Diff.ToString();
            root.AppendChild(child);
            child = doc.CreateElement("CheckNeighbor");
            child.InnerText = this.CheckNeighbor.ToString();
            root.AppendChild(child);
            child = doc.CreateElement("IgnoreStart");
            child.InnerText = this.IgnoreStart.ToString();
            root.AppendChild(child);
            child = doc.CreateElement("IgnoreEnd");
            child.InnerText = this.IgnoreEnd.ToString();
            root.AppendChild(child);
        }

        #endregion
    }
}
