/*
 * Builds the item arrays for an ImageBuffers base from three channel profiles. The value array
 * depends on the running device: with full channel support it holds twelve channel items marked
 * true, otherwise six items marked false. The flag array is set to null and the index array always
 * holds the three axis items.
 */
using Capture;
using ChannelProfiles;
using SelsaTiaGui;

namespace Acquisition {
  class RegisterSettings : ImageBuffers {
    public RegisterSettings() {
      // The profiles must be assigned before the Build methods run, because those methods read
      // Channels and Axes.
      Channels = new ChannelProfile();
      Lanes = new InvalidChannelProfile();
      Axes = new ReducedChannelProfile();
      // Device support is read once, here; a later change in support does not rebuild the value
      // array.
      SetValueArray(Program.Context.Device.SupportsFullChannels() ? BuildFullChannelItems() : BuildReducedChannelItems());
      SetFlagArray(null);
      SetIndexArray(BuildAxisItems());
    }

    private object[] BuildFullChannelItems() {
      // Channels 3, 8 and 14 to 16 are not listed; items go to SetValueArray in the order written.
      return new object[] {
          new LabeledItem(Channels.GetChannel1(), true),
          new LabeledItem(Channels.GetChannel2(), true),
          new LabeledItem(Channels.GetChannel4(), true),
          new LabeledItem(Channels.GetChannel5(), true),
          new LabeledItem(Channels.GetChannel6(), true),
          new LabeledItem(Channels.GetChannel7(), true),
          new LabeledItem(Channels.GetChannel9(), true),
          new LabeledItem(Channels.GetChannel10(), true),
          new LabeledItem(Channels.GetChannel11(), true),
          new LabeledItem(Channels.GetChannel12(), true),
          new LabeledItem(Channels.GetChannel13(), true),
          new LabeledItem(Channels.GetChannel17(), true),
      };
    }

    private object[] BuildReducedChannelItems() {
      // A subset of the full list, in the same relative order, with every item's flag false.
      return new object[] {
          new LabeledItem(Channels.GetChannel1(), false),
          new LabeledItem(Channels.GetChannel2(), false),
          new LabeledItem(Channels.GetChannel4(), false),
          new LabeledItem(Channels.GetChannel10(), false),
          new LabeledItem(Channels.GetChannel11(), false),
          new LabeledItem(Channels.GetChannel17(), false),
      };
    }

    private object[] BuildAxisItems() {
      return new object[] {
          new LabeledItem(Axes.GetAxis1(), true),
          new LabeledItem(Axes.GetAxis2(), true),
          new LabeledItem(Axes.GetAxis3(), true),
      };
    }
  }
}
