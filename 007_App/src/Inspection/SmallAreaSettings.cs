/*
 * Base settings for small area checks, holding a margin of 8 and count bounds of 50 to 250 with a
 * tolerance of 3 as defaults. Subclasses supply the parameter name, and the copy constructor
 * copies all four values through CopyFrom after the base copy.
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
    internal abstract class SmallAreaSettings : CheckSettingsBase
    {
        private short margin = 8;

        /// <summary>
        /// Nothing here keeps MinCount at or below MaxCount; the setters accept any value.
        /// </summary>
        ushort minCount = 50;
        ushort maxCount = 250;
        ushort tolerance = 3; // Max Min Ingore Diff

        #region getter/setter
        public Int16 Margin
        {
            get { return this.margin; }
            set { this.margin = value; }
        }
        public ushort MinCount
        {
            get { return this.minCount; }
            set { this.minCount = value; }
        }
        public ushort MaxCount
        {
            get { return this.maxCount; }
            set { this.maxCount = value; }
        }
        public ushort Tolerance
        {
            get { return this.tolerance; }
            set { this.tolerance = value; }
        }

        #endregion


        // Constructor
        //   param
        //   srcChildName - this class use param name is putted by its child
        public SmallAreaSettings(string srcChildName, bool fromFile = true) : 
            base(srcChildName, true, fromFile, FaultLevel.SinglePoint)
        {
        }
        public SmallAreaSettings(SmallAreaSettings source) : 
            base(source)
        {
            CopyFrom(source);
        }
        /// <summary>
        /// Copies the four values this class declares; base class state is left to the base copy
        /// constructor.
        /// </summary>
        public void CopyFrom(SmallAreaSettings source)
        {
            Margin = source.Margin;
            MinCount = source.MinCount;
            MaxCount = source.MaxCount;
            Tolerance = source.Tolerance;
        }

        /// <summary>
        /// Both XML readers do nothing, so reading XML leaves every value at its current setting.
        /// </summary>
        public override void ReadXmlNode(XmlNode xmlNode)
        {
        }

        public override void ReadXmlElement(XmlElement xmlElement)
        {
        }
    }
}
