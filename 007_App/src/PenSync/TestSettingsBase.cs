/*
 * Serves as an abstract base for test settings, holding an enabled flag, a priority, ten Max/Min
 * pass windows, a sample count and an averaging flag. Priority starts at 8, every window at -25 to
 * 25 and the sample count at 1. The copy constructor lets the base copy its own state and then
 * calls CopyFrom for the fields declared here. The XML hooks do nothing, so values come only from
 * the defaults, the setters or a copy.
 */
using System;
using System.Xml;
using Axis.Config;
using B;

namespace PenSync {
    abstract class TestSettingsBase : SyncTestBase {

        #region Properties

        public bool IsEnabled
        { get { return isEnabled; } set { isEnabled = value; } }

        public short Priority
        { get { return priority; } set { priority = value; } }

        /// <summary>
        /// Each pass has a Max and a Min. The setters store values unchecked, so keeping each Min
        /// at or below its Max is left to callers.
        /// </summary>
        public Int32 Pass1Max
        { get { return pass1Max; } set { pass1Max = value; } }

        public Int32 Pass1Min
        { get { return pass1Min; } set { pass1Min = value; } }

        public Int32 Pass2Max
        { get { return pass2Max; } set { pass2Max = value; } }

        public Int32 Pass2Min
        { get { return pass2Min; } set { pass2Min = value; } }

        public Int32 Pass3Max
        { get { return pass3Max; } set { pass3Max = value; } }

        public Int32 Pass3Min
        { get { return pass3Min; } set { pass3Min = value; } }

        public Int32 Pass4Max
        { get { return pass4Max; } set { pass4Max = value; } }

        public Int32 Pass4Min
        { get { return pass4Min; } set { pass4Min = value; } }

        public Int32 Pass5Max
        { get { return pass5Max; } set { pass5Max = value; } }

        public Int32 Pass5Min
        { get { return pass5Min; } set { pass5Min = value; } }

        public Int32 Pass6Max
        { get { return pass6Max; } set { pass6Max = value; } }

        public Int32 Pass6Min
        { get { return pass6Min; } set { pass6Min = value; } }

        public Int32 Pass7Max
        { get { return pass7Max; } set { pass7Max = value; } }

        public Int32 Pass7Min
        { get { return pass7Min; } set { pass7Min = value; } }

        public Int32 Pass8Max
        { get { return pass8Max; } set { pass8Max = value; } }

        public Int32 Pass8Min
        { get { return pass8Min; } set { pass8Min = value; } }

        public Int32 Pass9Max
        { get { return pass9Max; } set { pass9Max = value; } }

        public Int32 Pass9Min
        { get { return pass9Min; } set { pass9Min = value; } }

        public Int32 Pass10Max
        { get { return pass10Max; } set { pass10Max = value; } }

        public Int32 Pass10Min
        { get { return pass10Min; } set { pass10Min = value; } }

        /// <summary>
        /// Stored as given, so zero is accepted, and nothing here reads it.
        /// </summary>
        public ushort SampleCount
        { get { return sampleCount; } set { sampleCount = value; } }

        public bool IsAveraged
        {get { return isAveraged; } set { isAveraged = value; } }

        #endregion

        #region Fields

        bool isEnabled;
        bool isAveraged;
        /// <summary>
        /// Priority starts at 8, and each pass window starts at -25 to 25 until it is set or
        /// copied.
        /// </summary>
        short priority = 8;

        Int32 pass1Max = 25;
        Int32 pass1Min = -25;
        Int32 pass2Max = 25;
        Int32 pass2Min = -25;
        Int32 pass3Max = 25;
        Int32 pass3Min = -25;
        Int32 pass4Max = 25;
        Int32 pass4Min = -25;
        Int32 pass5Max = 25;
        Int32 pass5Min = -25;
        Int32 pass6Max = 25;
        Int32 pass6Min = -25;
        Int32 pass7Max = 25;
        Int32 pass7Min = -25;
        Int32 pass8Max = 25;
        Int32 pass8Min = -25;
        Int32 pass9Max = 25;
        Int32 pass9Min = -25;
        Int32 pass10Max = 25;
        Int32 pass10Min = -25;
        ushort sampleCount = 1;

        #endregion

        #region Constructors

        /// <summary>
        /// Unlike DiscoveryTest, bCSNeeded defaults to true here; the second base argument is fixed
        /// at true and the mode at PenMode.Default.
        /// </summary>
        public TestSettingsBase(string strID, bool bCSNeeded = true) : base(strID, true, bCSNeeded, PenMode.Default) {

        }

        /// <summary>
        /// base(testCal) copies the inherited state first, and CopyFrom then copies this class's
        /// fields.
        /// </summary>
        public TestSettingsBase(TestSettingsBase testCal) : base(testCal) {
            this.CopyFrom(testCal);
        }

        #endregion

        /// <summary>
        /// Copies all 24 properties declared here but no base-class state, so calling it alone
        /// leaves inherited fields unchanged. A new property must be added here, or copies will
        /// keep its default.
        /// </summary>
        public void CopyFrom(TestSettingsBase from) {
            this.IsEnabled = from.IsEnabled;
            this.Priority = from.Priority;
            this.Pass1Max = from.Pass1Max;
            this.Pass2Max = from.Pass2Max;
            this.Pass3Max = from.Pass3Max;
            this.Pass4Max = from.Pass4Max;
            this.Pass5Max = from.Pass5Max;
            this.Pass6Max = from.Pass6Max;
            this.Pass7Max = from.Pass7Max;
            this.Pass8Max = from.Pass8Max;
            this.Pass9Max = from.Pass9Max;
            this.Pass10Max = from.Pass10Max;
            this.Pass1Min = from.Pass1Min;
            this.Pass2Min = from.Pass2Min;
            this.Pass3Min = from.Pass3Min;
            this.Pass4Min = from.Pass4Min;
            this.Pass5Min = from.Pass5Min;
            this.Pass6Min = from.Pass6Min;
            this.Pass7Min = from.Pass7Min;
            this.Pass8Min = from.Pass8Min;
            this.Pass9Min = from.Pass9Min;
            this.Pass10Min = from.Pass10Min;
            this.SampleCount = from.SampleCount;
            this.IsAveraged = from.IsAveraged;
        }

        #region XMLSerialization

        /// <summary>
        /// These overrides are empty and do not call the base versions, so XML applied through them
        /// leaves every setting unchanged.
        /// </summary>
        override public void ApplyXmlNode (XmlNode node) {
        }
        override public void ApplyXmlElement(XmlElement node) {
        }

        #endregion
    }
}
