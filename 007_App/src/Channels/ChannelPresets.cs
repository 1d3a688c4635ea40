using SelsaTiaGui;
using Capture;

namespace Channels
{
    class ChannelPresets : ImageBuffers
    {
        /// <summary>
        /// Sets up the channel list for the GUI; advanced mode shows more channels and passes true
        /// to each item.
        /// </summary>
        public ChannelPresets()
            :base()
        {
            // Lanes and Axes are cleared, and only the channel values are filled in.
            Channels = new DefaultSettings();
            Lanes = null;
            Axes = null;

            if (!Program.Session.Options.IsAdvancedMode())
            {
                // The basic list keeps channel 4 ahead of channel 3, in the same order as the
                // advanced list.
                base.SetValueArray(new object[]{
                new LabeledItem(Channels.GetChannel1(), false),
                new LabeledItem(Channels.GetChannel2(), false),
                new LabeledItem(Channels.GetChannel4(), false),
                new LabeledItem(Channels.GetChannel3(), false)
            });
            }
            else
            {
                base.SetValueArray(new object[]{
                new LabeledItem(Channels.GetChannel1(), true),
                new LabeledItem(Channels.GetChannel2(), true),
                new LabeledItem(Channels.GetChannel4(), true),
                new LabeledItem(Channels.GetChannel7(), true),
                new LabeledItem(Channels.GetChannel3(), true),
                new LabeledItem(Channels.GetChannel9(), true),
                new LabeledItem(Channels.GetChannel17(), true),
                new LabeledItem(Channels.GetChannel12(), true),
                new LabeledItem(Channels.GetChannel13(), true)
            });
            }
            // Flag and index arrays are cleared after the values are set.
            base.SetFlagArray(null);
            base.SetIndexArray(null);
        }
    }
}
