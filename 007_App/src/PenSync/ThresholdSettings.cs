/*
 * Serves as an abstract base holding a start level, a limit, a maximum limit and a repeat count,
 * which default to 8, 50, 250 and 3. The copy constructor lets the base copy its state and then
 * calls CopyFrom. The setters store values unchecked, so Limit may exceed MaxLimit. The XML hooks
 * return at once, so XML changes none of these fields.
 */
using System.Xml;
using Axis.Config;
using B;

namespace PenSync {
    abstract class ThresholdSettings : SyncTestBase {

        #region Properties

        public short StartLevel { get { return startLevel; } set { startLevel = value; } }
        public ushort Limit { get { return limit; } set { limit = value; } }
        public ushort MaxLimit { get { return maxLimit; } set { maxLimit = value; } }
        public ushort Repeats { get { return repeats; } set { repeats = value; } }

        #endregion

        #region Fields

        short startLevel = 8;
        ushort limit = 50;
        ushort maxLimit = 250;
        ushort repeats = 3;


        #endregion

        #region Constructor

        public ThresholdSettings(string strID, bool bCSNeeded = true) : base(strID, true, bCSNeeded, PenMode.Default) {
        }

        public ThresholdSettings(ThresholdSettings testCal) : base(testCal) {
            this.CopyFrom(testCal);
        }

        #endregion
        /// <summary>
        /// Copies only the four fields declared here; inherited state comes from base(testCal) in
        /// the copy constructor.
        /// </summary>
        public void CopyFrom(ThresholdSettings from) {
            this.StartLevel = from.StartLevel;
            this.Limit = from.Limit;
            this.MaxLimit = from.MaxLimit;
            this.Repeats = from.Repeats;
        }

        #region ReadXML

        override public void ApplyXmlNode (XmlNode node) {
            return;
        }
        override public void ApplyXmlElement(XmlElement node) {
            return;
        }

        #endregion
    }
}
