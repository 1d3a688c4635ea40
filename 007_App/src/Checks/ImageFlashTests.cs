/*
 * Defines four device checks, each an IMapView whose Execute takes a DeviceLink, treats it as an
 * lc and returns its own nested result type: a line-to-line difference check, a power-on
 * calibration with mask actions, flash programming from a segment file, and an image dump. Each
 * check keeps the settings object it was built with. Its result records pass or fail plus any
 * images, mask or message, holds either a reference to or a copy of those settings, and formats
 * them through Describe and Summarize. Only the flash and dump checks catch exceptions inside
 * Execute; the other two let them propagate to the caller.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using C;
using App.ParameterLinks;
using App.Merging;
using ConfigFiles;
using Inspection;

#region LineToLine

namespace Checks
{
    /// <summary>
    /// Checks each line-to-line difference in one acquired frame against a limit and collects every
    /// failure into the message instead of stopping at the first, so a single run reports all
    /// offending lines.
    /// </summary>
    class LineToLineTest : IMapView
    {
        /// <summary>
        /// 0 selects the first profile with prefix "CS" and 1 the second with prefix "CD"; any
        /// other value makes Execute fail at once with "Type is wrong".
        /// </summary>
        private int mode;
        private Catalog.LtlDataCheck settings;

        public LineToLineTest(Catalog.LtlDataCheck settings, int mode)
            : base("Line to Line data check")
        {
            this.settings = settings;
            this.mode = mode;
        }

        public override IMapView.kp Execute(DeviceLink n, IControlHost o)
        {
            // n is expected to be an lc; the as-cast yields null otherwise, and the first member
            // call on link then throws, since this Execute does not catch.
            lc link = n as lc;
            FrameImage image = null;

            // Frame capture is requested with NumFrames cast to byte; when this call returns false
            // no image is read and the result fails with "Image Acquired FAIL" and a null image.
            if (link.aQ().A((byte)settings.NumFrames))
            {
                image = link.ax().A(link.P(), link.p(), link.O(), link.o());
                global::C.l lines = new global::C.l(image);
                int[] profile, diffs;
                bool passed = true;
                string message = "";
                string prefix;
                if (mode == 0)
                {
                    profile = lines.A();
                    prefix = "CS";
                }
                else if (mode == 1)
                {
                    profile = lines.a();
                    prefix = "CD";
                }
                else
                {
                    return new LineToLineResult(link, this, false, null, "Type is wrong", mode);
                }
                diffs = lines.A(profile, settings.IgnoreStart, settings.IgnoreEnd);
                for (int i = 0; i < diffs.Length; i++)
                {
                    // In neighbor mode an entry counts only when it and the next one both exceed
                    // Diff, and the last index is never tested on its own; a run of over-limit
                    // values at indices 4, 5 and 6 yields two entries, for 4 and 5.
                    if (settings.CheckNeighbor)
                    {
                        if (i != diffs.Length - 1)
                        {
                            if (diffs[i] > settings.Diff && diffs[i + 1] > settings.Diff)
                            {
                                // With prefix "CS", IgnoreStart 2, i 5 and values 40 and 35 the
                                // text "CS7:40,35 " is appended; entries are space-separated and
                                // the message keeps a trailing space.
                                message += prefix + (i + settings.IgnoreStart).ToString() + ":" + diffs[i].ToString() + "," + diffs[i + 1].ToString() + " ";
                                passed = false;
                            }
                        }
                    }
                    else
                    {
                        // A value exactly equal to Diff passes, since the test is strictly greater
                        // than.
                        if (diffs[i] > settings.Diff)
                        {
                            message += prefix + (i + settings.IgnoreStart).ToString() + ":" + diffs[i].ToString() + " ";
                            passed = false;
                        }
                    }
                }
                // Called only after the differences are computed, so the check works on the image
                // as acquired while the result stores it after this call.
                image.A(link.Q(), link.q(), link.R());

                return new LineToLineResult(link, this, passed, image, message, mode);
            }

            return new LineToLineResult(link, this, false, null, "Image Acquired FAIL", mode);
        }

        /// <summary>
        /// Carries the outcome of one line-to-line run: the test's settings object by reference,
        /// the mode, the stored image and the failure text.
        /// </summary>
        public class LineToLineResult : IMapView.kp, global::C.T
        {
            public NeighborDiffCheckBase Settings = null;
            public int Mode;
            private FrameImage image = null;

            public FrameImage Image()
            {
                return image;
            }

            protected void SetImage(FrameImage value)
            {
                image = value;
            }

            /// <summary>
            /// Reads DefaultFlag from the settings object assigned in the constructor.
            /// </summary>
            public bool IsEnabled()
            {
                return Settings.DefaultFlag;
            }

            public string FailureMessage = "";

            /// <summary>
            /// The same message goes to the base constructor and to FailureMessage, which Describe
            /// prints; image is null when acquisition failed or the mode was invalid.
            /// </summary>
            public LineToLineResult(lc link, LineToLineTest test, bool passed, FrameImage image, string message, int mode)
                : base(test.A(), link, passed, global::C.U.a, false, message)
            {
                A(link);
                Settings = test.settings;
                SetImage(image);
                FailureMessage = message;
                Mode = mode;
            }

            /// <summary>
            /// Writes "# " with the text from the ReportEntry.ko c() call, then Pass or Fail on the
            /// same line as chosen by the base c(); at level 1 or higher a failure adds ": " and
            /// FailureMessage, and a blank line always ends the block.
            /// </summary>
            public override string Describe(int level)
            {
                StringBuilder s = new StringBuilder();
                s.AppendLine("# " + ((ReportEntry.ko)this).c());
                s.Append(c() ? "Pass" : "Fail");
                if (level >= 1 && !c())
                {
                    s.Append(": ");
                    s.Append(FailureMessage);
                    s.AppendLine();
                }
                s.AppendLine();

                return s.ToString();
            }
            /// <summary>
            /// Uses level 2, so the summary of a failed run includes the failure message.
            /// </summary>
            public override string Summarize()
            {
                return this.Describe(2);
            }
        }
    }
}

#endregion

#region Calibration

namespace Checks
{
    /// <summary>
    /// Runs one of four power-on actions chosen by ActionType; only the None action reads back mask
    /// and image data, while the others call the same aQ().A(out, 2) step and record a labelled
    /// entry through A.
    /// </summary>
    class PowerOnCalibrationTest : IMapView
    {
        private PowerOnReferenceCalibration settings;

        public PowerOnCalibrationTest(PowerOnReferenceCalibration settings)
            : base("Power-On Reference Calibration")
        {
            this.settings = settings;
        }

        /// <summary>
        /// Reads a one-bit-per-cell mask and a one-byte-per-cell image for a 32-column by 50-row
        /// grid at fixed offsets after av(), keeping only cells inside the inclusive column range
        /// P()..p() and row range O()..o().
        /// </summary>
        public IMapView.kp RunCalibration(DeviceLink n, IControlHost o)
        {
            lc link = n as lc;
            // 200 bytes hold the 1600 mask bits of the 32 × 50 grid; the image block below needs
            // 1600 bytes because it stores one byte per cell.
            DeviceAddress maskAddress = new AddressRange(link.av() + 260, 200);
            DeviceAddress imageAddress = new AddressRange(link.av() + 516, 1600);
            // All three aQ() checks must hold before anything is read; otherwise the result fails
            // with neither mask nor image.
            if (link.aQ().N() && link.aQ().n() && link.aQ().O())
            {
                bool passed;
                // The pass state comes only from this out value; the mask and image contents do
                // not affect it.
                link.aQ().A(out passed, 2);

                // Sized to the inclusive window, so with P() 2 and p() 29 the width is 28; x and y
                // below are offsets from the window's top-left cell.
                FrameImage mask = new FrameImage(link.p() - link.P() + 1, link.o() - link.O() + 1);
                byte[] maskBytes = link.B(maskAddress);
                int byteIndex, bitIndex, x, y;

                for (int row = 0; row < 50; row++)
                {
                    for (int col = 0; col < 32; col++)
                    {
                        // Cells are numbered row by row; column 10 in row 3 is cell 106, which
                        // sits in byte 13 at bit 2.
                        byteIndex = (col + row * 32) / 8;
                        bitIndex = (col + row * 32) % 8;
                        if (col >= link.P() && col <= link.p() && row >= link.O() && row <= link.o())
                        {
                            x = col - link.P();
                            y = row - link.O();
                            // Bit 0 is the least significant bit of each byte, so cell 8k lives in
                            // the low bit of byte k.
                            mask.A(x, y, (maskBytes[byteIndex] >> bitIndex) & 1);
                        }
                    }
                }

                FrameImage image = new FrameImage(link.p() - link.P() + 1, link.o() - link.O() + 1);
                byte[] imageBytes = link.B(imageAddress);
                for (int row = 0; row < 50; row++)
                {
                    for (int col = 0; col < 32; col++)
                    {
                        if (col >= link.P() && col <= link.p() && row >= link.O() && row <= link.o())
                        {
                            x = col - link.P();
                            y = row - link.O();
                            // Unlike the mask, each cell here takes a whole byte at index col +
                            // row * 32.
                            image.A(x, y, imageBytes[col + row * 32]);
                        }
                    }
                }

                // These calls run only when DumpImage is set, each gated by its own link value
                // being non-zero, and they run before the result captures the image.
                if (settings.DumpImage)
                {
                    if (link.BE() != 0) image.D();
                    if (link.Be() != 0) image.c();
                    if (link.BF() != 0) image.C();
                }

                // The mask is always passed; the result shows it only when DumpMask is set.
                return new PowerOnCalibrationResult(link, this, passed, mask, image);
            }

            return new PowerOnCalibrationResult(link, this, false, null, null);
        }

        /// <summary>
        /// Dispatches on ActionType; each non-None action also needs its own aQ() conditions, and
        /// if they fail or the action matches none of the four, the result is a failure with no
        /// images.
        /// </summary>
        public override IMapView.kp Execute(DeviceLink n, IControlHost o)
        {
            lc link = n as lc;
            if (settings.ActionType == PowerOnReferenceCalibration.ActionKind.None)
            {
                return this.RunCalibration(n, o);
            }
            else if (settings.ActionType == PowerOnReferenceCalibration.ActionKind.SetMask && link.aQ().N() && link.aQ().n() && link.aQ().O())
            {
                // SetMask needs all three aQ() checks and reports the step's out value as its pass
                // state.
                bool passed;
                link.aQ().A(out passed, 2);
                this.A("Power On Palm : SetMask");
                return new PowerOnCalibrationResult(link, this, passed, null, null);
            }
            else if (settings.ActionType == PowerOnReferenceCalibration.ActionKind.RemoveMask && link.aQ().n())
            {
                // RemoveMask needs only n() and reports a pass whatever the step's out value is.
                bool passed;
                link.aQ().A(out passed, 2);
                this.A("Power On Palm : RemoveMask");
                return new PowerOnCalibrationResult(link, this, true, null, null);
            }
            else if (settings.ActionType == PowerOnReferenceCalibration.ActionKind.PopCheck && link.aQ().N())
            {
                // PopCheck needs only N() and likewise reports a pass regardless of the out value.
                bool passed;
                link.aQ().A(out passed, 2);
                this.A("Power On Palm : PopCheck");
                return new PowerOnCalibrationResult(link, this, true, null, null);
            }

            return new PowerOnCalibrationResult(link, this, false, null, null);
        }

        /// <summary>
        /// Holds a separate settings object built from the test's settings by the
        /// PowerOnReferenceCalibration copy constructor, plus the mask and image, either of which
        /// may be null.
        /// </summary>
        public class PowerOnCalibrationResult : IMapView.kp, global::C.T, global::C.t
        {
            public PowerOnReferenceCalibration Settings = null;

            /// <summary>
            /// Display switch only; the image may still be null when this returns true.
            /// </summary>
            public bool HasImage()
            {
                return Settings.DumpImage;
            }

            public bool HasMask()
            {
                return Settings.DumpMask;
            }

            private FrameImage image = null;

            public FrameImage Image()
            {
                return image;
            }

            protected void SetImage(FrameImage value)
            {
                image = value;
            }

            private FrameImage mask = null;
            public FrameImage Mask()
            {
                return mask;
            }

            protected void SetMask(FrameImage value)
            {
                mask = value;
            }

            public PowerOnCalibrationResult(lc link, PowerOnCalibrationTest test, bool passed, FrameImage mask, FrameImage image)
                : base(test.A(), link, passed, global::C.U.a, false, "")
            {
                Settings = new PowerOnReferenceCalibration(test.settings);
                A(link);
                SetImage(image);
                SetMask(mask);
            }

            /// <summary>
            /// The header gets a ":SetMask", ":RemoveMask" or ":PopCheck" suffix by action; the
            /// level argument is not read, and each picture section is written only when its flag
            /// is on and the picture is non-null.
            /// </summary>
            public override string Describe(int level)
            {
                StringBuilder s = new StringBuilder();
                if (Settings.ActionType == PowerOnReferenceCalibration.ActionKind.SetMask)
                {
                    s.AppendLine("# " + ((ReportEntry.ko)this).c() + ":SetMask");
                }
                else if (Settings.ActionType == PowerOnReferenceCalibration.ActionKind.RemoveMask)
                {
                    s.AppendLine("# " + ((ReportEntry.ko)this).c() + ":RemoveMask");
                }
                else if (Settings.ActionType == PowerOnReferenceCalibration.ActionKind.PopCheck)
                {
                    s.AppendLine("# " + ((ReportEntry.ko)this).c() + ":PopCheck");
                }
                else
                {
                    s.AppendLine("# " + ((ReportEntry.ko)this).c());
                }
                s.AppendLine(c() ? "Pass" : "Fail");
                if (HasMask() && Mask() != null)
                {
                    s.AppendLine("## mask");
                    s.Append(Mask().i());
                }
                if (HasImage() && Image() != null)
                {
                    s.AppendLine("## image");
                    s.Append(Image().i());
                }
                s.AppendLine();

                return s.ToString();
            }
            /// <summary>
            /// Level 0 gives the same text as any other level, since Describe ignores it.
            /// </summary>
            public override string Summarize()
            {
                return this.Describe(0);
            }
        }
    }
}

#endregion


#region ProgramFlash
namespace Checks
{
    /// <summary>
    /// Writes every data segment of the file at WifFilePathName to the device with retries, or only
    /// compares them when IsVerifyOnly is set; after a successful write it restarts the session and
    /// reopens the link before reporting.
    /// </summary>
    class ProgramFlashTest : IMapView
    {
        private ProgramFlashTest2 settings;
        public ProgramFlashTest(ProgramFlashTest2 settings)
            : base("ProgramFlash test")
        {
            this.settings = settings;
        }

        /// <summary>
        /// Exceptions outside the inner handlers end in a failed result with "Exception Occurred"
        /// and the exception text, while restart and reopen failures return their own messages
        /// directly.
        /// </summary>
        public override IMapView.kp Execute(DeviceLink n, IControlHost o)
        {
            bool passed = false;
            string message = null;

            string path = settings.WifFilePathName;

            lc link = n as lc;
            IControlHost host = o;

            try
            {
                // File.Exists also returns false for a null or empty path, which lands in "File
                // Does Not Exist".
                if (File.Exists(path))
                {
                    // 実際のアップデート
                    List<DataSegment> segments = App.Sweep.p.a(path);
                    // Keeps the exception of the latest failed write attempt so the failure
                    // message can show it.
                    Exception writeError = null;
                    // Verify Only Flag is False
                    if (!settings.IsVerifyOnly)
                    {
                        // Attempts run until one succeeds or the counter passes RetryTimes, giving
                        // RetryTimes + 1 tries in all: with RetryTimes 2 the counter reaches 1, 2
                        // and 3, and the loop stops after the third failure.
                        uint attempt = 0;
                        do
                        {
                            // Reset at the start of each attempt; every attempt rewrites all
                            // segments from the first one.
                            passed = true;
                            try
                            {
                                foreach (DataSegment segment in segments)
                                {
                                    n.A((ImageData)segment);
                                }
                            }
                            catch (Exception segmentError)
                            {
                                passed = false;
                                writeError = segmentError;
                            }
                            finally
                            {
                                attempt++;
                            }

                            if (passed == true)
                            {
                                break;
                            }
                        } while (attempt <= settings.RetryTimes);
                    }
                    else
                    {
                        // Verify Only
                        foreach (DataSegment segment in segments)
                        {
                            // The two out values are not used; only the returned bool decides, and
                            // the first mismatch stops the check.
                            uint first, second;
                            if (!link.A((ImageData)segment, out first, out second))
                            {
                                passed = false;
                                break;
                            }
                            // Because passed starts false, an empty segment list fails as
                            // "Checksum Fails" in verify mode, while in write mode the same empty
                            // list passes on the first attempt.
                            passed = true;
                        }
                    }
                    if (!passed)
                    {
                        // In write mode a failure always has an exception recorded, and in verify
                        // mode writeError stays null, so "Checksum Fails" is the verify-mode text.
                        message = writeError != null ? "Exception Occurred" + Environment.NewLine + writeError.Message : "Checksum Fails";
                    }
                }
                else
                {
                    passed = false;
                    message = "File Does Not Exist";
                }
                // The restart runs only after a successful write; verify-only runs and failed
                // writes skip it and keep the original link.
                if (passed && !settings.IsVerifyOnly)
                {
                    // reset IC
                    byte address = link.M();

                    //restart session
                    link.s();
                    // The device address is read from the link before s() restarts the session,
                    // and this pause follows the restart before any reopen attempt.
                    Thread.Sleep(200);

                    // The new state machine is prepared with b() before the loop; its A() value is
                    // passed when a fresh link has to be created.
                    Firmware.StateMachine state = new Firmware.StateMachine();
                    state.b();

                    // The post-decrement test gives exactly 10 reopen attempts, with no pause
                    // between failed ones.
                    int retries = 10;

                    // handle is null when host is not a K.DeviceHandle, and that null is then
                    // passed to DeviceLink.A on the fresh-link path.
                    global::K.DeviceHandle handle = host as global::K.DeviceHandle;
                    // The body runs exactly once; break inside the inner loop ends the reopen
                    // attempts.
                    do
                    {
                        while (retries-- > 0)
                        {
                            DeviceLink reopened;
                            bool reuseHost;
                            // The existing host is reused only when it is a K.DeviceHandle whose
                            // e().chh equals App.Sweep.x.A; in every other case a new link is
                            // created.
                            if (!(host is global::K.DeviceHandle)) reuseHost = false;
                            else reuseHost = handle.e().chh == App.Sweep.x.A;

                            if (reuseHost == true)
                            {
                                reopened = host.A(address, true);
                            }
                            else
                            {
                                reopened = DeviceLink.A(state.A(), handle, SelsaTiaGui.Program.GetMainForm().aH(), null, false, "", "");
                            }

                            // A reopened object that is not an lc is ignored and link keeps its
                            // previous value, so the checks below may look at the old link.
                            if (reopened is lc)
                            {
                                link = reopened as lc;
                            }
                            if (link != null)
                            {
                                // An attempt succeeds once the link's u() reports InputSource.b;
                                // otherwise the next attempt starts.
                                if (link.u() == InputSource.b)
                                {
                                    // 受信(セッションコードがかわる前の)に送信の結果を破棄するために
                                    for (int j = 0; j < 5; ++j)
                                    {
                                        Thread.Sleep(100);
                                        if (link.S() != ((DeviceLink)link).at().A())
                                        {
                                            break;
                                        }
                                    }
                                    // Leaves the reopen loop after success, whether or not S()
                                    // changed within the five 100 ms polls.
                                    break;
                                }
                            }
                        }
                    }
                    while (false);

                    // Reaching here without a link whose u() is InputSource.b means all 10
                    // attempts failed.
                    if (link == null || link.u() != InputSource.b)
                    {
                        return new ProgramFlashResult(link, this, false, "Fail to restart device");
                    }
                    try
                    {
                        // Any exception from these opening calls becomes "Fail to open device"
                        // rather than the generic exception text.
                        link.a(((DeviceLink)link).at().C(), 1000, 5);
                        link.w();
                        ((DeviceLink)link).A(100, 5);
                        if (link.y())
                        {
                            link.ab();
                        }
                    }
                    catch (Exception)
                    {
                        return new ProgramFlashResult(link, this, false, "Fail to open device");
                    }
                }
            }
            catch (Exception ex)
            {
                // Reached for exceptions outside the inner handlers, including file reading and
                // the reopen attempts.
                passed = false;
                message = "Exception Occurred" + Environment.NewLine;
                message += ex.Message;
                return new ProgramFlashResult(link, this, passed, message);
            }

            return new ProgramFlashResult(link, this, passed, message);
        }

        /// <summary>
        /// Records the outcome under the fixed name "Flash Program" with a copy of the test
        /// settings, which Describe uses to say whether the run verified or updated.
        /// </summary>
        public class ProgramFlashResult : IMapView.kp
        {
            public ProgramFlashTest2 Settings = null;

            private string message = null;
            public string Message()
            {
                return message;
            }
            private void SetMessage(string value)
            {
                message = value;
            }

            public ProgramFlashResult(lc link, ProgramFlashTest test, bool passed, string message)
                : base("Flash Program", link, passed, global::C.U.A, true, "")
            {
                Settings = new ProgramFlashTest2(test.settings);
                this.SetMessage(message);
            }

            /// <summary>
            /// Produces "Verify Wif Pass" or "Update Wif Pass" on success, and on failure adds a
            /// line break and the message; the level is not read.
            /// </summary>
            public override string Describe(int level)
            {
                StringBuilder s = new StringBuilder();
                if (Settings.IsVerifyOnly)
                {
                    s.Append("Verify Wif ");
                }
                else
                {
                    s.Append("Update Wif ");
                }
                if (base.c())
                {
                    s.Append("Pass");
                }
                else
                {
                    s.Append("Fail");
                    s.AppendLine();
                    s.AppendLine(this.Message());
                }

                return s.ToString();
            }

            /// <summary>
            /// Returns only the message plus a line break; for a successful run the message is
            /// null, so this is a bare line break.
            /// </summary>
            public override string Summarize()
            {
                StringBuilder r = new StringBuilder();
                r.AppendLine(this.Message());
                return r.ToString();
            }
        }
    }
}
#endregion

#region DumpImage
namespace Checks
{
    /// <summary>
    /// Waits for the device to report scanning mode, then reads one cropped image from each
    /// configured source in order and returns them with their source names.
    /// </summary>
    class DumpImageTest : IMapView
    {
        private DumpImageStep step;
        public DumpImageTest(DumpImageStep step)
            : base("DumpImage test")
        {
            this.step = step;
        }

        /// <summary>
        /// Images and names are returned only when every source succeeds; a timeout or any
        /// exception returns a failure with both lists null.
        /// </summary>
        public override IMapView.kp Execute(DeviceLink n, IControlHost o)
        {
            bool passed = false;
            string message = null;

            lc link = n as lc;
            List<FrameImage> images = new List<FrameImage>();
            List<string> names = new List<string>();


            try
            {
                int sTick = Environment.TickCount;
                // Polls every 50 ms until bit 0 of the first byte returned by aQ().A(3, 1) is set.
                while ((link.aQ().A(3, 1)[0] & 1) == 0)
                {
                    Thread.Sleep(50);
                    // Gives up once more than 2000 ms have passed since the first poll, so the
                    // wait lasts a little over two seconds at most.
                    if (Environment.TickCount - sTick > 2000)
                    {
                        message = "Fail to Enter Scaning Mode";
                        return new DumpImageResult(link, this, passed, null, null, message);
                    }
                }

                foreach (DumpTarget source in step.ImageSources)
                {
                    ((DeviceLink)link).A(source, 0, 0);
                    // Each source is selected first and read after a 200 ms pause.
                    Thread.Sleep(200);
                    // Passes the same P(), p(), O(), o() bounds that RunCalibration uses as its
                    // inclusive window, then applies A(Q(), q(), R()) as the line-to-line check
                    // does.
                    FrameImage image = link.A(source, false).A(link.P(), link.p(), link.O(), link.o());
                    image.A(link.Q(), link.q(), link.R());
                    // Names and images are added together, so names[i] belongs to images[i]; an
                    // empty ImageSources list yields a pass with two empty lists.
                    names.Add(source.A());
                    images.Add(image);
                }

                passed = true;
            }
            catch (Exception ex)
            {
                // Images already read before the exception are dropped.
                passed = false;
                message = "Exception Occurred" + Environment.NewLine;
                message += ex.Message;
                return new DumpImageResult(link, this, passed, null, null, message);
            }

            return new DumpImageResult(link, this, passed, images, names, message);
        }

        /// <summary>
        /// Stores a separate DumpImageStep built by its copy constructor, the two parallel lists
        /// and the message, which stays null on success.
        /// </summary>
        public class DumpImageResult : IMapView.kp
        {
            private DumpImageStep step;

            private List<FrameImage> images = null;
            public List<FrameImage> Images()
            {
                return images;
            }
            private void SetImages(List<FrameImage> value)
            {
                images = value;
            }

            private List<string> names = null;
            public List<string> Names()
            {
                return names;
            }
            private void SetNames(List<string> value)
            {
                names = value;
            }

            private string message = null;
            public string Message()
            {
                return message;
            }
            private void SetMessage(string value)
            {
                message = value;
            }


            public DumpImageResult(lc link, DumpImageTest test, bool passed, List<FrameImage> images, List<string> names, string message)
                : base("Dump Image", link, passed, global::C.U.a, false, "")
            {
                step = new DumpImageStep(test.step);
                this.SetImages(images);
                this.SetNames(names);
                this.SetMessage(message);
            }

            /// <summary>
            /// The text is "Dump Image" followed directly by Pass or Fail, with the message on its
            /// own line after a failure; the level is not read.
            /// </summary>
            public override string Describe(int level)
            {
                StringBuilder s = new StringBuilder();
                s.Append("Dump Image");
                if (base.c())
                {
                    s.Append("Pass");
                }
                else
                {
                    s.Append("Fail");
                    s.AppendLine();
                    s.AppendLine(this.Message());
                }

                return s.ToString();
            }

            public override string Summarize()
            {
                StringBuilder r = new StringBuilder();
                r.AppendLine(this.Message());
                return r.ToString();
            }

        }
    }
}
#endregion
