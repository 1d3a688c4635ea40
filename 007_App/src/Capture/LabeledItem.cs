/*
 * Wraps a ChannelDescriptor for display, fixing at construction whether its text carries an index
 * prefix.
 */
namespace Capture {
    internal sealed class LabeledItem {
        private ChannelDescriptor item;

        private bool showIndex;

        public ChannelDescriptor GetItem() {
            return item;
        }

        private void SetItem(ChannelDescriptor value) {
            item = value;
        }

        public bool GetShowIndex() {
            return showIndex;
        }

        private void SetShowIndex(bool value) {
            showIndex = value;
        }

        public LabeledItem(ChannelDescriptor item, bool showIndex = false) {
            SetItem(item);
            SetShowIndex(showIndex);
        }

        /// <summary>
        /// With showIndex the text is a() in square brackets, a space, then A(), such as "[3] "
        /// followed by A(). Otherwise it is A() alone.
        /// </summary>
        public override string ToString() {
            if (GetShowIndex()) {
                string prefix = "[";
                int index = GetItem().a();
                string text = prefix + index.ToString() + "] " + GetItem().A();
                return text;
            }
            string name = GetItem().A();
            return name;
        }
    }
}
