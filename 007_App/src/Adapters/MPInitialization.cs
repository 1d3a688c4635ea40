/*
 * Sends the MP init command to the device and, when the device accepts it, returns a session
 * result that carries this step's description and the device.
 */
using System;
using Capture;
using ChannelProfiles;
using CheckFramework;
using Control;

namespace Adapters {
    class MpInitialization : InitStep{
        public MpInitialization(): base("MP initialization"){}
        public override IReportItem.IResultInfo Create(DeviceConnection mpdev) {
            // Only a DeviceContext can receive the init write; any other connection throws.
            if (!(mpdev is DeviceContext)) {
                throw new ArgumentException();
            }
			
			DeviceContext device = mpdev as DeviceContext;
			//-------------------- initialize --------------------
            if (!device.Write(device.DevInfo.Mp_Init, 1000, 5)) {
				// If the device refuses the init write, the method returns null instead of a
				// session.
				return null;
			}

			return new MpSession(device, this);
        }
		
		public class MpSession : IReportItem.IResultInfo {
			public MpSession(DeviceConnection device, MpInitialization mi)
				: base(mi.GetDescription(), device) { }
		}

    }
}
