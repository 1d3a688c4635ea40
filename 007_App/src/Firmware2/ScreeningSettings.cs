/*
 * Keeps four screening values on top of the tag held by SyncTestBase: sensitivity 8, size 50,
 * limit 250 and repeats 3 by default. Fresh instances pass DiagnosticTag.ushort_e as that tag. The
 * copy constructor copies the tag through the base, then CopyFrom copies the four values.
 */
using System.Xml;
using ConfigFiles;
using Diagnostics;

namespace Firmware2
{
    abstract class ScreeningSettings : SyncTestBase
    {
        private short sensitivity_ = 8;
        private ushort size_ = 50;
        private ushort limit_ = 250;
        private ushort repeats_ = 3;

        /// <summary>
        /// Hides SyncTestBase's GetStrategy, so through this type it returns the sensitivity, while
        /// a SyncTestBase reference still gets the stored DiagnosticTag.
        /// </summary>
        public new short GetStrategy()
        {
            return this.sensitivity_;
        }
        public void SetSensitivity(short n)
        {
            this.sensitivity_ = n;
        }
        public ushort GetSize()
        {
            return this.size_;
        }
        public void SetSize(ushort n)
        {
            this.size_ = n;
        }
        public ushort GetLimit()
        {
            return this.limit_;
        }
        public void SetLimit(ushort n)
        {
            this.limit_ = n;
        }
        public ushort GetRepeats()
        {
            return this.repeats_;
        }
        public void SetRepeats(ushort n)
        {
            this.repeats_ = n;
        }

        public ScreeningSettings(string n, bool o = true)
            : base(n, true, o, DiagnosticTag.ushort_e)
        {
        }
        public ScreeningSettings(ScreeningSettings n)
            : base(n)
        {
            CopyFrom(n);
        }

        public void CopyFrom(ScreeningSettings n)
        {
            SetSensitivity(n.GetStrategy());
            SetSize(n.GetSize());
            SetLimit(n.GetLimit());
            SetRepeats(n.GetRepeats());
        }

        /// <summary>
        /// Both XML overrides are empty and leave every field unchanged.
        /// </summary>
        public override void ReadXmlNode(XmlNode n)
        {
        }
        public override void ReadXmlElement(XmlElement n)
        {
        }
    }
}
