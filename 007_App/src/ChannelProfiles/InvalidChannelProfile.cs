/*
 * Marks every lane of a LaneLayout as unusable. Lanes 1 to 6 each get a descriptor named Invalid,
 * with SensorStatus.Unavailable and a range of 0 to 4095.
 */
using Capture;
using App.FlashImage;

namespace ChannelProfiles {
  class InvalidChannelProfile : LaneLayout {
    public InvalidChannelProfile() {
      SetLane1(new ChannelDescriptor("Invalid", SensorStatus.Unavailable, 0, 4095));
      this.SetLane2(new ChannelDescriptor("Invalid", SensorStatus.Unavailable, 0, 4095));
      this.SetLane3(new ChannelDescriptor("Invalid", SensorStatus.Unavailable, 0, 4095));
      this.SetLane4(new ChannelDescriptor("Invalid", SensorStatus.Unavailable, 0, 4095));
      this.SetLane5(new ChannelDescriptor("Invalid", SensorStatus.Unavailable, 0, 4095));
      this.SetLane6(new ChannelDescriptor("Invalid", SensorStatus.Unavailable, 0, 4095));
    }
  }
}
