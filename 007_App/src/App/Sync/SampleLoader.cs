namespace App.Sync {
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Reflection;

    #region ElteDex/Resources.cs
    // ReSharper disable once InconsistentNaming
    internal static class SampleLoader {
        /// <summary>
        /// Maps a bit depth, ELPF count and filter type to the list of embedded table names. Only
        /// low-pass filters are covered; any other combination, or a bit depth outside 2 to 6,
        /// leaves x null.
        /// </summary>
        private static string[] SelectResources(int bits, int elpf, App.FlashImage.SensorFilterType filter) {
            string[] x = null;
            if (bits == 6) {
                // Six-bit and five-bit depths have tables only for ELPF 2.
                if (elpf == 2 && filter == App.FlashImage.SensorFilterType.LowPass) x = SixBitTwoElpf; // 6 bit 
            } else if (bits == 5) {
                if (elpf == 2 && filter == App.FlashImage.SensorFilterType.LowPass) x = FiveBitTwoElpf; // 5 bit 
            } else if (bits == 4) {
                // Four-, three- and two-bit depths have tables for ELPF 4 and ELPF 2. Any other
                // ELPF value falls through and returns null.
                if (elpf == 4 && filter == App.FlashImage.SensorFilterType.LowPass) x = FourBitFourElpf; // 4 bit 
                else if (elpf == 2 && filter == App.FlashImage.SensorFilterType.LowPass) x = FourBitTwoElpf; // 4 bit 
            } else if (bits == 3) {
                if (elpf == 4 && filter == App.FlashImage.SensorFilterType.LowPass) x = ThreeBitFourElpf;
                else if (elpf == 2 && filter == App.FlashImage.SensorFilterType.LowPass) x = ThreeBitTwoElpf;
            } else if (bits == 2) {
                if (elpf == 4 && filter == App.FlashImage.SensorFilterType.LowPass) x = TwoBitFourElpf;
                else if (elpf == 2 && filter == App.FlashImage.SensorFilterType.LowPass) x = TwoBitTwoElpf;
            }
            return x;
        }

        /// <summary>
        /// Returns one GainTable per resource name, in the same order as the selected list, or null
        /// when no list matches the setup.
        /// </summary>
        public static GainTable[] LoadSamples(int bits, int elpf, App.FlashImage.SensorFilterType filter) {
            string[] x = SelectResources(bits, elpf, filter);
            if (x == null) return null;
            GainTable[] returnlist = new GainTable[x.Length];

            Assembly a1 = Assembly.GetExecutingAssembly();
            for (int i = 0; i < x.Length; ++i) {
                // gz -> gunzip
                using (Stream gz = a1.GetManifestResourceStream("SelsaTiaGui.Resources." + x[i])) {
                    using (var unzip = new System.IO.Compression.GZipStream(gz, System.IO.Compression.CompressionMode.Decompress)) {
                        using (MemoryStream ms = new MemoryStream()) {
                            // The whole decompressed table is copied into memory and rewound, so
                            // the reader starts at the first byte.
                            unzip.CopyTo(ms);
                            ms.Position = 0;

                            using (StreamReader reader = new StreamReader(ms)) {
                                returnlist[i] = GainTable.Load(reader);
                            }
                        }
                    }
                }
            }
            return returnlist;
        }

        /// <summary>
        /// Builds a map from each table's gain to the set of its offsets. Gains and offsets are
        /// rounded to four decimals so that float noise does not split equal values.
        /// </summary>
        public static System.Collections.Generic.Dictionary<float, HashSet<float>> LoadSampleMap(int bits, int elpf, App.FlashImage.SensorFilterType filter) {
            string[] x = SelectResources(bits, elpf, filter);
            if (x == null) return null;
            var returndict = new System.Collections.Generic.Dictionary<float, HashSet<float>>();

            Assembly a1 = Assembly.GetExecutingAssembly();
            for (int i = 0; i < x.Length; ++i) {
                // gz -> gunzip
                using (Stream gz = a1.GetManifestResourceStream("SelsaTiaGui.Resources." + x[i])) {
                    using (var unzip = new System.IO.Compression.GZipStream(gz, System.IO.Compression.CompressionMode.Decompress)) {
                        using (MemoryStream ms = new MemoryStream()) {
                            unzip.CopyTo(ms);
                            ms.Position = 0;

                            using (StreamReader reader = new StreamReader(ms)) {
                                var luttable = GainTable.Load(reader);
                                // Example: a gain of 1.234567 is stored as 1.2346.
                                float gain = (float)Math.Round(luttable.GetGain(), 4);
                                var offsetlist = new System.Collections.Generic.List<float>();
                                foreach (float offset in luttable.GetOffsets()) {
                                    offsetlist.Add((float)Math.Round(offset, 4));
                                }
                                // Dictionary.Add throws if two tables in the same list round to
                                // the same gain, so each list must have distinct gains at four
                                // decimals. Offsets that are equal after rounding collapse into
                                // one entry in the HashSet.
                                returndict.Add(gain, new HashSet<float>(offsetlist));
                            }
                        }
                    }
                }
            }
            return returndict;
        }

        /// <summary>
        /// The names follow the pattern bit depth, ELPF count, then a microsecond value. Each name
        /// must exactly match an embedded resource under the prefix used by the loaders.
        /// </summary>
        private static string[] TwoBitFourElpf = {
            "2b4elpf_4us.csv.gz",
            "2b4elpf_5us.csv.gz",
            "2b4elpf_6us.csv.gz",
            "2b4elpf_7us.csv.gz",
            "2b4elpf_8us.csv.gz",
            "2b4elpf_9us.csv.gz",
             "2b4elpf_10us.csv.gz"};

        private static string[] ThreeBitFourElpf = {
            "3b4elpf_4us.csv.gz",
            "3b4elpf_5us.csv.gz",
            "3b4elpf_6us.csv.gz",
            "3b4elpf_7us.csv.gz",
            "3b4elpf_8us.csv.gz",
            "3b4elpf_9us.csv.gz",
            "3b4elpf_10us.csv.gz",
             "3b4elpf_11us.csv.gz"};

        private static string[] ThreeBitTwoElpf = {
            "3b2elpf_4us.csv.gz",
            "3b2elpf_5us.csv.gz",
            "3b2elpf_6us.csv.gz",
            "3b2elpf_7us.csv.gz",
            "3b2elpf_8us.csv.gz",
            "3b2elpf_9us.csv.gz",
            "3b2elpf_10us.csv.gz",
            "3b2elpf_11us.csv.gz",
             "3b2elpf_12us.csv.gz"};

        private static string[] FourBitFourElpf = {
            "4b4elpf_4us.csv.gz",
            "4b4elpf_5us.csv.gz",
             "4b4elpf_6us.csv.gz"};

        private static string[] TwoBitTwoElpf = {
            "2b2elpf_4us.csv.gz",
            "2b2elpf_5us.csv.gz",
            "2b2elpf_6us.csv.gz",
            "2b2elpf_7us.csv.gz",
            "2b2elpf_8us.csv.gz",
            "2b2elpf_9us.csv.gz",
            "2b2elpf_10us.csv.gz",
            "2b2elpf_11us.csv.gz",
             "2b2elpf_12us.csv.gz"};

        private static string[] FourBitTwoElpf = {
            "4b2elpf_4us.csv.gz",
            "4b2elpf_5us.csv.gz",
            "4b2elpf_6us.csv.gz",
            "4b2elpf_7us.csv.gz",
            "4b2elpf_8us.csv.gz",
            "4b2elpf_9us.csv.gz",
            "4b2elpf_10us.csv.gz",
            "4b2elpf_11us.csv.gz",
             "4b2elpf_12us.csv.gz"};

        private static string[] FiveBitTwoElpf = {
            "5b2elpf_4us.csv.gz",
            "5b2elpf_5us.csv.gz",
            "5b2elpf_6us.csv.gz",
            "5b2elpf_7us.csv.gz",
            "5b2elpf_8us.csv.gz",
            "5b2elpf_9us.csv.gz",
            "5b2elpf_10us.csv.gz",
            "5b2elpf_11us.csv.gz",
             "5b2elpf_12us.csv.gz"};

        private static string[] SixBitTwoElpf = {
            "6b2elpf_4us.csv.gz",
            "6b2elpf_5us.csv.gz",
            "6b2elpf_6us.csv.gz",
            "6b2elpf_7us.csv.gz",
            "6b2elpf_8us.csv.gz",
            "6b2elpf_9us.csv.gz"};
    }
    #endregion ElteDex/Resources.cs
}
