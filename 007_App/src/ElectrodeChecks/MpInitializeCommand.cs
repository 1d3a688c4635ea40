/*
 * An init step that sends the device's InitializeCommand through SendCommand with arguments 1000
 * and 5, and yields an empty named result on success.
 */
using System;
using Capture;
using ChannelProfiles;
using CheckFramework;
using Control;

namespace ElectrodeChecks {
  class MpInitializeCommand : InitStep {
    public MpInitializeCommand()
      : base("MP initialization") {

      }

    /// <summary>
    /// Throws ArgumentException for a non-DeviceHandle connection and returns null when SendCommand
    /// fails, so callers must handle null.
    /// </summary>
    public override IReportItem.IResultInfo CreateResult(DeviceConnection connection) {
      if (!(connection is DeviceHandle)) {
        throw new ArgumentException();
      }

      DeviceHandle device = connection as DeviceHandle;

      if (!device.SendCommand(device.Commands().InitializeCommand(), 1000, 5)) {
        return null;
      }

      return new MpInitializeResult(device, this);
    }

    public class MpInitializeResult : IReportItem.IResultInfo {
      public MpInitializeResult(DeviceConnection connection, MpInitializeCommand command)
        : base(command.Name(), connection) {
      }
    }
  }
}
