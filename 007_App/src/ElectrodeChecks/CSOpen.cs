/*
 * Runs the CS open measurement and judges each CS channel in the device's CS span. Each channel is
 * checked against Floor/Ceiling, Low/High or Min/Max, depending on its position and on whether CS2
 * is in use. After the trigger, a frame of 4 header bytes plus two bytes per CS channel is decoded
 * into values. The tested span and the per-channel states go into CsOpenResult, which can carry a
 * scan image. That result renders the values and the image, and lists the failing channels.
 */
using System;
using System.Text;
using Capture;
using ChannelProfiles;
using CheckFramework;
using Control;
using DataChecks;

namespace ElectrodeChecks {
    class CsOpenTest : WorkerJob {
        CsOpenTestCase cot;

        public CsOpenTest(CsOpenTestCase  cot)
            : base("CS open test") {
            this.cot = cot;
        }

        public override CheckOutcome Execute(DeviceConnection mpdev, IDeviceBridge line) {
            DeviceContext device = mpdev as DeviceContext;
            int sCS = device.GetCsStart();
            int eCS = device.GetCsEnd();
            int maxCS = device.GetCS();
            // Every CS channel gets a state, but only sCS through eCS are marked tested.
            ChannelState[] sam_test = new ChannelState[maxCS];
            for (int f = sCS; f <= eCS; f++)
                sam_test[f].IsTested = true;

            ushort[] results = new ushort[maxCS];
            ushort[] result_use = new ushort[eCS - sCS + 1];

            // If the trigger or the read fails, control falls through to a failed result with
            // zeroed values and no image.
            if (device.CreateLogger().TriggerMeasureAndWaitResult(cot.Settings(), cot.Min, cot.Max)) {
                bool isOK;
                byte[] data = device.CreateLogger().Read(out isOK, 4 + maxCS * 2);

                if (data != null) {
                    for (int i = 0; i < maxCS; ++i) {
                        // Each value is a little-endian ushort; for example, bytes 0x10 and 0x00
                        // at offsets 6 and 7 give channel 1 the value 16.
                        results[i] = Convert.ToUInt16(data[4 + i * 2] | data[4 + i * 2 + 1] << 8);
                    }

                    // Copies the tested span, so result_use[0] holds channel sCS.
                    Array.Copy(results, sCS, result_use, 0, eCS - sCS + 1);

                    // CS2 decides which edge of the span uses Floor/Ceiling. For example, with
                    // sCS=0, eCS=5, Step=1 and no CS2, channel 0 uses Low/High, channel 5 uses
                    // Floor/Ceiling and channels 1-4 use Min/Max.
                    if (device.GetCS2_used()) {
                        for (int i = sCS; i <= eCS; ++i) {
                            if (i < sCS + cot.Step)
                                sam_test[i].IsPass = (results[i] >= cot.Floor && results[i] <= cot.Ceiling);
                            else if (i > eCS - cot.Step)
                                sam_test[i].IsPass = (results[i] >= cot.Low && results[i] <= cot.High);
                            else
                                sam_test[i].IsPass = (results[i] >= cot.Min && results[i] <= cot.Max);

                            if (sam_test[i].IsPass == false)
                                isOK = false;

                        }
                    } else {
                        for (int i = sCS; i <= eCS; ++i) {
                            if (i < sCS + cot.Step)
                                sam_test[i].IsPass = (results[i] >= cot.Low && results[i] <= cot.High);
                            else if (i > eCS - cot.Step)
                                sam_test[i].IsPass = (results[i] >= cot.Floor && results[i] <= cot.Ceiling);
                            else
                                sam_test[i].IsPass = (results[i] >= cot.Min && results[i] <= cot.Max);

                            // Any failing channel clears isOK, which began as the read's success
                            // flag.
                            if (sam_test[i].IsPass == false)
                                isOK = false;

                        }
                    }

                    ImageData img = null;
                    if (cot.DumpImage)
                    {
                        ImageCapturer Sc_LogImag = device.GetLastLog();
                        if (Sc_LogImag != null)
                        {
                            // The CS test calls the same summary-scan method, passing both the CS
                            // and the CD ranges.
                            img = Sc_LogImag.SetCDSummaryScan(device.GetCsStart(), device.GetCsEnd(), device.GetCdStart(), device.GetCdEnd());
                        }
                        if (img != null)
                            img.SetJudge(device.Get_TP_FW_Mode(), device.GetCS2_used(), device.GetCD2_used());
                    }

                    return new CsOpenResult(device, this, isOK, sam_test, result_use, img);
                }
            }
            return new CsOpenResult(device, this, false, sam_test, result_use, null);
        }

        public class CsOpenResult : CheckOutcome, IChannelResult {
            public CsOpenTestCase limits;
            public ChannelState[] channels;
            public ushort[] values;
            private ImageData img;

            public bool IsImageEnabled() {
                return limits.DumpImage;
            }
            public int Reference() {

                return limits.Settings();
            }
            public ImageData Image() {
                return img;
            }

            protected void SetImage(ImageData img) {
                this.img = img;
            }

            public CsOpenResult(DeviceContext device, CsOpenTest cs, bool isOK, ChannelState[] sam_test, ushort[] results, ImageData img)
                : base(cs.GetDescription(), device, isOK, TestCategory.INFO, false, "") {
                // Keeps the test's own case object, not a newly built one.
                this.limits = cs.cot;
                this.channels = sam_test;
                this.values = results;
                this.SetImage(img);
            }


            public override string Render(int level) {

                StringBuilder summary = new StringBuilder();

                summary.AppendLine("# "+GetDescription());

                summary.AppendLine(IsOk() ? "Pass" : "Fail");

                // Level 1 and above add the value row; level 2 also adds the image when one was
                // captured.
                if (level >= 1) {
                    summary.AppendLine("## average");
                    // values holds only the tested span, starting at the CS start channel.
                    for (int i = GetDevice().GetCsStart(); i <= GetDevice().GetCsEnd(); ++i) {
                        summary.Append(values[i - GetDevice().GetCsStart()].ToString() + ", ");
                    }
                    summary.AppendLine();

                }

                if (level >= 2 && this.Image() != null) {
                    summary.AppendLine("## image");
                    summary.Append(Image().Set_Scan_Summary());
                }
                summary.AppendLine();

                return summary.ToString();
            }


            /// <summary>
            /// Lists failing channels one per line. Edge channels are compared with the centre
            /// Min/Max when labelled; for example, a value of 900 with Max 800 shows as "CS[3] =
            /// 900 (&gt;800)".
            /// </summary>
            public override string Summary() {
                StringBuilder failOut = new StringBuilder();

                int start = GetDevice().GetCsStart();
                int end = GetDevice().GetCsEnd();
                for (int i = start; i <= end; ++i) {
                    if (!channels[i].IsPass) {
                        // Channels outside the centre Min/Max window show that bound; other
                        // failing channels are listed with their value only.
                        if (values[i - start] > this.limits.Max) {
                            failOut.AppendFormat("CS[{0}] = {1} (>{2})", i, values[i - start], limits.Max);
                            failOut.AppendLine();
                        }
                        if (values[i - start] < limits.Min) {
                            failOut.AppendFormat("CS[{0}] = {1} (<{2})", i, values[i - start], limits.Min);
                            failOut.AppendLine();
                        }
                        if (values[i - start] >= limits.Min && values[i - start] <= this.limits.Max) {
                            failOut.AppendFormat("CS[{0}] = {1}", i, values[i - start]);
                            failOut.AppendLine();
                        }
                    }
                }
                return failOut.ToString();
            }


        }
    }
}
