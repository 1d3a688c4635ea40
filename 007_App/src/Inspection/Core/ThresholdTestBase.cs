/*
 * Abstract base for tests that carry ten numbered limit pairs, each with an upper limit of 25 and
 * a lower limit of -25 by default, plus Offset 8, Precision 1, IsEnabled and IsInverted. Derived
 * tests pass these settings to their runners. The copy constructor lets the base class copy its
 * own state, then CopyFrom copies all 24 settings declared here.
 */
using Inspection.Tests;
using DeviceAccess;
using System.Xml;
using App.Monitor;

namespace Inspection.Core
{
    abstract class ThresholdTestBase : TestBase
    {
        private short offset = 8;

        /// <summary>
        /// Nothing here keeps a lower limit below its upper limit; a caller can set LowerLimit1 to
        /// 30 and UpperLimit1 to 10 and both are stored as given.
        /// </summary>
        private int upperLimit1 = 25;

        private int lowerLimit1 = -25;

        private int upperLimit2 = 25;

        private int lowerLimit2 = -25;

        private int upperLimit3 = 25;

        private int lowerLimit3 = -25;

        private int upperLimit4 = 25;

        private int lowerLimit4 = -25;

        private int upperLimit5 = 25;

        private int lowerLimit5 = -25;

        private int upperLimit6 = 25;

        private int lowerLimit6 = -25;

        private int upperLimit7 = 25;

        private int lowerLimit7 = -25;

        private int upperLimit8 = 25;

        private int lowerLimit8 = -25;

        private int upperLimit9 = 25;

        private int lowerLimit9 = -25;

        private int upperLimit10 = 25;

        private int lowerLimit10 = -25;

        /// <summary>
        /// A field of this class alone, defaulting to false whatever flag is passed to the
        /// constructor, so a test built with flag true still reports IsEnabled false until it is
        /// set.
        /// </summary>
        private bool isEnabled;

        /// <summary>
        /// Defaults to 1; as a ushort it ranges from 0 to 65535 and cannot be negative.
        /// </summary>
        private ushort precision = 1;

        private bool isInverted;

        public bool IsEnabled
        {
            get { return isEnabled; }
            set { isEnabled = value; }
        }

        public short Offset
        {
            get { return offset; }
            set { offset = value; }
        }

        public int UpperLimit1
        {
            get { return upperLimit1; }
            set { upperLimit1 = value; }
        }

        public int LowerLimit1
        {
            get { return lowerLimit1; }
            set { lowerLimit1 = value; }
        }

        public int UpperLimit2
        {
            get { return upperLimit2; }
            set { upperLimit2 = value; }
        }

        public int LowerLimit2
        {
            get { return lowerLimit2; }
            set { lowerLimit2 = value; }
        }

        public int UpperLimit3
        {
            get { return upperLimit3; }
            set { upperLimit3 = value; }
        }

        public int LowerLimit3
        {
            get { return lowerLimit3; }
            set { lowerLimit3 = value; }
        }

        public int UpperLimit4
        {
            get { return upperLimit4; }
            set { upperLimit4 = value; }
        }

        public int LowerLimit4
        {
            get { return lowerLimit4; }
            set { lowerLimit4 = value; }
        }

        public int UpperLimit5
        {
            get { return upperLimit5; }
            set { upperLimit5 = value; }
        }

        public int LowerLimit5
        {
            get { return lowerLimit5; }
            set { lowerLimit5 = value; }
        }

        public int UpperLimit6
        {
            get { return upperLimit6; }
            set { upperLimit6 = value; }
        }

        public int LowerLimit6
        {
            get { return lowerLimit6; }
            set { lowerLimit6 = value; }
        }

        public int UpperLimit7
        {
            get { return upperLimit7; }
            set { upperLimit7 = value; }
        }

        public int LowerLimit7
        {
            get { return lowerLimit7; }
            set { lowerLimit7 = value; }
        }

        public int UpperLimit8
        {
            get { return upperLimit8; }
            set { upperLimit8 = value; }
        }

        public int LowerLimit8
        {
            get { return lowerLimit8; }
            set { lowerLimit8 = value; }
        }

        public int UpperLimit9
        {
            get { return upperLimit9; }
            set { upperLimit9 = value; }
        }

        public int LowerLimit9
        {
            get { return lowerLimit9; }
            set { lowerLimit9 = value; }
        }

        public int UpperLimit10
        {
            get { return upperLimit10; }
            set { upperLimit10 = value; }
        }

        public int LowerLimit10
        {
            get { return lowerLimit10; }
            set { lowerLimit10 = value; }
        }

        public ushort Precision
        {
            get { return precision; }
            set { precision = value; }
        }

        public bool IsInverted
        {
            get { return isInverted; }
            set { isInverted = value; }
        }

        /// <summary>
        /// The flag goes only to the base class; IsEnabled, Offset, the limits, Precision and
        /// IsInverted keep their field defaults.
        /// </summary>
        public ThresholdTestBase(string name, bool flag = true)
            : base(name, true, flag, BusStatus.bad)
        {
        }

        public ThresholdTestBase(ThresholdTestBase source)
            : base(source)
        {
            this.CopyFrom(source);
        }

        /// <summary>
        /// Copies every setting declared in this class: IsEnabled and Offset, the ten upper limits,
        /// the ten lower limits, then Precision and IsInverted. Each assignment is independent, so
        /// their order has no effect. Can also be called on an existing instance to overwrite its
        /// settings from another test.
        /// </summary>
        public void CopyFrom(ThresholdTestBase source)
        {
            this.IsEnabled = source.IsEnabled;
            this.Offset = source.Offset;
            this.UpperLimit1 = source.UpperLimit1;
            this.UpperLimit2 = source.UpperLimit2;
            this.UpperLimit3 = source.UpperLimit3;
            this.UpperLimit4 = source.UpperLimit4;
            this.UpperLimit5 = source.UpperLimit5;
            this.UpperLimit6 = source.UpperLimit6;
            this.UpperLimit7 = source.UpperLimit7;
            this.UpperLimit8 = source.UpperLimit8;
            this.UpperLimit9 = source.UpperLimit9;
            this.UpperLimit10 = source.UpperLimit10;
            this.LowerLimit1 = source.LowerLimit1;
            this.LowerLimit2 = source.LowerLimit2;
            this.LowerLimit3 = source.LowerLimit3;
            this.LowerLimit4 = source.LowerLimit4;
            this.LowerLimit5 = source.LowerLimit5;
            this.LowerLimit6 = source.LowerLimit6;
            this.LowerLimit7 = source.LowerLimit7;
            this.LowerLimit8 = source.LowerLimit8;
            this.LowerLimit9 = source.LowerLimit9;
            this.LowerLimit10 = source.LowerLimit10;
            this.Precision = source.Precision;
            this.IsInverted = source.IsInverted;
        }

        public override void ReadXmlNode(XmlNode node)
        {
        }

        public override void WriteXmlElement(XmlElement element)
        {
        }
    }
}
