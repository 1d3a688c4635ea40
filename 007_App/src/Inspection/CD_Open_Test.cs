/*
 * Runs an open test on the CD channels of a pen device. It marks CdStart to CdEnd as tested,
 * starts the measurement, reads one report of 16-bit values and checks each tested channel against
 * one of three limit pairs, chosen by where the channel sits in the span. Once a report arrives
 * the pass flag starts true, and any failing channel turns it false. An image is captured only
 * when the settings enable it and the device has a capturer. CdOpenResult keeps the channel
 * states, the tested span's readings relative to CdStart and the image, and formats a report and a
 * failure list from them.
 */
using System;
using System.Text;
using CheckFramework;
using Capture;
using Control;
using ChannelProfiles;

namespace Inspection
{
    class CdOpenTest : WorkerJob
    {
        /// <summary>
        /// Limits and options for this test, read by Evaluate; the result builds its own thresholds
        /// object from them.
        /// </summary>
        private Checks3.CdOpenTest settings;
        public CdOpenTest(Checks3.CdOpenTest openSettings)
            : base("CD open test")
        {
            this.settings = openSettings;
        }

        public override InspectionResult Evaluate(DeviceConnection connection, IDeviceBridge bridge)
        {
            PenDevice device = connection as PenDevice;
            int start = device.CdStart();
            int end = device.CdEnd();
            int count = device.CdCount();
            // One state per CD channel of the device, indexed by channel number, so only start to
            // end are marked tested and the rest keep their default values.
            ChannelState[] states = new ChannelState[count];

            for (int channel = start; channel <= end; channel++)
            {
                states[channel].Tested = true;
            }

            // readings covers every channel in the report, while averages covers only the tested
            // span; with start 2 and end 5 it has four slots.
            ushort[] readings = new ushort[count];
            ushort[] averages = new ushort[end - start + 1];

            // StartCdOpen gets the settings value and the middle-band limits. If it returns false,
            // no report is read and the fallback at the end returns a failed result.
            if (device.Commands().StartCdOpen(this.settings.Settings(), this.settings.GetMin(), this.settings.GetMax()))
            {
                bool passed;
                // The report is 4 header bytes plus two bytes per channel; with 20 channels that
                // is 44 bytes.
                byte[] response = device.Commands().ReadReport(out passed, 4 + count * 2);

                if (response != null)
                {
                    // The flag set by ReadReport is replaced by true here, so only the channel
                    // checks below can make this result fail.
                    passed = true;

                    for (int y = 0; y < count; y++)
                    {
                        // Each value is two bytes, low byte first, after the 4-byte header: bytes
                        // 0x10 and 0x02 at offsets 4 and 5 give 0x0210, which is 528.
                        readings[y] = Convert.ToUInt16(response[4 + (2 * y)] | (response[4 + (2 * y) + 1] << 8));
                    }

                    // This copies from start, so the end - start + 1 readings of the tested
                    // channels are kept.
                    Array.Copy(readings, start, averages, 0, end - start + 1);

                    // GetStep splits the span into a first edge band, a last edge band and the
                    // middle, all with inclusive bounds. For a reversed device the first band uses
                    // GetMinBound to CsShortTestRunner and the last band uses GetMinLimit to
                    // GetMaxLimit; the other branch swaps these. With start 0, end 9 and step 2,
                    // channels 0 and 1 and channels 8 and 9 are edge bands, and 2 to 7 use GetMin
                    // to GetMax. A step of 0 puts every channel in the middle band.
                    if (device.CdReversed())
                    {
                        for (int z = start; z <= end; z++)
                        {
                            // When the two edge bands overlap, a channel in both gets this first
                            // band's limits, because this test runs first.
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
                        // Same three bands as the reversed case, with the two edge limit pairs
                        // swapped.
                        for (int cen = start; cen <= end; cen++)
                        {
                            if (cen < start + this.settings.GetStep())
                            {
                                states[cen].Passed = (readings[cen] >= this.settings.GetMinLimit()) && (readings[cen] <= this.settings.GetMaxLimit());
                            }
                            else if (cen > end - this.settings.GetStep())
                            {
                                states[cen].Passed = (readings[cen] >= this.settings.GetMinBound()) && (readings[cen] <= this.settings.CsShortTestRunner());
                            }
                            else
                            {
                                states[cen].Passed = (readings[cen] >= this.settings.GetMin()) && (readings[cen] <= this.settings.GetMax());
                            }
                            if (!states[cen].Passed)
                            {
                                passed = false;
                            }
                        }
                    }

                    ImageData image = null;

                    // The capture covers both the CS and CD ranges and is then oriented by the
                    // device's transposed and reversed flags.
                    if (this.settings.CdCsShortTestRunner())
                    {
                        ImageCapturer capturer = device.Capturer();

                        if (capturer != null)
                        {
                            image = capturer.Capture(device.CsStart(), device.CsEnd(), device.CdStart(), device.CdEnd());
                            image.Orient(device.Transposed(), device.CsReversed(), device.CdReversed());
                        }
                    }

                    // The result gets the tested-span copy, not the full readings array.
                    return new CdOpenResult(device, this, passed, states, averages, image);
                }
            }

            // Reached when the start command fails or no report comes back; averages is still all
            // zero here.
            return new CdOpenResult(device, this, false, states, averages, null);
        }

        /// <summary>
        /// Holds what Evaluate measured and formats it. Readings is indexed relative to CdStart,
        /// while Channels is indexed by device channel number.
        /// </summary>
        public class CdOpenResult : WorkerJob.InspectionResult, IChannelResult
        {
            public Checks3.CdOpenTest Thresholds;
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

            public CdOpenResult(PenDevice device, CdOpenTest test, bool passed, ChannelState[] states, ushort[] readings, ImageData capturedImage)
                : base(test.Name(), device, passed, TestCategory.Measurement, false, "")
            {
                // The thresholds are a new Checks3.CdOpenTest constructed from the test's
                // settings, not the test's own object.
                this.Thresholds = new Checks3.CdOpenTest(test.settings);
                this.Channels = states;
                this.Readings = readings;
                SetImage(capturedImage);
            }

            /// <summary>
            /// Level 0 gives the title and Pass or Fail. Level 1 adds the tested readings as a
            /// comma list, and level 2 also adds the image text when an image was captured.
            /// </summary>
            public override string Report(int level)
            {
                StringBuilder text = new StringBuilder();
                text.AppendLine("# " + ((IReportItem.IResultInfo)this).Title());
                text.AppendLine(base.Passed() ? "Pass" : "Fail");

                if (level >= 1)
                {
                    text.AppendLine("## average");
                    // The report walks channels from CdStart to CdEnd, while the stored array
                    // holds end - start + 1 values taken from CdStart, so indexes are offset.
                    for (int x = ((IReportItem.IResultInfo)this).Device().CdStart(); x <= ((IReportItem.IResultInfo)this).Device().CdEnd(); x++)
                    {
                        text.Append(this.Readings[x - ((IReportItem.IResultInfo)this).Device().CdStart()] + ", ");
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
            /// Walks the tested channels and adds lines only for failed ones, so a result where
            /// every channel passed gives an empty string.
            /// </summary>
            public override string FailureReport()
            {
                StringBuilder text = new StringBuilder();

                int first = ((IReportItem.IResultInfo)this).Device().CdStart();
                int last = ((IReportItem.IResultInfo)this).Device().CdEnd();
                // Failed channels that break the middle-band limits are listed with the crossed
                // limit; an edge-band failure within GetMin and GetMax is listed with its value alone.
                for (int index = first; index <= last; index++)
                {
                    if (!Channels[index].Passed)
                    {
                        // Example: with GetMin 100 and GetMax 900, a failed channel 3 reading 950
                        // gives "CD[3] = 950 (>900)".
                        if (Readings[index - first] > this.Thresholds.GetMax())
                        {
                            text.AppendFormat("CD[{0}] = {1} (>{2})", index, Readings[index - first], this.Thresholds.GetMax());
                            text.AppendLine();
                        }

                        if (Readings[index - first] < this.Thresholds.GetMin())
                        {
                            text.AppendFormat("CD[{0}] = {1} (<{2})", index, Readings[index - first], this.Thresholds.GetMin());
                            text.AppendLine();
                        }

                        if (Readings[index - first] >= this.Thresholds.GetMin() && Readings[index - first] <= this.Thresholds.GetMax())
                        {
                            text.AppendFormat("CD[{0}] = {1}", index, Readings[index - first]);
                            text.AppendLine();
                        }
                    }
                }

                return text.ToString();
            }
        }
    }
}
