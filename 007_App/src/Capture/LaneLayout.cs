/*
 * Holds seven ChannelDescriptor slots, numbered 1 to 7, each readable through a public getter.
 * Each can be assigned only through a protected setter, so only this class or a subclass can fill
 * it.
 */
namespace Capture {
    internal class LaneLayout {
        /// <summary>
        /// Each lane is its own field rather than an array entry, so code covering all lanes calls
        /// the seven getters by name. A getter returns the default value until its matching setter
        /// has run.
        /// </summary>
        private ChannelDescriptor lane1;

        private ChannelDescriptor lane2;

        private ChannelDescriptor lane3;

        private ChannelDescriptor lane4;

        private ChannelDescriptor lane5;

        private ChannelDescriptor lane6;

        private ChannelDescriptor lane7;

        public ChannelDescriptor GetLane1() {
            return lane1;
        }

        protected void SetLane1(ChannelDescriptor value) {
            lane1 = value;
        }

        public ChannelDescriptor GetLane2() {
            return lane2;
        }

        protected void SetLane2(ChannelDescriptor value) {
            lane2 = value;
        }

        public ChannelDescriptor GetLane3() {
            return lane3;
        }

        protected void SetLane3(ChannelDescriptor value) {
            lane3 = value;
        }

        public ChannelDescriptor GetLane4() {
            return lane4;
        }

        protected void SetLane4(ChannelDescriptor value) {
            lane4 = value;
        }

        public ChannelDescriptor GetLane5() {
            return lane5;
        }

        protected void SetLane5(ChannelDescriptor value) {
            lane5 = value;
        }

        public ChannelDescriptor GetLane6() {
            return lane6;
        }

        protected void SetLane6(ChannelDescriptor value) {
            lane6 = value;
        }

        public ChannelDescriptor GetLane7() {
            return lane7;
        }

        protected void SetLane7(ChannelDescriptor value) {
            lane7 = value;
        }
    }
}
