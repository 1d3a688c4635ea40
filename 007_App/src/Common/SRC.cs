/*
 * Derives per-signal max and min thresholds from a set of measurements and reads such thresholds
 * back from text. Framework and Devices each average sixteen values per sample and sum the squared
 * distances from those averages. Framework divides that sum by the sample count and Devices by one
 * less than the record count, and the result goes through TipRingData.A to give the deviation. A
 * report is a version header, then "name, value" lines for average plus deviation times a
 * multiplier, then lines for average minus it. Devices can also load its records from files and
 * clone itself. ThresholdFile.Load parses such a report back into two sets, so the names written
 * by the report builders and the names matched in Load must stay in step.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Datasets;
namespace Common
{
    /// <summary>
    /// Computes thresholds from a list of ScanData samples, using the sample count as the divisor
    /// for the deviation.
    /// </summary>
    class Framework
    {
        #region for LPAT thr recalculation.
        /// <summary>
        /// The list is stored as passed, so changes the caller makes to it later show up in the
        /// next report.
        /// </summary>
        private List<ScanData> samples;
        /// <summary>
        /// Filled by CalculateAverages and read by the deviation loop and by CalculateMax and
        /// CalculateMin, so these methods share state through this field and stdev.
        /// </summary>
        private TipRingData average;
        private TipRingData stdev;

        public Framework(List<ScanData> samples)
        {
            this.samples = samples;
        }

        /// <summary>
        /// Each member becomes the mean of one value across all samples; sample A() feeds evc and
        /// f() feeds evd, and the others go letter for letter. Average throws
        /// InvalidOperationException on an empty sequence, so a report needs at least one sample.
        /// </summary>
        private void CalculateAverages()
        {
            this.average.evc = this.samples.OfType<ScanData>().Average(x => x.A());
            this.average.a = this.samples.OfType<ScanData>().Average(x => x.a());
            this.average.B = this.samples.OfType<ScanData>().Average(x => x.B());
            this.average.b = this.samples.OfType<ScanData>().Average(x => x.b());
            this.average.C = this.samples.OfType<ScanData>().Average(x => x.C());
            this.average.c = this.samples.OfType<ScanData>().Average(x => x.c());
            this.average.D = this.samples.OfType<ScanData>().Average(x => x.D());
            this.average.d = this.samples.OfType<ScanData>().Average(x => x.d());
            this.average.E = this.samples.OfType<ScanData>().Average(x => x.E());
            this.average.e = this.samples.OfType<ScanData>().Average(x => x.e());
            this.average.F = this.samples.OfType<ScanData>().Average(x => x.F());
            this.average.evd = this.samples.OfType<ScanData>().Average(x => x.f());
            this.average.G = this.samples.OfType<ScanData>().Average(x => x.G());
            this.average.g = this.samples.OfType<ScanData>().Average(x => x.g());
            this.average.H = this.samples.OfType<ScanData>().Average(x => x.H());
            this.average.h = this.samples.OfType<ScanData>().Average(x => x.h());
        }
        private void CalculateStandardDeviation()
        {
            // The loop below subtracts this.average, so the averages must be current before it
            // runs.
            this.CalculateAverages();
            TipRingData sum = default(TipRingData);
            foreach (ScanData sample in this.samples)
            {
                sum.evc += Math.Pow(sample.A() - this.average.evc, 2);
                sum.a += Math.Pow(sample.a() - this.average.a, 2);
                sum.B += Math.Pow(sample.B() - this.average.B, 2);
                sum.b += Math.Pow(sample.b() - this.average.b, 2);
                sum.C += Math.Pow(sample.C() - this.average.C, 2);
                sum.c += Math.Pow(sample.c() - this.average.c, 2);
                sum.D += Math.Pow(sample.D() - this.average.D, 2);
                sum.d += Math.Pow(sample.d() - this.average.d, 2);
                sum.E += Math.Pow(sample.E() - this.average.E, 2);
                sum.e += Math.Pow(sample.e() - this.average.e, 2);
                sum.F += Math.Pow(sample.F() - this.average.F, 2);
                sum.evd += Math.Pow(sample.f() - this.average.evd, 2);
                sum.G += Math.Pow(sample.G() - this.average.G, 2);
                sum.g += Math.Pow(sample.g() - this.average.g, 2);
                sum.H += Math.Pow(sample.H() - this.average.H, 2);
                sum.h += Math.Pow(sample.h() - this.average.h, 2);
            }
            // Example for one member: values 2 and 4 give an average of 3 and a squared sum of 1 +
            // 1 = 2, which over a count of 2 hands 1 to TipRingData.A.
            this.stdev = TipRingData.A(sum / this.samples.Count);
        }
        /// <summary>
        /// The max and min sections each recompute averages and deviation from the current samples,
        /// so both sections agree only if the list is not changed in between.
        /// </summary>
        public string BuildReport(int maxMultiplier, int minMultiplier)
        {
            string header = this.BuildHeader();
            string max = this.BuildMaxSection(maxMultiplier);
            string min = this.BuildMinSection(minMultiplier);

            return header + max + min;
        }
        private string BuildHeader()
        {
            // No case in ThresholdFile.Load matches this name, so reading a report back skips the
            // header line.
            return "TipRingTholdVersion, 1" + Environment.NewLine;
        }
        private string BuildMaxSection(int multiplier)
        {
            // Sig0 to Sig15 map to evc, a, B, b, C, c, D, d, E, e, F, evd, G, g, H, h; this order
            // must match the cases in ThresholdFile.SetMaxThreshold or values land in the wrong
            // member on read-back.
            TipRingData max = this.CalculateMax(multiplier);

            // Values use current-culture ToString; in a culture with a decimal comma, the comma
            // stays within the value when ThresholdFile.Load reads it back.
            return "MaxTholdSig0, " + max.evc.ToString() + Environment.NewLine +
                   "MaxTholdSig1, " + max.a.ToString() + Environment.NewLine +
                   "MaxTholdSig2, " + max.B.ToString() + Environment.NewLine +
                   "MaxTholdSig3, " + max.b.ToString() + Environment.NewLine +
                   "MaxTholdSig4, " + max.C.ToString() + Environment.NewLine +
                   "MaxTholdSig5, " + max.c.ToString() + Environment.NewLine +
                   "MaxTholdSig6, " + max.D.ToString() + Environment.NewLine +
                   "MaxTholdSig7, " + max.d.ToString() + Environment.NewLine +
                   "MaxTholdSig8, " + max.E.ToString() + Environment.NewLine +
                   "MaxTholdSig9, " + max.e.ToString() + Environment.NewLine +
                   "MaxTholdSig10, " + max.F.ToString() + Environment.NewLine +
                   "MaxTholdSig11, " + max.evd.ToString() + Environment.NewLine +
                   "MaxTholdSig12, " + max.G.ToString() + Environment.NewLine +
                   "MaxTholdSig13, " + max.g.ToString() + Environment.NewLine +
                   "MaxTholdSig14, " + max.H.ToString() + Environment.NewLine +
                   "MaxTholdSig15, " + max.h.ToString() + Environment.NewLine;
        }
        private string BuildMinSection(int multiplier)
        {
            TipRingData min = this.CalculateMin(multiplier);

            // Uses the same name-to-member order as the max section, matching
            // ThresholdFile.SetMinThreshold.
            return "MinTholdSig0, " + min.evc.ToString() + Environment.NewLine +
                   "MinTholdSig1, " + min.a.ToString() + Environment.NewLine +
                   "MinTholdSig2, " + min.B.ToString() + Environment.NewLine +
                   "MinTholdSig3, " + min.b.ToString() + Environment.NewLine +
                   "MinTholdSig4, " + min.C.ToString() + Environment.NewLine +
                   "MinTholdSig5, " + min.c.ToString() + Environment.NewLine +
                   "MinTholdSig6, " + min.D.ToString() + Environment.NewLine +
                   "MinTholdSig7, " + min.d.ToString() + Environment.NewLine +
                   "MinTholdSig8, " + min.E.ToString() + Environment.NewLine +
                   "MinTholdSig9, " + min.e.ToString() + Environment.NewLine +
                   "MinTholdSig10, " + min.F.ToString() + Environment.NewLine +
                   "MinTholdSig11, " + min.evd.ToString() + Environment.NewLine +
                   "MinTholdSig12, " + min.G.ToString() + Environment.NewLine +
                   "MinTholdSig13, " + min.g.ToString() + Environment.NewLine +
                   "MinTholdSig14, " + min.H.ToString() + Environment.NewLine +
                   "MinTholdSig15, " + min.h.ToString() + Environment.NewLine;
        }
        /// <summary>
        /// Example: with an average of 10, a deviation of 2 and a multiplier of 3, the max is 16
        /// and CalculateMin gives 4. The multiplier is an int here, so only whole steps are
        /// possible, and zero returns the averages.
        /// </summary>
        private TipRingData CalculateMax(int multiplier)
        {
            this.CalculateStandardDeviation();
            return this.average + this.stdev * multiplier;
        }
        private TipRingData CalculateMin(int multiplier)
        {
            // Recomputes the deviation from scratch rather than reusing the one CalculateMax left
            // in the fields.
            this.CalculateStandardDeviation();
            return this.average - this.stdev * multiplier;
        }
        #endregion

    }
    /// <summary>
    /// Holds G records loaded from files and computes thresholds from their eve values, using Count
    /// - 1 as the divisor for the deviation.
    /// </summary>
    class Devices
    {
        #region collection 선언 및 클리어 부분
        /// <summary>
        /// Created empty with the instance, and GetRecords hands out this live list, so callers
        /// that add to it or remove from it change what the next report uses.
        /// </summary>
        private List<G> records = new List<G>();
        private TipRingData average;
        private TipRingData stdev;

        public List<G> GetRecords()
        {
            return this.records;
        }
        private void SetRecords(List<G> records)
        {
            this.records = records;
        }
        /// <summary>
        /// The List indexer throws ArgumentOutOfRangeException for an index outside 0 to Count - 1;
        /// SetRecord replaces in place and never grows the list.
        /// </summary>
        public G GetRecord(int index)
        {
            return this.GetRecords()[index];
        }
        public void SetRecord(int index, G record)
        {
            this.GetRecords()[index] = record;
        }

        /// <summary>
        /// The clone gets its own list holding what each record's a() returns, in the same order;
        /// clearing the new instance finds its list already empty.
        /// </summary>
        public Devices Clone()
        {
            Devices clone = new Devices();
            clone.Clear2();
            foreach (G record in this.GetRecords())
            {
                clone.Add2(record.a());
            }
            return clone;
        }

        public void Clear2()
        {
            this.GetRecords().Clear();
        }

        public void Add2(G record)
        {
            this.GetRecords().Add(record);
        }

        /// <summary>
        /// Each path goes to G.a, and a record whose A() returns "Thold.csv" is not added. Any
        /// exception is thrown on, so loading stops at the first failing file while records added
        /// before it stay in the list.
        /// </summary>
        private void ReadFiles(string[] files)
        {
            foreach (string file in files)
            {
                try
                {
                    G record = G.a(file);
                    if (record.A() == "Thold.csv")
                        continue;

                    this.Add2(record);
                }
                catch (Exception ex)
                {
                    throw ex;
                }
            }
        }

        /// <summary>
        /// Clearing first keeps records from an earlier load from mixing with these; an empty array
        /// leaves the list empty.
        /// </summary>
        public void Load(string[] files)
        {
            this.GetRecords().Clear();
            this.ReadFiles(files);
        }

        public string GetLabel()
        {
            return "";
        }
        #endregion
        #region for recalculation
        /// <summary>
        /// Reads the sixteen values from each record's eve member; an empty record list makes
        /// Average throw InvalidOperationException, so BuildReport then fails too.
        /// </summary>
        private void CalculateAverages()
        {
            this.average.evc = this.GetRecords().Average(x => x.eve.evc);
            this.average.a = this.GetRecords().Average(x => x.eve.a);
            this.average.B = this.GetRecords().Average(x => x.eve.B);
            this.average.b = this.GetRecords().Average(x => x.eve.b);
            this.average.C = this.GetRecords().Average(x => x.eve.C);
            this.average.c = this.GetRecords().Average(x => x.eve.c);
            this.average.D = this.GetRecords().Average(x => x.eve.D);
            this.average.d = this.GetRecords().Average(x => x.eve.d);
            this.average.E = this.GetRecords().Average(x => x.eve.E);
            this.average.e = this.GetRecords().Average(x => x.eve.e);
            this.average.F = this.GetRecords().Average(x => x.eve.F);
            this.average.evd = this.GetRecords().Average(x => x.eve.evd);
            this.average.G = this.GetRecords().Average(x => x.eve.G);
            this.average.g = this.GetRecords().Average(x => x.eve.g);
            this.average.H = this.GetRecords().Average(x => x.eve.H);
            this.average.h = this.GetRecords().Average(x => x.eve.h);
        }
        /// <summary>
        /// Sample deviation: divides by Count - 1. For values 2 and 4 the sum is 2 and the divisor
        /// is 1, giving sqrt(2). With one record the divisor stays 1, so the deviation is 0.
        /// </summary>
        private void CalculateStandardDeviation()
        {
            // The deviation loop subtracts this.average, so the averages are refreshed first.
            this.CalculateAverages();
            TipRingData sum = default(TipRingData);
            foreach (G record in this.GetRecords())
            {
                sum.evc += Math.Pow(record.eve.evc - this.average.evc, 2);
                sum.a += Math.Pow(record.eve.a - this.average.a, 2);
                sum.B += Math.Pow(record.eve.B - this.average.B, 2);
                sum.b += Math.Pow(record.eve.b - this.average.b, 2);
                sum.C += Math.Pow(record.eve.C - this.average.C, 2);
                sum.c += Math.Pow(record.eve.c - this.average.c, 2);
                sum.D += Math.Pow(record.eve.D - this.average.D, 2);
                sum.d += Math.Pow(record.eve.d - this.average.d, 2);
                sum.E += Math.Pow(record.eve.E - this.average.E, 2);
                sum.e += Math.Pow(record.eve.e - this.average.e, 2);
                sum.F += Math.Pow(record.eve.F - this.average.F, 2);
                sum.evd += Math.Pow(record.eve.evd - this.average.evd, 2);
                sum.G += Math.Pow(record.eve.G - this.average.G, 2);
                sum.g += Math.Pow(record.eve.g - this.average.g, 2);
                sum.H += Math.Pow(record.eve.H - this.average.H, 2);
                sum.h += Math.Pow(record.eve.h - this.average.h, 2);
            }
            this.stdev = TipRingData.A(sum / Math.Max(this.GetRecords().Count - 1, 1));
        }

        /// <summary>
        /// The multipliers are doubles here, so fractional widths work: an average of 10, a
        /// deviation of 2 and 2.5 for both multipliers give a max of 15 and a min of 5.
        /// </summary>
        public string BuildReport(double maxMultiplier, double minMultiplier)
        {
            string header = this.BuildHeader();
            string max = this.BuildMaxSection(maxMultiplier);
            string min = this.BuildMinSection(minMultiplier);

            return header + max + min;
        }

        private string BuildMaxSection(double multiplier)
        {
            TipRingData max = this.CalculateMax(multiplier);

            // Same name-to-member order as the Framework report and the cases in
            // ThresholdFile.Load, so a report from either class reads back the same way.
            return "MaxTholdSig0, " + max.evc.ToString() + Environment.NewLine +
                   "MaxTholdSig1, " + max.a.ToString() + Environment.NewLine +
                   "MaxTholdSig2, " + max.B.ToString() + Environment.NewLine +
                   "MaxTholdSig3, " + max.b.ToString() + Environment.NewLine +
                   "MaxTholdSig4, " + max.C.ToString() + Environment.NewLine +
                   "MaxTholdSig5, " + max.c.ToString() + Environment.NewLine +
                   "MaxTholdSig6, " + max.D.ToString() + Environment.NewLine +
                   "MaxTholdSig7, " + max.d.ToString() + Environment.NewLine +
                   "MaxTholdSig8, " + max.E.ToString() + Environment.NewLine +
                   "MaxTholdSig9, " + max.e.ToString() + Environment.NewLine +
                   "MaxTholdSig10, " + max.F.ToString() + Environment.NewLine +
                   "MaxTholdSig11, " + max.evd.ToString() + Environment.NewLine +
                   "MaxTholdSig12, " + max.G.ToString() + Environment.NewLine +
                   "MaxTholdSig13, " + max.g.ToString() + Environment.NewLine +
                   "MaxTholdSig14, " + max.H.ToString() + Environment.NewLine +
                   "MaxTholdSig15, " + max.h.ToString() + Environment.NewLine;
        }

        private string BuildMinSection(double multiplier)
        {
            TipRingData min = this.CalculateMin(multiplier);

            return "MinTholdSig0, " + min.evc.ToString() + Environment.NewLine +
                   "MinTholdSig1, " + min.a.ToString() + Environment.NewLine +
                   "MinTholdSig2, " + min.B.ToString() + Environment.NewLine +
                   "MinTholdSig3, " + min.b.ToString() + Environment.NewLine +
                   "MinTholdSig4, " + min.C.ToString() + Environment.NewLine +
                   "MinTholdSig5, " + min.c.ToString() + Environment.NewLine +
                   "MinTholdSig6, " + min.D.ToString() + Environment.NewLine +
                   "MinTholdSig7, " + min.d.ToString() + Environment.NewLine +
                   "MinTholdSig8, " + min.E.ToString() + Environment.NewLine +
                   "MinTholdSig9, " + min.e.ToString() + Environment.NewLine +
                   "MinTholdSig10, " + min.F.ToString() + Environment.NewLine +
                   "MinTholdSig11, " + min.evd.ToString() + Environment.NewLine +
                   "MinTholdSig12, " + min.G.ToString() + Environment.NewLine +
                   "MinTholdSig13, " + min.g.ToString() + Environment.NewLine +
                   "MinTholdSig14, " + min.H.ToString() + Environment.NewLine +
                   "MinTholdSig15, " + min.h.ToString() + Environment.NewLine;
        }

        /// <summary>
        /// Each call recomputes averages and deviation from the current records, so the max and min
        /// sections both do the full calculation.
        /// </summary>
        private TipRingData CalculateMax(double multiplier)
        {
            this.CalculateStandardDeviation();
            return this.average + this.stdev * multiplier;
        }

        private TipRingData CalculateMin(double multiplier)
        {
            this.CalculateStandardDeviation();
            return this.average - this.stdev * multiplier;
        }

        private string BuildHeader()
        {
            return "TipRingTholdVersion, 1" + Environment.NewLine;
        }
        #endregion
        public Devices()
        {
        }
    }
    /// <summary>
    /// Reads a threshold report from disk into a max set and a min set, keyed by the MaxTholdSig
    /// and MinTholdSig names.
    /// </summary>
    class ThresholdFile
    {
        public string FileName;
        public TipRingData maxThresholds;
        public TipRingData minThresholds;
        /// <summary>
        /// Private, so instances only come from Load; FileName keeps just the last path part, for
        /// example "data/Thold.csv" gives "Thold.csv".
        /// </summary>
        private ThresholdFile(string path)
        {
            this.FileName = Path.GetFileName(path);
        }
        public static ThresholdFile Load(string path)
        {
            ThresholdFile file = new ThresholdFile(path);
            // The using block disposes the reader even when a bad value makes double.Parse throw
            // out of Load.
            using (StreamReader reader = new StreamReader(path))
            {
                string line;
                while ((line = reader.ReadLine()) != null)
                {
                    // Either a comma or a tab separates the name from the value, and a value written
                    // with a decimal comma is kept whole in the second field.
                    string[] fields = line.Split(new[] { ',', '\t' }, 2);
                    // Lines with no comma or tab, such as blank lines, have one field and are
                    // skipped.
                    if (fields.Length > 1)
                    {
                        // Every line goes to both setters, and a name matches at most one case
                        // across them; unknown names change nothing, and a repeated name keeps its
                        // last value.
                        SetMaxThreshold(file, fields);
                        SetMinThreshold(file, fields);
                    }
                }
            }
            return file;
        }

        /// <summary>
        /// Names must match exactly, case included. double.Parse uses the current culture and
        /// allows the space left after the separator, but a non-numeric value throws
        /// FormatException and no file is returned.
        /// </summary>
        private static void SetMaxThreshold(ThresholdFile file, string[] fields)
        {
            switch (fields[0])
            {
                case "MaxTholdSig0": file.maxThresholds.evc = double.Parse(fields[1]); break;
                case "MaxTholdSig1": file.maxThresholds.a = double.Parse(fields[1]); break;
                case "MaxTholdSig2": file.maxThresholds.B = double.Parse(fields[1]); break;
                case "MaxTholdSig3": file.maxThresholds.b = double.Parse(fields[1]); break;
                case "MaxTholdSig4": file.maxThresholds.C = double.Parse(fields[1]); break;
                case "MaxTholdSig5": file.maxThresholds.c = double.Parse(fields[1]); break;
                case "MaxTholdSig6": file.maxThresholds.D = double.Parse(fields[1]); break;
                case "MaxTholdSig7": file.maxThresholds.d = double.Parse(fields[1]); break;
                case "MaxTholdSig8": file.maxThresholds.E = double.Parse(fields[1]); break;
                case "MaxTholdSig9": file.maxThresholds.e = double.Parse(fields[1]); break;
                case "MaxTholdSig10": file.maxThresholds.F = double.Parse(fields[1]); break;
                case "MaxTholdSig11": file.maxThresholds.evd = double.Parse(fields[1]); break;
                case "MaxTholdSig12": file.maxThresholds.G = double.Parse(fields[1]); break;
                case "MaxTholdSig13": file.maxThresholds.g = double.Parse(fields[1]); break;
                case "MaxTholdSig14": file.maxThresholds.H = double.Parse(fields[1]); break;
                case "MaxTholdSig15": file.maxThresholds.h = double.Parse(fields[1]); break;
            }
        }

        /// <summary>
        /// Fills minThresholds with the same name-to-member order that SetMaxThreshold uses for
        /// maxThresholds.
        /// </summary>
        private static void SetMinThreshold(ThresholdFile file, string[] fields)
        {
            switch (fields[0])
            {
                case "MinTholdSig0": file.minThresholds.evc = double.Parse(fields[1]); break;
                case "MinTholdSig1": file.minThresholds.a = double.Parse(fields[1]); break;
                case "MinTholdSig2": file.minThresholds.B = double.Parse(fields[1]); break;
                case "MinTholdSig3": file.minThresholds.b = double.Parse(fields[1]); break;
                case "MinTholdSig4": file.minThresholds.C = double.Parse(fields[1]); break;
                case "MinTholdSig5": file.minThresholds.c = double.Parse(fields[1]); break;
                case "MinTholdSig6": file.minThresholds.D = double.Parse(fields[1]); break;
                case "MinTholdSig7": file.minThresholds.d = double.Parse(fields[1]); break;
                case "MinTholdSig8": file.minThresholds.E = double.Parse(fields[1]); break;
                case "MinTholdSig9": file.minThresholds.e = double.Parse(fields[1]); break;
                case "MinTholdSig10": file.minThresholds.F = double.Parse(fields[1]); break;
                case "MinTholdSig11": file.minThresholds.evd = double.Parse(fields[1]); break;
                case "MinTholdSig12": file.minThresholds.G = double.Parse(fields[1]); break;
                case "MinTholdSig13": file.minThresholds.g = double.Parse(fields[1]); break;
                case "MinTholdSig14": file.minThresholds.H = double.Parse(fields[1]); break;
                case "MinTholdSig15": file.minThresholds.h = double.Parse(fields[1]); break;
            }
        }

    }
}
