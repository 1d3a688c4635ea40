using System;
using System.Collections.Generic;
using Drawing.WindowsUsb;

namespace Drawing.Device
{
    /// <summary>
    /// The touch screen collection of a panel: which link collections hold the contacts of one
    /// report, how many contacts a report and a frame carry, and each contact's logical X/Y range.
    /// </summary>
    public class SolroviaDevice : HidDevice
    {
        /// <summary>
        /// Placeholder for "no device opened yet"; its path matches no input.
        /// </summary>
        public static readonly SolroviaDevice NullDevice = new SolroviaDevice();

        public ushort TouchScreenColNode;
        public ushort[] TouchLinkColNode = new ushort[0];
        public int NumTouchesPerReport;
        public int NumMaxTouches;
        public int[] X_LogicalMin = new int[0];
        public int[] X_LogicalMax = new int[0];
        public int[] Y_LogicalMin = new int[0];
        public int[] Y_LogicalMax = new int[0];

        /// <summary>
        /// Opens the interface and reads its collections; null when it cannot be opened as a touch
        /// screen.
        /// </summary>
        public static new SolroviaDevice OpenDevice(HidDeviceInfo dev_info, uint access)
        {
            var device = new SolroviaDevice();
            if (!device.Open(dev_info, access) || device.InterfaceType != DeviceInterfaceType.Touch)
            {
                device.Close();
                return null;
            }
            device.ParseHidLinkCollectionNodes();
            return device;
        }

        /// <summary>
        /// Opens the touch screen of the scanned list whose path is the one the input came from;
        /// device stays null when there is none.
        /// </summary>
        public static void TryOpenSolroviaDevice(List<HidDeviceInfo> dev_info_list, string path_name, ref SolroviaDevice device)
        {
            device = null;
            foreach (var info in dev_info_list)
            {
                if (info.IsSamePath(path_name) && info.IsTouchScreen())
                {
                    device = OpenDevice(info, MAXIMUM_ALLOWED);
                    return;
                }
            }
        }

        /// <summary>
        /// Opens the first touch screen of the scanned list.
        /// </summary>
        public static void TryOpenSolroviaDevice(List<HidDeviceInfo> dev_info_list, ref SolroviaDevice device)
        {
            device = null;
            foreach (var info in dev_info_list)
            {
                if (info.IsTouchScreen())
                {
                    device = OpenDevice(info, MAXIMUM_ALLOWED);
                    return;
                }
            }
        }

        /// <summary>
        /// Each finger collection is one contact slot of a report, in collection order. The
        /// contact count's logical maximum is the number of contacts of a frame; a frame of more
        /// contacts than one report holds comes in several reports.
        /// </summary>
        public void ParseHidLinkCollectionNodes()
        {
            if (LinkCollectionNodes == null)
                return;

            var fingers = new List<ushort>();
            for (ushort i = 0; i < LinkCollectionNodes.Length; i++)
            {
                var node = LinkCollectionNodes[i];
                if (node.LinkUsagePage != (ushort)Hid.UsagePage.Digitizer)
                    continue;
                if (node.LinkUsage == (ushort)Hid.DigitizerUsage.TouchScreen)
                    TouchScreenColNode = i;
                else if (node.LinkUsage == (ushort)Hid.DigitizerUsage.Finger)
                    fingers.Add(i);
            }

            TouchLinkColNode = fingers.ToArray();
            NumTouchesPerReport = fingers.Count;
            NumMaxTouches = NumTouchesPerReport;
            X_LogicalMin = new int[fingers.Count];
            X_LogicalMax = new int[fingers.Count];
            Y_LogicalMin = new int[fingers.Count];
            Y_LogicalMax = new int[fingers.Count];

            foreach (var caps in ValueCaps)
            {
                ushort usage = caps.U.NotRange.Usage;
                if (caps.UsagePage == (ushort)Hid.UsagePage.Digitizer && usage == Hid.HID_USAGE_DIGITIZER_CONTACTCOUNT)
                {
                    NumMaxTouches = caps.LogicalMax;
                }

                int slot = fingers.IndexOf(caps.LinkCollection);
                if (slot < 0 || caps.UsagePage != (ushort)Hid.UsagePage.Desktop)
                    continue;
                if (usage == Hid.HID_USAGE_X)
                {
                    X_LogicalMin[slot] = caps.LogicalMin;
                    X_LogicalMax[slot] = caps.LogicalMax;
                }
                else if (usage == Hid.HID_USAGE_Y)
                {
                    Y_LogicalMin[slot] = caps.LogicalMin;
                    Y_LogicalMax[slot] = caps.LogicalMax;
                }
            }
        }
    }
}
