/*
 * An init step that sends one SensorError value to the device through MpCommands().Configure. It
 * then pauses 100 milliseconds before returning an empty result named after that value.
 */
using App.FlashImage;
using Capture;
using ChannelProfiles;
using CheckFramework;
using Control;

namespace ElectrodeChecks {
  class MpConfigureCommand : InitStep {
    SensorError configuration;

    /// <summary>
    /// The step name embeds configuration.ToString(), so each value gives a distinct step name.
    /// </summary>
    public MpConfigureCommand(SensorError configuration)
      : base("MP configuration: " + configuration.ToString()) {
      this.configuration = configuration;
    }

    public override IReportItem.IResultInfo CreateResult(DeviceConnection connection) {
      DeviceHandle device = connection as DeviceHandle;

      device.MpCommands().Configure(configuration);
      System.Threading.Thread.Sleep(100);

      return new MpConfigureResult(device, this);
    }

    public class MpConfigureResult : IReportItem.IResultInfo {
      public MpConfigureResult(DeviceConnection connection, MpConfigureCommand command)
        : base(command.Name(), connection) {
      }
    }
  }
}
