/*
 * Holds an unsigned contrast value and fifteen signed tuning limits, each with a default and a
 * plain getter and setter that accept any value of its type. The copy constructor lets the base
 * copy its own state first, then calls CopyFrom for these sixteen fields, so a copy starts equal
 * to its source and then changes on its own. The XML overrides do nothing, so these values are
 * neither read nor written through them.
 */
using System.Xml;
using ConfigFiles;
using Diagnostics;
using App.Monitor;
using DeviceAccess;

namespace Firmware2
{
    abstract class ImageCheckBase : TestBase
    {
        /// <summary>
        /// Defaults are contrast 128, thresholds and ranges ±60, slopes ±50, all six steps 40 and
        /// all three margins 60, with each upper/lower pair symmetric around zero.
        /// </summary>
        private ushort contrast_ = 128;
        private short upperThreshold_ = 60;
        private short lowerThreshold_ = -60;
        private short upperSlope_ = 50;
        private short lowerSlope_ = -50;
        private short upperRange_ = 60;
        private short lowerRange_ = -60;
        private short firstStep_ = 40;
        private short secondStep_ = 40;
        private short thirdStep_ = 40;
        private short fourthStep_ = 40;
        private short fifthStep_ = 40;
        private short sixthStep_ = 40;
        private short firstMargin_ = 60;
        private short secondMargin_ = 60;
        private short thirdMargin_ = 60;

        /// <summary>
        /// Returns the contrast set by SetContrast. This member hides the inherited GetStrategy
        /// rather than overriding it, so a call through a TestBase reference to the same object
        /// returns that class's bool flag instead of this value.
        /// </summary>
        public new ushort GetStrategy()
        {
            return this.contrast_;
        }
        public void SetContrast(ushort n)
        {
            this.contrast_ = n;
        }
        public short GetUpperThreshold()
        {
            return this.upperThreshold_;
        }
        public void SetUpperThreshold(short n)
        {
            this.upperThreshold_ = n;
        }
        public short GetLowerThreshold()
        {
            return this.lowerThreshold_;
        }
        public void SetLowerThreshold(short n)
        {
            this.lowerThreshold_ = n;
        }
        public short GetUpperSlope()
        {
            return this.upperSlope_;
        }
        public void SetUpperSlope(short n)
        {
            this.upperSlope_ = n;
        }
        public short GetLowerSlope()
        {
            return this.lowerSlope_;
        }
        public void SetLowerSlope(short n)
        {
            this.lowerSlope_ = n;
        }
        public short GetUpperRange()
        {
            return this.upperRange_;
        }
        public void SetUpperRange(short n)
        {
            this.upperRange_ = n;
        }
        public short GetLowerRange()
        {
            return this.lowerRange_;
        }
        public void SetLowerRange(short n)
        {
            this.lowerRange_ = n;
        }
        public short GetFirstStep()
        {
            return this.firstStep_;
        }
        public void SetFirstStep(short n)
        {
            this.firstStep_ = n;
        }
        public short GetSecondStep()
        {
            return this.secondStep_;
        }
        public void SetSecondStep(short n)
        {
            this.secondStep_ = n;
        }
        public short GetThirdStep()
        {
            return this.thirdStep_;
        }
        public void SetThirdStep(short n)
        {
            this.thirdStep_ = n;
        }
        public short GetFourthStep()
        {
            return this.fourthStep_;
        }
        public void SetFourthStep(short n)
        {
            this.fourthStep_ = n;
        }
        public short GetFifthStep()
        {
            return this.fifthStep_;
        }
        public void SetFifthStep(short n)
        {
            this.fifthStep_ = n;
        }
        public short GetSixthStep()
        {
            return this.sixthStep_;
        }
        public void SetSixthStep(short n)
        {
            this.sixthStep_ = n;
        }
        public short GetFirstMargin()
        {
            return this.firstMargin_;
        }
        public void SetFirstMargin(short n)
        {
            this.firstMargin_ = n;
        }
        public short GetSecondMargin()
        {
            return this.secondMargin_;
        }
        public void SetSecondMargin(short n)
        {
            this.secondMargin_ = n;
        }
        public short GetThirdMargin()
        {
            return this.thirdMargin_;
        }
        public void SetThirdMargin(short n)
        {
            this.thirdMargin_ = n;
        }

        public ImageCheckBase(string n, bool o = true)
            : base(n, true, o, BusStatus.Image)
        {
        }
        public ImageCheckBase(ImageCheckBase n)
            : base(n)
        {
            CopyFrom(n);
        }

        /// <summary>
        /// Copies all sixteen fields declared here, one setter per field, and leaves inherited
        /// state to the base copy constructor. A field added to this class needs its own line here,
        /// or copies keep that field's default.
        /// </summary>
        public void CopyFrom(ImageCheckBase n)
        {
            // Reads the contrast through GetStrategy, which resolves to this class's hiding member
            // because the argument is typed ImageCheckBase, not to the bool one.
            SetContrast(n.GetStrategy());
            SetUpperThreshold(n.GetUpperThreshold());
            SetLowerThreshold(n.GetLowerThreshold());
            SetUpperSlope(n.GetUpperSlope());
            SetLowerSlope(n.GetLowerSlope());
            SetUpperRange(n.GetUpperRange());
            SetLowerRange(n.GetLowerRange());
            SetFirstStep(n.GetFirstStep());
            SetSecondStep(n.GetSecondStep());
            SetThirdStep(n.GetThirdStep());
            SetFourthStep(n.GetFourthStep());
            SetFifthStep(n.GetFifthStep());
            SetSixthStep(n.GetSixthStep());
            SetFirstMargin(n.GetFirstMargin());
            SetSecondMargin(n.GetSecondMargin());
            SetThirdMargin(n.GetThirdMargin());
        }

        /// <summary>
        /// Empty override: reading a node changes no field and does not call the base
        /// implementation.
        /// </summary>
        public override void ReadXmlNode(XmlNode n)
        {
        }
        /// <summary>
        /// Empty override: writing leaves the element unchanged and does not call the base
        /// implementation.
        /// </summary>
        public override void WriteXmlElement(XmlElement n)
        {
        }
    }
}
