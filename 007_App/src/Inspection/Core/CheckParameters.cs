/*
 * Holds a fixed set of limits, levels and band sizes for a parameter check; each starts at a
 * default and has its own get and set pair. The constructors fix the base status to
 * BusStatus.ParameterCheck. The copy constructor takes every value from another instance through
 * CopyFrom. The two read overrides leave all values unchanged.
 */
using System.Xml;
using DeviceAccess;

namespace Inspection.Core
{
    //==================================================================================================
    abstract class CheckParameters : App.Monitor.TestBase
    {
        /// <summary>
        /// midValue is exposed through GetOptions, which hides the base GetOptions that returns
        /// BusStatus. A call through a TestBase reference reaches the base method and gets the
        /// status instead.
        /// </summary>
        private ushort midValue = 128;
        private short upperLimit = 60;
        private short lowerLimit = -60;
        private short upperDiff = 50;
        private short lowerDiff = -50;
        private short upperSum = 60;
        private short lowerSum = -60;
        private short leftEdgeLevel = 40;
        private short rightEdgeLevel = 40;
        private short topEdgeLevel = 40;
        private short bottomEdgeLevel = 40;
        private short leftBandLevel = 40;
        private short rightBandLevel = 40;
        private short topBandSize = 60;
        private short bottomBandSize = 60;
        private short centerBandSize = 60;

        public new ushort GetOptions() { return this.midValue; }
        public void SetMidValue(ushort arg1) { this.midValue = arg1; }

        public short GetUpperLimit() { return this.upperLimit; }
        public void SetUpperLimit(short arg1) { this.upperLimit = arg1; }

        public short GetLowerLimit() { return this.lowerLimit; }
        public void SetLowerLimit(short arg1) { this.lowerLimit = arg1; }

        public short GetUpperDiff() { return this.upperDiff; }
        public void SetUpperDiff(short arg1) { this.upperDiff = arg1; }

        public short GetLowerDiff() { return this.lowerDiff; }
        public void SetLowerDiff(short arg1) { this.lowerDiff = arg1; }

        public short GetUpperSum() { return this.upperSum; }
        public void SetUpperSum(short arg1) { this.upperSum = arg1; }

        public short GetLowerSum() { return this.lowerSum; }
        public void SetLowerSum(short arg1) { this.lowerSum = arg1; }

        public short GetLeftEdgeLevel() { return this.leftEdgeLevel; }
        public void SetLeftEdgeLevel(short arg1) { this.leftEdgeLevel = arg1; }

        public short GetRightEdgeLevel() { return this.rightEdgeLevel; }
        public void SetRightEdgeLevel(short arg1) { this.rightEdgeLevel = arg1; }

        public short GetTopEdgeLevel() { return this.topEdgeLevel; }
        public void SetTopEdgeLevel(short arg1) { this.topEdgeLevel = arg1; }

        public short GetBottomEdgeLevel() { return this.bottomEdgeLevel; }
        public void SetBottomEdgeLevel(short arg1) { this.bottomEdgeLevel = arg1; }

        public short GetLeftBandLevel() { return this.leftBandLevel; }
        public void SetLeftBandLevel(short arg1) { this.leftBandLevel = arg1; }

        public short GetRightBandLevel() { return this.rightBandLevel; }
        public void SetRightBandLevel(short arg1) { this.rightBandLevel = arg1; }

        public short GetTopBandSize() { return this.topBandSize; }
        public void SetTopBandSize(short arg1) { this.topBandSize = arg1; }

        public short GetBottomBandSize() { return this.bottomBandSize; }
        public void SetBottomBandSize(short arg1) { this.bottomBandSize = arg1; }

        public short GetCenterBandSize() { return this.centerBandSize; }
        public void SetCenterBandSize(short arg1) { this.centerBandSize = arg1; }

        /// <summary>
        /// The base always receives true as its first flag; arg2 defaults to true and is passed as
        /// the second.
        /// </summary>
        public CheckParameters(string arg1, bool arg2 = true) : base(arg1, true, arg2, BusStatus.ParameterCheck) { }
        /// <summary>
        /// The base copy sets the status, then CopyFrom copies all sixteen values, so the new
        /// instance matches arg1 field by field.
        /// </summary>
        public CheckParameters(CheckParameters arg1) : base(arg1) { this.CopyFrom(arg1); }

        /// <summary>
        /// Can also refresh an existing instance; it leaves the name and status held by the base
        /// untouched.
        /// </summary>
        public void CopyFrom(CheckParameters arg1)
        {
            this.SetMidValue(arg1.GetOptions());
            this.SetUpperLimit(arg1.GetUpperLimit());
            this.SetLowerLimit(arg1.GetLowerLimit());
            this.SetUpperDiff(arg1.GetUpperDiff());
            this.SetLowerDiff(arg1.GetLowerDiff());
            this.SetUpperSum(arg1.GetUpperSum());
            this.SetLowerSum(arg1.GetLowerSum());
            this.SetLeftEdgeLevel(arg1.GetLeftEdgeLevel());
            this.SetRightEdgeLevel(arg1.GetRightEdgeLevel());
            this.SetTopEdgeLevel(arg1.GetTopEdgeLevel());
            this.SetBottomEdgeLevel(arg1.GetBottomEdgeLevel());
            this.SetLeftBandLevel(arg1.GetLeftBandLevel());
            this.SetRightBandLevel(arg1.GetRightBandLevel());
            this.SetTopBandSize(arg1.GetTopBandSize());
            this.SetBottomBandSize(arg1.GetBottomBandSize());
            this.SetCenterBandSize(arg1.GetCenterBandSize());
        }


        /// <summary>
        /// Both read overrides are empty, so XML input leaves every value at its default or last
        /// set value.
        /// </summary>
        public override void ReadNode(XmlNode arg1)
        {
        }

        public override void WriteElement(XmlElement arg1)
        {
        }
    }
}
