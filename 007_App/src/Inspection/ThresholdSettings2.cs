/*
 * Base settings for threshold checks: an enable flag, a spacing, a sample step, a reverse flag,
 * and upper and lower limits for ten measured quantities. Each limit pair defaults to +25 and -25,
 * and the check starts disabled with a spacing of 8. Subclasses name the parameter set through the
 * first constructor, while the copy constructor runs the base copy and then CopyFrom, which copies
 * every field declared here. The XML readers are empty, so values change only through the setters
 * or a copy.
 */
using System;
using System.Xml;
using Channels;
using Datasets;

namespace Inspection
{
    /// <summary>
    /// Pattern checking parameters for single point tests
    /// </summary>
    internal abstract class ThresholdSettings2 : CheckSettingsBase
    {
        /// <summary>
        /// Starts false, so a new instance is disabled until IsEnabled is set or copied from a
        /// source.
        /// </summary>
        private bool isEnabled = false;

        private short spacing = 8;

        /// <summary>
        /// Each upper limit defaults to 25 and its lower limit to -25, giving a symmetric band of
        /// width 50; no code here requires upper to exceed lower.
        /// </summary>
        private int densityUpperLimit = 25;

        private int densityLowerLimit = -25;

        private int coverageUpperLimit = 25;

        private int coverageLowerLimit = -25;

        private int sizeUpperLimit = 25;

        private int sizeLowerLimit = -25;

        private int contrastUpperLimit = 25;

        private int contrastLowerLimit = -25;

        private int noiseUpperLimit = 25;

        private int noiseLowerLimit = -25;

        private int ratioUpperLimit = 25;

        private int ratioLowerLimit = -25;

        private int gainUpperLimit = 25;

        private int gainLowerLimit = -25;

        private int offsetUpperLimit = 25;

        private int offsetLowerLimit = -25;

        private int shiftUpperLimit = 25;

        private int shiftLowerLimit = -25;

        private int spreadUpperLimit = 25;

        private int spreadLowerLimit = -25;

        private bool isReversed = false;

        /// <summary>
        /// A copied instance takes the source's value through CopyFrom instead of this default.
        /// </summary>
        private ushort sampleStep = 1; //set the default the least sensitive everytime program starts.


        #region getter/setter
        public bool IsEnabled
        {
            get { return this.isEnabled; }
            set { this.isEnabled = value; }
        }
        /// <summary>
        /// Int16 here matches the short backing field; the default spacing is 8.
        /// </summary>
        public Int16 Spacing
        {
            get { return this.spacing; }
            set { this.spacing = value; }
        }
        /// <summary>
        /// Each property below is a plain get/set over its field, with no range check or change
        /// notification.
        /// </summary>
        public int DensityUpperLimit
        {
            get { return this.densityUpperLimit; }
            set { this.densityUpperLimit = value; }
        }
        public int DensityLowerLimit
        {
            get { return this.densityLowerLimit; }
            set { this.densityLowerLimit = value; }
        }
        public int CoverageUpperLimit
        {
            get { return this.coverageUpperLimit; }
            set { this.coverageUpperLimit = value; }
        }
        public int CoverageLowerLimit
        {
            get { return this.coverageLowerLimit; }
            set { this.coverageLowerLimit = value; }
        }
        public int SizeUpperLimit
        {
            get { return this.sizeUpperLimit; }
            set { this.sizeUpperLimit = value; }
        }
        public int SizeLowerLimit
        {
            get { return this.sizeLowerLimit; }
            set { this.sizeLowerLimit = value; }
        }
        public int ContrastUpperLimit
        {
            get { return this.contrastUpperLimit; }
            set { this.contrastUpperLimit = value; }
        }
        public int ContrastLowerLimit
        {
            get { return this.contrastLowerLimit; }
            set { this.contrastLowerLimit = value; }
        }
        public int NoiseUpperLimit
        {
            get { return this.noiseUpperLimit; }
            set { this.noiseUpperLimit = value; }
        }
        public int NoiseLowerLimit
        {
            get { return this.noiseLowerLimit; }
            set { this.noiseLowerLimit = value; }
        }
        public int RatioUpperLimit
        {
            get { return this.ratioUpperLimit; }
            set { this.ratioUpperLimit = value; }
        }
        public int RatioLowerLimit
        {
            get { return this.ratioLowerLimit; }
            set { this.ratioLowerLimit = value; }
        }
        public int GainUpperLimit
        {
            get { return this.gainUpperLimit; }
            set { this.gainUpperLimit = value; }
        }
        public int GainLowerLimit
        {
            get { return this.gainLowerLimit; }
            set { this.gainLowerLimit = value; }
        }
        public int OffsetUpperLimit
        {
            get { return this.offsetUpperLimit; }
            set { this.offsetUpperLimit = value; }
        }
        public int OffsetLowerLimit
        {
            get { return this.offsetLowerLimit; }
            set { this.offsetLowerLimit = value; }
        }
        public int ShiftUpperLimit
        {
            get { return this.shiftUpperLimit; }
            set { this.shiftUpperLimit = value; }
        }
        public int ShiftLowerLimit
        {
            get { return this.shiftLowerLimit; }
            set { this.shiftLowerLimit = value; }
        }
        public int SpreadUpperLimit
        {
            get { return this.spreadUpperLimit; }
            set { this.spreadUpperLimit = value; }
        }
        public int SpreadLowerLimit
        {
            get { return this.spreadLowerLimit; }
            set { this.spreadLowerLimit = value; }
        }
        public ushort SampleStep
        {
            get { return this.sampleStep; }
            set { this.sampleStep = value; }
        }
        public bool IsReversed
        {
            get { return this.isReversed; }
            set { this.isReversed = value; }
        }
        #endregion


        // Constructor
        //   param
        //   srcChildName - this class use param name is putted by its child
        public ThresholdSettings2(string srcChildName, bool fromFile = true) : 
            base(srcChildName, true, fromFile, FaultLevel.SinglePoint)
        {
        }
        /// <summary>
        /// Runs the base copy first, then CopyFrom for the fields declared here, so a copy matches
        /// the source in every threshold value.
        /// </summary>
        public ThresholdSettings2(ThresholdSettings2 source) : 
            base(source)
        {
            CopyFrom(source);
        }
        /// <summary>
        /// Copies all 24 fields of this class: the flag, spacing, ten upper limits, ten lower
        /// limits, sample step and reverse flag. A new field needs a line here too, or copies will
        /// keep its default instead of the source value.
        /// </summary>
        public void CopyFrom(ThresholdSettings2 source)
        {
            IsEnabled = source.IsEnabled;
            Spacing = source.Spacing;
            // Upper limits are copied before lower limits; as plain assignments without
            // cross-checks, the order has no effect on the result.
            DensityUpperLimit = source.DensityUpperLimit;
            CoverageUpperLimit = source.CoverageUpperLimit;
            SizeUpperLimit = source.SizeUpperLimit;
            ContrastUpperLimit = source.ContrastUpperLimit;
            NoiseUpperLimit = source.NoiseUpperLimit;
            RatioUpperLimit = source.RatioUpperLimit;
            GainUpperLimit = source.GainUpperLimit;
            OffsetUpperLimit = source.OffsetUpperLimit;
            ShiftUpperLimit = source.ShiftUpperLimit;
            SpreadUpperLimit = source.SpreadUpperLimit;
            DensityLowerLimit = source.DensityLowerLimit;
            CoverageLowerLimit = source.CoverageLowerLimit;
            SizeLowerLimit = source.SizeLowerLimit;
            ContrastLowerLimit = source.ContrastLowerLimit;
            NoiseLowerLimit = source.NoiseLowerLimit;
            RatioLowerLimit = source.RatioLowerLimit;
            GainLowerLimit = source.GainLowerLimit;
            OffsetLowerLimit = source.OffsetLowerLimit;
            ShiftLowerLimit = source.ShiftLowerLimit;
            SpreadLowerLimit = source.SpreadLowerLimit;
            // SampleStep is copied too, so a copy does not fall back to the default of 1.
            SampleStep = source.SampleStep;
            IsReversed = source.IsReversed;
        }

        /// <summary>
        /// Empty override: reading an XML node changes no value, so defaults or copied values stay
        /// in effect.
        /// </summary>
        public override void ReadXmlNode(XmlNode xmlNode)
        {
        }

        /// <summary>
        /// Same as ReadXmlNode, for an element.
        /// </summary>
        public override void ReadXmlElement(XmlElement xmlElement)
        {
        }
    }
}
