/*
 * Holds three ChannelDescriptor slots. Any code can read them through the public getters. Only
 * this class or a subclass can assign them, since the setters are protected.
 */
namespace Capture {
    internal class AxisLayout {
        private ChannelDescriptor axis1;

        private ChannelDescriptor axis2;

        private ChannelDescriptor axis3;

        public ChannelDescriptor GetAxis1() {
            return axis1;
        }

        protected void SetAxis1(ChannelDescriptor value) {
            axis1 = value;
        }

        public ChannelDescriptor GetAxis2() {
            return axis2;
        }

        protected void SetAxis2(ChannelDescriptor value) {
            axis2 = value;
        }

        public ChannelDescriptor GetAxis3() {
            return axis3;
        }

        protected void SetAxis3(ChannelDescriptor value) {
            axis3 = value;
        }
    }
}
