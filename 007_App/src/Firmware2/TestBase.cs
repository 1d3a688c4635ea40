/*
 * Stores two flags, an offset, a code and ten Max/Min pairs, each in its own field with a getter
 * and setter that accept any value. New instances get the defaults below and
 * DiagnosticTag.ushort_e as the tag kept by SyncTestBase. The copy constructor copies that base
 * state and then this class's fields through CopyFrom. Nothing here checks that a stage's Min
 * stays below its Max, and the XML overrides are empty, so these methods neither load nor save any
 * of these values.
 */
using System.Xml;
using ConfigFiles;
using Diagnostics;

namespace Firmware2
{
    abstract class TestBase : SyncTestBase
    {
        /// <summary>
        /// Both flags start false, as C# bool fields do without an initializer. isPrimary_ is
        /// exposed through GetStrategy and isSecondary_ through GetIsSecondary.
        /// </summary>
        private bool isPrimary_;
        private bool isSecondary_;
        private short offset_ = 8;
        /// <summary>
        /// Each of the ten stages defaults to the range -25 to 25. The stages are separate fields
        /// rather than an array, so adding an eleventh needs a field pair, four accessors and two
        /// CopyFrom lines.
        /// </summary>
        private int stage1Max_ = 25;
        private int stage1Min_ = -25;
        private int stage2Max_ = 25;
        private int stage2Min_ = -25;
        private int stage3Max_ = 25;
        private int stage3Min_ = -25;
        private int stage4Max_ = 25;
        private int stage4Min_ = -25;
        private int stage5Max_ = 25;
        private int stage5Min_ = -25;
        private int stage6Max_ = 25;
        private int stage6Min_ = -25;
        private int stage7Max_ = 25;
        private int stage7Min_ = -25;
        private int stage8Max_ = 25;
        private int stage8Min_ = -25;
        private int stage9Max_ = 25;
        private int stage9Min_ = -25;
        private int stage10Max_ = 25;
        private int stage10Min_ = -25;
        /// <summary>
        /// The default code is 1; as a ushort it holds 0 to 65535.
        /// </summary>
        private ushort code_ = 1;

        /// <summary>
        /// Returns isPrimary_, the flag set by SetIsPrimary. The new modifier hides
        /// SyncTestBase.GetStrategy instead of overriding it, so a SyncTestBase reference to this
        /// object returns the DiagnosticTag, while ImageCheckBase hides this member again with its
        /// contrast.
        /// </summary>
        public new bool GetStrategy()
        {
            return this.isPrimary_;
        }
        public void SetIsPrimary(bool n)
        {
            this.isPrimary_ = n;
        }
        public short GetOffset()
        {
            return this.offset_;
        }
        public void SetOffset(short n)
        {
            this.offset_ = n;
        }
        public int GetStage1Max()
        {
            return this.stage1Max_;
        }
        public void SetStage1Max(int n)
        {
            this.stage1Max_ = n;
        }
        public int GetStage1Min()
        {
            return this.stage1Min_;
        }
        public void SetStage1Min(int n)
        {
            this.stage1Min_ = n;
        }
        public int GetStage2Max()
        {
            return this.stage2Max_;
        }
        public void SetStage2Max(int n)
        {
            this.stage2Max_ = n;
        }
        public int GetStage2Min()
        {
            return this.stage2Min_;
        }
        public void SetStage2Min(int n)
        {
            this.stage2Min_ = n;
        }
        public int GetStage3Max()
        {
            return this.stage3Max_;
        }
        public void SetStage3Max(int n)
        {
            this.stage3Max_ = n;
        }
        public int GetStage3Min()
        {
            return this.stage3Min_;
        }
        public void SetStage3Min(int n)
        {
            this.stage3Min_ = n;
        }
        public int GetStage4Max()
        {
            return this.stage4Max_;
        }
        public void SetStage4Max(int n)
        {
            this.stage4Max_ = n;
        }
        public int GetStage4Min()
        {
            return this.stage4Min_;
        }
        public void SetStage4Min(int n)
        {
            this.stage4Min_ = n;
        }
        public int GetStage5Max()
        {
            return this.stage5Max_;
        }
        public void SetStage5Max(int n)
        {
            this.stage5Max_ = n;
        }
        public int GetStage5Min()
        {
            return this.stage5Min_;
        }
        public void SetStage5Min(int n)
        {
            this.stage5Min_ = n;
        }
        public int GetStage6Max()
        {
            return this.stage6Max_;
        }
        public void SetStage6Max(int n)
        {
            this.stage6Max_ = n;
        }
        public int GetStage6Min()
        {
            return this.stage6Min_;
        }
        public void SetStage6Min(int n)
        {
            this.stage6Min_ = n;
        }
        public int GetStage7Max()
        {
            return this.stage7Max_;
        }
        public void SetStage7Max(int n)
        {
            this.stage7Max_ = n;
        }
        public int GetStage7Min()
        {
            return this.stage7Min_;
        }
        public void SetStage7Min(int n)
        {
            this.stage7Min_ = n;
        }
        public int GetStage8Max()
        {
            return this.stage8Max_;
        }
        public void SetStage8Max(int n)
        {
            this.stage8Max_ = n;
        }
        public int GetStage8Min()
        {
            return this.stage8Min_;
        }
        public void SetStage8Min(int n)
        {
            this.stage8Min_ = n;
        }
        public int GetStage9Max()
        {
            return this.stage9Max_;
        }
        public void SetStage9Max(int n)
        {
            this.stage9Max_ = n;
        }
        public int GetStage9Min()
        {
            return this.stage9Min_;
        }
        public void SetStage9Min(int n)
        {
            this.stage9Min_ = n;
        }
        public int GetStage10Max()
        {
            return this.stage10Max_;
        }
        public void SetStage10Max(int n)
        {
            this.stage10Max_ = n;
        }
        public int GetStage10Min()
        {
            return this.stage10Min_;
        }
        public void SetStage10Min(int n)
        {
            this.stage10Min_ = n;
        }
        public ushort GetCode()
        {
            return this.code_;
        }
        public void SetCode(ushort n)
        {
            this.code_ = n;
        }
        public bool GetIsSecondary()
        {
            return this.isSecondary_;
        }
        public void SetIsSecondary(bool n)
        {
            this.isSecondary_ = n;
        }

        /// <summary>
        /// Passes the name as the base's first value, true as its second, o as its third, and
        /// DiagnosticTag.ushort_e as the tag.
        /// </summary>
        public TestBase(string n, bool o = true)
            : base(n, true, o, DiagnosticTag.ushort_e)
        {
        }
        /// <summary>
        /// The base copy constructor copies the inherited state and the tag before CopyFrom copies
        /// this class's fields.
        /// </summary>
        public TestBase(TestBase n)
            : base(n)
        {
            CopyFrom(n);
        }

        /// <summary>
        /// Copies all 24 fields declared here: the primary flag, the offset, the ten Max values,
        /// the ten Min values, the code and the secondary flag. The order has no effect because
        /// each setter writes one field and reads no other, so the Max and Min values can be copied
        /// in separate runs.
        /// </summary>
        public void CopyFrom(TestBase n)
        {
            // n.GetStrategy() binds to this class's bool member because n is typed TestBase, so
            // the primary flag is copied, not the base tag.
            SetIsPrimary(n.GetStrategy());
            SetOffset(n.GetOffset());
            SetStage1Max(n.GetStage1Max());
            SetStage2Max(n.GetStage2Max());
            SetStage3Max(n.GetStage3Max());
            SetStage4Max(n.GetStage4Max());
            SetStage5Max(n.GetStage5Max());
            SetStage6Max(n.GetStage6Max());
            SetStage7Max(n.GetStage7Max());
            SetStage8Max(n.GetStage8Max());
            SetStage9Max(n.GetStage9Max());
            SetStage10Max(n.GetStage10Max());
            SetStage1Min(n.GetStage1Min());
            SetStage2Min(n.GetStage2Min());
            SetStage3Min(n.GetStage3Min());
            SetStage4Min(n.GetStage4Min());
            SetStage5Min(n.GetStage5Min());
            SetStage6Min(n.GetStage6Min());
            SetStage7Min(n.GetStage7Min());
            SetStage8Min(n.GetStage8Min());
            SetStage9Min(n.GetStage9Min());
            SetStage10Min(n.GetStage10Min());
            SetCode(n.GetCode());
            SetIsSecondary(n.GetIsSecondary());
        }

        /// <summary>
        /// Empty XML overrides: reading a node or element changes no field here and skips the base
        /// implementation.
        /// </summary>
        public override void ReadXmlNode(XmlNode n)
        {
        }
        public override void ReadXmlElement(XmlElement n)
        {
        }
    }
}
