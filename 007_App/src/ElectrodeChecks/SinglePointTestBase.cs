/*
 * Holds the shared settings for single-point checks: an active flag, a calibrated flag, a sample
 * count, a channel and twenty signed thresholds, each with its own getter and setter. Concrete
 * checks derive from it and build their job in Factory. The copy constructor runs the base copy
 * and then CopyFrom, which copies each of these values one at a time. The XML methods read and
 * write none of them.
 */
using System.Xml;
using Acquisition;
using App.Sync;

namespace ElectrodeChecks
{
    abstract class SinglePointTestBase : CheckBase
    {
        private bool m_active;
        private bool m_calibrated;
        /// <summary>
        /// Defaults are eight samples and channel 1; the active and calibrated flags start false.
        /// </summary>
        private short m_sampleCount = 8;
        /// <summary>
        /// Thresholds alternate in sign by default: odd-numbered ones are +25 and even-numbered
        /// ones -25, so 01 is 25, 02 is -25 and 20 is -25. The setters store any int with no range
        /// or sign check.
        /// </summary>
        private int m_threshold01 = 25;
        private int m_threshold02 = -25;
        private int m_threshold03 = 25;
        private int m_threshold04 = -25;
        private int m_threshold05 = 25;
        private int m_threshold06 = -25;
        private int m_threshold07 = 25;
        private int m_threshold08 = -25;
        private int m_threshold09 = 25;
        private int m_threshold10 = -25;
        private int m_threshold11 = 25;
        private int m_threshold12 = -25;
        private int m_threshold13 = 25;
        private int m_threshold14 = -25;
        private int m_threshold15 = 25;
        private int m_threshold16 = -25;
        private int m_threshold17 = 25;
        private int m_threshold18 = -25;
        private int m_threshold19 = 25;
        private int m_threshold20 = -25;
        /// <summary>
        /// Channel starts at 1; SetChannel stores any ushort, including 0.
        /// </summary>
        private ushort m_channel = 1;

        /// <summary>
        /// Returns the active flag, the counterpart of SetActive. The new modifier hides an
        /// inherited Settings instead of overriding it, so a call through a base-class reference
        /// does not reach this method.
        /// </summary>
        public new bool Settings() { return m_active; }
        public void SetActive(bool value) { m_active = value; }
        /// <summary>
        /// SetSampleCount stores the short unchecked, so zero or negative counts are kept as given.
        /// </summary>
        public short GetSampleCount() { return m_sampleCount; }
        public void SetSampleCount(short value) { m_sampleCount = value; }
        public int GetThreshold01() { return m_threshold01; }
        public void SetThreshold01(int value) { m_threshold01 = value; }
        public int GetThreshold02() { return m_threshold02; }
        public void SetThreshold02(int value) { m_threshold02 = value; }
        public int GetThreshold03() { return m_threshold03; }
        public void SetThreshold03(int value) { m_threshold03 = value; }
        public int GetThreshold04() { return m_threshold04; }
        public void SetThreshold04(int value) { m_threshold04 = value; }
        public int GetThreshold05() { return m_threshold05; }
        public void SetThreshold05(int value) { m_threshold05 = value; }
        public int GetThreshold06() { return m_threshold06; }
        public void SetThreshold06(int value) { m_threshold06 = value; }
        public int GetThreshold07() { return m_threshold07; }
        public void SetThreshold07(int value) { m_threshold07 = value; }
        public int GetThreshold08() { return m_threshold08; }
        public void SetThreshold08(int value) { m_threshold08 = value; }
        public int GetThreshold09() { return m_threshold09; }
        public void SetThreshold09(int value) { m_threshold09 = value; }
        public int GetThreshold10() { return m_threshold10; }
        public void SetThreshold10(int value) { m_threshold10 = value; }
        public int GetThreshold11() { return m_threshold11; }
        public void SetThreshold11(int value) { m_threshold11 = value; }
        public int GetThreshold12() { return m_threshold12; }
        public void SetThreshold12(int value) { m_threshold12 = value; }
        public int GetThreshold13() { return m_threshold13; }
        public void SetThreshold13(int value) { m_threshold13 = value; }
        public int GetThreshold14() { return m_threshold14; }
        public void SetThreshold14(int value) { m_threshold14 = value; }
        public int GetThreshold15() { return m_threshold15; }
        public void SetThreshold15(int value) { m_threshold15 = value; }
        public int GetThreshold16() { return m_threshold16; }
        public void SetThreshold16(int value) { m_threshold16 = value; }
        public int GetThreshold17() { return m_threshold17; }
        public void SetThreshold17(int value) { m_threshold17 = value; }
        public int GetThreshold18() { return m_threshold18; }
        public void SetThreshold18(int value) { m_threshold18 = value; }
        public int GetThreshold19() { return m_threshold19; }
        public void SetThreshold19(int value) { m_threshold19 = value; }
        public int GetThreshold20() { return m_threshold20; }
        public void SetThreshold20(int value) { m_threshold20 = value; }
        public ushort GetChannel() { return m_channel; }
        public void SetChannel(ushort value) { m_channel = value; }
        public bool GetCalibrated() { return m_calibrated; }
        public void SetCalibrated(bool value) { m_calibrated = value; }

        /// <summary>
        /// Passes true and C_LINE to the base for every derived check; the fields keep their
        /// initialiser defaults.
        /// </summary>
        public SinglePointTestBase(string name, bool enabled = true) : base(name, true, enabled, LineMode.C_LINE)
        {
        }
        public SinglePointTestBase(SinglePointTestBase p)
            : base(p)
        {
            // Field initialisers have already run at this point, so CopyFrom overwrites the
            // defaults with p's values.
            CopyFrom(p);
        }

        /// <summary>
        /// Copies all twenty-four values of this class from p, reading the active flag through
        /// Settings. Because it is public, it can also refresh an existing object in place. State
        /// held by CheckBase is not copied here. A null p throws on the first read.
        /// </summary>
        public void CopyFrom(SinglePointTestBase p)
        {
            this.SetActive(p.Settings());
            this.SetSampleCount(p.GetSampleCount());
            this.SetThreshold01(p.GetThreshold01());
            this.SetThreshold02(p.GetThreshold02());
            this.SetThreshold03(p.GetThreshold03());
            this.SetThreshold04(p.GetThreshold04());
            this.SetThreshold05(p.GetThreshold05());
            this.SetThreshold06(p.GetThreshold06());
            this.SetThreshold07(p.GetThreshold07());
            this.SetThreshold08(p.GetThreshold08());
            this.SetThreshold09(p.GetThreshold09());
            this.SetThreshold10(p.GetThreshold10());
            this.SetThreshold11(p.GetThreshold11());
            this.SetThreshold12(p.GetThreshold12());
            this.SetThreshold13(p.GetThreshold13());
            this.SetThreshold14(p.GetThreshold14());
            this.SetThreshold15(p.GetThreshold15());
            this.SetThreshold16(p.GetThreshold16());
            this.SetThreshold17(p.GetThreshold17());
            this.SetThreshold18(p.GetThreshold18());
            this.SetThreshold19(p.GetThreshold19());
            this.SetThreshold20(p.GetThreshold20());
            this.SetChannel(p.GetChannel());
            this.SetCalibrated(p.GetCalibrated());
        }
        /// <summary>
        /// Both XML methods are empty, so none of these values are written to or restored from XML
        /// through them.
        /// </summary>
        public override void ReadXml(System.Xml.XmlNode n) { }
        public override void WriteXml(System.Xml.XmlElement n) { }
    }
}
