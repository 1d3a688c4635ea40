/*
 * Runs image inspections on a pen device and builds report text from the results. Each check waits
 * for a set number of frames, grabs the device's StartX..EndX by StartY..EndY window and tests
 * values taken from that image against limits in its settings object. It saves the image and
 * returns a result object whose Format and ToReport turn it into report text. The line checks test
 * a one-dimensional profile, while the single point and small-area checks test difference images
 * built by ImageTools. ReportWriter combines a sampled report with a CSV dump of the raw image,
 * and the settings base classes hold a fault level and default threshold values.
 */
using System;
using System.Drawing;
using System.IO;
using System.Text;
using System.Xml;
using Capture;
using ChannelProfiles;
using Channels;
using CheckFramework;
using Checks;
using Checks3;
using Control;
using Datasets;

namespace Inspection
{
    /// <summary>
    /// Tests the differences along a line profile of the grabbed image against one limit, using
    /// either the CS values or the CD values.
    /// </summary>
    internal class LineToLineCheck : WorkerJob
    {
        /// <summary>
        /// Chooses the profile series: 0 uses GetCs, 1 uses GetCd, and any other value makes
        /// Evaluate return a failed result.
        /// </summary>
        private int mode;
        private LTLDataCheck dataCheck;

        /// <summary>
        /// The settings object is kept by reference, and LineToLineResult reads it through
        /// this.dataCheck when it is built.
        /// </summary>
        public LineToLineCheck(LTLDataCheck check, int mode) : base("Line to Line data check")
        {
            dataCheck = check;
            this.mode = mode;
        }

        /// <summary>
        /// Assumes the connection is a PenDevice. The grabbed image is saved only on the path that
        /// reaches the evaluation loop; the wrong-mode path returns before saving and attaches no
        /// image.
        /// </summary>
        public override WorkerJob.InspectionResult Evaluate(DeviceConnection connection, IDeviceBridge bridge)
        {
            PenDevice device = connection as PenDevice;
            ImageData image = null;
            // WaitFrames returns false if the frames do not arrive, and control then drops to the
            // final "Image Acquired FAIL" result. The frame count is cast to byte, so a count
            // above 255 keeps only its low eight bits.
            if (device.FrameSync().WaitFrames((byte)dataCheck.numFrames))
            {
                image = device.Grabber().Grab(device.StartX(), device.EndX(), device.StartY(), device.EndY());
                LineProfile profile = new LineProfile(image);
                int[] values, diffs;
                bool passed = true;
                string failText = "";
                string passText = "";
                string label;
                // The label chosen here prefixes every entry in the pass and fail texts, for
                // example "CS3:12".
                if (mode == 0)
                {
                    values = profile.GetCs();
                    label = "CS";
                }
                else if (mode == 1)
                {
                    values = profile.GetCd();
                    label = "CD";
                }
                else
                {
                    return new LineToLineResult(device, this, false, null, "Type is wrong", mode);
                }
                // GetDifferences is given the two ignore counts, and the printed positions below
                // add ignoreStart back onto the loop index.
                diffs = profile.GetDifferences(values, dataCheck.ignoreStart, dataCheck.ignoreEnd);
                // Max and min start at the first element, so this needs at least one difference
                // value; an empty array throws here.
                int max = diffs[0];
                int min = diffs[0];
                LineToLineResult result;
                // Max and min are tracked over every element, including the last one, which
                // neighbor mode never tests on its own.
                for (int i = 0; i < diffs.Length; i++)
                {
                    if (diffs[i] > max)
                    {
                        max = diffs[i];
                    }
                    if (diffs[i] < min)
                    {
                        min = diffs[i];
                    }
                    // In neighbor mode a position fails only when it and the next position are
                    // both above the limit. Example: diff = 5, diffs {6, 7, 3}, ignoreStart 0
                    // gives "CS0:6,7" as a failure and "CS1:7,3" as a pass, and index 2 is
                    // skipped.
                    if (dataCheck.checkNeighbor)
                    {
                        // The last index has no neighbor, so it is left out of both texts in this
                        // mode.
                        if (i != diffs.Length - 1)
                        {
                            if (diffs[i] > dataCheck.diff && diffs[i + 1] > dataCheck.diff)
                            {
                                failText = failText + label + (i + dataCheck.ignoreStart).ToString() + ":" + diffs[i].ToString() + "," + diffs[i + 1].ToString() + " ";
                                passed = false;
                            }
                            else
                            {
                                passText = passText + label + (i + dataCheck.ignoreStart).ToString() + ":" + diffs[i].ToString() + "," + diffs[i + 1].ToString() + " ";
                            }
                        }
                    }
                    else if (diffs[i] > dataCheck.diff)
                    {
                        // In single mode each value is compared on its own. With ignoreStart 2 and
                        // diffs[0] = 9 over a limit of 5, this adds "CS2:9 ".
                        failText = failText + label + (i + dataCheck.ignoreStart).ToString() + ":" + diffs[i].ToString() + " ";
                        passed = false;
                    }
                    else
                    {
                        passText = passText + label + (i + dataCheck.ignoreStart).ToString() + ":" + diffs[i].ToString() + " ";
                    }
                }
                // Only the pass text gets the max/min line here, and the result's summary gets it
                // below in either case.
                passText += string.Format("Diff(max, min) = ({0}, {1})", max, min);
                // The image is saved before the result is built, so a failing run still leaves a
                // saved image on disk.
                image.Save(device.SaveFormat(), device.NextImageFileName(), device.SaveRawData());
                // The detail holds the failing positions when any check failed, and otherwise
                // holds every passing entry plus the max/min line.
                if (!passed)
                {
                    result = new LineToLineResult(device, this, passed, image, failText, mode);
                }
                else
                {
                    result = new LineToLineResult(device, this, passed, image, passText, mode);
                }
                // Summary starts empty, so after this it holds only the max/min line, such as
                // "Diff(max, min) = (7, 3)". Early-return results keep an empty summary.
                result.summary += string.Format("Diff(max, min) = ({0}, {1})", max, min);
                return result;
            }
            return new LineToLineResult(device, this, false, null, "Image Acquired FAIL", mode);
        }

        /// <summary>
        /// Carries the outcome of one line check, together with the settings, mode and image that
        /// produced it.
        /// </summary>
        public class LineToLineResult : WorkerJob.InspectionResult, IChannelResult
        {
            public NeighborDifferenceSettings Settings;
            public int Mode;
            private ImageData image;

            public ImageData Image
            {
                get { return image; }
                protected set { image = value; }
            }

            /// <summary>
            /// Returns the settings' dumpImage flag, not the pass state. Format uses it to decide
            /// whether to print the image file name.
            /// </summary>
            public bool Passed
            {
                get { return Settings.dumpImage; }
            }

            public string detail = "";
            public string summary = "";

            /// <summary>
            /// The detail goes both to the base constructor and to the local detail field, and
            /// Format prints the local field.
            /// </summary>
            public LineToLineResult(PenDevice device, LineToLineCheck check, bool passed, ImageData image, string detail, int mode)
                : base(check.Name(), device, passed, TestCategory.Data, false, detail)
            {
                SetConnection(device);
                Settings = check.dataCheck;
                Image = image;
                this.detail = detail;
                Mode = mode;
            }

            /// <summary>
            /// Level 0 returns only the summary line. Higher levels return a heading, Pass or Fail
            /// with the detail, and the image file name when an image exists and the dumpImage flag
            /// is set.
            /// </summary>
            public override string Format(int level)
            {
                if (level == 0)
                {
                    return summary;
                }
                StringBuilder builder = new StringBuilder();
                builder.AppendLine("# " + ((IReportItem.IResultInfo)this).ElementName());
                builder.Append(IsPass() ? "Pass" : "Fail");
                if (level >= 1)
                {
                    builder.Append(": ");
                    builder.Append(detail);
                    builder.AppendLine();
                }
                if (Image != null && Passed)
                {
                    builder.AppendLine("## image");
                    builder.Append(Image.FileName());
                }
                builder.AppendLine();
                return builder.ToString();
            }

            /// <summary>
            /// The report always uses the most detailed format.
            /// </summary>
            public override string ToReport()
            {
                return Format(2);
            }
        }
    }

    /// <summary>
    /// Compares the CS profile value near the left end with the value near the right end, using
    /// either single values or four-value averages.
    /// </summary>
    internal class EdgeToEdgeCheck : WorkerJob
    {
        private int mode;
        private E2EDataCheck dataCheck;

        public EdgeToEdgeCheck(E2EDataCheck check, int mode) : base("Edge to edge data check")
        {
            dataCheck = check;
            this.mode = mode;
        }

        /// <summary>
        /// This follows the same acquire, evaluate, save and return order as the line check, but
        /// only mode 0 is accepted.
        /// </summary>
        public override WorkerJob.InspectionResult Evaluate(DeviceConnection connection, IDeviceBridge bridge)
        {
            PenDevice device = connection as PenDevice;
            ImageData image = null;
            if (device.FrameSync().WaitFrames((byte)dataCheck.numFrames))
            {
                image = device.Grabber().Grab(device.StartX(), device.EndX(), device.StartY(), device.EndY());
                LineProfile profile = new LineProfile(image);
                int[] values;
                bool passed = true;
                string text = "";
                string label = "";
                // Only mode 0 (CS) is supported. Any other mode returns a failed result without
                // saving the image.
                if (mode == 0)
                {
                    values = profile.GetCs();
                    label = "";
                }
                else
                {
                    return new EdgeToEdgeResult(device, this, false, null, "Type is wrong", mode);
                }
                // Index errors caused by ignore counts that fall outside the profile are caught
                // below and reported as a parameter error.
                try
                {
                    // Method 0 compares the two single values just inside the ignored margins.
                    // Example: with a length of 10, ignoreStart 1 and ignoreEnd 2, it compares
                    // values[1] with values[7].
                    if (dataCheck.method == 0)
                    {
                        // Math.Abs makes the test symmetric, so it does not matter which end is
                        // higher.
                        int difference = Math.Abs(values[dataCheck.ignoreStart] - values[values.Length - dataCheck.ignoreEnd - 1]);
                        if (difference > dataCheck.diff)
                        {
                            text = text + label + "1 CS diff: " + difference.ToString();
                            passed = false;
                        }
                        else
                        {
                            text = text + label + "1 CS diff: " + difference.ToString() + ", Left Avg: " + values[dataCheck.ignoreStart].ToString() + ", Right Avg: " + values[values.Length - dataCheck.ignoreEnd - 1].ToString();
                        }
                    }
                    else
                    {
                        // Any other method averages four values at each end. The left window
                        // starts at ignoreStart, and the right window ends just before the ignored
                        // tail.
                        int index = dataCheck.ignoreStart;
                        int leftAverage = values[index] + values[index + 1] + values[index + 2] + values[index + 3];
                        // Integer division truncates the average, so a sum of 10 gives 2.
                        leftAverage /= 4;
                        // With a length of 10 and ignoreEnd 2, the right window covers indices 4
                        // to 7.
                        index = values.Length - dataCheck.ignoreEnd - 4;
                        int rightAverage = values[index] + values[index + 1] + values[index + 2] + values[index + 3];
                        rightAverage /= 4;
                        int difference = Math.Abs(leftAverage - rightAverage);
                        if (difference > dataCheck.diff)
                        {
                            text = text + label + "4 CS diff value: " + difference.ToString();
                            passed = false;
                        }
                        else
                        {
                            text = text + label + " 4 CS diff value: " + difference.ToString() + ", Left Avg: " + leftAverage.ToString() + ", Right Avg: " + rightAverage.ToString();
                        }
                    }
                }
                catch
                {
                    // A parameter error fails the check, but the image is still saved and attached
                    // below.
                    text += "Parameter error !";
                    passed = false;
                }
                // Failing texts give only the difference, while passing texts also list both end
                // values.
                image.Save(device.SaveFormat(), device.NextImageFileName(), device.SaveRawData());
                return new EdgeToEdgeResult(device, this, passed, image, text, mode);
            }
            return new EdgeToEdgeResult(device, this, false, null, "Image Acquired FAIL", mode);
        }

        /// <summary>
        /// Carries the outcome of one edge-to-edge check, together with its settings, mode and
        /// image.
        /// </summary>
        public class EdgeToEdgeResult : WorkerJob.InspectionResult, IChannelResult
        {
            public DifferenceSettings settings;
            public int mode;
            private ImageData image;

            public ImageData Image
            {
                get { return image; }
                protected set { image = value; }
            }

            /// <summary>
            /// As in the line result, this returns the settings' dumpImage flag, which controls
            /// whether the image file name is printed.
            /// </summary>
            public bool Passed
            {
                get { return settings.dumpImage; }
            }

            public string detail = "";

            public EdgeToEdgeResult(PenDevice device, EdgeToEdgeCheck check, bool passed, ImageData image, string detail, int mode)
                : base(check.Name(), device, passed, TestCategory.Data, false, detail)
            {
                SetConnection(device);
                settings = check.dataCheck;
                Image = image;
                this.detail = detail;
                this.mode = mode;
            }

            public override string Format(int level)
            {
                StringBuilder builder = new StringBuilder();
                builder.AppendLine("# " + ((IReportItem.IResultInfo)this).ElementName());
                builder.Append(IsPass() ? "Pass" : "Fail");
                // The detail is printed only for failures, so a passing report shows just "Pass".
                if (level >= 1 && !IsPass())
                {
                    builder.Append(": ");
                    builder.Append(detail);
                    builder.AppendLine();
                }
                if (Image != null && Passed)
                {
                    builder.AppendLine("## image");
                    builder.Append(Image.FileName());
                }
                builder.AppendLine();
                return builder.ToString();
            }

            public override string ToReport()
            {
                return Format(2);
            }
        }
    }

    /// <summary>
    /// Checks a grabbed image by testing the interior, the top and bottom rows, and the left and
    /// right columns of its horizontal and vertical difference images against pairs of limits.
    /// </summary>
    internal class SinglePointCheck : WorkerJob
    {
        /// <summary>
        /// Created fresh in each Evaluate call. CheckHorizontal and CheckVertical read their limits
        /// from it and write messages into it, so they must run after Evaluate has set it.
        /// </summary>
        private SinglePointResult result;
        private SinglePointTestCase testCase;

        public SinglePointCheck(SinglePointTestCase testCase) : base("Single Point test")
        {
            this.testCase = testCase;
        }

        /// <summary>
        /// The image is saved right after the grab, before any test runs. If the wait fails, the
        /// result keeps a null image and is marked failed.
        /// </summary>
        public override WorkerJob.InspectionResult Evaluate(DeviceConnection connection, IDeviceBridge bridge)
        {
            PenDevice device = connection as PenDevice;
            ImageData image = null;
            bool passed = true;
            // The result is created before acquisition so that the helper checks have somewhere to
            // record messages.
            result = new SinglePointResult(device, this, image, false);
            // This check uses testCase.Spacing as the number of frames to wait for.
            if (device.FrameSync().WaitFrames((byte)testCase.Spacing))
            {
                image = device.Grabber().Grab(device.StartX(), device.EndX(), device.StartY(), device.EndY());
                image.Save(device.SaveFormat(), device.NextImageFileName(), device.SaveRawData());
                if (!CheckHorizontal(image, testCase.IsReversed))
                {
                    result.SetResult(false);
                    passed = false;
                }
                if (!CheckVertical(image, testCase.IsReversed))
                {
                    result.SetResult(false);
                    passed = false;
                }
                // The final SetResult call below repeats this outcome, so it is the value that is
                // kept.
                if (passed)
                {
                    result.SetResult(true);
                }
                else
                {
                    result.SetResult(false);
                }
            }
            else
            {
                passed = false;
            }
            result.image = image;
            // Both projections are worked out again here for the report, separately from the
            // difference images the checks used.
            result.HorizontalProjection = GetProjection("Hor", image);
            result.VerticalProjection = GetProjection("Ver", image);
            result.SetResult(passed);
            return result;
        }

        /// <summary>
        /// Runs five region tests on the horizontal difference image, and each failing test appends
        /// a tagged message. With innerEdges set, the side columns leave out the corner pixels.
        /// </summary>
        public bool CheckHorizontal(ImageData image, bool innerEdges)
        {
            bool passed = true;
            string text = "";
            // Every region below is measured from this difference image's size, not from the
            // original image.
            ImageData diff = ImageTools.DiffHorizontal(image);
            // The interior leaves out a one-pixel border. For a 10x8 difference image it is
            // Rectangle(1, 1, 8, 6), tested against the Density limits.
            if (!ImageTools.CheckArea(diff, result.settings.DensityUpperLimit, result.settings.DensityLowerLimit, new Rectangle(1, 1, diff.Width() - 2, diff.Height() - 2), ref text))
            {
                result.SetResult(false);
                passed = false;
                result.message += "HorIn " + text;
            }
            // The top row leaves out both corner pixels and is tested against the Coverage limits.
            // The bottom row below uses the Size limits.
            if (!ImageTools.CheckArea(diff, result.settings.CoverageUpperLimit, result.settings.CoverageLowerLimit, new Rectangle(1, 0, diff.Width() - 2, 1), ref text))
            {
                result.SetResult(false);
                passed = false;
                result.message += "HorTop " + text;
            }
            if (!ImageTools.CheckArea(diff, result.settings.SizeUpperLimit, result.settings.SizeLowerLimit, new Rectangle(1, diff.Height() - 1, diff.Width() - 2, 1), ref text))
            {
                result.SetResult(false);
                passed = false;
                result.message += "HorBtm " + text;
            }
            // Only the side columns depend on innerEdges, which comes from testCase.IsReversed.
            // The left column uses the Contrast limits and the right column uses the Noise limits.
            if (innerEdges)
            {
                if (!ImageTools.CheckArea(diff, result.settings.ContrastUpperLimit, result.settings.ContrastLowerLimit, new Rectangle(0, 1, 1, diff.Height() - 2), ref text))
                {
                    result.SetResult(false);
                    passed = false;
                    result.message += "HorLf " + text;
                }
                if (!ImageTools.CheckArea(diff, result.settings.NoiseUpperLimit, result.settings.NoiseLowerLimit, new Rectangle(diff.Width() - 1, 1, 1, diff.Height() - 2), ref text))
                {
                    result.SetResult(false);
                    passed = false;
                    result.message += "HorRt " + text;
                }
            }
            else
            {
                // Without innerEdges the side columns cover the full height, including the corner
                // pixels that the row tests leave out.
                if (!ImageTools.CheckArea(diff, result.settings.ContrastUpperLimit, result.settings.ContrastLowerLimit, new Rectangle(0, 0, 1, diff.Height()), ref text))
                {
                    result.SetResult(false);
                    passed = false;
                    result.message += "HorLf " + text;
                }
                if (!ImageTools.CheckArea(diff, result.settings.NoiseUpperLimit, result.settings.NoiseLowerLimit, new Rectangle(diff.Width() - 1, 0, 1, diff.Height()), ref text))
                {
                    result.SetResult(false);
                    passed = false;
                    result.message += "HorRt " + text;
                }
            }
            return passed;
        }

        /// <summary>
        /// Mirrors CheckHorizontal on the vertical difference image. Interior, top, bottom, left
        /// and right use the Ratio, Gain, Offset, Shift and Spread limits, with the tags VerIn,
        /// VerTop, VerBtm, VerLf and VerRt.
        /// </summary>
        public bool CheckVertical(ImageData image, bool innerEdges)
        {
            bool passed = true;
            string text = "";
            ImageData diff = ImageTools.DiffVertical(image);
            if (!ImageTools.CheckArea(diff, result.settings.RatioUpperLimit, result.settings.RatioLowerLimit, new Rectangle(1, 1, diff.Width() - 2, diff.Height() - 2), ref text))
            {
                result.SetResult(false);
                passed = false;
                result.message += "VerIn " + text;
            }
            if (!ImageTools.CheckArea(diff, result.settings.GainUpperLimit, result.settings.GainLowerLimit, new Rectangle(1, 0, diff.Width() - 2, 1), ref text))
            {
                result.SetResult(false);
                passed = false;
                result.message += "VerTop " + text;
            }
            if (!ImageTools.CheckArea(diff, result.settings.OffsetUpperLimit, result.settings.OffsetLowerLimit, new Rectangle(1, diff.Height() - 1, diff.Width() - 2, 1), ref text))
            {
                result.SetResult(false);
                passed = false;
                result.message += "VerBtm " + text;
            }
            // The corner handling is the same as in CheckHorizontal: corners are left out with
            // innerEdges set and included without it.
            if (innerEdges)
            {
                if (!ImageTools.CheckArea(diff, result.settings.ShiftUpperLimit, result.settings.ShiftLowerLimit, new Rectangle(0, 1, 1, diff.Height() - 2), ref text))
                {
                    result.SetResult(false);
                    passed = false;
                    result.message += "VerLf " + text;
                }
                if (!ImageTools.CheckArea(diff, result.settings.SpreadUpperLimit, result.settings.SpreadLowerLimit, new Rectangle(diff.Width() - 1, 1, 1, diff.Height() - 2), ref text))
                {
                    result.SetResult(false);
                    passed = false;
                    result.message += "VerRt " + text;
                }
            }
            else
            {
                if (!ImageTools.CheckArea(diff, result.settings.ShiftUpperLimit, result.settings.ShiftLowerLimit, new Rectangle(0, 0, 1, diff.Height()), ref text))
                {
                    result.SetResult(false);
                    passed = false;
                    result.message += "VerLf " + text;
                }
                if (!ImageTools.CheckArea(diff, result.settings.SpreadUpperLimit, result.settings.SpreadLowerLimit, new Rectangle(diff.Width() - 1, 0, 1, diff.Height()), ref text))
                {
                    result.SetResult(false);
                    passed = false;
                    result.message += "VerRt " + text;
                }
            }
            return passed;
        }

        /// <summary>
        /// The direction keys are matched exactly and are case-sensitive. "HV" applies DiffHV to
        /// the horizontal difference image.
        /// </summary>
        public ImageData GetProjection(string direction, ImageData image)
        {
            if (direction == "Hor")
            {
                return ImageTools.DiffHorizontal(image);
            }
            if (direction == "Ver")
            {
                return ImageTools.DiffVertical(image);
            }
            if (direction == "HV")
            {
                return ImageTools.DiffHV(ImageTools.DiffHorizontal(image));
            }
            // An unknown key returns null, and Format would then fail when it reads that
            // projection's size.
            return null;
        }

        /// <summary>
        /// Holds the single point outcome, the images, both projections and the message text built
        /// up by the region checks.
        /// </summary>
        public class SinglePointResult : WorkerJob.InspectionResult
        {
            public SinglePointTestCase settings;
            public ImageData image;
            public ImageData HorizontalProjection;
            public ImageData VerticalProjection;

            /// <summary>
            /// Hides the inherited SetResult and passes the call on to it, so that the check class
            /// can set the outcome directly.
            /// </summary>
            public new void SetResult(bool passed)
            {
                base.SetResult(passed);
            }

            public string prefix = "";
            public string message = "";

            public SinglePointResult(PenDevice device, SinglePointCheck check, ImageData image, bool passed)
                : base(check.Name(), device, passed, TestCategory.Image, false, "")
            {
                SetConnection(device);
                base.SetResult(passed);
                settings = check.testCase;
                this.image = image;
            }

            /// <summary>
            /// Level 0 gives only the prefix. Level 1 and above dump each projection row by row as
            /// comma-separated pixel values, so both projections must be set.
            /// </summary>
            public override string Format(int level)
            {
                StringBuilder builder = new StringBuilder();
                if (level == 0)
                {
                    builder.Append(prefix);
                }
                if (level >= 1)
                {
                    builder.AppendLine("\r\n# DiffH");
                    for (int y = 0; y < HorizontalProjection.Height(); y++)
                    {
                        for (int x = 0; x < HorizontalProjection.Width(); x++)
                        {
                            builder.Append(HorizontalProjection.GetPixel(x, y).ToString() + ",");
                        }
                        builder.AppendLine();
                    }
                    builder.AppendLine("\r\n# DiffV");
                    for (int y = 0; y < VerticalProjection.Height(); y++)
                    {
                        for (int x = 0; x < VerticalProjection.Width(); x++)
                        {
                            builder.Append(VerticalProjection.GetPixel(x, y).ToString() + ",");
                        }
                        builder.AppendLine();
                    }
                    builder.AppendLine();
                }
                builder.AppendLine();
                return builder.ToString();
            }

            /// <summary>
            /// Each call adds a line break to the prefix and then appends the prefix to the
            /// message. Repeated calls make both strings grow.
            /// </summary>
            public override string ToReport()
            {
                prefix += "\r\n";
                message += prefix;
                return message;
            }
        }
    }

    /// <summary>
    /// Flags small clusters in the DiffHV image: it sums the strong pixels in a square window
    /// around each strong pixel and compares that sum with a maximum.
    /// </summary>
    internal class SmallAreaUniformityCheck : WorkerJob
    {
        /// <summary>
        /// Set by Evaluate before CheckUniformity runs, because CheckUniformity writes its failure
        /// text into this result.
        /// </summary>
        private SmallAreaUniformityResult result;
        private SmallAreaUniformCheck2 check;

        public SmallAreaUniformityCheck(SmallAreaUniformCheck2 check) : base("Small Area Uniformity Check")
        {
            this.check = check;
        }

        public override WorkerJob.InspectionResult Evaluate(DeviceConnection connection, IDeviceBridge bridge)
        {
            PenDevice device = connection as PenDevice;
            ImageData image = null;
            bool passed = true;
            result = new SmallAreaUniformityResult(device, this, image, false);
            // This check uses check.Margin as the number of frames to wait for.
            if (device.FrameSync().WaitFrames((byte)check.Margin))
            {
                image = device.Grabber().Grab(device.StartX(), device.EndX(), device.StartY(), device.EndY());
                if (!CheckUniformity(image))
                {
                    result.SetResult(false);
                    passed = false;
                }
                // Unlike the single point check, the image is saved after the uniformity test
                // rather than before it.
                image.Save(device.SaveFormat(), device.NextImageFileName(), device.SaveRawData());
            }
            else
            {
                passed = false;
            }
            result.image = image;
            // The stored projection is built the same way as the difference image that
            // CheckUniformity tests.
            result.Projection = GetProjection("HV", image);
            result.SetResult(passed);
            return result;
        }

        public ImageData GetProjection(string direction, ImageData image)
        {
            if (direction == "Hor")
            {
                return ImageTools.DiffHorizontal(image);
            }
            if (direction == "Ver")
            {
                return ImageTools.DiffVertical(image);
            }
            if (direction == "HV")
            {
                return ImageTools.DiffHV(ImageTools.DiffHorizontal(image));
            }
            return null;
        }

        /// <summary>
        /// Returns false if any strong pixel's window sum is above MaxCount, and lists each such
        /// pixel with its sum in the result message.
        /// </summary>
        public bool CheckUniformity(ImageData image)
        {
            bool passed = true;
            ImageData diff = null;
            diff = ImageTools.DiffHV(ImageTools.DiffHorizontal(image));
            string text = "";
            // The window side is 2 * Tolerance + 1, so a Tolerance of 1 gives a 3x3 window centred
            // on the pixel.
            int size = check.Tolerance * 2 + 1;
            int radius = check.Tolerance;
            for (int y = 0; y < diff.Height(); y++)
            {
                for (int x = 0; x < diff.Width(); x++)
                {
                    // Only pixels above MinCount start a window, and only pixels above MinCount
                    // add to the sum, including the centre pixel itself.
                    if (diff.GetPixel(x, y) > check.MinCount)
                    {
                        // Built before the sum is known, but added to the text only if this window
                        // fails.
                        string position = "[" + x.ToString() + "," + y.ToString() + "]=" + diff.GetPixel(x, y).ToString() + ", ";
                        float sum = 0f;
                        if (radius < 0)
                        {
                            radius = 0;
                        }
                        int top;
                        // Near an edge the window is shifted to stay inside the image instead of
                        // being cut short. With a height of 10 and size 3, y = 0 gives top 0 and y
                        // = 9 gives top 7.
                        if (y - radius < 0)
                        {
                            top = 0;
                        }
                        else if (y + radius > diff.Height() - 1)
                        {
                            top = diff.Height() - size;
                        }
                        else
                        {
                            top = y - radius;
                        }
                        int left;
                        // Columns are clamped the same way: with a width of 10 and size 3, x = 5
                        // gives left 4, which covers columns 4 to 6.
                        if (x - radius < 0)
                        {
                            left = 0;
                        }
                        else if (x + radius > diff.Width() - 1)
                        {
                            left = diff.Width() - size;
                        }
                        else
                        {
                            left = x - radius;
                        }
                        // This assumes the difference image is at least size pixels wide and high;
                        // otherwise the shifted window starts at a negative index.
                        for (int row = top; row < top + size; row++)
                        {
                            for (int column = left; column < left + size; column++)
                            {
                                if (diff.GetPixel(column, row) > check.MinCount)
                                {
                                    sum += diff.GetPixel(column, row);
                                }
                            }
                        }
                        // The comparison is strict, so a sum equal to MaxCount passes.
                        if (sum > check.MaxCount)
                        {
                            passed = false;
                            text = text + position + string.Format("sum= {0}; ", sum);
                        }
                    }
                }
            }
            // The failure text is added once, after the scan, under a single " DIffHV: " tag.
            if (!passed && text.Length > 0)
            {
                result.message += " DIffHV: " + text;
            }
            return passed;
        }

        /// <summary>
        /// Holds the small-area outcome, the image, the DiffHV projection and the accumulated
        /// message text.
        /// </summary>
        public class SmallAreaUniformityResult : WorkerJob.InspectionResult
        {
            public SmallAreaUniformCheck2 settings;
            public ImageData image;
            public ImageData Projection;

            public new void SetResult(bool passed)
            {
                base.SetResult(passed);
            }

            public string message = "";
            public string fullMessage = "";

            public SmallAreaUniformityResult(PenDevice device, SmallAreaUniformityCheck check, ImageData image, bool passed)
                : base(check.Name(), device, passed, TestCategory.Image, false, "")
            {
                SetConnection(device);
                base.SetResult(passed);
                settings = check.check;
                this.image = image;
            }

            /// <summary>
            /// Level 0 gives the message. Level 1 and above dump the projection as comma-separated
            /// rows, which needs a non-null Projection.
            /// </summary>
            public override string Format(int level)
            {
                StringBuilder builder = new StringBuilder();
                if (level == 0)
                {
                    builder.Append(message);
                }
                if (level >= 1)
                {
                    builder.AppendLine("\r\n# DiffHV");
                    for (int y = 0; y < Projection.Height(); y++)
                    {
                        for (int x = 0; x < Projection.Width(); x++)
                        {
                            builder.Append(Projection.GetPixel(x, y).ToString() + ",");
                        }
                        builder.AppendLine();
                    }
                    builder.AppendLine();
                }
                builder.AppendLine();
                return builder.ToString();
            }

            /// <summary>
            /// Each call adds a line break to the message and appends the message to fullMessage,
            /// so repeated calls add the text again.
            /// </summary>
            public override string ToReport()
            {
                message += "\r\n";
                fullMessage += message;
                return fullMessage;
            }
        }
    }
}

namespace Common
{
    /// <summary>
    /// Builds text reports for one device's captured image, and can write them to a file.
    /// </summary>
    internal class ReportWriter
    {
        private PenDevice device;

        public ReportWriter(PenDevice device)
        {
            this.device = device;
        }

        /// <summary>
        /// With the dimension check on, the image must match the device window, whose bounds are
        /// inclusive: StartX 0 and EndX 99 require a width of 100. On a mismatch, only the warning
        /// is returned.
        /// </summary>
        public string BuildReport(string title, ImageData image, int rounds, int threshold = 1, bool enableDeviceDimensionChecking = false)
        {
            string report = "";
            if (enableDeviceDimensionChecking)
            {
                if (image.Width() != device.EndX() - device.StartX() + 1 || image.Height() != device.EndY() - device.StartY() + 1)
                {
                    report += "Setting of device's dimension isn't matched with input image !\r\n\r\n";
                    return report;
                }
            }
            // The sampled report is built from the device, title, rounds and threshold. The image
            // is not passed to it.
            report = ImageDumpReport.BuildSampledReport(device, title, rounds, threshold, true);
            return report;
        }

        /// <summary>
        /// Adds the CSV table of the image after the report, even when the report is only the
        /// dimension warning.
        /// </summary>
        public string WriteReport(string title, string path, ImageData image, int rounds, bool enableDeviceDimensionChecking = false)
        {
            string report = "";
            // Threshold is fixed at 1, and the dimension check follows
            // enableDeviceDimensionChecking.
            report += BuildReport(title, image, rounds, 1, enableDeviceDimensionChecking);
            report += ImageDumpReport.BuildCsvTable(device, image, "@@ Raw Image 1");
            // With a path, the text goes to that file and an empty string is returned. Without
            // one, the caller gets the text.
            if (!string.IsNullOrEmpty(path))
            {
                // StreamWriter(path) creates the file or overwrites an existing one.
                using (StreamWriter writer = new StreamWriter(path))
                {
                    writer.Write(report);
                    writer.Close();
                }
                return "";
            }
            return report;
        }
    }
}

namespace Channels
{
    /// <summary>
    /// Adds a fault level to the base settings type, and its copy constructor passes the base part
    /// on before copying the level.
    /// </summary>
    internal abstract class CheckSettingsBase : CryptoKeys
    {
        private FaultLevel settings;

        public FaultLevel Settings
        {
            get { return settings; }
            protected set { settings = value; }
        }

        public CheckSettingsBase(string name, bool enabled, bool visible, FaultLevel settings) : base(name, enabled, visible)
        {
            Settings = settings;
        }

        /// <summary>
        /// The copy constructor copies the base part through the CryptoKeys copy constructor and
        /// then copies Settings.
        /// </summary>
        public CheckSettingsBase(CheckSettingsBase other) : base((CryptoKeys)other)
        {
            Settings = other.Settings;
        }
    }
}

namespace Inspection
{
    /// <summary>
    /// Threshold settings with default limits, always created enabled and with the Threshold fault
    /// level.
    /// </summary>
    internal abstract class ThresholdSettings : CheckSettingsBase
    {
        public ushort BaseLevel
        {
            get { return baseLevel; }
            set { baseLevel = value; }
        }

        public short UpperLimit
        {
            get { return upperLimit; }
            set { upperLimit = value; }
        }

        public short LowerLimit
        {
            get { return lowerLimit; }
            set { lowerLimit = value; }
        }

        public short UpperTolerance
        {
            get { return upperTolerance; }
            set { upperTolerance = value; }
        }

        public short LowerTolerance
        {
            get { return lowerTolerance; }
            set { lowerTolerance = value; }
        }

        public short UpperEdgeLimit
        {
            get { return upperEdgeLimit; }
            set { upperEdgeLimit = value; }
        }

        public short LowerEdgeLimit
        {
            get { return lowerEdgeLimit; }
            set { lowerEdgeLimit = value; }
        }

        public short UpperInnerBand
        {
            get { return upperInnerBand; }
            set { upperInnerBand = value; }
        }

        public short LowerInnerBand
        {
            get { return lowerInnerBand; }
            set { lowerInnerBand = value; }
        }

        public short UpperOuterBand
        {
            get { return upperOuterBand; }
            set { upperOuterBand = value; }
        }

        public short LowerOuterBand
        {
            get { return lowerOuterBand; }
            set { lowerOuterBand = value; }
        }

        public short UpperCornerBand
        {
            get { return upperCornerBand; }
            set { upperCornerBand = value; }
        }

        public short LowerCornerBand
        {
            get { return lowerCornerBand; }
            set { lowerCornerBand = value; }
        }

        public short UpperSpan
        {
            get { return upperSpan; }
            set { upperSpan = value; }
        }

        public short LowerSpan
        {
            get { return lowerSpan; }
            set { lowerSpan = value; }
        }

        public short SpanWidth
        {
            get { return spanWidth; }
            set { spanWidth = value; }
        }

        /// <summary>
        /// Defaults: the upper limits are positive and the lower limits are the negative of the
        /// same amount, while the band, span and width values all default to positive numbers.
        /// </summary>
        private ushort baseLevel = 128;
        private short upperLimit = 60;
        private short lowerLimit = -60;
        private short upperTolerance = 50;
        private short lowerTolerance = -50;
        private short upperEdgeLimit = 60;
        private short lowerEdgeLimit = -60;
        private short upperInnerBand = 40;
        private short lowerInnerBand = 40;
        private short upperOuterBand = 40;
        private short lowerOuterBand = 40;
        private short upperCornerBand = 40;
        private short lowerCornerBand = 40;
        private short upperSpan = 60;
        private short lowerSpan = 60;
        private short spanWidth = 60;

        /// <summary>
        /// The name and visibility come from the caller, enabled is always true and the fault level
        /// is always Threshold.
        /// </summary>
        public ThresholdSettings(string name, bool visible = true) : base(name, true, visible, FaultLevel.Threshold)
        {
        }

        /// <summary>
        /// The base copy runs first, and then CopyFrom copies the sixteen threshold values.
        /// </summary>
        public ThresholdSettings(ThresholdSettings other) : base((CheckSettingsBase)other)
        {
            CopyFrom(other);
        }

        /// <summary>
        /// Copies all sixteen threshold values through their properties. The name, flags and fault
        /// level from the base classes are left unchanged.
        /// </summary>
        public void CopyFrom(ThresholdSettings other)
        {
            BaseLevel = other.BaseLevel;
            UpperLimit = other.UpperLimit;
            LowerLimit = other.LowerLimit;
            UpperTolerance = other.UpperTolerance;
            LowerTolerance = other.LowerTolerance;
            UpperEdgeLimit = other.UpperEdgeLimit;
            LowerEdgeLimit = other.LowerEdgeLimit;
            UpperInnerBand = other.UpperInnerBand;
            LowerInnerBand = other.LowerInnerBand;
            UpperOuterBand = other.UpperOuterBand;
            LowerOuterBand = other.LowerOuterBand;
            UpperCornerBand = other.UpperCornerBand;
            LowerCornerBand = other.LowerCornerBand;
            UpperSpan = other.UpperSpan;
            LowerSpan = other.LowerSpan;
            SpanWidth = other.SpanWidth;
        }

        public override void ReadNode(XmlNode node)
        {
        }

        public override void ReadElement(XmlElement element)
        {
        }
    }
}
