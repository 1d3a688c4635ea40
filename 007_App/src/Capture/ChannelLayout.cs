/*
 * Groups seventeen ChannelDescriptor slots, numbered 1 to 17, as private fields paired with public
 * getters and protected setters. Any code can read a slot, but only this class and its subclasses
 * can assign one. Nothing in the class assigns a slot itself, so each stays at its default value
 * until a subclass setter runs.
 */
namespace Capture {
    internal class ChannelLayout {
        /// <summary>
        /// The slots are separate fields with no array or indexer behind them. Code that walks all
        /// channels must call each numbered getter in turn, and an eighteenth channel would need a
        /// new field, getter and setter.
        /// </summary>
        private ChannelDescriptor channel1;

        private ChannelDescriptor channel2;

        private ChannelDescriptor channel3;

        private ChannelDescriptor channel4;

        private ChannelDescriptor channel5;

        private ChannelDescriptor channel6;

        private ChannelDescriptor channel7;

        private ChannelDescriptor channel8;

        private ChannelDescriptor channel9;

        private ChannelDescriptor channel10;

        private ChannelDescriptor channel11;

        private ChannelDescriptor channel12;

        private ChannelDescriptor channel13;

        private ChannelDescriptor channel14;

        private ChannelDescriptor channel15;

        private ChannelDescriptor channel16;

        private ChannelDescriptor channel17;

        /// <summary>
        /// Getters return the stored value as is, with no check that the slot was ever set, so a
        /// caller can receive the default value.
        /// </summary>
        public ChannelDescriptor GetChannel1() {
            return channel1;
        }

        /// <summary>
        /// Setters overwrite the slot without validation. The same descriptor can be placed in
        /// several slots, and nothing ties a slot number to any property of the descriptor.
        /// </summary>
        protected void SetChannel1(ChannelDescriptor value) {
            channel1 = value;
        }

        public ChannelDescriptor GetChannel2() {
            return channel2;
        }

        protected void SetChannel2(ChannelDescriptor value) {
            channel2 = value;
        }

        public ChannelDescriptor GetChannel3() {
            return channel3;
        }

        protected void SetChannel3(ChannelDescriptor value) {
            channel3 = value;
        }

        public ChannelDescriptor GetChannel4() {
            return channel4;
        }

        protected void SetChannel4(ChannelDescriptor value) {
            channel4 = value;
        }

        public ChannelDescriptor GetChannel5() {
            return channel5;
        }

        protected void SetChannel5(ChannelDescriptor value) {
            channel5 = value;
        }

        public ChannelDescriptor GetChannel6() {
            return channel6;
        }

        protected void SetChannel6(ChannelDescriptor value) {
            channel6 = value;
        }

        public ChannelDescriptor GetChannel7() {
            return channel7;
        }

        protected void SetChannel7(ChannelDescriptor value) {
            channel7 = value;
        }

        public ChannelDescriptor GetChannel8() {
            return channel8;
        }

        protected void SetChannel8(ChannelDescriptor value) {
            channel8 = value;
        }

        public ChannelDescriptor GetChannel9() {
            return channel9;
        }

        protected void SetChannel9(ChannelDescriptor value) {
            channel9 = value;
        }

        public ChannelDescriptor GetChannel10() {
            return channel10;
        }

        protected void SetChannel10(ChannelDescriptor value) {
            channel10 = value;
        }

        public ChannelDescriptor GetChannel11() {
            return channel11;
        }

        protected void SetChannel11(ChannelDescriptor value) {
            channel11 = value;
        }

        public ChannelDescriptor GetChannel12() {
            return channel12;
        }

        protected void SetChannel12(ChannelDescriptor value) {
            channel12 = value;
        }

        public ChannelDescriptor GetChannel13() {
            return channel13;
        }

        protected void SetChannel13(ChannelDescriptor value) {
            channel13 = value;
        }

        public ChannelDescriptor GetChannel14() {
            return channel14;
        }

        protected void SetChannel14(ChannelDescriptor value) {
            channel14 = value;
        }

        public ChannelDescriptor GetChannel15() {
            return channel15;
        }

        protected void SetChannel15(ChannelDescriptor value) {
            channel15 = value;
        }

        public ChannelDescriptor GetChannel16() {
            return channel16;
        }

        protected void SetChannel16(ChannelDescriptor value) {
            channel16 = value;
        }

        public ChannelDescriptor GetChannel17() {
            return channel17;
        }

        /// <summary>
        /// Channel 17 is the last slot; no getter or setter exists for a higher number.
        /// </summary>
        protected void SetChannel17(ChannelDescriptor value) {
            channel17 = value;
        }
    }
}
