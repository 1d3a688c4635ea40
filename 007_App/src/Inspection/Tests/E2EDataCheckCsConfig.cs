/*
 * Edge-to-edge settings for one channel type. The type picks the name suffix, and CreateReport
 * passes it to EdgeToEdgeCheck.
 */
using App.ParameterLinks;
using Inspection.Core;
using System.Windows.Forms;

namespace Inspection.Tests
{
    class E2EDataCheckCsConfig : EdgeToEdgeTestBase
    {
        private int channelType;
        /// <summary>
        /// Type 0 gives the name E2EDataCheckCS, type 1 gives E2EDataCheckCD, and any other value
        /// keeps E2EDataCheck. The field values that follow match the base defaults.
        /// </summary>
        public E2EDataCheckCsConfig(int type)
            : base("E2EDataCheck", true)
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
            this.Method = 1;
            this.IgnoreStart = 1;
            this.IgnoreEnd = 1;
        }
        /// <summary>
        /// The channel type comes from the type argument, not from source, and no suffix is added
        /// here, so a copy can carry a type that does not match its name.
        /// </summary>
        public E2EDataCheckCsConfig(E2EDataCheckCsConfig source, int type)
            : base(source)
        {
            this.Diff = source.Diff;
            this.NumFrames = source.NumFrames;
            this.Method = source.Method;
            this.IgnoreStart = source.IgnoreStart;
            this.IgnoreEnd = source.IgnoreEnd;
            this.channelType = type;

            this.DumpImage = source.DumpImage;
        }

        public override IMapView CreateReport()
        {
            return new EdgeToEdgeCheck(this, this.channelType);
        }
    }
}
