/*
 * Abstract check base that holds four area settings (depth, width, height and padding, with
 * defaults 8, 50, 250 and 3) and passes ErrorCode.ThresholdFail to CheckBase. The copy constructor
 * lets CheckBase copy its own part first, then CopyFrom copies the four values.
 */
using System.Xml;

using CheckFramework;
using Hardware.Layouts;

namespace Device.Extended
{
    internal abstract class AreaThresholds : CheckBase
    {
        private short depth = 8;
        private ushort width = 50;
        private ushort height = 250;
        private ushort padding = 3;

        /// <summary>
        /// Returns depth. Because it is declared with new, it hides the inherited GetDefinition, so
        /// a call through a CheckBase reference does not reach it.
        /// </summary>
        public new short GetDefinition()
        {
            return this.depth;
        }

        public void Depth(short t)
        {
            this.depth = t;
        }

        public ushort Width()
        {
            return this.width;
        }

        public void Width(ushort t)
        {
            this.width = t;
        }

        public ushort Height()
        {
            return this.height;
        }

        public void Height(ushort t)
        {
            this.height = t;
        }

        public ushort Padding()
        {
            return this.padding;
        }

        public void Padding(ushort t)
        {
            this.padding = t;
        }

        public AreaThresholds(string t, bool u = true)
            : base(t, true, u, ErrorCode.ThresholdFail)
        {
        }

        public AreaThresholds(AreaThresholds t)
            : base(t)
        {
            this.CopyFrom(t);
        }

        /// <summary>
        /// Depth is read through GetDefinition, which is the getter paired with the Depth setter.
        /// </summary>
        public void CopyFrom(AreaThresholds t)
        {
            this.Depth(t.GetDefinition());
            this.Width(t.Width());
            this.Height(t.Height());
            this.Padding(t.Padding());
            return;
        }
        public override void LoadXmlSettings(XmlNode t)
        {
        }

        public override void SaveXmlSettings(XmlElement t)
        {
        }
    }
}
