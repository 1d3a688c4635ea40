/*
 * Bundles the three layout objects as public fields, together with three object arrays that anyone
 * can read but only this class or a subclass can replace.
 */
namespace Capture {
    internal class ImageBuffers {
        public ChannelLayout Channels;

        public LaneLayout Lanes;

        public AxisLayout Axes;

        /// <summary>
        /// The arrays are typed object[], so callers must cast each element. Nothing here fixes
        /// their lengths or keeps the three arrays in step.
        /// </summary>
        private object[] valueArray;

        private object[] flagArray;

        private object[] indexArray;

        public object[] GetValueArray() {
            return valueArray;
        }

        protected void SetValueArray(object[] value) {
            valueArray = value;
        }

        public object[] GetFlagArray() {
            return flagArray;
        }

        protected void SetFlagArray(object[] value) {
            flagArray = value;
        }

        public object[] GetIndexArray() {
            return indexArray;
        }

        protected void SetIndexArray(object[] value) {
            indexArray = value;
        }
    }
}
