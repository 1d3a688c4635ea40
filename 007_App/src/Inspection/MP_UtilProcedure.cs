/*
 * Defines two inspection commands that work only on a PenDevice connection. Each reports success
 * through a nested Session result built from the command's A() value and the connection.
 */
using System;

using LogFormat;
using Capture;
using Control;
using CheckFramework;
using ChannelProfiles;
using Common;
using Datasets;
namespace Inspection
{
    class MpInitializationCommand : MpCommand
    {
        public MpInitializationCommand()
            : base("MP initialization")
        {

        }
        /// <summary>
        /// A connection that is not a PenDevice, null included, throws ArgumentException before any
        /// device call.
        /// </summary>
        public override IReportItem.IResultInfo Execute(DeviceConnection connection)
        {
            if (!(connection is PenDevice)) 
            {
                throw new ArgumentException();
            }

            PenDevice penDevice = connection as PenDevice;
            // When this call returns false, Execute returns null instead of a Session, so callers
            // must handle a null result.
            if (!penDevice.A(penDevice.aR().E(), 1000, 5))
            {
                return null;
            }

            return new Session(penDevice, this);
        }
        public class Session : IReportItem.IResultInfo
        {
            public Session(DeviceConnection connection, MpInitializationCommand command) : base(command.A(), connection) { }
        }
    }

    class MpCustomTouchFrontendCommand : MpCommand
    {
        /// <summary>
        /// Both are set once by the constructor and sent to the device on every Execute.
        /// </summary>
        AfeRegisters registers;
        byte frontendSetting;

        public MpCustomTouchFrontendCommand(AfeRegisters registers, byte frontendSetting) :
            base("Mp Custom TouchFrontend")
        {
            this.registers = registers;
            this.frontendSetting = frontendSetting;
        }
        public override IReportItem.IResultInfo Execute(DeviceConnection connection)
        {
            if (!(connection is PenDevice))
            {
                throw new ArgumentException();
            }

            PenDevice penDevice = connection as PenDevice;

            // Registers are applied before A(true, frontendSetting) is called, and the calling
            // thread is then blocked for 30 ms before the result is built.
            penDevice.A(registers);
            penDevice.A(true, frontendSetting);

            System.Threading.Thread.Sleep(30);

            return new Session(penDevice, this);
        }
        public class Session : IReportItem.IResultInfo
        {
            public Session(DeviceConnection connection, MpCustomTouchFrontendCommand command) : base(command.A(), connection) { }
        }
    }
}
