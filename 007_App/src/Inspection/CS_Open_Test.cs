/*
 * Runs an open test on the CS channels of a pen device. It marks CsStart to CsEnd as tested, sends
 * the start command with the middle-band limits, reads one report of two-byte values and checks
 * each tested channel against an edge or middle limit pair. Once a report arrives the pass flag
 * starts true, and any out-of-range channel turns it false. An image of the CS and CD ranges is
 * added when the settings enable it and a capturer exists. CsOpenResult stores the states, the
 * readings of the tested span and the image, and turns them into a report and a list of failed
 * channels.
 */
using System;
using System.Text;
using CheckFramework;
using Capture;
using Control;
using ChannelProfiles;

namespace Inspection
{
    class CsOpenTest : WorkerJob
    {
        /// <summary>
        /// Limits and options read by Evaluate and passed on to the result.
        /// </summary>
        private Checks3.CsOpenTest settings;

        public CsOpenTest(Checks3.CsOpenTest openSettings)
            : base("CS open test")
        {
            this.settings = openSettings;
        }

        public override InspectionResult Evaluate(DeviceConnection connection, IDeviceBridge bridge)
        {
            PenDevice device = connection as PenDevice;
            int start = device.CsStart();
            int end = device.CsEnd();
            int count = device.CsCount();
            // Indexed by device channel number over the whole CS count, so channels outside start
            // to end stay untested with default values.
            ChannelState[] states = new ChannelState[count];

            for (int y = start; y <= end; y++)
            {
                states[y].Tested = true;
            }

            ushort[] readings = new ushort[count];
            // Sized to the tested span only; for CsStart 4 and CsEnd 11 it holds eight values.
            ushort[] averages = new ushort[end - start + 1];

            // If the device does not accept the start command, the fallback at the end returns a
            // failed result with no image.
            if (device.Commands().StartCsOpen(this.settings.Settings(), this.settings.GetMin(), this.settings.GetMax()))
            {
                bool passed;
                // 4 header bytes plus two bytes per CS channel; with 16 channels the report is 36
                // bytes.
                byte[] response = device.Commands().ReadReport(out passed, 4 + count * 2);

                if (response != null)
                {
                    // The flag from ReadReport is overwritten, so a delivered report starts as a
                    // pass and only the channel checks can change that.
                    passed = true;

                    for (int x = 0; x < count; x++)
                    {
                        // Low byte first after the header: bytes 0xE8 and 0x03 at offsets 4 and 5
                        // give 0x03E8, which is 1000.
                        readings[x] = Convert.ToUInt16(response[4 + (2 * x)] | (response[4 + (2 * x) + 1] << 8));
                    }

                    // This copies from start, so the averages hold the readings of the tested
                    // channels start to end.
                    Array.Copy(readings, start, averages, 0, (end - start + 1));

                    // GetStep sets the width of the two edge bands, and all bounds are inclusive.
                    // For a reversed device the first band uses GetMinBound to CsShortTestRunner
                    // and the last band uses GetMinLimit to GetMaxLimit; otherwise these swap.
                    // With start 0, end 7 and step 1, channel 0 and channel 7 use edge limits and
                    // 1 to 6 use GetMin to GetMax.
                    if (device.CsReversed())
                    {
                        for (int z = start; z <= end; z++)
                        {
                            // If the step is wide enough that the bands overlap, the first test
                            // decides, so an overlapping channel gets the first band's limits.
                            if (z < start + this.settings.GetStep())
                            {
                                states[z].Passed = (readings[z] >= this.settings.GetMinBound()) && (readings[z] <= this.settings.CsShortTestRunner());
                            }
                            else if (z > end - this.settings.GetStep())
                            {
                                states[z].Passed = (readings[z] >= this.settings.GetMinLimit()) && (readings[z] <= this.settings.GetMaxLimit());
                            }
                            else
                            {
                                states[z].Passed = (readings[z] >= this.settings.GetMin()) && (readings[z] <= this.settings.GetMax());
                            }
                            if (!states[z].Passed)
                            {
                                passed = false;
                            }
                        }
                    }
                    else
                    {
                        // Same split, with the first and last edge bands using each other's
                        // limits.
                        for (int stc = start; stc <= end; stc++)
                        {
                            if (stc < start + this.settings.GetStep())
                            {
                                states[stc].Passed = (readings[stc] >= this.settings.GetMinLimit()) && (readings[stc] <= this.settings.GetMaxLimit());
                            }
                            else if (stc > end - this.settings.GetStep())
                            {
                                states[stc].Passed = (readings[stc] >= this.settings.GetMinBound()) && (readings[stc] <= this.settings.CsShortTestRunner());
                            }
                            else
                            {
                                states[stc].Passed = (readings[stc] >= this.settings.GetMin()) && (readings[stc] <= this.settings.GetMax());
                            }
                            if (!states[stc].Passed)
                            {
                                passed = false;
                            }
                        }
                    }

                    ImageData image = null;

                    if (this.settings.CdCsShortTestRunner())
                    {
                        ImageCapturer capturer = device.Capturer();
                        if (capturer != null)
                        {
                            // The capture always spans both the CS and CD ranges, then Orient
                            // applies the transposed and reversed flags.
                            image = capturer.Capture(device.CsStart(), device.CsEnd(), device.CdStart(), device.CdEnd());
                            image.Orient(device.Transposed(), device.CsReversed(), device.CdReversed());
                        }
                    }
                    // Only the tested-span copy reaches the result.
                    return new CsOpenResult(device, this, passed, states, averages, image);
                }
            }
            // Start command refused or no report: the result fails and carries zeroed readings.
            return new CsOpenResult(device, this, false, states, averages, null);
        }

        /// <summary>
        /// Channels is indexed by device channel number and Readings relative to CsStart, so code
        /// reading both must offset one of them.
        /// </summary>
        public class CsOpenResult : WorkerJob.InspectionResult, IChannelResult
        {
            public Checks3.CsOpenTest Thresholds;
            public ChannelState[] Channels;
            public ushort[] Readings;
            private ImageData image;

            public bool IsPassed()
            {
                return base.Passed();
            }

            public int ChannelCount()
            {
                return Thresholds.Settings();
            }

            public ImageData GetImage()
            {
                return image;
            }

            protected void SetImage(ImageData value)
            {
                image = value;
            }

            public CsOpenResult(PenDevice device, CsOpenTest test, bool passed, ChannelState[] states, ushort[] readings, ImageData capturedImage)
                : base(test.Name(), device, passed, TestCategory.Measurement, false, "")
            {
                // Keeps the settings object that was given to the test.
                this.Thresholds = test.settings;
                this.Channels = states;
                this.Readings = readings;
                SetImage(capturedImage);
            }

            /// <summary>
            /// Level 0 gives the title and Pass or Fail, level 1 adds the readings as a comma list,
            /// and level 2 adds the image text when one exists.
            /// </summary>
            public override string Report(int level)
            {
                StringBuilder text = new StringBuilder();
                text.AppendLine("# " + ((IReportItem.IResultInfo)this).Title());
                text.AppendLine(base.Passed() ? "Pass" : "Fail");

                if (level >= 1)
                {
                    text.AppendLine("## average");
                    // The stored array holds end - start + 1 values beginning at CsStart, so it is
                    // indexed relative to CsStart.
                    for (int x = ((IReportItem.IResultInfo)this).Device().CsStart(); x <= ((IReportItem.IResultInfo)this).Device().CsEnd(); x++)
                    {
                        text.Append(this.Readings[x - ((IReportItem.IResultInfo)this).Device().CsStart()] + ", ");
                    }
                    text.AppendLine();
                }

                if (level >= 2 && GetImage() != null)
                {
                    text.AppendLine("## image");
                    text.Append(GetImage().ToText());
                }

                text.AppendLine();
                return text.ToString();
            }

            /// <summary>
            /// Lists only failed channels; if every channel passed, the string is empty.
            /// </summary>
            public override string FailureReport()
            {
                StringBuilder text = new StringBuilder();

                int first = ((IReportItem.IResultInfo)this).Device().CsStart();
                int last = ((IReportItem.IResultInfo)this).Device().CsEnd();
                // Channels outside the middle-band limits are listed with the crossed limit; an
                // edge-band failure inside GetMin and GetMax is listed with its value alone.
                for (int index = first; index <= last; index++)
                {
                    if (!Channels[index].Passed)
                    {
                        // Example: with GetMax 800, a failed channel 5 reading 820 gives "CS[5] =
                        // 820 (>800)".
                        if (Readings[index - first] > this.Thresholds.GetMax())
                        {
                            text.AppendFormat("CS[{0}] = {1} (>{2})", index, Readings[index - first], this.Thresholds.GetMax());
                            text.AppendLine();
                        }

                        if (Readings[index - first] < this.Thresholds.GetMin())
                        {
                            text.AppendFormat("CS[{0}] = {1} (<{2})", index, Readings[index - first], this.Thresholds.GetMin());
                            text.AppendLine();
                        }

                        if (Readings[index - first] >= this.Thresholds.GetMin() && Readings[index - first] <= this.Thresholds.GetMax())
                        {
                            text.AppendFormat("CS[{0}] = {1}", index, Readings[index - first]);
                            text.AppendLine();
                        }
                    }
                }

                return text.ToString();
            }
        }
    }
}
