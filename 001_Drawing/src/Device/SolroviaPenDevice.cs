using System.Collections.Generic;
using Drawing.WindowsUsb;

namespace Drawing.Device
{
    /// <summary>
    /// The pen collection of a panel: the pen collection holds the position, pressure and tilt,
    /// its stylus collection the switches.
    /// </summary>
    public class SolroviaPenDevice : HidDevice
    {
        public static readonly SolroviaPenDevice NullDevice = new SolroviaPenDevice();

        public ushort PenColNode;
        public ushort StylusColNode;
        public bool SupportTiltAngle;

        private int _xMin, _xMax, _yMin, _yMax, _pressureMin, _pressureMax;

        public static SolroviaPenDevice OpenPenDevice(HidDeviceInfo dev_info, uint access)
        {
            var device = new SolroviaPenDevice();
            if (!device.Open(dev_info, access) || device.InterfaceType != DeviceInterfaceType.Pen)
            {
                device.Close();
                return null;
            }
            device.ParseHidLinkCollectionNodes();
            return device;
        }

        /// <summary>
        /// Opens the pen of the scanned list whose path is the one the input came from; device
        /// stays null when there is none.
        /// </summary>
        public static void TryOpenSolroviaPenDevice(List<HidDeviceInfo> dev_info_list, string path_name, ref SolroviaPenDevice device)
        {
            device = null;
            foreach (var info in dev_info_list)
            {
                if (info.IsSamePath(path_name) && info.usagepage == (int)Hid.UsagePage.Digitizer && info.usage == (int)Hid.DigitizerUsage.Pen)
                {
                    device = OpenPenDevice(info, MAXIMUM_ALLOWED);
                    return;
                }
            }
        }

        public void ParseHidLinkCollectionNodes()
        {
            if (LinkCollectionNodes == null)
                return;

            for (ushort i = 0; i < LinkCollectionNodes.Length; i++)
            {
                var node = LinkCollectionNodes[i];
                if (node.LinkUsagePage != (ushort)Hid.UsagePage.Digitizer)
                    continue;
                if (node.LinkUsage == (ushort)Hid.DigitizerUsage.Pen)
                    PenColNode = i;
                else if (node.LinkUsage == (ushort)Hid.DigitizerUsage.Stylus)
                    StylusColNode = i;
            }

            bool tiltX = false, tiltY = false;
            foreach (var caps in ValueCaps)
            {
                ushort usage = caps.U.NotRange.Usage;
                if (caps.UsagePage == (ushort)Hid.UsagePage.Desktop && usage == Hid.HID_USAGE_X)
                {
                    _xMin = caps.LogicalMin;
                    _xMax = caps.LogicalMax;
                }
                else if (caps.UsagePage == (ushort)Hid.UsagePage.Desktop && usage == Hid.HID_USAGE_Y)
                {
                    _yMin = caps.LogicalMin;
                    _yMax = caps.LogicalMax;
                }
                else if (caps.UsagePage == (ushort)Hid.UsagePage.Digitizer && usage == Hid.HID_USAGE_DIGITIZER_TIP_PRESSURE)
                {
                    _pressureMin = caps.LogicalMin;
                    _pressureMax = caps.LogicalMax;
                }
                else if (caps.UsagePage == (ushort)Hid.UsagePage.Digitizer && usage == Hid.HID_USAGE_DIGITIZER_X_TILT)
                    tiltX = true;
                else if (caps.UsagePage == (ushort)Hid.UsagePage.Digitizer && usage == Hid.HID_USAGE_DIGITIZER_Y_TILT)
                    tiltY = true;
            }
            SupportTiltAngle = tiltX && tiltY;
        }

        // Position and pressure over their logical ranges: 0 at the minimum, 1 at the maximum.
        public float NormalizedX(int x)
        {
            return (float)(x - _xMin) / (_xMax - _xMin);
        }

        public float NormalizedY(int y)
        {
            return (float)(y - _yMin) / (_yMax - _yMin);
        }

        public double NormalizedPressure(int pressure)
        {
            return (double)(pressure - _pressureMin) / (_pressureMax - _pressureMin);
        }
    }
}
