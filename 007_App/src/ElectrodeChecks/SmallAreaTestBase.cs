/*
 * Holds the small-area check settings: a sample count, minimum and maximum pixel counts, and a
 * step. CopyFrom copies them, and they are never read from or written to XML.
 */
using System.Xml;
using Acquisition;
using App.Sync;

namespace ElectrodeChecks
{
    abstract class SmallAreaTestBase : CheckBase
    {
        private short m_sampleCount = 8;
        private ushort m_minPixels = 50;
        private ushort m_maxPixels = 250;
        private ushort m_step = 3;

        /// <summary>
        /// Returns the sample count, hiding rather than overriding any inherited Settings. The
        /// setters store values unchecked, so a minimum above the maximum is kept as given.
        /// </summary>
        public new short Settings() { return m_sampleCount; }
        public void SetSampleCount(short value) { m_sampleCount = value; }
        public ushort GetMinPixels() { return m_minPixels; }
        public void SetMinPixels(ushort value) { m_minPixels = value; }
        public ushort GetMaxPixels() { return m_maxPixels; }
        public void SetMaxPixels(ushort value) { m_maxPixels = value; }
        public ushort GetStep() { return m_step; }
        public void SetStep(ushort value) { m_step = value; }

        public SmallAreaTestBase(string name, bool enabled = true) : base(name, true, enabled, LineMode.C_LINE)
        {
        }
        public SmallAreaTestBase(SmallAreaTestBase p)
            : base(p)
        {
            CopyFrom(p);
        }

        /// <summary>
        /// Copies all four values from p; the copy constructor calls it after the base copy has
        /// run.
        /// </summary>
        public void CopyFrom(SmallAreaTestBase p)
        {
            this.SetSampleCount(p.Settings());
            this.SetMinPixels(p.GetMinPixels());
            this.SetMaxPixels(p.GetMaxPixels());
            this.SetStep(p.GetStep());
        }
        public override void ReadXml(System.Xml.XmlNode n) { }
        public override void WriteXml(System.Xml.XmlElement n) { }
    }
}
