/*
 * Turns raw-input HID packets from a multi-touch digitizer into TouchReport objects.
 * GetTouchReports checks or opens the device, then passes each fixed-size report to
 * GetTouchReport. GetTouchReport reads scan time and contact count, then each contact's tip
 * switch, position and contact id from the device's link collections. When one frame's contacts
 * are spread over several reports, the static UnfinishedReport holds the first report, and the
 * next report with a contact count of 0 is merged into it. That state is shared across calls and
 * devices; ResetParser clears it.
 */
using System;
using System.Diagnostics;
using Drawing.Device;
using Drawing.Win32Api;
using Drawing.WindowsUsb;
using Drawing.InteropHelper;
using System.Drawing;

namespace Drawing.SelsaTia 
{
    /// <summary>
    /// One contact; flags is 1 when the tip switch was on and 0 otherwise.
    /// </summary>
    public struct TouchPoint 
    {
        public int id;
        public int x;
        public int y;
        public uint flags;
        /// <summary>
        /// Width of the logical range on each axis, used as the divisor for Normalized.
        /// </summary>
        public uint x_scale, y_scale;

        public Point        Logical;
        public PointF       Normalized;

        public int          X { get { return Logical.X; } }
        public int          Y { get { return Logical.Y; } }

        public TouchPoint (int _id, int _x, int _y, uint _flags, uint _x_scale, uint _y_scale)
        {
            id      = _id;
            x       = _x;
            y       = _y;
            flags   = _flags;
            x_scale = _x_scale;
            y_scale = _y_scale;

            Logical = new Point (_x, _y);
            // Example: x 2048 with x_scale 4096 gives 0.5. Float division by a zero scale yields
            // infinity or NaN rather than an exception.
            Normalized = new PointF (_x / (float) _x_scale, _y / (float) _y_scale);
        }
    }

    /// <summary>
    /// One touch frame. NumTouches is the contact count the device reported, Points has one slot
    /// per possible contact, and NumPointsSet counts the leading slots the parser filled.
    /// </summary>
    public class TouchReport 
    {
        public int NumTouches { get; private set; }
        public TouchPoint[] Points;
        public ushort ScanTime;

        /// <summary>
        /// Started once in the static constructor and shared by all TouchReports, so their
        /// SystemCounterTicks are comparable; divide a tick difference by TimerFrequency for
        /// seconds.
        /// </summary>
        private static Stopwatch Timer;
        public long SystemCounterTicks;

        public int MaxPoints { get { return this.Points.Length; } }
        internal int NumPointsSet;
        public static long TimerFrequency { get { return Stopwatch.Frequency; } }

        static TouchReport ()
        {
            TouchReport.Timer = new Stopwatch();
            TouchReport.Timer.Start ();
        }

        /// <summary>
        /// AnyTipOn stays false until CheckAnyTipOn runs, and every slot starts as a default
        /// TouchPoint with id 0.
        /// </summary>
        public TouchReport (int num_touches, int max_touches = 10)
        {
            this.NumTouches = num_touches;
            this.Points = new TouchPoint [max_touches];
            this.AnyTipOn = false;
        }

        public void MarkSystemTimerTick ()
        {
            this.SystemCounterTicks = TouchReport.Timer.ElapsedTicks;
        }

        /// <summary>
        /// Scans every slot, set or not, and returns a copy of the first match; unset slots keep id
        /// 0, so a lookup of id 0 can return an empty slot.
        /// </summary>
        public TouchPoint? FindPointById (int id)
        {
            for (int i = 0; i < this.Points.Length; i ++)
            {
                if (this.Points [i].id == id)
                    return this.Points [i];
            }
            return null;
        }

        /// <summary>
        /// Appends the points set by the parser in the given report into the free slots of this one,
        /// up to this report's contact count. Points that don't fit are dropped silently.
        /// </summary>
        public void Merge (TouchReport report)
        {
            // i starts at the first slot not yet set by the parser.
            int i = Math.Min(this.NumPointsSet, this.Points.Length);

            // Example: this report has NumTouches 7 and 5 set slots, and the other has 5 set. Its
            // j 0 and 1 land in slots 5 and 6; then i reaches 7, the loop stops, and NumPointsSet
            // becomes 7.
            for (int j = 0; j < report.Points.Length && i < this.Points.Length && i < this.NumTouches; j++)
            {
                if (j >= report.NumPointsSet) 
                {
                    // Slots past the other report's set points hold defaults and are skipped.
                    continue;
                }
                this.Points[i] = report.Points[j];
                i++;
            }
            this.NumPointsSet = i;
        }

        /// <summary>
        /// Stops at the first slot whose flags is 1; slots never filled have flags 0 and cannot set
        /// it.
        /// </summary>
        public void CheckAnyTipOn ()
        {
            this.AnyTipOn = false;
            for (int i = 0; i < this.Points.Length; i ++)
            {
                if (this.Points [i].flags == 1)
                {
                    this.AnyTipOn = true;
                    return;
                }
            }
        }

        public bool AnyTipOn { get; private set; }
        public bool AllTipOff { get { return !this.AnyTipOn; } }
    }

    static class TouchInput 
    {
        // Hold a unfinished report on windows7 because of there is only one report but it has more than 2 points
        static TouchReport UnfinishedReport;

        public static void RegisterTouchInput (IntPtr h)
        {
            RawInputDevice.RegisterTouchInput (h);
        }

        public static void UnregisterTouchInput (IntPtr h)
        {
            RawInputDevice.UnregisterTouchInput (h);
        }

        /// <summary>
        /// Drops any held report, so the next zero-count report is returned as it is instead of
        /// being merged.
        /// </summary>
        public static void ResetParser () 
        {
            UnfinishedReport = null;
        }

        // Report parser
        public static TouchReport GetTouchReport (byte [] input_raw_data, int report_size, SolroviaDevice target_device)
        {
            // Scan time and contact count are frame-level values read from TouchScreenColNode;
            // each contact is then read from its own link collection.
            uint nScanScan = 0;
            uint nContactCount = 0;
            
            Hid.HidP_GetUsageValue (Hid.HIDP_REPORT_TYPE.HidP_Input, (ushort) Hid.HID_USAGE_PAGE.Digitizer,
                target_device.TouchScreenColNode, Hid.HID_USAGE_DIGITIZER_SCANTIME, ref nScanScan, 
                target_device.PreparsedData, input_raw_data, (uint) report_size);
            Hid.HidP_GetUsageValue (Hid.HIDP_REPORT_TYPE.HidP_Input, (ushort) Hid.HID_USAGE_PAGE.Digitizer,
                target_device.TouchScreenColNode, Hid.HID_USAGE_DIGITIZER_CONTACTCOUNT, 
                ref nContactCount, target_device.PreparsedData, input_raw_data, (uint) report_size);
          
            // Points is sized by NumMaxTouches, while only NumTouchesPerReport slots are filled
            // below.
            TouchReport report = new TouchReport ((int) nContactCount, target_device.NumMaxTouches);
            report.MarkSystemTimerTick ();
            
            report.ScanTime = (ushort) nScanScan;
            
            // Only the first NumTouchesPerReport slots are filled. The rest keep their default id
            // 0 and are not counted as set.
            report.NumPointsSet = target_device.NumTouchesPerReport;
            for (int i = 0; i < target_device.NumTouchesPerReport; i++) 
            {
                // Room for two digitizer button usages per contact. The parser updates x to how
                // many it wrote, and the contact counts as touching when the tip switch is among
                // them.
                var v = new ushort [2];
                uint x = (uint) v.Length;
                bool isTouchOn = false;
                if (Hid.HidP_GetUsages (Hid.HIDP_REPORT_TYPE.HidP_Input, (ushort)Hid.HID_USAGE_PAGE.Digitizer, 
                    target_device.TouchLinkColNode [i], v, ref x, target_device.PreparsedData, 
                    input_raw_data, (uint)report_size) == Hid.HIDP_STATUS.HIDP_STATUS_SUCCESS) 
                {
                    for (int j = 0; j < x; j++) 
                    {
                        if (v [j] == Hid.HID_USAGE_DIGITIZER_TIP_SWITCH) 
                        {
                            isTouchOn = true;
                        }
                    }
                }
                uint usage_x = 0, usage_y = 0;

                uint usage_z = 0;
                Hid.HidP_GetUsageValue (Hid.HIDP_REPORT_TYPE.HidP_Input, (ushort) Hid.HID_USAGE_PAGE.GENERIC,
                        target_device.TouchLinkColNode [i], Hid.HID_USAGE_X, ref usage_x,
                        target_device.PreparsedData, input_raw_data, (uint) report_size);
                Hid.HidP_GetUsageValue (Hid.HIDP_REPORT_TYPE.HidP_Input, (ushort) Hid.HID_USAGE_PAGE.GENERIC,
                        target_device.TouchLinkColNode [i], Hid.HID_USAGE_Y, ref usage_y,
                        target_device.PreparsedData, input_raw_data, (uint) report_size);
                // The contact id is read into usage_z.
                Hid.HidP_GetUsageValue (Hid.HIDP_REPORT_TYPE.HidP_Input, (ushort) Hid.HID_USAGE_PAGE.Digitizer,
                        target_device.TouchLinkColNode [i], Hid.HID_USAGE_DIGITIZER_CONTACTID, ref usage_z,
                        target_device.PreparsedData, input_raw_data, (uint) report_size); 

                // The logical range width must fit in an unsigned 16-bit value; Convert.ToUInt16
                // raises OverflowException for a negative or larger difference.
                uint usage_x_scale = System.Convert.ToUInt16(target_device.X_LogicalMax[i] - target_device.X_LogicalMin[i]);
                uint usage_y_scale = System.Convert.ToUInt16(target_device.Y_LogicalMax[i] - target_device.Y_LogicalMin[i]);

                report.Points [i] = new TouchPoint 
                   ((int) usage_z, (int) usage_x, (int) usage_y, 
                    (uint) (isTouchOn ? 1 : 0), usage_x_scale, usage_y_scale);
            }

            // Case 1: one report can hold every contact, so no frame is split and any held report
            // is dropped.
            if (target_device.NumTouchesPerReport >= target_device.NumMaxTouches) 
            {
                // Report contains 10 points, nothing unfinished
                UnfinishedReport = null;
                report.CheckAnyTipOn ();
                return report;
            } 
            else if (report.NumTouches > target_device.NumTouchesPerReport) 
            { 
                // Report contains either 5 or 2 points, and it's [not finished]
                UnfinishedReport = report;
                // Case 2: the device announced more contacts than this report carries, e.g. 7 with
                // 5 per report. The report is held, and null tells the caller there is nothing to
                // use yet; any later report that is not a zero-count follow-up replaces or
                // discards it.
                return null;
            } 
            else if (report.NumTouches == 0 && UnfinishedReport != null) 
            { 
                // This is a [finished] report with no point
                UnfinishedReport.Merge (report);
                // Case 3: a zero-count follow-up. Its points fill the held report's remaining
                // slots, and the held report is returned instead; the 7-contact frame above gets
                // its last 2 points here.
                report = UnfinishedReport;
            } 
            
            // Finished, with 5 or 2 points
            UnfinishedReport = null;
            // Any other report stands alone, because its count fits or nothing was held. The held
            // state is cleared either way.
            report.CheckAnyTipOn ();
            return report;
        }

        /// <summary>
        /// Returns null when the given device's path differs from the message's path (compared
        /// ignoring case), when no device can be opened, or when the message has no reports or
        /// zero-size reports. Entries are null where GetTouchReport held a report back.
        /// </summary>
        public static TouchReport[] GetTouchReports (RawInputInfo info, SolroviaDevice target_device) 
        {
            if (target_device != null) 
            {
                if (String.Compare (target_device.PathName, info.DevicePathName, true) != 0) 
                {
                    return null;
                }
            }
            else 
            {
                DeviceManager.DEVICE_INSTALL_STATE q;	//query dev states
                q = DeviceManager.DEVICE_INSTALL_STATE.Installed; //not removed & installed

                // With no device given, one is opened from the message's device path; the flag
                // value is passed through unchanged.
                var device = SolroviaDevice.OpenDevice (
                                new HidDeviceInfo (info.DevicePathName, q, null), 
                                0x02000000u);
                if (device == null) 
                    return null;
                target_device = device;
            }

            int numReports = info.RawInputData.Data.Hid.Count;
            int reportSize = info.RawInputData.Data.Hid.Size;

            if (numReports == 0 || reportSize == 0) 
            {
                return null;
            }

            TouchReport [] touchReports = new TouchReport [numReports];
            // The first report is parsed straight from the start of the packet, and the parser is
            // given only reportSize bytes.
            touchReports [0] = GetTouchReport (info.RawInputReport, reportSize, target_device);
            if (numReports > 1)
            {
                // GetTouchReport takes an array that must begin at the report, so later reports
                // are copied one at a time into this reused buffer, each parsed before it is
                // overwritten.
                var report_buffer = new byte [reportSize];
                for (int i = 1; i < numReports; i ++) 
                {
                    Buffer.BlockCopy (info.RawInputReport, reportSize * i, report_buffer, 0, reportSize);
                    touchReports [i] = GetTouchReport (report_buffer, reportSize, target_device);		
                }
            }

            return touchReports;
        }
    }
}
