/*
 * Holds a fixed set of limits, levels and band sizes for a parameter check; each starts at a
 * default and has its own get and set pair. The constructors fix the base status to
 * BusStatus.ParameterCheck. The copy constructor takes every value from another instance through
 * CopyFrom. The two XML overrides leave all values unchanged.
 */
using System.Xml;
using DeviceAccess;

namespace Inspection.Core
{
    //==================================================================================================
    abstract class CheckParameters : App.Monitor.TestBase
    {
        /// <summary>
        /// midValue is exposed through GetMidValue; the base GetOptions returns the BusStatus.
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

        public ushort GetMidValue() { return this.midValue; }
        public void SetMidValue(ushort value) { this.midValue = value; }

        public short GetUpperLimit() { return this.upperLimit; }
        public void SetUpperLimit(short value) { this.upperLimit = value; }

        public short GetLowerLimit() { return this.lowerLimit; }
        public void SetLowerLimit(short value) { this.lowerLimit = value; }

        public short GetUpperDiff() { return this.upperDiff; }
        public void SetUpperDiff(short value) { this.upperDiff = value; }

        public short GetLowerDiff() { return this.lowerDiff; }
        public void SetLowerDiff(short value) { this.lowerDiff = value; }

        public short GetUpperSum() { return this.upperSum; }
        public void SetUpperSum(short value) { this.upperSum = value; }

        public short GetLowerSum() { return this.lowerSum; }
        public void SetLowerSum(short value) { this.lowerSum = value; }

        public short GetLeftEdgeLevel() { return this.leftEdgeLevel; }
        public void SetLeftEdgeLevel(short value) { this.leftEdgeLevel = value; }

        public short GetRightEdgeLevel() { return this.rightEdgeLevel; }
        public void SetRightEdgeLevel(short value) { this.rightEdgeLevel = value; }

        public short GetTopEdgeLevel() { return this.topEdgeLevel; }
        public void SetTopEdgeLevel(short value) { this.topEdgeLevel = value; }

        public short GetBottomEdgeLevel() { return this.bottomEdgeLevel; }
        public void SetBottomEdgeLevel(short value) { this.bottomEdgeLevel = value; }

        public short GetLeftBandLevel() { return this.leftBandLevel; }
        public void SetLeftBandLevel(short value) { this.leftBandLevel = value; }

        public short GetRightBandLevel() { return this.rightBandLevel; }
        public void SetRightBandLevel(short value) { this.rightBandLevel = value; }

        public short GetTopBandSize() { return this.topBandSize; }
        public void SetTopBandSize(short value) { this.topBandSize = value; }

        public short GetBottomBandSize() { return this.bottomBandSize; }
        public void SetBottomBandSize(short value) { this.bottomBandSize = value; }

        public short GetCenterBandSize() { return this.centerBandSize; }
        public void SetCenterBandSize(short value) { this.centerBandSize = value; }

        /// <summary>
        /// The base always receives true as its first flag; enabled defaults to true and is passed as
        /// the second.
        /// </summary>
        public CheckParameters(string name, bool enabled = true) : base(name, true, enabled, BusStatus.ParameterCheck) { }
        /// <summary>
        /// The base copy sets the status, then CopyFrom copies all sixteen values, so the new
        /// instance matches source field by field.
        /// </summary>
        public CheckParameters(CheckParameters source) : base(source) { this.CopyFrom(source); }

        /// <summary>
        /// Can also refresh an existing instance; it leaves the name and status held by the base
        /// untouched.
        /// </summary>
        public void CopyFrom(CheckParameters source)
        {
            this.SetMidValue(source.GetMidValue());
            this.SetUpperLimit(source.GetUpperLimit());
            this.SetLowerLimit(source.GetLowerLimit());
            this.SetUpperDiff(source.GetUpperDiff());
            this.SetLowerDiff(source.GetLowerDiff());
            this.SetUpperSum(source.GetUpperSum());
            this.SetLowerSum(source.GetLowerSum());
            this.SetLeftEdgeLevel(source.GetLeftEdgeLevel());
            this.SetRightEdgeLevel(source.GetRightEdgeLevel());
            this.SetTopEdgeLevel(source.GetTopEdgeLevel());
            this.SetBottomEdgeLevel(source.GetBottomEdgeLevel());
            this.SetLeftBandLevel(source.GetLeftBandLevel());
            this.SetRightBandLevel(source.GetRightBandLevel());
            this.SetTopBandSize(source.GetTopBandSize());
            this.SetBottomBandSize(source.GetBottomBandSize());
            this.SetCenterBandSize(source.GetCenterBandSize());
        }


        /// <summary>
        /// Both XML overrides are empty, so XML input leaves every value at its default or last
        /// set value.
        /// </summary>
        public override void ReadNode(XmlNode node)
        {
        }

        public override void WriteElement(XmlElement parent)
        {
        }
    }
}
