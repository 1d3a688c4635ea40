/*
 * Four device jobs, each with an Execute that takes the session as a DeviceHandle and returns its
 * own outcome type holding settings, status and data for BuildReport and Summarize.
 * LineToLineCheck captures frames and flags large line-to-line differences in the sense or drive
 * profile. PowerOnCalibration runs controller command sequences and, for SetMask, reads a mask and
 * an image from device memory. ProgramFlashTest writes or verifies firmware blocks and, after a
 * write, reboots and reopens the device. DumpImageTest waits for a status bit and then reads one
 * cropped, oriented image per configured source.
 */
using System;
using System.Collections.Generic;

namespace DiagnosticTests
{
    internal class LineToLineCheck : ChannelProfiles.WorkerJob
    {
        /// <summary>
        /// 0 selects the sense profile and 1 the drive profile; any other value makes Execute fail
        /// with "Type is wrong".
        /// </summary>
        private int checkType;
        /// <summary>
        /// Frame count, ignore counts, the Diff limit and neighbor mode all come from this config.
        /// </summary>
        private Checks2.LtlDataCheck config;

        public LineToLineCheck(Checks2.LtlDataCheck config, int checkType)
            : base("Line to Line data check")
        {
            this.config = config;
            this.checkType = checkType;
        }

        public override ChannelProfiles.WorkerJob.TestOutcome Execute(Control.DeviceConnection session, CheckFramework.IDeviceBridge bridge)
        {
            // session must be a DeviceHandle; for any other type the as cast yields null and the
            // first call on device throws.
            CheckFramework.DeviceHandle device = session as CheckFramework.DeviceHandle;
            Capture.ImageData image;
            // NumFrames is cast to byte, so only its low eight bits reach CaptureFrames; a false
            // return skips all analysis and yields the "Image Acquired FAIL" result.
            if (device.GetController().CaptureFrames((byte)this.config.NumFrames))
            {
                // The frame is cropped to the device's column and row window before profiling, so
                // line indices count from the window's first line.
                image = device.GetFrame().Crop(device.GetColumnStart(), device.GetColumnEnd(), device.GetRowStart(), device.GetRowEnd());
                Capture.LineProfile profile = new Capture.LineProfile(image);
                bool flag = true;
                string text = "";
                string prefix;
                int[] array;
                if (this.checkType == 0)
                {
                    array = profile.GetSenseProfile();
                    prefix = "CS";
                }
                else
                {
                    if (this.checkType != 1)
                    {
                        // An unknown type fails at once with no image, after the frames have
                        // already been captured.
                        return new LineToLineCheck.LineToLineResult(device, this, false, null, "Type is wrong", this.checkType);
                    }
                    array = profile.GetDriveProfile();
                    prefix = "CD";
                }
                // The index reported for each difference is i + IgnoreStart, so diffs[0] is
                // labelled as line IgnoreStart.
                var diffs = profile.GetDifferences(array, this.config.IgnoreStart, this.config.IgnoreEnd);
                int i = 0;
                while (i < diffs.Length)
                {
                    // With CheckNeighbor, a failure needs two consecutive differences both
                    // strictly above Diff, and the last index is never flagged because it has no
                    // follower. Example with Diff 10, IgnoreStart 2, CS profile and diffs {5, 12,
                    // 15, 3}: only i = 1 matches, giving "CS3:12,15 ". Without CheckNeighbor the
                    // text is "CS3:12 CS4:15 ".
                    if (this.config.CheckNeighbor)
                    {
                        if (i != diffs.Length - 1 && diffs[i] > this.config.Diff && diffs[i + 1] > this.config.Diff)
                        {
                            text = string.Concat(new string[]
                            {
                                text,
                                prefix,
                                (i + this.config.IgnoreStart).ToString(),
                                ":",
                                diffs[i].ToString(),
                                ",",
                                diffs[i + 1].ToString(),
                                " "
                            });
                            // Any flagged entry fails the whole check, but the loop keeps going so
                            // the message lists every flagged line.
                            flag = false;
                        }
                    }
                    else if (diffs[i] > this.config.Diff)
                    {
                        text = string.Concat(new string[]
                        {
                            text,
                            prefix,
                            (i + this.config.IgnoreStart).ToString(),
                            ":",
                            diffs[i].ToString(),
                            " "
                        });
                        flag = false;
                    }
                    i++;
                }
                // Orientation is applied only after the differences are computed, so it affects
                // the image handed to the result, not the reported line numbers.
                image.Orient(device.GetFlipX(), device.GetFlipY(), device.GetSwapXY());
                return new LineToLineCheck.LineToLineResult(device, this, flag, image, text, this.checkType);
            }
            return new LineToLineCheck.LineToLineResult(device, this, false, null, "Image Acquired FAIL", this.checkType);
        }

        public class LineToLineResult : ChannelProfiles.WorkerJob.TestOutcome, Capture.IChannelResult
        {
            public DiffCheckBase settings;
            public int checkKind;
            private Capture.ImageData image;

            public Capture.ImageData GetImage()
            {
                return this.image;
            }

            protected void SetImage(Capture.ImageData image)
            {
                this.image = image;
            }

            /// <summary>
            /// Enablement is read from the Active flag of the check's config each time this is
            /// called.
            /// </summary>
            public bool IsEnabled()
            {
                return this.settings.Active;
            }

            public string report = "";

            public LineToLineResult(CheckFramework.DeviceHandle device, LineToLineCheck check, bool passed, Capture.ImageData image, string message, int kind)
                : base(check.GetName(), device, passed, Capture.TestCategory.Image, false, message)
            {
                base.SetDevice(device);
                this.settings = check.config;
                this.SetImage(image);
                // The same message goes to the base and to report; BuildReport uses report.
                this.report = message;
                this.checkKind = kind;
            }

            /// <summary>
            /// The message appears only when the check failed and level is at least 1. A failure at
            /// level 0 gives "# title" then "Fail". At level 1 the second line becomes "Fail: "
            /// plus the message, followed by a blank line. Summarize passes level 2, so a failure's
            /// summary always includes the message.
            /// </summary>
            public override string BuildReport(int level)
            {
                System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
                stringBuilder.AppendLine("# " + ((Capture.IReportItem.IResultInfo)this).GetTitle());
                stringBuilder.Append(this.IsPassed() ? "Pass" : "Fail");
                if (level >= 1 && !this.IsPassed())
                {
                    stringBuilder.Append(": ");
                    stringBuilder.Append(this.report);
                    stringBuilder.AppendLine();
                }
                stringBuilder.AppendLine();
                return stringBuilder.ToString();
            }

            public override string Summarize()
            {
                return this.BuildReport(2);
            }
        }
    }

    internal class PowerOnCalibration : ChannelProfiles.WorkerJob
    {
        private PowerOnReferenceCalibration settings;

        public PowerOnCalibration(PowerOnReferenceCalibration settings)
            : base("Power-On Reference Calibration")
        {
            this.settings = settings;
        }

        /// <summary>
        /// Prepare, Halt and Trigger run in that order and each must return true, a false one
        /// skipping the rest; otherwise the result fails with no mask or image.
        /// </summary>
        public ChannelProfiles.WorkerJob.TestOutcome Calibrate(Control.DeviceConnection session, CheckFramework.IDeviceBridge bridge)
        {
            CheckFramework.DeviceHandle device = session as CheckFramework.DeviceHandle;
            // Both regions sit at fixed offsets from the device base address. 200 bytes hold one
            // bit per cell and 1600 bytes hold one byte per cell of the 50-row by 32-column grid
            // the loops below walk.
            Control.IPenRequest maskRequest = new CheckFramework.ReadRequest(device.GetBaseAddress() + 260u, 200u);
            Control.IPenRequest imageRequest = new CheckFramework.ReadRequest(device.GetBaseAddress() + 516u, 1600u);
            if (device.GetController().Prepare() && device.GetController().Halt() && device.GetController().Trigger())
            {
                // The wait's out flag becomes the result's pass state; the memory reads below run
                // whatever its value.
                device.GetController().WaitDone(out bool flag, 2);
                // Mask and image are sized to the device's inclusive column and row window; for
                // example, columns 2..29 give a width of 28.
                Capture.ImageData mask = new Capture.ImageData(device.GetColumnEnd() - device.GetColumnStart() + 1, device.GetRowEnd() - device.GetRowStart() + 1);
                byte[] maskBytes = device.ReadMemory(maskRequest);
                for (int i = 0; i < 50; i++)
                {
                    for (int j = 0; j < 32; j++)
                    {
                        // Cells are numbered row by row across 32 columns and packed eight per
                        // byte, lowest bit first: row 1, column 3 is cell 35, byte 4, bit 3. Cells
                        // outside the window are skipped, and the rest are shifted so the window's
                        // first cell lands at (0, 0).
                        int byteIndex = (j + i * 32) / 8;
                        int bitIndex = (j + i * 32) % 8;
                        if (j >= device.GetColumnStart() && j <= device.GetColumnEnd() && i >= device.GetRowStart() && i <= device.GetRowEnd())
                        {
                            int x = j - device.GetColumnStart();
                            int y = i - device.GetRowStart();
                            mask.SetValue(x, y, (float)(maskBytes[byteIndex] >> bitIndex & 1));
                        }
                    }
                }
                Capture.ImageData image = new Capture.ImageData(device.GetColumnEnd() - device.GetColumnStart() + 1, device.GetRowEnd() - device.GetRowStart() + 1);
                byte[] imageBytes = device.ReadMemory(imageRequest);
                for (int k = 0; k < 50; k++)
                {
                    for (int l = 0; l < 32; l++)
                    {
                        if (l >= device.GetColumnStart() && l <= device.GetColumnEnd() && k >= device.GetRowStart() && k <= device.GetRowEnd())
                        {
                            int x2 = l - device.GetColumnStart();
                            int y2 = k - device.GetRowStart();
                            // One byte per cell at offset column + row * 32, stored as a float.
                            image.SetValue(x2, y2, (float)imageBytes[l + k * 32]);
                        }
                    }
                }
                // Mirroring and transposing apply only when DumpImage is set, and never to the
                // mask.
                if (this.settings.DumpImage)
                {
                    if (device.GetMirrorX() != 0)
                    {
                        image.MirrorX();
                    }
                    if (device.GetMirrorY() != 0)
                    {
                        image.MirrorY();
                    }
                    if (device.GetTranspose() != 0)
                    {
                        image.Transpose();
                    }
                }
                return new PowerOnCalibration.PowerOnCalibrationResult(device, this, flag, mask, image);
            }
            return new PowerOnCalibration.PowerOnCalibrationResult(device, this, false, null, null);
        }

        public override ChannelProfiles.WorkerJob.TestOutcome Execute(Control.DeviceConnection session, CheckFramework.IDeviceBridge bridge)
        {
            CheckFramework.DeviceHandle device = session as CheckFramework.DeviceHandle;
            ChannelProfiles.WorkerJob.TestOutcome result;
            // The controller calls sit inside each else-if condition, so they run only for the
            // matching ActionType. If one returns false, the later branches test other kinds and
            // do not match, so the result fails.
            if (this.settings.ActionType == PowerOnReferenceCalibration.ActionKind.SetMask)
            {
                result = this.Calibrate(session, bridge);
            }
            else if (this.settings.ActionType == PowerOnReferenceCalibration.ActionKind.Reserved && device.GetController().Prepare() && device.GetController().Halt() && device.GetController().Trigger())
            {
                // Reserved runs the same command sequence as Calibrate but reads no memory; the
                // wait's flag decides pass or fail.
                device.GetController().WaitDone(out bool flag, 2);
                this.Log("Power On Palm : SetMask");
                result = new PowerOnCalibration.PowerOnCalibrationResult(device, this, flag, null, null);
            }
            else if (this.settings.ActionType == PowerOnReferenceCalibration.ActionKind.RemoveMask && device.GetController().Halt())
            {
                // RemoveMask passes as soon as Halt returns true; the wait's flag does not affect
                // the result, and the same holds for PopCheck with Prepare.
                device.GetController().WaitDone(out bool flag2, 2);
                this.Log("Power On Palm : RemoveMask");
                result = new PowerOnCalibration.PowerOnCalibrationResult(device, this, true, null, null);
            }
            else if (this.settings.ActionType == PowerOnReferenceCalibration.ActionKind.PopCheck && device.GetController().Prepare())
            {
                device.GetController().WaitDone(out bool flag3, 2);
                this.Log("Power On Palm : PopCheck");
                result = new PowerOnCalibration.PowerOnCalibrationResult(device, this, true, null, null);
            }
            else
            {
                result = new PowerOnCalibration.PowerOnCalibrationResult(device, this, false, null, null);
            }
            return result;
        }

        public class PowerOnCalibrationResult : ChannelProfiles.WorkerJob.TestOutcome, Capture.IChannelResult, Capture.IImageSource
        {
            public PowerOnReferenceCalibration config;
            private Capture.ImageData image;
            private Capture.ImageData mask;

            /// <summary>
            /// HasImage and HasMask follow the dump flags of the stored settings, not whether data
            /// was captured, so BuildReport also checks for null.
            /// </summary>
            public bool HasImage()
            {
                return this.config.DumpImage;
            }

            public bool HasMask()
            {
                return this.config.DumpMask;
            }

            public Capture.ImageData GetImage()
            {
                return this.image;
            }

            protected void SetImage(Capture.ImageData image)
            {
                this.image = image;
            }

            public Capture.ImageData GetMask()
            {
                return this.mask;
            }

            protected void SetMask(Capture.ImageData mask)
            {
                this.mask = mask;
            }

            public PowerOnCalibrationResult(CheckFramework.DeviceHandle device, PowerOnCalibration check, bool passed, Capture.ImageData mask, Capture.ImageData image)
                : base(check.GetName(), device, passed, Capture.TestCategory.Image, false, "")
            {
                // A new settings object is built from the check's settings; the report reads
                // ActionType and the dump flags from it.
                this.config = new PowerOnReferenceCalibration(check.settings);
                base.SetDevice(device);
                this.SetImage(image);
                this.SetMask(mask);
            }

            /// <summary>
            /// Reserved is labelled SetMask, RemoveMask and PopCheck get their own suffix, and
            /// SetMask or any other kind gets the plain title. Mask and image text follow only when
            /// the matching flag is set and the data exists, which happens only after Calibrate got
            /// through its command sequence.
            /// </summary>
            public override string BuildReport(int level)
            {
                System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
                if (this.config.ActionType == PowerOnReferenceCalibration.ActionKind.Reserved)
                {
                    stringBuilder.AppendLine("# " + ((Capture.IReportItem.IResultInfo)this).GetTitle() + ":SetMask");
                }
                else if (this.config.ActionType == PowerOnReferenceCalibration.ActionKind.RemoveMask)
                {
                    stringBuilder.AppendLine("# " + ((Capture.IReportItem.IResultInfo)this).GetTitle() + ":RemoveMask");
                }
                else if (this.config.ActionType == PowerOnReferenceCalibration.ActionKind.PopCheck)
                {
                    stringBuilder.AppendLine("# " + ((Capture.IReportItem.IResultInfo)this).GetTitle() + ":PopCheck");
                }
                else
                {
                    stringBuilder.AppendLine("# " + ((Capture.IReportItem.IResultInfo)this).GetTitle());
                }
                stringBuilder.AppendLine(this.IsPassed() ? "Pass" : "Fail");
                if (this.HasMask() && this.GetMask() != null)
                {
                    stringBuilder.AppendLine("## mask");
                    stringBuilder.Append(this.GetMask().ToText());
                }
                if (this.HasImage() && this.GetImage() != null)
                {
                    stringBuilder.AppendLine("## image");
                    stringBuilder.Append(this.GetImage().ToText());
                }
                stringBuilder.AppendLine();
                return stringBuilder.ToString();
            }

            public override string Summarize()
            {
                return this.BuildReport(0);
            }
        }
    }

    internal class ProgramFlashTest : ChannelProfiles.WorkerJob
    {
        private ProgramFlashTest2 settings;

        public ProgramFlashTest(ProgramFlashTest2 settings)
            : base("ProgramFlash test")
        {
            this.settings = settings;
        }

        /// <summary>
        /// File checks and block transfers sit inside one try, so an exception outside the per-pass
        /// write catch, such as from SplitFile or VerifyBlock, ends the run with an "Exception
        /// Occurred" message.
        /// </summary>
        public override ChannelProfiles.WorkerJob.TestOutcome Execute(Control.DeviceConnection session, CheckFramework.IDeviceBridge bridge)
        {
            bool success = false;
            string text = null;
            string fileName = this.settings.WifFilePathName;
            CheckFramework.DeviceHandle device = session as CheckFramework.DeviceHandle;
            CheckFramework.IDeviceBridge target = bridge;
            ChannelProfiles.WorkerJob.TestOutcome result;
            try
            {
                if (System.IO.File.Exists(fileName))
                {
                    // The file is split into packet entries, which are written or verified in list
                    // order.
                    var list = global::App.FlashImage.FirmwareImage.SplitFile(fileName);
                    Exception writeError = null;
                    if (!this.settings.IsVerifyOnly)
                    {
                        // Each pass restarts at the first block. attempts counts passes, and the
                        // loop stops on success or once attempts exceeds RetryTimes, so RetryTimes
                        // 2 allows up to 3 passes.
                        uint attempts = 0u;
                        while (true)
                        {
                            success = true;
                            try
                            {
                                foreach (CheckFramework.PacketEntry entry in list)
                                {
                                    device.WriteBlock(entry);
                                }
                            }
                            catch (Exception blockError)
                            {
                                // Only the exception from the last failed pass is kept for the
                                // message.
                                success = false;
                                writeError = blockError;
                            }
                            attempts += 1u;
                            if (success || attempts > this.settings.RetryTimes)
                            {
                                break;
                            }
                        }
                    }
                    else
                    {
                        // Verification stops at the first mismatching block. An empty list leaves
                        // success false and reports "Checksum Fails", while an empty list in write
                        // mode succeeds.
                        foreach (CheckFramework.PacketEntry entry2 in list)
                        {
                            if (!device.VerifyBlock(entry2, out uint expected, out uint actual))
                            {
                                success = false;
                                break;
                            }
                            success = true;
                        }
                    }
                    if (!success)
                    {
                        // In write mode a failure always has a stored exception, so "Checksum
                        // Fails" only comes from verification.
                        text = writeError != null ? string.Concat("Exception Occurred", Environment.NewLine, writeError.Message) : "Checksum Fails";
                    }
                }
                else
                {
                    success = false;
                    text = "File Does Not Exist";
                }
                // Only a successful write reboots the device; verify-only runs go straight to the
                // final result with the device untouched.
                if (success && !this.settings.IsVerifyOnly)
                {
                    // The address is read before the reboot so Fetch can look the device up again
                    // afterwards.
                    byte address = device.GetDeviceAddress();
                    device.Reboot();
                    System.Threading.Thread.Sleep(200);
                    // After a 200 ms pause a new scanner rescans before the reconnect attempts.
                    Device.DeviceScanner scanner = new Device.DeviceScanner();
                    scanner.Rescan();
                    int retries = 10;
                    Control.DeviceConnection connection;
                    // Up to 10 attempts are made to get a handle. An attempt that yields no
                    // DeviceHandle keeps the previous device object, whose state is then tested.
                    while (retries-- > 0)
                    {
                        // For a DeviceProfile target whose Mode is Off, the device is fetched by
                        // address; otherwise a new connection opens on the scanner's first port.
                        if (target is ProgramFlashTest2.DeviceProfile && ((ProgramFlashTest2.DeviceProfile)target).GetOptions().Mode == global::App.FlashImage.SampleMode.Off)
                        {
                            connection = target.Fetch(address, true);
                        }
                        else
                        {
                            connection = Control.DeviceConnection.Open(scanner.GetFirstPort(), target as ProgramFlashTest2.DeviceProfile, SelsaTiaGui.Program.GetApp().GetOptions(), null);
                        }
                        if (connection is CheckFramework.DeviceHandle)
                        {
                            device = (connection as CheckFramework.DeviceHandle);
                        }
                        // Once the device reports state Tap, up to five 100 ms polls wait for
                        // GetFirmwareId to differ from the id in GetInfo, and the retry loop ends
                        // either way.
                        if (device != null && device.GetState() == Control.TouchEvent.Tap)
                        {
                            for (int i = 0; i < 5; i++)
                            {
                                System.Threading.Thread.Sleep(100);
                                if (device.GetFirmwareId() != device.GetInfo().GetFirmwareId())
                                {
                                    break;
                                }
                            }
                            break;
                        }
                    }
                    // If no attempt reached state Tap, the run fails even though the write
                    // succeeded.
                    if (device == null || device.GetState() != Control.TouchEvent.Tap)
                    {
                        result = new ProgramFlashTest.ProgramFlashResult(device, this, false, "Fail to restart device");
                        return result;
                    }
                    try
                    {
                        // Connect, Initialize and WaitReady run in order, and a pending config is
                        // applied last; any exception among them fails the run with "Fail to open
                        // device".
                        device.Connect(device.GetInfo().GetOpenMode(), 1000, 5);
                        device.Initialize();
                        device.WaitReady(100, 5);
                        if (device.HasPendingConfig())
                        {
                            device.ApplyConfig();
                        }
                    }
                    catch (Exception)
                    {
                        result = new ProgramFlashTest.ProgramFlashResult(device, this, false, "Fail to open device");
                        return result;
                    }
                }
            }
            catch (Exception ex)
            {
                success = false;
                text = string.Concat(new string[]
                {
                    "Exception Occurred",
                    Environment.NewLine,
                    ex.Message
                });
                result = new ProgramFlashTest.ProgramFlashResult(device, this, success, text);
                return result;
            }
            // On success the message stays null.
            result = new ProgramFlashTest.ProgramFlashResult(device, this, success, text);
            return result;
        }

        public class ProgramFlashResult : ChannelProfiles.WorkerJob.TestOutcome
        {
            public ProgramFlashTest2 config;
            private string message;

            public string GetMessage()
            {
                return this.message;
            }

            private void SetMessage(string message)
            {
                this.message = message;
            }

            /// <summary>
            /// The title is fixed to "Flash Program" with the Flash category. Settings are rebuilt
            /// from the check's, and their IsVerifyOnly picks the report wording.
            /// </summary>
            public ProgramFlashResult(CheckFramework.DeviceHandle device, ProgramFlashTest check, bool passed, string message)
                : base("Flash Program", device, passed, Capture.TestCategory.Flash, true, "")
            {
                this.config = new ProgramFlashTest2(check.settings);
                this.SetMessage(message);
            }

            /// <summary>
            /// A failed verification gives "Verify Wif Fail" followed by "Checksum Fails" on its
            /// own line; a pass gives "Update Wif Pass" or "Verify Wif Pass" with no newline.
            /// </summary>
            public override string BuildReport(int level)
            {
                System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
                if (this.config.IsVerifyOnly)
                {
                    stringBuilder.Append("Verify Wif ");
                }
                else
                {
                    stringBuilder.Append("Update Wif ");
                }
                if (base.IsPassed())
                {
                    stringBuilder.Append("Pass");
                }
                else
                {
                    stringBuilder.Append("Fail");
                    stringBuilder.AppendLine();
                    stringBuilder.AppendLine(this.GetMessage());
                }
                return stringBuilder.ToString();
            }

            /// <summary>
            /// Returns just the message plus a newline, so a passing run gives an empty line
            /// because its message is null.
            /// </summary>
            public override string Summarize()
            {
                System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
                stringBuilder.AppendLine(this.GetMessage());
                return stringBuilder.ToString();
            }
        }
    }

    internal class DumpImageTest : ChannelProfiles.WorkerJob
    {
        private DumpImageTest2 settings;

        public DumpImageTest(DumpImageTest2 settings)
            : base("DumpImage test")
        {
            this.settings = settings;
        }

        public override ChannelProfiles.WorkerJob.TestOutcome Execute(Control.DeviceConnection session, CheckFramework.IDeviceBridge bridge)
        {
            bool success = false;
            string text = null;
            // As in the other jobs, session must be a DeviceHandle or the first device call
            // throws.
            CheckFramework.DeviceHandle device = session as CheckFramework.DeviceHandle;
            var images = new List<Capture.ImageData>();
            var names = new List<string>();
            ChannelProfiles.WorkerJob.TestOutcome result;
            try
            {
                // Bit 0 of the first byte from ReadStatus(3, 1) is polled every 50 ms; if it stays
                // clear for more than 2000 ms by TickCount, the run fails with no images.
                int tickCount = Environment.TickCount;
                while ((device.GetController().ReadStatus(3, 1)[0] & 1) == 0)
                {
                    System.Threading.Thread.Sleep(50);
                    if (Environment.TickCount - tickCount > 2000)
                    {
                        text = "Fail to Enter Scaning Mode";
                        result = new DumpImageTest.DumpImageResult(device, this, success, null, null, text);
                        return result;
                    }
                }
                // Sources are read in configured order, with names and images added together so
                // names[i] labels images[i]; an empty source list succeeds with empty lists.
                foreach (Capture.ChannelDescriptor source in this.settings.ImageSources)
                {
                    device.SelectSource(source, 0, 0);
                    System.Threading.Thread.Sleep(200);
                    // Each image is read after a 200 ms pause following the source switch, then
                    // cropped to the device window and oriented, as in LineToLineCheck.
                    Capture.ImageData image = device.ReadImage(source).Crop(device.GetColumnStart(), device.GetColumnEnd(), device.GetRowStart(), device.GetRowEnd());
                    image.Orient(device.GetFlipX(), device.GetFlipY(), device.GetSwapXY());
                    names.Add(source.GetName());
                    images.Add(image);
                }
                success = true;
            }
            catch (Exception ex)
            {
                // Any exception from polling or reading drops the images already gathered; the
                // result carries null lists and the exception message.
                success = false;
                text = string.Concat(new string[]
                {
                    "Exception Occurred",
                    Environment.NewLine,
                    ex.Message
                });
                result = new DumpImageTest.DumpImageResult(device, this, success, null, null, text);
                return result;
            }
            result = new DumpImageTest.DumpImageResult(device, this, success, images, names, text);
            return result;
        }

        public class DumpImageResult : ChannelProfiles.WorkerJob.TestOutcome
        {
            private DumpImageTest2 settings;
            private List<Capture.ImageData> images;
            private List<string> names;
            private string message;

            public List<Capture.ImageData> GetImages()
            {
                return this.images;
            }

            private void SetImages(List<Capture.ImageData> images)
            {
                this.images = images;
            }

            public List<string> GetNames()
            {
                return this.names;
            }

            private void SetNames(List<string> names)
            {
                this.names = names;
            }

            public string GetMessage()
            {
                return this.message;
            }

            private void SetMessage(string message)
            {
                this.message = message;
            }

            /// <summary>
            /// The title is fixed to "Dump Image" with the Image category; images and names are
            /// held as given and are null after a failure.
            /// </summary>
            public DumpImageResult(CheckFramework.DeviceHandle device, DumpImageTest check, bool passed, List<Capture.ImageData> images, List<string> names, string message)
                : base("Dump Image", device, passed, Capture.TestCategory.Image, false, "")
            {
                this.settings = new DumpImageTest2(check.settings);
                this.SetImages(images);
                this.SetNames(names);
                this.SetMessage(message);
            }

            /// <summary>
            /// The status word follows "Dump Image" directly, and a failure adds the message on its
            /// own line.
            /// </summary>
            public override string BuildReport(int level)
            {
                System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
                stringBuilder.Append("Dump Image");
                if (base.IsPassed())
                {
                    stringBuilder.Append("Pass");
                }
                else
                {
                    stringBuilder.Append("Fail");
                    stringBuilder.AppendLine();
                    stringBuilder.AppendLine(this.GetMessage());
                }
                return stringBuilder.ToString();
            }

            public override string Summarize()
            {
                System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
                stringBuilder.AppendLine(this.GetMessage());
                return stringBuilder.ToString();
            }
        }
    }
}
