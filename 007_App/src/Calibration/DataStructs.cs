/*
 * Holds the two kinds of table entry FrontendSettings offers for selection: a burst, edge and
 * filter combination with an enabled flag, and an ADC clock delay code with its ratio. Their
 * ToString results serve as display text.
 */
using System;
using Calibration;
using Utilities;

namespace Calibration
{
    /// Burst/Edge/Ft/Gain standard values.
    class BurstOption
    {
        public int Bursts;
        public int Edges;
        public SensorFilterType Polarity;
        public bool Enabled;

        public BurstOption(int bursts, int edges, SensorFilterType polarity, bool enabled)
        {
            this.Bursts = bursts;
            this.Edges = edges;
            this.Polarity = polarity;
            this.Enabled = enabled;
        }

        public override string ToString()
        {
            string description = EnumHelper.GetDescription((Enum) Polarity);
            return (string.Format("{0}-burst/{1}-edge/{2}", Bursts, Edges, description));
        }
    }

    /// Valid ADC clock delays.
    class DelayOption
    {
        public byte Code;
        public double Ratio;

        public DelayOption(byte code, double ratio)
        {
            this.Code = code;
            this.Ratio = ratio;
        }

        public override string ToString()
        {
            // Shows the code as three binary digits, e.g. code 5 with ratio 0.61875 gives [101]
            // 0.61875.
            return (string.Format("[{0}] {1}", Convert.ToString(this.Code, 2).PadLeft(3, '0'), Ratio));
        }
    }
}
