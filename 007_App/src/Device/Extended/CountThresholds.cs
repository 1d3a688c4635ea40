/*
 * Abstract check base that holds a count limit, a width limit, two enable flags and slope limits,
 * all passed to CheckBase with ErrorCode.ThresholdFail. The slope limits come in upper/lower pairs
 * for four cd channels, four cs channels and two pt channels, each pair defaulting to 25 and -25.
 * They are reached through the numbered StepNUp and StepNDown accessors. A copy is built by
 * letting CheckBase copy its part and then running CopyFrom over every field.
 */
using System.Xml;

using CheckFramework;
using Hardware.Layouts;

namespace Device.Extended
{
    internal abstract class CountThresholds : CheckBase
    {
        /// <summary>
        /// Read and written through Offset; the default is 8.
        /// </summary>
        private short cnt_limit = 8;
        /// <summary>
        /// Step1 to Step4 map to cd channels 1 to 4, Step5 to Step8 map to cs channels 1 to 4, and
        /// Step9 and Step10 map to pt channels 1 and 2. For example, Step6Down reads
        /// cs_slope_ch2_LowerBound.
        /// </summary>
        private int cd_slope_ch1_UpperBound = 25;
        /// <summary>
        /// Lower bounds are signed, so each default window runs from -25 to 25 around zero.
        /// </summary>
        private int cd_slope_ch1_LowerBound = -25;
        private int cd_slope_ch2_UpperBound = 25;
        private int cd_slope_ch2_LowerBound = -25;

        private int cd_slope_ch3_UpperBound = 25;
        private int cd_slope_ch3_LowerBound = -25;
        private int cd_slope_ch4_UpperBound = 25;
        private int cd_slope_ch4_LowerBound = -25;

        private int cs_slope_ch1_UpperBound = 25;
        private int cs_slope_ch1_LowerBound = -25;
        private int cs_slope_ch2_UpperBound = 25;
        private int cs_slope_ch2_LowerBound = -25;

        private int cs_slope_ch3_UpperBound = 25;
        private int cs_slope_ch3_LowerBound = -25;
        private int cs_slope_ch4_UpperBound = 25;
        private int cs_slope_ch4_LowerBound = -25;


        private int pt_slope_ch1_UpperBound = 25;
        private int pt_slope_ch1_LowerBound = -25;
        private int pt_slope_ch2_UpperBound = 25;
        private int pt_slope_ch2_LowerBound = -25;

        /// <summary>
        /// Both flags start false. cd_max_enable is read by GetDefinition and set by Strict;
        /// cd_min_enable is read and set by Enabled.
        /// </summary>
        private bool cd_max_enable;
        private bool cd_min_enable;

        /// <summary>
        /// Read and written through Multiplier; the default is 1.
        /// </summary>
        private ushort width_limit = 1;

        /// <summary>
        /// Returns cd_max_enable. Because it is declared with new, it hides the inherited
        /// GetDefinition, so only callers typed as CountThresholds or a subclass reach it.
        /// </summary>
        public new bool GetDefinition()
        {
            return this.cd_max_enable;
        }

        /// <summary>
        /// Setter paired with GetDefinition; there is no getter named Strict.
        /// </summary>
        public void Strict(bool t)
        {
            this.cd_max_enable = t;
        }

        /// <summary>
        /// Offset names both the getter and the setter; which one runs depends on whether a short
        /// is passed.
        /// </summary>
        public short Offset()
        {
            return cnt_limit;
        }

        public void Offset(short t)
        {
            this.cnt_limit = t;
        }

        public int Step1Up()
        {
            return this.cd_slope_ch1_UpperBound;
        }

        public void Step1Up(int t)
        {
            this.cd_slope_ch1_UpperBound = t;
        }

        public int Step1Down()
        {
            return this.cd_slope_ch1_LowerBound;
        }

        public void Step1Down(int t)
        {
            this.cd_slope_ch1_LowerBound = t;
        }
        public int Step2Up()
        {
            return this.cd_slope_ch2_UpperBound;
        }

        public void Step2Up(int t)
        {
            this.cd_slope_ch2_UpperBound = t;
        }

        public int Step2Down()
        {
            return this.cd_slope_ch2_LowerBound;
        }

        public void Step2Down(int t)
        {
            this.cd_slope_ch2_LowerBound = t;
        }
        public int Step3Up()
        {
            return this.cd_slope_ch3_UpperBound;
        }

        public void Step3Up(int t)
        {
            this.cd_slope_ch3_UpperBound = t;
        }

        public int Step3Down()
        {
            return this.cd_slope_ch3_LowerBound;
        }

        public void Step3Down(int t)
        {
            this.cd_slope_ch3_LowerBound = t;
        }
        public int Step4Up()
        {
            return this.cd_slope_ch4_UpperBound;
        }

        public void Step4Up(int t)
        {
            this.cd_slope_ch4_UpperBound = t;
        }

        public int Step4Down()
        {
            return this.cd_slope_ch4_LowerBound;
        }

        public void Step4Down(int t)
        {
            this.cd_slope_ch4_LowerBound = t;
        }
        /// <summary>
        /// Step5 starts the cs group, so these accessors use the cs_slope fields, not the cd ones.
        /// </summary>
        public int Step5Up()
        {
            return this.cs_slope_ch1_UpperBound;
        }

        public void Step5Up(int t)
        {
            this.cs_slope_ch1_UpperBound = t;
        }

        public int Step5Down()
        {
            return this.cs_slope_ch1_LowerBound;
        }

        public void Step5Down(int t)
        {
            this.cs_slope_ch1_LowerBound = t;
        }
        public int Step6Up()
        {
            return this.cs_slope_ch2_UpperBound;
        }

        public void Step6Up(int t)
        {
            this.cs_slope_ch2_UpperBound = t;
        }

        public int Step6Down()
        {
            return this.cs_slope_ch2_LowerBound;
        }

        public void Step6Down(int t)
        {
            this.cs_slope_ch2_LowerBound = t;
        }
        public int Step7Up()
        {
            return this.cs_slope_ch3_UpperBound;
        }

        public void Step7Up(int t)
        {
            this.cs_slope_ch3_UpperBound = t;
        }

        public int Step7Down()
        {
            return this.cs_slope_ch3_LowerBound;
        }

        public void Step7Down(int t)
        {
            this.cs_slope_ch3_LowerBound = t;
        }
        public int Step8Up()
        {
            return this.cs_slope_ch4_UpperBound;
        }

        public void Step8Up(int t)
        {
            this.cs_slope_ch4_UpperBound = t;
        }

        public int Step8Down()
        {
            return this.cs_slope_ch4_LowerBound;
        }

        public void Step8Down(int t)
        {
            this.cs_slope_ch4_LowerBound = t;
        }
        /// <summary>
        /// Step9 and Step10 cover only two pt channels, so pt has four slope fields against eight
        /// each for cd and cs.
        /// </summary>
        public int Step9Up()
        {
            return this.pt_slope_ch1_UpperBound;
        }

        public void Step9Up(int t)
        {
            this.pt_slope_ch1_UpperBound = t;
        }

        public int Step9Down()
        {
            return this.pt_slope_ch1_LowerBound;
        }

        public void Step9Down(int t)
        {
            this.pt_slope_ch1_LowerBound = t;
        }
        public int Step10Up()
        {
            return this.pt_slope_ch2_UpperBound;
        }

        public void Step10Up(int t)
        {
            this.pt_slope_ch2_UpperBound = t;
        }

        public int Step10Down()
        {
            return this.pt_slope_ch2_LowerBound;
        }

        public void Step10Down(int t)
        {
            this.pt_slope_ch2_LowerBound = t;
        }

        public ushort Multiplier()
        {
            return this.width_limit;
        }

        public void Multiplier(ushort t)
        {
            this.width_limit = t;
        }

        /// <summary>
        /// Reads cd_min_enable, the counterpart of the flag that GetDefinition returns.
        /// </summary>
        public bool Enabled()
        {
            return this.cd_min_enable;
        }

        public void Enabled(bool t)
        {
            this.cd_min_enable = t;
        }

        /// <summary>
        /// Passes the name t and flag u to CheckBase together with a fixed true and
        /// ErrorCode.ThresholdFail; every limit keeps its field default.
        /// </summary>
        public CountThresholds(string t, bool u = true)
            : base(t, true, u, ErrorCode.ThresholdFail)
        {
        }

        /// <summary>
        /// CheckBase copies its own state in base(t) before CopyFrom copies the limits, so the new
        /// check matches t field by field.
        /// </summary>
        public CountThresholds(CountThresholds t)
            : base(t)
        {
            this.CopyFrom(t);
        }

        /// <summary>
        /// Copies all 24 values: the strict flag, offset, ten upper and ten lower bounds,
        /// multiplier and enable flag. Each value goes to its own field, so the order of the calls
        /// does not matter. A field added to the class but not copied here would keep its default
        /// in copies.
        /// </summary>
        public void CopyFrom(CountThresholds t)
        {
            this.Strict(t.GetDefinition());
            this.Offset(t.Offset());
            this.Step1Up(t.Step1Up());
            this.Step2Up(t.Step2Up());
            this.Step3Up(t.Step3Up());
            this.Step4Up(t.Step4Up());
            this.Step5Up(t.Step5Up());
            this.Step6Up(t.Step6Up());
            this.Step7Up(t.Step7Up());
            this.Step8Up(t.Step8Up());
            this.Step9Up(t.Step9Up());
            this.Step10Up(t.Step10Up());
            this.Step1Down(t.Step1Down());
            this.Step2Down(t.Step2Down());
            this.Step3Down(t.Step3Down());
            this.Step4Down(t.Step4Down());
            this.Step5Down(t.Step5Down());
            this.Step6Down(t.Step6Down());
            this.Step7Down(t.Step7Down());
            this.Step8Down(t.Step8Down());
            this.Step9Down(t.Step9Down());
            this.Step10Down(t.Step10Down());
            this.Multiplier(t.Multiplier());
            this.Enabled(t.Enabled());
            return;
        }
        public override void LoadXmlSettings(XmlNode t)
        {
        }

        public override void SaveXmlSettings(XmlElement t)
        {
        }
    }
}
