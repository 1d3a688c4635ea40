using System;
using System.Globalization;
using System.IO;
using System.Text;
using System.Windows.Forms;
using Drawing;
using Xunit;

namespace Tests.Part001
{
    /// <summary>
    /// A track for the stand-in panel (stubs/drawing): frames of touch contacts or pen state, in
    /// panel coordinates from 0 to 1, at times in ms after the form registers for raw input.
    /// </summary>
    internal class Track
    {
        private readonly StringBuilder _lines = new StringBuilder();
        public int Time = 300;
        private int _lastFrame;

        private Track Frame(string kind, string values)
        {
            _lastFrame = Time;
            _lines.Append(Time).Append(' ').Append(kind).Append(' ').AppendLine(values);
            Time += 20;
            return this;
        }

        private static string Number(double v) => v.ToString("0.####", CultureInfo.InvariantCulture);

        /// <summary>
        /// Fingers 1..n each slide from its start to its end point with the tip on, then lift.
        /// </summary>
        public Track Touch(double[][] from, double[][] to, int steps = 40)
        {
            for (int i = 0; i <= steps + 1; i++)
            {
                double k = Math.Min(i, steps) / (double)steps;
                var sb = new StringBuilder();
                for (int f = 0; f < from.Length; f++)
                {
                    sb.Append(f + 1).Append(i <= steps ? " 1 " : " 0 ")
                      .Append(Number(from[f][0] + (to[f][0] - from[f][0]) * k)).Append(' ')
                      .Append(Number(from[f][1] + (to[f][1] - from[f][1]) * k)).Append(' ');
                }
                Frame("touch", sb.ToString());
            }
            Time += 60;
            return this;
        }

        /// <summary>
        /// Fingers 1..n are reported lifted once more, at the time of the last frame.
        /// </summary>
        public Track LiftAgain(int fingers)
        {
            Time = _lastFrame;
            var sb = new StringBuilder();
            for (int f = 1; f <= fingers; f++)
                sb.Append(f).Append(" 0 0.5 0.5 ");
            return Frame("touch", sb.ToString());
        }

        public Track Stroke(double x0, double y0, double x1, double y1, int steps = 40)
        {
            return Touch(new[] { new[] { x0, y0 } }, new[] { new[] { x1, y1 } }, steps);
        }

        /// <summary>
        /// The pen moves with its tip down from one point to the other.
        /// </summary>
        public Track Pen(double x0, double y0, double x1, double y1, int steps = 40)
        {
            for (int i = 0; i <= steps; i++)
            {
                double k = i / (double)steps;
                Frame("pen", "1 1 " + Number(x0 + (x1 - x0) * k) + " " + Number(y0 + (y1 - y0) * k) + " 0.5");
            }
            return this;
        }

        public string Save()
        {
            string path = Path.Combine(Path.GetTempPath(), "drawing-track-" + Guid.NewGuid().ToString("N") + ".txt");
            File.WriteAllText(path, _lines.ToString());
            return path;
        }
    }

    public class DrawingFormTests
    {
        private const int Bar = 50;

        /// <summary>
        /// Shows the form as the caller does, with the panel playing the track, and returns its
        /// RetMsg once it closes.
        /// </summary>
        private static string Show(Form form, Track track, Func<string> retMsg, Action<Form> whenShown = null)
        {
            string path = track.Save();
            Environment.SetEnvironmentVariable("DRAWING_TRACK", path);
            try
            {
                if (whenShown != null)
                    form.Shown += (s, e) => whenShown(form);
                form.ShowDialog();
                return retMsg();
            }
            finally
            {
                form.Dispose();
                File.Delete(path);
            }
        }

        /// <summary>
        /// The Esc key as the form's window gets it (WM_KEYDOWN, WM_CHAR, WM_KEYUP through its
        /// WndProc): an X key event reaches only the window that Mono holds as focused, which the
        /// form under Xvfb at times never becomes.
        /// </summary>
        private static void Escape(Form form)
        {
            var wndProc = typeof(Form).GetMethod("WndProc", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);
            foreach (int msg in new[] { 0x0100, 0x0102, 0x0101 })
                wndProc.Invoke(form, new object[] { Message.Create(form.Handle, msg, (IntPtr)27, IntPtr.Zero) });
        }

        // The panel is given the form's size in pixels, so the widths the forms take in panel
        // units are pixels too; the track turns pixels into panel coordinates.
        private static double[] Fraction(Form f, double x, double y) => new[] { x / f.Width, y / f.Height };

        /// <summary>
        /// Traces the top, right, bottom and left bar of a frame whose outer edge is inset by
        /// frame pixels and whose bars are bar pixels wide, in that order, lifting after each.
        /// </summary>
        private static Track Frame(Form f, int frame, int bar, bool pen = false)
        {
            double lo = frame + 2, hiX = f.Width - frame - 3, hiY = f.Height - frame - 3, c = frame + bar / 2.0;
            double[][] strokes =
            {
                new[] { lo, c, hiX, c }, new[] { f.Width - c, lo, f.Width - c, hiY },
                new[] { lo, f.Height - c, hiX, f.Height - c }, new[] { c, lo, c, hiY },
            };
            var t = new Track();
            foreach (var s in strokes)
            {
                var a = Fraction(f, s[0], s[1]);
                var b = Fraction(f, s[2], s[3]);
                t = pen ? t.Pen(a[0], a[1], b[0], b[1]) : t.Stroke(a[0], a[1], b[0], b[1]);
            }
            return t;
        }

        private static FormDrawFillBars FillBars(Event_Type input, int timeLimit)
        {
            var form = new FormDrawFillBars
            {
                DwPathWid = Bar, DwPathHei = Bar, TimeLimit = timeLimit, FailLimit = 3,
                SliceSizeOfBar = 10, PatternType = 0, EventType = (int)input, EraseIfOutOfBar = true,
            };
            form.TpWidth = form.Width;
            form.TpHeight = form.Height;
            return form;
        }

        [Fact]
        public void FillBars_TouchTracingEveryBarPasses()
        {
            var form = FillBars(Event_Type.ET_TOUCH, 30);
            Assert.Equal("PASS", Show(form, Frame(form, 0, Bar), () => form.RetMsg));
        }

        [Fact]
        public void FillBars_PenTracingEveryBarPasses()
        {
            var form = FillBars(Event_Type.ET_PEN, 30);
            Assert.Equal("PASS", Show(form, Frame(form, 0, Bar, pen: true), () => form.RetMsg));
        }

        [Fact]
        public void FillBars_LeavingABarOpenFailsWhenTimeIsUp()
        {
            var form = FillBars(Event_Type.ET_TOUCH, 2);
            var a = Fraction(form, 2, Bar / 2);
            Assert.Equal("FAIL (Time is up.)", Show(form, new Track().Stroke(a[0], a[1], 0.5, a[1]), () => form.RetMsg));
        }

        [Fact]
        public void FillBars_EscapeCancels()
        {
            var form = FillBars(Event_Type.ET_TOUCH, 30);
            Assert.Equal("FAIL (User Canceled)", Show(form, new Track(), () => form.RetMsg, Escape));
        }

        private static FormDrawFillDir FillDir(int failLimit = 2)
        {
            var form = new FormDrawFillDir
            {
                DwPathWid = Bar, DwPathHei = Bar, TimeLimit = 30, FailLimit = failLimit, SliceSizeOfBar = 10,
                PatternType = (int)PatternMode.RectDir, EventType = (int)TouchMode.Touch,
            };
            form.TpWidth = form.Width;
            form.TpHeight = form.Height;
            return form;
        }

        [Theory]
        [InlineData(2, false)]
        [InlineData(1, true)]
        public void FillDir_TracingEveryBarPasses(int failLimit, bool liftAgain)
        {
            var form = FillDir(failLimit);
            var track = Frame(form, 0, Bar);
            Assert.Equal("PASS", Show(form, liftAgain ? track.LiftAgain(1) : track, () => form.RetMsg));
        }

        [Fact]
        public void FillDir_LiftingShortOfTheEndCountsFailsUpToTheLimit()
        {
            var form = FillDir();
            var a = Fraction(form, 2, Bar / 2);
            var track = new Track().Stroke(a[0], a[1], 0.5, a[1]).Stroke(a[0], a[1], 0.5, a[1]);
            Assert.Equal("FAIL (FAIL Counts exceed.)", Show(form, track, () => form.RetMsg));
        }

        private static FormDrawPencil Pencil(int timeLimit, int failLimit)
        {
            var form = new FormDrawPencil { PathWid = Bar, FrameWid = 10, TimeLimit = timeLimit, FailLimit = failLimit, SliceSizeOfBar = 10 };
            form.TpWidth = form.Width;
            form.TpHeight = form.Height;
            return form;
        }

        [Fact]
        public void Pencil_TracingEveryBarPasses()
        {
            var form = Pencil(30, 3);
            Assert.Equal("PASS", Show(form, Frame(form, 10, Bar), () => form.RetMsg));
        }

        [Fact]
        public void Pencil_RunningOutOfTimeOnABarCountsAFail()
        {
            var form = Pencil(1, 1);
            var a = Fraction(form, 12, 10 + Bar / 2);
            Assert.Equal("FAIL (FAIL Counts exceed.)", Show(form, new Track().Stroke(a[0], a[1], 0.5, a[1]), () => form.RetMsg));
        }

        [Fact]
        public void Pencil_ExitCancels()
        {
            var form = Pencil(30, 3);
            Assert.Equal("FAIL (User Canceled)", Show(form, new Track(), () => form.RetMsg, f => f.ContextMenu.MenuItems[0].PerformClick()));
        }
    
        // Two parallel bars per stage, inset by a 10 px frame, 40 px wide, 40 px apart:
        // top, right, bottom, then left pair. On a panel twice as tall in its units (tall 2),
        // heights in pixels are twice the widths.
        private const int FrameWidth = 10, PathWidth = 40, FingerGap = 40;

        private static Track TwoBarStages(Form f, int stages = 4, int tall = 1)
        {
            double lo = FrameWidth + 2, hiX = f.Width - FrameWidth - 3, loY = FrameWidth * tall + 2, hiY = f.Height - FrameWidth * tall - 3;
            double a = FrameWidth + PathWidth / 2.0, b = FrameWidth + PathWidth + FingerGap + PathWidth / 2.0, aY = a * tall, bY = b * tall;
            double[][] pairs =
            {
                new[] { lo, aY, hiX, aY, lo, bY, hiX, bY },
                new[] { f.Width - a, loY, f.Width - a, hiY, f.Width - b, loY, f.Width - b, hiY },
                new[] { lo, f.Height - aY, hiX, f.Height - aY, lo, f.Height - bY, hiX, f.Height - bY },
                new[] { a, loY, a, hiY, b, loY, b, hiY },
            };
            var t = new Track();
            for (int i = 0; i < stages; i++)
            {
                var s = pairs[i];
                t.Touch(new[] { Fraction(f, s[0], s[1]), Fraction(f, s[4], s[5]) }, new[] { Fraction(f, s[2], s[3]), Fraction(f, s[6], s[7]) });
            }
            return t;
        }

        private static FormDrawOneStageFillTwoBars TwoBars(int timeLimit, int tall = 1)
        {
            var form = new FormDrawOneStageFillTwoBars { FrameWid = FrameWidth, PathWid = PathWidth, FingersInt = FingerGap, TimeLimit = timeLimit, SliceSizeOfBar = 10, PatternType = 0 };
            form.TpWidth = form.Width;
            form.TpHeight = form.Height / tall;
            return form;
        }

        [Theory]
        [InlineData(1, false)]
        [InlineData(2, false)]
        [InlineData(1, true)]
        public void TwoBars_TwoFingersTracingEveryPairPass(int tall, bool liftAgain)
        {
            var form = TwoBars(30, tall);
            var track = TwoBarStages(form, 4, tall);
            Assert.Equal("PASS", Show(form, liftAgain ? track.LiftAgain(2) : track, () => form.RetMsg));
        }

        [Fact]
        public void TwoBars_StoppingAfterOnePairFailsWhenTimeIsUp()
        {
            var form = TwoBars(2);
            Assert.Equal("FAIL (Time is up)", Show(form, TwoBarStages(form, 1), () => form.RetMsg));
        }

        private static FormDrawOneStageFillTwoDirs TwoDirs(int tall = 1)
        {
            var form = new FormDrawOneStageFillTwoDirs { FrameWid = FrameWidth, PathWid = PathWidth, FingersInt = FingerGap, TimeLimit = 30, FailLimit = 2, SliceSizeOfBar = 10, PatternType = 0 };
            form.TpWidth = form.Width;
            form.TpHeight = form.Height / tall;
            return form;
        }

        [Theory]
        [InlineData(1, false)]
        [InlineData(2, false)]
        [InlineData(1, true)]
        public void TwoDirs_TwoFingersTracingEveryPairPass(int tall, bool liftAgain)
        {
            var form = TwoDirs(tall);
            var track = TwoBarStages(form, 4, tall);
            Assert.Equal("PASS", Show(form, liftAgain ? track.LiftAgain(2) : track, () => form.RetMsg));
        }

        [Fact]
        public void TwoDirs_OneFingerLiftsCountFailsUpToTheLimit()
        {
            var form = TwoDirs();
            var a = Fraction(form, FrameWidth + 2, FrameWidth + PathWidth / 2.0);
            var track = new Track().Stroke(a[0], a[1], 0.9, a[1]).Stroke(a[0], a[1], 0.9, a[1]);
            Assert.Equal("FAIL (FAIL Counts exceed.)", Show(form, track, () => form.RetMsg));
        }

        /// <summary>
        /// Six columns around the middle, each with a start area at its top and an end area at
        /// its bottom; the second and fifth stand one start area higher.
        /// </summary>
        private static FormDrawVerticalLines VerticalLines(int failLimit)
        {
            var form = new FormDrawVerticalLines { FingerIntervalW = 40, MiddleSpaceW = 60, PathW = 40, PathH = 300, StartEndAreaH = 40, TimeLimit = 30, FailLimit = failLimit, PointSize = 3 };
            form.TpWidth = form.Width;
            form.TpHeight = form.Height;
            return form;
        }

        private static Track SixLines(Form f, double drift)
        {
            int y0 = f.Height / 6, left = f.Width / 2 - 30 - 3 * 40 - 2 * 40;
            var from = new double[6][];
            var to = new double[6][];
            for (int i = 0; i < 6; i++)
            {
                double x = left + i * 80 + (i >= 3 ? 60 - 40 : 0) + 20, top = (i == 1 || i == 4) ? y0 : y0 + 40;
                from[i] = Fraction(f, x, top + 20);
                to[i] = Fraction(f, x + drift, top + 300 - 20);
            }
            return new Track().Touch(from, to);
        }

        [Fact]
        public void VerticalLines_SixFingersDrawingEveryColumnPass()
        {
            var form = VerticalLines(3);
            Assert.Equal("PASS", Show(form, SixLines(form, 0), () => form.RetMsg));
        }

        [Fact]
        public void VerticalLines_LinesLeavingTheirColumnsFailOnTheLastChance()
        {
            var form = VerticalLines(1);
            Assert.Equal("FAIL", Show(form, SixLines(form, 40), () => form.RetMsg));
        }

        [Fact]
        public void SupportFingers_TouchesReachingTheCountPassAndFewerFailWhenTimeIsUp()
        {
            double[][] Fingers(int n, double y)
            {
                var p = new double[n][];
                for (int i = 0; i < n; i++)
                    p[i] = new[] { 0.1 + 0.08 * i, y };
                return p;
            }
            var form = new FormNumberOfSupportFingersTest { CheckFingers = 7, TimeLimit = 3 };
            Assert.Equal("PASS", Show(form, new Track().Touch(Fingers(7, 0.4), Fingers(7, 0.6), 5), () => form.RetMsg));

            form = new FormNumberOfSupportFingersTest { CheckFingers = 7, TimeLimit = 2 };
            Assert.Equal("FAIL (Time is up.)", Show(form, new Track().Touch(Fingers(5, 0.4), Fingers(5, 0.6), 5), () => form.RetMsg));
        }

        [Fact]
        public void SupportFingers_MoreTouchesThanTheCountAtOncePass()
        {
            var from = new double[8][];
            var to = new double[8][];
            for (int i = 0; i < 8; i++)
            {
                from[i] = new[] { 0.1 + 0.08 * i, 0.4 };
                to[i] = new[] { 0.1 + 0.08 * i, 0.6 };
            }
            var form = new FormNumberOfSupportFingersTest { CheckFingers = 7, TimeLimit = 2 };
            Assert.Equal("PASS", Show(form, new Track().Touch(from, to, 5), () => form.RetMsg));
        }
    }
}
