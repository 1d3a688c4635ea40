/*
 * Holds an ordered list of w reports and computes test statistics over it: duration, jitter as
 * largest pairwise distance, mean positions, RMS and maximum distance from a target, deviation
 * from a target line, and speed. Most analyses first require every report to have A() equal to 1
 * and the same dfx in its first dga entry as the first report, throwing otherwise;
 * RmsDeviationPerAxis and DistanceFromPoint skip this check. Coordinate conversion and line
 * geometry are delegated to Capture.GeometryHelper overloads. Reports are used in insertion order,
 * which matters for Duration and AnalyzeSpeed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;

namespace Control
{
    /// <summary>
    /// A collection of TouchPoint objects.
    /// </summary>
    class TouchAnalyzer
    {
        /// <summary>
        /// Created empty by the constructor; the getter hands out the live list, so outside changes
        /// affect every analysis.
        /// </summary>
        public List<w> TouchReports { get; private set; }

        /// <summary>
        /// Number of data points in the collection.
        /// </summary>
        public int ReportCount
        {
            get
            {
                if (this.TouchReports == null)
                {
                    return 0;
                }
                return this.TouchReports.Count;
            }
        }

        /// <summary>
        /// Duration of data collection.
        /// </summary>
        public double Duration
        {
            get
            {
                if (this.ReportCount < 2)
                {
                    return 0.0;
                }
                // Uses list order, not the smallest and largest dgd: the last report's dgd minus
                // the first's, divided by w.b().
                return (double)(this.TouchReports.Last<w>().dgd - this.TouchReports.First<w>().dgd) / (double)w.b();
            }
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        public TouchAnalyzer()
        {
            this.TouchReports = new List<w>();
        }

        /// <summary>
        /// Reset data collection.
        /// </summary>
        public void ClearReports()
        {
            this.TouchReports.Clear();
        }

        /// <summary>
        /// Add a TouchPoint object into the collection.
        /// </summary>
        /// <param name="tp"></param>
        public void AddReport(w tp)
        {
            this.TouchReports.Add(tp);
        }

        /// <summary>
        /// Append data points into collection.
        /// </summary>
        /// <param name="t"></param>
        public void AddReports(w[] t)
        {
            // Appends in array order; a null array throws when its Length is read.
            w[] array = t;
            for (int i = 0; i < array.Length; i++)
            {
                w report = array[i];
                this.AddReport(report);
            }
        }

        /// <summary>
        /// The first data point in the collection.
        /// </summary>
        public w FirstReport()
        {
            // LINQ First throws InvalidOperationException on an empty list.
            return this.TouchReports.First<w>();
        }

        /// <summary>
        /// The last data point in the collection.
        /// </summary>
        public w LastReport()
        {
            // LINQ Last throws InvalidOperationException on an empty list.
            return this.TouchReports.Last<w>();
        }

        /// <summary>
        /// Get the maximum distance between any two points from the collection.
        /// </summary>
        /// <param name="sizePhysical">Physical size in mm.</param>
        /// <returns></returns>
        public double EvaluateJitter(SizeF sizePhysical)
        {
            // The MinValue start is always replaced, because at least two reports, hence one pair,
            // are required below.
            double maxDistance = double.MinValue;
            if (sizePhysical.Width <= 0f || sizePhysical.Height <= 0f)
            {
                throw new ArgumentException("Invalid physical size.");
            }
            if (this.TouchReports.Count < 2)
            {
                throw new Exception("No enough touch reports for jitter evaluation.");
            }
            // Consistency check shared by the analyses: each report must match the first report's
            // dfx and have A() equal to 1.
            int dfx = this.TouchReports[0].dga[0].dfx;
            for (int i = 0; i < this.TouchReports.Count; i++)
            {
                if (this.TouchReports[i].dga[0].dfx != dfx || this.TouchReports[i].A() != 1)
                {
                    throw new Exception("Multi-touch points should not happend during data collection.");
                }
            }
            for (int j = 0; j < this.TouchReports.Count; j++)
            {
                w first = this.TouchReports[j];
                // Compares report j only with later reports, so each pair is measured once; for
                // the last j the range is empty.
                List<w> range = this.TouchReports.GetRange(j + 1, this.TouchReports.Count - (j + 1));
                foreach (w current in range)
                {
                    double dx = (double)(first.dga[0].dfw.X - current.dga[0].dfw.X);
                    double dy = (double)(first.dga[0].dfw.Y - current.dga[0].dfw.Y);
                    // dfw differences are scaled by the physical size, so a 0.01 X difference on a
                    // 100 mm wide area counts as 1 mm.
                    dx *= (double)sizePhysical.Width;
                    dy *= (double)sizePhysical.Height;
                    double distance = Math.Sqrt(dx * dx + dy * dy);
                    if (distance > maxDistance)
                    {
                        maxDistance = distance;
                    }
                }
            }
            return maxDistance;
        }

        /// <summary>
        /// Evaluate the average X and Y value of contact centers in this collection.
        /// </summary>
        /// <returns></returns>
        public PointF MeanPosition()
        {
            // An empty list is rejected here, before the first report is read.
            if (this.TouchReports.Count == 0)
            {
                throw new Exception("No touch report.");
            }
            int dfx = this.TouchReports[0].dga[0].dfx;
            for (int i = 0; i < this.TouchReports.Count; i++)
            {
                if (this.TouchReports[i].dga[0].dfx != dfx || this.TouchReports[i].A() != 1)
                {
                    throw new Exception("Multi-touch points should not happend during data collection.");
                }
            }
            double sumX = 0.0;
            double sumY = 0.0;
            foreach (w current in this.TouchReports)
            {
                // Averages dga[0].A() and a(), while MeanRawPosition averages dfw instead.
                sumX += (double)current.dga[0].A();
                sumY += (double)current.dga[0].a();
            }
            int count = this.TouchReports.Count;
            return new PointF((float)(sumX / (double)count), (float)(sumY / (double)count));
        }

        /// <summary>
        /// Evaluate the average X and Y value of raw contact centers in this collection.
        /// </summary>
        /// <returns></returns>
        public PointF MeanRawPosition()
        {
            if (this.TouchReports.Count == 0)
            {
                throw new Exception("No touch report.");
            }
            int dfx = this.TouchReports[0].dga[0].dfx;
            for (int i = 0; i < this.TouchReports.Count; i++)
            {
                if (this.TouchReports[i].dga[0].dfx != dfx || this.TouchReports[i].A() != 1)
                {
                    throw new Exception("Multi-touch points should not happend during data collection.");
                }
            }
            double sumX = 0.0;
            double sumY = 0.0;
            foreach (w current in this.TouchReports)
            {
                sumX += (double)current.dga[0].dfw.X;
                sumY += (double)current.dga[0].dfw.Y;
            }
            int count = this.TouchReports.Count;
            return new PointF((float)(sumX / (double)count), (float)(sumY / (double)count));
        }

        /// <summary>
        /// Evaluate the RMS distance from contact centers to the given location.
        /// </summary>
        /// <param name="target">The target location in raw coordinates (0-32767, 0-32767).</param>
        /// <returns></returns>
        public PointF RmsDeviationPerAxis(PointF target)
        {
            // Has no empty or consistency check: with no reports every sum is 0 and 0 / 0 yields
            // NaN on both axes.
            double sumX = 0.0;
            double sumY = 0.0;
            foreach (w current in this.TouchReports)
            {
                double dx = (double)current.dga[0].A() - (double)target.X;
                double dy = (double)current.dga[0].a() - (double)target.Y;
                sumX += dx * dx;
                sumY += dy * dy;
            }
            int count = this.TouchReports.Count;
            // Separate RMS per axis: X offsets of 3 and -1 give sqrt((9 + 1) / 2), about 2.24.
            return new PointF((float)Math.Sqrt(sumX / (double)count), (float)Math.Sqrt(sumY / (double)count));
        }

        /// <summary>
        /// Evaluate the RMS distance from contact centers to the given location.
        /// </summary>
        /// <param name="target">The target location in raw coordinates (0-32767, 0-32767).</param>
        /// <returns></returns>
        public PointF RmsDeviationVector(PointF target)
        {
            // Returns exactly what RmsDeviationPerAxis returns.
            return this.RmsDeviationPerAxis(target);
        }

        /// <summary>
        /// Evaluate the RMS distance from contact centers to the given location.
        /// </summary>
        /// <param name="target">The target location in physical coordinates (mm).</param>
        /// <param name="sizeAATarget">The AA size that the target coordinates based on.</param>
        /// <param name="sizeAA">The AA size of current device.</param>
        /// <returns></returns>
        public double DistanceFromPoint(PointF target, SizeF sizeAATarget, SizeF sizeAA)
        {
            double sum = 0.0;
            // The target is normalized by the size it was given in and then compared with dfw:
            // target (50, 30) on 100 x 60 becomes (0.5, 0.5); a dfw of (0.6, 0.5) on a 200 x 120
            // area is then 0.1 x 200 = 20 mm away.
            PointF pointF = new PointF(target.X / sizeAATarget.Width, target.Y / sizeAATarget.Height);
            foreach (w current in this.TouchReports)
            {
                double dx = (double)current.dga[0].dfw.X - (double)pointF.X;
                double dy = (double)current.dga[0].dfw.Y - (double)pointF.Y;
                dx *= (double)sizeAA.Width;
                dy *= (double)sizeAA.Height;
                sum += dx * dx + dy * dy;
            }
            int count = this.TouchReports.Count;
            // Combined RMS of Euclidean distances; an empty list yields NaN since there is no
            // count check.
            return Math.Sqrt(sum / (double)count);
        }

        /// <summary>
        /// Evaluate the farthest distance from contact centers to the given location.
        /// </summary>
        /// <param name="target">The target location in physical coordinates (mm).</param>
        /// <param name="sizeAATarget">The AA size that the target coordinates based on.</param>
        /// <param name="sizeAA">The AA size of current device.</param>
        /// <returns></returns>
        public double MaxDistanceFromPoint(PointF target, SizeF sizeAATarget, SizeF sizeAA)
        {
            if (this.TouchReports.Count == 0)
            {
                throw new Exception("No touch report.");
            }
            int dfx = this.TouchReports[0].dga[0].dfx;
            for (int i = 0; i < this.TouchReports.Count; i++)
            {
                if (this.TouchReports[i].dga[0].dfx != dfx || this.TouchReports[i].A() != 1)
                {
                    throw new Exception("Multi-touch points should not happend during data collection.");
                }
            }
            // Same normalization as DistanceFromPoint, but the largest distance is kept instead of
            // the RMS.
            PointF normalized = new PointF(target.X / sizeAATarget.Width, target.Y / sizeAATarget.Height);
            double maxDistance = double.MinValue;
            foreach (w current in this.TouchReports)
            {
                double dx = (double)current.dga[0].dfw.X - (double)normalized.X;
                double dy = (double)current.dga[0].dfw.Y - (double)normalized.Y;
                dx *= (double)sizeAA.Width;
                dy *= (double)sizeAA.Height;
                double distance = Math.Sqrt(dx * dx + dy * dy);
                if (distance > maxDistance)
                {
                    maxDistance = distance;
                }
            }
            return maxDistance;
        }

        /// <summary>
        /// Measures how far the reports stray from a target line. The first two target points are
        /// converted with sizeTarget and the reports' dfv points with a 32767 extent; both go
        /// through the same GeometryHelper overload with sizePhysical before line errors are
        /// computed. Five summary lines go through log, which must not be null, and target needs at
        /// least two entries.
        /// </summary>
        public TouchAnalyzer.LineResult AnalyzeLine(SizeF sizePhysical, PointF[] target, SizeF sizeTarget, Action<string> log)
        {
            if (sizePhysical.Width <= 0f || sizePhysical.Height <= 0f)
            {
                throw new ArgumentException("Invalid physical size.");
            }
            if (this.TouchReports.Count < 2)
            {
                throw new Exception("No enough touch reports for line analysis.");
            }
            int dfx = this.TouchReports[0].dga[0].dfx;
            for (int i = 0; i < this.TouchReports.Count; i++)
            {
                if (this.TouchReports[i].dga[0].dfx != dfx || this.TouchReports[i].A() != 1)
                {
                    throw new Exception("Multi-touch points should not happend during data collection.");
                }
            }
            TouchAnalyzer.LineResult result = default(TouchAnalyzer.LineResult);
            PointF start = global::Capture.GeometryHelper.A(sizePhysical, sizeTarget, target[0]);
            PointF end = global::Capture.GeometryHelper.A(sizePhysical, sizeTarget, target[1]);
            double lineA;
            double lineB;
            double lineC;
            global::Capture.GeometryHelper.A(out lineA, out lineB, out lineC, start, end);
            // Starting at 0 means that if no error is above 0, mostDistant stays PointF.Empty.
            double maxError = 0.0;
            PointF mostDistant = PointF.Empty;
            double sumSquares = 0.0;
            foreach (w current in this.TouchReports)
            {
                Point dfv = current.dga[0].dfv;
                // dfv is scaled from a 0..32767 extent into physical units before measuring its
                // distance from the line.
                PointF physical = global::Capture.GeometryHelper.A(sizePhysical, new SizeF(32767f, 32767f), dfv);
                double error = global::Capture.GeometryHelper.A(lineA, lineB, lineC, physical);
                if (error > maxError)
                {
                    maxError = error;
                    // Stores the unconverted dfv point, so MostDistantPoint is in raw coordinates
                    // while the errors are in physical units.
                    mostDistant = dfv;
                }
                sumSquares += error * error;
            }
            double rmsError = Math.Sqrt(sumSquares / (double)this.TouchReports.Count);
            log(string.Format("AA width = {0}mm, height = {1}mm", sizePhysical.Width, sizePhysical.Height));
            log(string.Format("Target line endpoints = ({0}, {1}) - ({2}, {3})", new object[]
            {
                target[0].X,
                target[0].Y,
                target[1].X,
                target[1].Y
            }));
            log(string.Format("Max error = {0}mm", Math.Round(maxError, 3)));
            log(string.Format("Most distant point = ({0}, {1})", mostDistant.X, mostDistant.Y));
            log(string.Format("RMS distance = {0}mm", Math.Round(rmsError, 3)));
            result.Endpoints = new PointF[]
            {
                start,
                end
            };
            result.MaxError = maxError;
            result.MostDistantPoint = mostDistant;
            result.RmsError = rmsError;
            return result;
        }

        /// <summary>
        /// Computes step speeds between consecutive reports and their average; needs at least 10
        /// reports and uses list order.
        /// </summary>
        public TouchAnalyzer.SpeedResult AnalyzeSpeed(SizeF sizePhysical, SizeF sizeCoordinates)
        {
            if (sizePhysical.Width <= 0f || sizePhysical.Height <= 0f)
            {
                throw new ArgumentException("Invalid physical size.");
            }
            if (this.TouchReports.Count < 10)
            {
                throw new Exception("No enough touch reports for speed analysis.");
            }
            int dfx = this.TouchReports[0].dga[0].dfx;
            for (int i = 0; i < this.TouchReports.Count; i++)
            {
                if (this.TouchReports[i].dga[0].dfx != dfx || this.TouchReports[i].A() != 1)
                {
                    throw new Exception("Multi-touch points should not happend during data collection.");
                }
            }
            TouchAnalyzer.SpeedResult result = default(TouchAnalyzer.SpeedResult);
            // Sentinels chosen so the first step sets both the minimum and the maximum.
            result.MinSpeed = float.MaxValue;
            result.MaxSpeed = float.MinValue;
            global::Capture.GeometryHelper.A(sizePhysical, sizeCoordinates, this.TouchReports.First<w>().dga[0].dfv);
            global::Capture.GeometryHelper.A(sizePhysical, sizeCoordinates, this.TouchReports.Last<w>().dga[0].dfv);
            uint totalTicks = 0u;
            float totalDistance = 0f;
            for (int j = 0; j < this.TouchReports.Count - 1; j++)
            {
                w current = this.TouchReports[j];
                w next = this.TouchReports[j + 1];
                // The tick difference is cut to 16 bits, so for integer counters a wrap from 65530
                // to 4 still gives 10.
                ushort ticks = (ushort)(next.dgb - current.dgb);
                totalTicks += (uint)ticks;
                PointF from = global::Capture.GeometryHelper.A(sizePhysical, sizeCoordinates, current.dga[0].dfv);
                PointF to = global::Capture.GeometryHelper.A(sizePhysical, sizeCoordinates, next.dga[0].dfv);
                float distance = (float)global::Capture.GeometryHelper.A(from, to);
                // Ticks are counted as 1/10000 s, matching TotalTime; a step of 0 ticks gives an
                // infinite or NaN speed.
                float speed = distance / (float)ticks * 10000f;
                totalDistance += distance;
                if (result.MaxSpeed < speed)
                {
                    result.MaxSpeed = speed;
                }
                if (result.MinSpeed > speed)
                {
                    result.MinSpeed = speed;
                }
            }
            result.TotalTime = (float)totalTicks / 10000f;
            // Average is total distance over total time: 50 units in 2.5 s give 20.
            result.AverageSpeed = totalDistance / result.TotalTime;
            return result;
        }

        /// <summary>
        /// Endpoints and MaxError come from converted physical coordinates, while MostDistantPoint
        /// keeps the raw dfv values.
        /// </summary>
        public struct LineResult
        {
            public PointF[] Endpoints;
            public double MaxError;
            public PointF MostDistantPoint;
            public double RmsError;
        }

        /// <summary>
        /// TotalTime is the summed tick count divided by 10000; the speeds are in converted
        /// distance units per second.
        /// </summary>
        public struct SpeedResult
        {
            public float AverageSpeed;
            public float MinSpeed;
            public float MaxSpeed;
            public float TotalTime;
        }
    }

}
