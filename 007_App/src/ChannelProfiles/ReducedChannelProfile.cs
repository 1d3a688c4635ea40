/*
 * Sets up three axes named Raw, Reference and Delta, each with its own SensorGain and a range of 0
 * to 255.
 */
using Capture;
using App.FlashImage;

namespace ChannelProfiles {
  class ReducedChannelProfile : AxisLayout {
    public ReducedChannelProfile() {
      this.SetAxis1(new ChannelDescriptor("Raw", SensorGain.Gain1, 0, 255));
      this.SetAxis2(new ChannelDescriptor("Reference", SensorGain.Gain2, 0, 255));
      this.SetAxis3(new ChannelDescriptor("Delta", SensorGain.Gain3, 0, 255));
    }
  }
}
