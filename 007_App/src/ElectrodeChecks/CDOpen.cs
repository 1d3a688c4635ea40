/*
 * Runs the CD open measurement and judges each CD channel in the device's start-to-end span. Each
 * channel is checked against one of three windows, chosen by the channel's position and by whether
 * CD2 is in use. The logger is triggered with the case's settings, Min and Max. It then reads a
 * frame of 4 header bytes plus two bytes per CD channel, which is decoded into values. Pass flags
 * go into one ChannelState per channel, the tested span of values is copied out, and a scan image
 * can be attached. CdOpenResult renders the values and the image, and lists the failing channels.
 */
using System;
using System.Text;
using Capture;
using ChannelProfiles;
using CheckFramework;
using Control;
using DataChecks;

namespace ElectrodeChecks {
    class CdOpenTest : WorkerJob {
        CdOpenTestCase  cot;
        public CdOpenTest( CdOpenTestCase  cot)
            : base("CD open test") {
            this.cot = cot;
        }

        public override CheckOutcome Execute(DeviceConnection mpdev, IDeviceBridge line) {
            DeviceContext device = mpdev as DeviceContext;
            int sCD = device.GetCdStart();
            int eCD = device.GetCdEnd();
            int maxCD = device.GetCD();
            // One state per CD channel. Only sCD through eCD are marked tested; the rest keep
            // their default values.
            ChannelState[] sam_test = new ChannelState[maxCD];
            for (int f = sCD; f <= eCD; f++)
                sam_test[f].IsTested = true;

            ushort[] results = new ushort[maxCD];
            // Holds just the tested span; for example, sCD=2 and eCD=5 give four entries.
            ushort[] result_use = new ushort[eCD - sCD + 1];

            // If the trigger or the read fails, the final return gives a failed result with zeroed
            // values and no image.
            if (device.CreateLogger().WriteSignal(cot.Settings(), cot.Min, cot.Max)) {
                bool isOK;
                byte[] data = device.CreateLogger().Read(out isOK, 4 + maxCD * 2);
                if (data != null) {
                    for (int i = 0; i < maxCD; ++i) {
                        // Little-endian pairs follow the 4-byte header. For example, data[4]=0x34
                        // and data[5]=0x12 give 0x1234, which is 4660 for channel 0.
                        results[i] = Convert.ToUInt16(data[4 + i * 2] | data[4 + i * 2 + 1] << 8);
                    }

                    // Copies the eCD-sCD+1 entries starting at sCD, so result_use holds the tested
                    // channels in order.
                    Array.Copy(results, sCD, result_use, 0, eCD - sCD + 1);

                    // The first Step and last Step channels of the span get edge windows, and CD2
                    // swaps which edge uses Floor/Ceiling and which uses Low/High. For example,
                    // with sCD=0, eCD=9, Step=2 and CD2 in use, channels 0-1 use Floor/Ceiling,
                    // 8-9 use Low/High and 2-7 use Min/Max.
                    if (device.GetCD2_used()) {
                        for (int i = sCD; i <= eCD; ++i) {
                            if (i < sCD + cot.Step)
                                sam_test[i].IsPass = (results[i] >= cot.Floor && results[i] <= cot.Ceiling);
                            else if (i > eCD - cot.Step)
                                sam_test[i].IsPass = (results[i] >= cot.Low && results[i] <= cot.High);
                            else
                                sam_test[i].IsPass = (results[i] >= cot.Min && results[i] <= cot.Max);

                            // isOK starts as the read's success flag and is cleared by any failing
                            // channel.
                            if (sam_test[i].IsPass == false)
                                isOK = false;

                        }
                    } else {
                        for (int i = sCD; i <= eCD; ++i) {
                            if (i < sCD + cot.Step)
                                sam_test[i].IsPass = (results[i] >= cot.Low && results[i] <= cot.High);
                            else if (i > eCD - cot.Step)
                                sam_test[i].IsPass = (results[i] >= cot.Floor && results[i] <= cot.Ceiling);
                            else
                                sam_test[i].IsPass = (results[i] >= cot.Min && results[i] <= cot.Max);

                            if (sam_test[i].IsPass == false)
                                isOK = false;

                        }
                    }

                    ImageData img = null;
                    // The image is taken from the device's last log. It is attached only when
                    // DumpImage is set and a log exists.
                    if (cot.DumpImage) {
                        ImageCapturer Sc_LogImag = device.GetLastLog();
                        if (Sc_LogImag != null) {
                            img = Sc_LogImag.SetCDSummaryScan(device.GetCsStart(), device.GetCsEnd(), device.GetCdStart(), device.GetCdEnd());
                        }
                        if (img != null)
                            img.SetJudge(device.Get_TP_FW_Mode(), device.GetCS2_used(), device.GetCD2_used());
                    }

                    return new CdOpenResult(device, this, isOK, sam_test, result_use, img);
                }
            }
            return new CdOpenResult(device, this, false, sam_test, result_use, null);
        }

        public class CdOpenResult : CheckOutcome, IChannelResult {
            /// <summary>
            /// A CdOpenTestCase built from the test's case, used by Reference, IsImageEnabled and
            /// Summary.
            /// </summary>
            public CdOpenTestCase limits;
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

            protected void SetImage(ImageData img)
            {
                this.img = img;
            }

            public CdOpenResult(DeviceContext device, CdOpenTest cd, bool isOK, ChannelState[] sam_test, ushort[] results, ImageData img)
                : base(cd.GetDescription(), device, isOK, TestCategory.INFO, false, "") {
                this.limits = new CdOpenTestCase(cd.cot);
                this.channels = sam_test;
                this.values = results;
                this.SetImage(img);
            }


            public override string Render(int level) {


                StringBuilder summary = new StringBuilder();

                summary.AppendLine("# "+GetDescription());

                summary.AppendLine(IsOk() ? "Pass" : "Fail");


                // Level 0 gives only the header and the verdict. Level 1 adds the values, and
                // level 2 also adds the image when one was captured.
                if (level >= 1)
                {
                    summary.AppendLine("## average");
                    // values has only eCD-sCD+1 entries, so it is indexed relative to GetCdStart.
                    for (int i = GetDevice().GetCdStart(); i <= GetDevice().GetCdEnd(); ++i)
                    {
                        summary.Append(values[i - GetDevice().GetCdStart()].ToString() + ", ");
                    }
                    summary.AppendLine();

                }

                if (level >= 2 && this.Image() != null)
                {
                    summary.AppendLine("## image");
                    summary.Append(Image().Set_Scan_Summary());
                }
                summary.AppendLine();

                return summary.ToString();
            }


            /// <summary>
            /// Lists failing channels one per line. Channels judged by an edge window are still
            /// labelled against the centre Min/Max; for example, an edge value of 50 with Min 100
            /// shows as "CD[0] = 50 (&lt;100)".
            /// </summary>
            public override string Summary()
            {
                StringBuilder failOut = new StringBuilder();

                int start = GetDevice().GetCdStart();
                int end = GetDevice().GetCdEnd();
                for (int i = start; i <= end; ++i)
                {
                    if (!channels[i].IsPass)
                    {
                        // Channels outside the centre Min/Max window show that bound; other
                        // failing channels are listed with their value only.
                        if (values[i - start] > this.limits.Max)
                        {
                            failOut.AppendFormat("CD[{0}] = {1} (>{2})", i, values[i - start], limits.Max);
                            failOut.AppendLine();
                        }
                        if (values[i - start] < limits.Min)
                        {
                            failOut.AppendFormat("CD[{0}] = {1} (<{2})", i, values[i - start], limits.Min);
                            failOut.AppendLine();
                        }
                        if (values[i - start] >= limits.Min && values[i - start] <= this.limits.Max)
                        {
                            failOut.AppendFormat("CD[{0}] = {1}", i, values[i - start]);
                            failOut.AppendLine();
                        }
                    }
                }
                return failOut.ToString();
            }


        }
    }
}
