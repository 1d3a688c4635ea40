/*
 * Turns raw-input HID packets from a pen digitizer into PenReport objects. GetPenReports takes one
 * raw-input message, opening the device from its path when none is given. It pins the packet
 * buffer and hands each fixed-size report to GetPenReport. GetPenReport asks the HID parser for
 * button usages, position, pressure and optional tilt, then converts them with the device's
 * normalizers. Every report is stamped from one shared stopwatch so report timings can be
 * compared.
 */
using System;
using System.Diagnostics;
using Drawing.Win32Api;
using Drawing.Device;
using System.Drawing;
using Drawing.InteropHelper;
using Drawing.WindowsUsb;

namespace Drawing.SelsaTia
{
    /// <summary>
    /// Parsed state of one pen report: raw device coordinates and pressure, their normalized forms,
    /// button flags and tilt in degrees.
    /// </summary>
    public class PenReport
    {
        public Point    Position;
        public PointF   NormalizedPosition;
        public double   NormalizedPressure;

        public int      Pressure;
        public bool     Tip;
        public bool     InRange;
        public bool     Eraser;
        public bool     Invert;
        public bool     Barrel;

        /// <summary>
        /// Started once in the static constructor and shared by every PenReport, so
        /// SystemCounterTicks of different reports count from the same start. TouchReport has its
        /// own stopwatch, so pen and touch ticks don't share a zero.
        /// </summary>
        static Stopwatch Timer;

        static PenReport ()
        {
            PenReport.Timer = new Stopwatch();
            PenReport.Timer.Start ();
        }

        public int X { get { return Position.X; } }
        public int Y { get { return Position.Y; } }
        public long SystemCounterTicks;

        /// <summary>
        /// Divide a difference of SystemCounterTicks by this to get seconds, e.g. 50,000 ticks at
        /// 10,000,000 per second is 5 ms.
        /// </summary>
        public static long TimerFrequency { get { return Stopwatch.Frequency; } }

        public void MarkSystemTimerTick ()
        {
            SystemCounterTicks = PenReport.Timer.ElapsedTicks;
        }
        /// <summary>
        /// When false the tilt usages are never read, so the raw values stay 0 and the conversion
        /// in GetPenReport yields -90 degrees; check this flag before using TiltX and TiltY.
        /// </summary>
        public bool SupportTilt;
        public float TiltX;
        public float TiltY;
    }


    static class PenInput
    {
        #region Raw input API
        public static void RegisterPenInput (IntPtr h)
        {
            RawInputDevice.RegisterPenInput (h);
        }
        public static void UnregisterPenInput (IntPtr h)
        {
            RawInputDevice.UnregisterPenInput (h);
        }
        #endregion

        #region HID reports parser
        /// <summary>
        /// Builds one PenReport from the report at input_raw_data, report_size bytes long, using
        /// the device's preparsed HID data. The status of the value queries is not checked, and
        /// each value starts at 0.
        /// </summary>
        private static PenReport GetPenReport (IntPtr input_raw_data, int report_size, SolroviaPenDevice target_device)
        {
            PenReport report = new PenReport ();
            report.MarkSystemTimerTick ();

            // Buttons status
            bool tip = false;
            bool barrel = false;
            bool invert = false;
            bool eraser = false;
            bool inrange = false;

            // Get all pressed buttons
            var usages_and_page = new Hid.USAGE_AND_PAGE [target_device.ButtonCaps.Length];
            // In: capacity of the array, sized to the device's button capability count; the parser
            // updates it to the number of usages it wrote.
            uint usages_and_page_length = (uint) target_device.ButtonCaps.Length;
            try 
            {
                Hid.HIDP_STATUS result = Hid.HidP_GetUsagesEx (Hid.HIDP_REPORT_TYPE.HidP_Input, 
                    target_device.StylusColNode, usages_and_page, ref usages_and_page_length, 
                    target_device.PreparsedData, input_raw_data, (uint)report_size);

                if (result == Hid.HIDP_STATUS.HIDP_STATUS_SUCCESS) 
                {
                    for (int i = 0; i < usages_and_page.Length; i++) 
                    {
                        // switch on usage page
                        if (usages_and_page [i].UsagePage == (ushort) Hid.HID_USAGE_PAGE.Digitizer) 
                        { 
                            // switch on usage digitizer
                            switch ((Hid.DigitizerUsage) usages_and_page [i].Usage) 
                            {
                            case Hid.DigitizerUsage.Tip:
                                tip = true;
                                break;
                            case Hid.DigitizerUsage.Barrel:
                                barrel = true;
                                break;
                            case Hid.DigitizerUsage.Eraser:
                                eraser = true;
                                break;
                            case Hid.DigitizerUsage.InRange:
                                inrange = true;
                                break;
                            case Hid.DigitizerUsage.Invert:
                                invert = true;
                                break;
                            }
                        }
                    }
                }
            }
            catch (Exception) 
            {
            }

            // An exception from the button query is swallowed, which leaves all five flags false
            // while position and pressure are still read below.
            uint x = 0, y = 0, z = 0;
            // X and Y come from the Generic Desktop page and pressure from the Digitizer page, all
            // on PenColNode, whereas the buttons above were read from StylusColNode.
            Hid.HidP_GetUsageValue (Hid.HIDP_REPORT_TYPE.HidP_Input, 
                (ushort) Hid.HID_USAGE_PAGE.GENERIC, target_device.PenColNode, Hid.HID_USAGE_X, ref x, 
                target_device.PreparsedData, input_raw_data, (uint)report_size);

            Hid.HidP_GetUsageValue (Hid.HIDP_REPORT_TYPE.HidP_Input, 
                (ushort) Hid.HID_USAGE_PAGE.GENERIC, target_device.PenColNode, Hid.HID_USAGE_Y, ref y, 
                target_device.PreparsedData, input_raw_data, (uint)report_size);

            Hid.HidP_GetUsageValue (Hid.HIDP_REPORT_TYPE.HidP_Input, 
                (ushort) Hid.HID_USAGE_PAGE.Digitizer, target_device.PenColNode, Hid.HID_USAGE_DIGITIZER_TIP_PRESSURE, ref z, 
                target_device.PreparsedData, input_raw_data, (uint)report_size);

            // Get X/Y tilt value
            uint tilt_x = 0, tilt_y = 0;
            if (target_device.SupportTiltAngle)
            {
                Hid.HidP_GetUsageValue (Hid.HIDP_REPORT_TYPE.HidP_Input, 
                    (ushort) Hid.HID_USAGE_PAGE.Digitizer, target_device.PenColNode, Hid.HID_USAGE_DIGITIZER_X_TILT, ref tilt_x, 
                    target_device.PreparsedData, input_raw_data, (uint)report_size);
                Hid.HidP_GetUsageValue (Hid.HIDP_REPORT_TYPE.HidP_Input, 
                    (ushort) Hid.HID_USAGE_PAGE.Digitizer, target_device.PenColNode, Hid.HID_USAGE_DIGITIZER_Y_TILT, ref tilt_y, 
                    target_device.PreparsedData, input_raw_data, (uint)report_size);
            }

            report.Position = new Point ((int) x, (int) y);
            report.Tip = tip;
            report.Invert = invert;
            report.Eraser = eraser;
            report.Barrel = barrel;
            report.InRange = inrange;
            report.Pressure = (int) z;
            // The device holds the logical ranges, so normalization is delegated to it.
            report.NormalizedPosition = new PointF (target_device.NormalizedX (report.X), target_device.NormalizedY (report.Y));
            report.NormalizedPressure = target_device.NormalizedPressure (report.Pressure);

            report.SupportTilt = target_device.SupportTiltAngle;
            // Tilt in the input report spans 0 to 18000 with 9000 as midpoint, convert it to -90' to 90'
            report.TiltX = (float) Math.Round ((((tilt_x / 18000f) - 0.5f) * 180f), 2);
            report.TiltY = (float) Math.Round ((((tilt_y / 18000f) - 0.5f) * 180f), 2);

            return report;
        }
        #endregion
        
        #region Raw input parser
        /// <summary>
        /// Returns null when no device can be opened or no report was produced. Count and size come
        /// from the raw-input HID header, and the reports lie back to back in RawInputReport.
        /// </summary>
        public static PenReport [] GetPenReports (RawInputInfo info, SolroviaPenDevice target_device)
        {
            if (target_device == null) 
            {
                DeviceManager.DEVICE_INSTALL_STATE q;	//query dev states
                q = DeviceManager.DEVICE_INSTALL_STATE.Installed; //not removed & installed

                // With no device given, one is opened from the message's device path and used
                // within this call; the flag value is passed through unchanged.
                var pen_device = SolroviaPenDevice.OpenPenDevice (new HidDeviceInfo (info.DevicePathName, q, null), 
                    0x02000000u);
                if (pen_device == null)
                    return null;
                target_device = pen_device;
            }

            int num_reports = info.RawInputData.Data.Hid.Count;
            int report_size = info.RawInputData.Data.Hid.Size;

            int current_report = 0;
            var pen_reports = new PenReport [num_reports];

            // Pinning keeps the managed array from moving while the native HID parser reads it
            // through a pointer; the finally block releases it even if parsing throws.
            var pinned_raw_data = new AutoPinnedPtr (info.RawInputReport);
            try 
            {
                PenReport report;

                for (int i = 0; i < num_reports; i++) 
                {
                    // Report i starts report_size * i bytes in, e.g. with size 20 the third report
                    // starts at byte 40.
                    report = GetPenReport (pinned_raw_data + (report_size * i), report_size, target_device);
                    if (report != null)
                        pen_reports [current_report++] = report;
                }
            }
            finally 
            {
                if (pinned_raw_data != null)
                    ((IDisposable) pinned_raw_data).Dispose ();
            }

            // The array is trimmed to the reports actually produced, and an empty result becomes
            // null.
            if (current_report == 0) 
            {
                // No valid report found, probabbly for system messages
                pen_reports = null;
            }
            else 
            {
                Array.Resize (ref pen_reports, current_report);
            }

            return pen_reports;
        }
        #endregion
    }
}
