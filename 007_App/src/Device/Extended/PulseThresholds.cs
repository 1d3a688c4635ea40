/*
 * Abstract check base holding signed channel limits for cd, cs and pt, x and y limits for pt and
 * cd, one cs x limit, and one unsigned value returned by GetDefinition. All of these are passed to
 * CheckBase with ErrorCode.ThresholdFail. The accessor names do not follow the field names, so the
 * pairing below is the only link between them. A copy runs base(t) and then CopyFrom over all 16
 * values.
 */
using System.Xml;

using System.Windows.Forms;

using CheckFramework;
using Hardware.Layouts;


namespace Device.Extended
{
    internal abstract class PulseThresholds : CheckBase
    {
        /// <summary>
        /// Read by GetDefinition and set by SampleCount; the default is 128.
        /// </summary>
        private ushort pt_MinMax_Area = 128;

        /// <summary>
        /// UpperLimit/LowerLimit use cd_Ch (±60), UpperBias/LowerBias use cs_Ch (±50) and
        /// UpperGain/LowerGain use pt_Ch (±60).
        /// </summary>
        private short cd_Ch_MaxLimit = 60;
        private short cd_Ch_MinLimit = -60;
        private short cs_Ch_MaxLimit = 50;
        private short cs_Ch_MinLimit = -50;
        private short pt_Ch_MaxLimit = 60;
        private short pt_Ch_MinLimit = -60;

        /// <summary>
        /// UpperOffset/LowerOffset use pt_x and UpperSpan/LowerSpan use pt_y. Both Min defaults are
        /// +40 like the Max ones, rather than negated as the channel limits are.
        /// </summary>
        private short pt_x_Max = 40;
        private short pt_x_Min = 40;
        private short pt_y_Max = 40;
        private short pt_y_Min = 40;

        /// <summary>
        /// UpperSkew/LowerSkew use cd_x (40) and UpperRange/LowerRange use cd_y (60).
        /// </summary>
        private short cd_x_Max = 40;
        private short cd_x_Min = 40;
        private short cd_y_Max = 60;
        private short cd_y_Min = 60;

        /// <summary>
        /// Used by UpperTrim; cs has no x Min field and no y fields.
        /// </summary>
        private short cs_x_Max = 60;

        /// <summary>
        /// Because it is declared with new, this hides the inherited GetDefinition, so a call
        /// through a CheckBase reference does not reach it.
        /// </summary>
        public new ushort GetDefinition()
        {
            return this.pt_MinMax_Area;
        }

        public void SampleCount(ushort t)
        {
            this.pt_MinMax_Area = t;
        }

        public short UpperLimit()
        {
            return this.cd_Ch_MaxLimit;
        }

        public void UpperLimit(short t)
        {
            this.cd_Ch_MaxLimit = t;
        }

        public short LowerLimit()
        {
            return this.cd_Ch_MinLimit;
        }

        public void LowerLimit(short t)
        {
            this.cd_Ch_MinLimit = t;
        }

        public short UpperBias()
        {
            return this.cs_Ch_MaxLimit;
        }

        public void UpperBias(short t)
        {
            this.cs_Ch_MaxLimit = t;
        }

        public short LowerBias()
        {
            return this.cs_Ch_MinLimit;
        }

        public void LowerBias(short t)
        {
            this.cs_Ch_MinLimit = t;
        }

        public short UpperGain()
        {
            return this.pt_Ch_MaxLimit;
        }

        public void UpperGain(short t)
        {
            this.pt_Ch_MaxLimit = t;
        }

        public short LowerGain()
        {
            return this.pt_Ch_MinLimit;
        }

        public void LowerGain(short t)
        {
            this.pt_Ch_MinLimit = t;
        }

        public short UpperOffset()
        {
            return this.pt_x_Max;
        }

        public void UpperOffset(short t)
        {
            this.pt_x_Max = t;
        }

        public short LowerOffset()
        {
            return this.pt_x_Min;
        }

        public void LowerOffset(short t)
        {
            this.pt_x_Min = t;
        }

        public short UpperSpan()
        {
            return this.pt_y_Max;
        }

        public void UpperSpan(short t)
        {
            this.pt_y_Max = t;
        }

        public short LowerSpan()
        {
            return this.pt_y_Min;
        }

        public void LowerSpan(short t)
        {
            this.pt_y_Min = t;
        }

        public short UpperSkew()
        {
            return this.cd_x_Max;
        }

        public void UpperSkew(short t)
        {
            this.cd_x_Max = t;
        }

        public short LowerSkew()
        {
            return this.cd_x_Min;
        }

        public void LowerSkew(short t)
        {
            this.cd_x_Min = t;
        }

        public short UpperRange()
        {
            return this.cd_y_Max;
        }

        public void UpperRange(short t)
        {
            this.cd_y_Max = t;
        }

        public short LowerRange()
        {
            return this.cd_y_Min;
        }

        public void LowerRange(short t)
        {
            this.cd_y_Min = t;
        }

        public short UpperTrim()
        {
            return this.cs_x_Max;
        }

        public void UpperTrim(short t)
        {
            this.cs_x_Max = t;
        }

        /// <summary>
        /// Limits start at their field defaults; the name t and flag u go to CheckBase with a fixed
        /// true.
        /// </summary>
        public PulseThresholds(string t, bool u = true)
            : base(t, true, u, ErrorCode.ThresholdFail)
        {
        }

        /// <summary>
        /// CheckBase copies its part first, then CopyFrom fills in the limits.
        /// </summary>
        public PulseThresholds(PulseThresholds t)
            : base(t)
        {
            this.CopyFrom(t);
        }

        /// <summary>
        /// Copies all 16 values, each into its own field, so the order of the calls does not
        /// matter. The unsigned value is read through GetDefinition and written through
        /// SampleCount.
        /// </summary>
        public void CopyFrom(PulseThresholds t)
        {
            this.SampleCount(t.GetDefinition());
            this.UpperLimit(t.UpperLimit());
            this.LowerLimit(t.LowerLimit());
            this.UpperBias(t.UpperBias());
            this.LowerBias(t.LowerBias());
            this.UpperGain(t.UpperGain());
            this.LowerGain(t.LowerGain());
            this.UpperOffset(t.UpperOffset());
            this.LowerOffset(t.LowerOffset());
            this.UpperSpan(t.UpperSpan());
            this.LowerSpan(t.LowerSpan());
            this.UpperSkew(t.UpperSkew());
            this.LowerSkew(t.LowerSkew());
            this.UpperRange(t.UpperRange());
            this.LowerRange(t.LowerRange());
            this.UpperTrim(t.UpperTrim());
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
