/*
 * Describes sensor channels for a layout. Each ChannelDescriptor pairs a name with a SensorScale
 * and a value range. There are two parallel sets of descriptors. A static set of three is built
 * once by the static constructor and read through static accessors. A per-instance set is written
 * by the public constructor into the ChannelLayout base through its SetChannel methods.
 */
using Capture;
using App.FlashImage;

namespace ChannelProfiles {
  class ChannelProfile : ChannelLayout {
    /// <summary>
    /// Shared by all instances; these are assigned only by the static constructor, through the
    /// private setters below.
    /// </summary>
    static ChannelDescriptor rawChannel;
    static ChannelDescriptor channel2;
    static ChannelDescriptor channel3;
    public static ChannelDescriptor RawChannel() {
      return ChannelProfile.rawChannel;
    }

    static void SetRawChannel(ChannelDescriptor descriptor) {
      ChannelProfile.rawChannel = descriptor;
    }

    /// <summary>
    /// The new modifier hides the base member of the same name. A call made through a ChannelLayout
    /// reference reaches the base member, not this static descriptor.
    /// </summary>
    public static new ChannelDescriptor GetChannel2() {
      return ChannelProfile.channel2;
    }

    static void SetStaticChannel2(ChannelDescriptor descriptor) {
      ChannelProfile.channel2 = descriptor;
    }

    public static new ChannelDescriptor GetChannel3() {
      return ChannelProfile.channel3;
    }

    static void SetStaticChannel3(ChannelDescriptor descriptor) {
      ChannelProfile.channel3 = descriptor;
    }

    /// <summary>
    /// Runs once, before the type is first used. The static Delta range is -128 to 127, while the
    /// instance Delta on channel 4 spans -127 to 128.
    /// </summary>
    static ChannelProfile() {
      ChannelProfile.SetRawChannel(new ChannelDescriptor("Raw", SensorScale.Scale1, 0, 255));
      ChannelProfile.SetStaticChannel2(new ChannelDescriptor("Reference", SensorScale.Scale2, 0, 255));
      ChannelProfile.SetStaticChannel3(new ChannelDescriptor("Delta", SensorScale.Scale3, -128, 127));
    }

    /// <summary>
    /// Sets channels 1 to 13 and 17; channels 14 to 16 are not set here.
    /// </summary>
    public ChannelProfile() {
      SetChannel1(new ChannelDescriptor("Raw", SensorScale.Scale1, 0, 255));
      SetChannel2(new ChannelDescriptor("Reference", SensorScale.Scale2, 0, 255));
      this.SetChannel3(new ChannelDescriptor("Processed", SensorScale.Scale4, 0, 128));
      this.SetChannel4(new ChannelDescriptor("Delta", SensorScale.Scale3, -127, 128));
      this.SetChannel5(new ChannelDescriptor("PositiveHalfwave", SensorScale.Scale4, 0, 128));
      this.SetChannel6(new ChannelDescriptor("NegativeHalfwave", SensorScale.Scale5, 0, 128));
      this.SetChannel7(new ChannelDescriptor("Filtered", SensorScale.Scale8, -127, 128));
      this.SetChannel8(new ChannelDescriptor("Noise", SensorScale.Scale9, 0, 255));
      this.SetChannel9(new ChannelDescriptor("Upsampled", SensorScale.Scale16, -127, 128));
      this.SetChannel10(new ChannelDescriptor("ThumbPalmRegion", SensorScale.Scale20, 0, 1));
      this.SetChannel11(new ChannelDescriptor("WaterRegion", SensorScale.Scale21, 0, 1));
      this.SetChannel12(new ChannelDescriptor("Debug0", SensorScale.Scale32, 0, 255));
      this.SetChannel13(new ChannelDescriptor("Debug1", SensorScale.Scale33, 0, 255));
      this.SetChannel17(new ChannelDescriptor("Differential", SensorScale.Scale10, -127, 128));
    }
  }
}
