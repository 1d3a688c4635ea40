/*
 * Abstract test-item base that holds four area-check settings for derived tests to hand to their
 * runners: Spacing 8, MinArea 50, MaxArea 250 and UniformTolerance 3 by default. The copy
 * constructor lets the base class copy its own state first, then calls CopyFrom to copy the four
 * settings.
 */
using Inspection.Tests;
using System.Xml;
using App.Monitor;
using DeviceAccess;

namespace Inspection.Core
{
    abstract class AreaTestBase : TestBase
    {
        private short spacing = 8;

        /// <summary>
        /// MinArea and MaxArea are set independently, and nothing here keeps MinArea at or below
        /// MaxArea.
        /// </summary>
        private ushort minArea = 50;

        private ushort maxArea = 250;

        private ushort uniformTolerance = 3;

        public short Spacing
        {
            get { return spacing; }
            set { spacing = value; }
        }

        public ushort MinArea
        {
            get { return minArea; }
            set { minArea = value; }
        }

        public ushort MaxArea
        {
            get { return maxArea; }
            set { maxArea = value; }
        }

        public ushort UniformTolerance
        {
            get { return uniformTolerance; }
            set { uniformTolerance = value; }
        }

        public AreaTestBase(string name, bool flag = true)
            : base(name, true, flag, BusStatus.bad)
        {
        }

        public AreaTestBase(AreaTestBase source)
            : base(source)
        {
            this.CopyFrom(source);
        }

        /// <summary>
        /// Can also be called on an existing instance to overwrite its four settings from another
        /// test, leaving the base-class state as it was.
        /// </summary>
        public void CopyFrom(AreaTestBase source)
        {
            this.Spacing = source.Spacing;
            this.MinArea = source.MinArea;
            this.MaxArea = source.MaxArea;
            this.UniformTolerance = source.UniformTolerance;
        }
        public override void ReadXmlNode(XmlNode node)
        {
        }

        public override void WriteXmlElement(XmlElement element)
        {
        }
    }
}
