/*
 * Line-to-line settings for one channel type. The type chooses the name suffix, and CreateReport
 * hands it to Firmware2.LineToLineCheck2.
 */
using App.ParameterLinks;
using System.Windows.Forms;
using Inspection.Core;
namespace Inspection.Tests
{
    class LineCheckSpecification : SpecificationSet
    {
        int channelType;
        /// <summary>
        /// Type 0 gives LTLDataCheckCS, type 1 gives LTLDataCheckCD, and any other value leaves
        /// LTLDataCheck. Neighbour checking starts off.
        /// </summary>
        public LineCheckSpecification(int type)
            : base("LTLDataCheck", true)
        {
            this.channelType = type;
            if (type == 0)
            {
                this.SetName(this.GetName() + "CS");
            }
            else if (type == 1)
            {
                this.SetName(this.GetName() + "CD");
            }
            this.Diff = 40;
        
            this.NumFrames = 4;
            this.CheckNeighbor = false;
            this.IgnoreStart = 1;
            this.IgnoreEnd = 1;
        }
        /// <summary>
        /// Takes channelType from the type argument rather than from source and adds no name
        /// suffix, so a copy can carry a type that differs from its name.
        /// </summary>
        public LineCheckSpecification(LineCheckSpecification source, int type)
            : base(source)
        {
            this.Diff = source.Diff;
            this.NumFrames = source.NumFrames;
            this.CheckNeighbor = source.CheckNeighbor;
            this.IgnoreStart = source.IgnoreStart;
            this.IgnoreEnd = source.IgnoreEnd;
            this.channelType = type;

            this.DumpImage = source.DumpImage;
        }
        public override IMapView CreateReport()
        {
            return new Firmware2.LineToLineCheck2(this, this.channelType);
        }
    }
}
