using System;
using System.Collections.Generic;
using System.Reflection;
using System.IO;
using System.IO.Compression;

namespace ChipConfig
{
    /// <summary>
    /// Maps a (sinad, sampleCount, FilterType) triple to a list of gzip-compressed CSV coefficient
    /// tables embedded in the assembly, one table per file name.
    /// </summary>
    static class ResourceLoader
    {
        private static string[] _4to3_coefficients = new[] { "4b4elpf_4us.csv.gz",
                                                             "4b4elpf_5us.csv.gz",
                                                             "4b4elpf_6us.csv.gz" };

        private static string[] _4to2_coefficients = new[] { "3b4elpf_4us.csv.gz",
                                                             "3b4elpf_5us.csv.gz",
                                                             "3b4elpf_6us.csv.gz",
                                                             "3b4elpf_7us.csv.gz",
                                                             "3b4elpf_8us.csv.gz",
                                                             "3b4elpf_9us.csv.gz",
                                                             "3b4elpf_10us.csv.gz",
                                                             "3b4elpf_11us.csv.gz" };

        private static string[] _4to1_coefficients = new[] { "2b4elpf_4us.csv.gz",
                                                             "2b4elpf_5us.csv.gz",
                                                             "2b4elpf_6us.csv.gz",
                                                             "2b4elpf_7us.csv.gz",
                                                             "2b4elpf_8us.csv.gz",
                                                             "2b4elpf_9us.csv.gz",
                                                             "2b4elpf_10us.csv.gz",
                                                             "2b4elpf_11us.csv.gz",
                                                             "2b4elpf_12us.csv.gz" };

        public static SampleRecord[] LoadBlocks(int sinad, int sampleCount, FilterType scaling)
        {
            string[] gzFiles = null;
            // Only three combinations are supported, all with sampleCount 4 and
            // FilterType.LowPass; any other combination returns null rather than throwing, so
            // callers must check for null.
            if (sinad == 4 && sampleCount == 4 && scaling == FilterType.LowPass)
                gzFiles = _4to3_coefficients;
            else if (sinad == 3 && sampleCount == 4 && scaling == FilterType.LowPass)
                gzFiles = _4to2_coefficients;
            else if (sinad == 2 && sampleCount == 4 && scaling == FilterType.LowPass)
                gzFiles = _4to1_coefficients;
            else
                return null;

            // The result keeps the order of the name array, so filters[i] always comes from
            // gzFiles[i].
            SampleRecord[] filters = new SampleRecord[gzFiles.Length];
            for (int i = 0; i < gzFiles.Length; i++)
            {
                // The manifest name is the fixed prefix plus the file name. A resource that is
                // missing yields a null stream, and the GZipStream constructor then throws
                // ArgumentNullException.
                using (Stream fileStream = Assembly.GetExecutingAssembly().GetManifestResourceStream(@"SelsaTiaGui.Resources." + gzFiles[i]))
                using (GZipStream uncompressedStream = new GZipStream(fileStream, CompressionMode.Decompress))
                using (MemoryStream binaryStream = new MemoryStream())
                {
                    // The whole file is decompressed into memory first, and the position is
                    // rewound so the reader starts at byte 0.
                    uncompressedStream.CopyTo(binaryStream);
                    binaryStream.Position = 0;
                    using (StreamReader reader = new StreamReader(binaryStream))
                        filters[i] = SampleRecord.Read(reader);
                }
            }

            return filters;
        }

        // Load coefficients into dictionary for fast lookup
        public static Dictionary<float, HashSet<float>> LoadSampleTable(int sinad, int sampleCount, FilterType scaling)
        {
            string[] gzFiles = null;
            if (sinad == 4 && sampleCount == 4 && scaling == FilterType.LowPass)
                gzFiles = _4to3_coefficients;
            else if (sinad == 3 && sampleCount == 4 && scaling == FilterType.LowPass)
                gzFiles = _4to2_coefficients;
            else if (sinad == 2 && sampleCount == 4 && scaling == FilterType.LowPass)
                gzFiles = _4to1_coefficients;
            else
                return null;

            Dictionary<float, HashSet<float>> filtersDic = new Dictionary<float, HashSet<float>>();

            // Each file adds one dictionary entry keyed by its rounded cutoff frequency.
            for (int i = 0; i < gzFiles.Length; i++)
            {
                using (Stream fileStream = Assembly.GetExecutingAssembly().GetManifestResourceStream(@"SelsaTiaGui.Resources." + gzFiles[i]))
                using (GZipStream uncompressedStream = new GZipStream(fileStream, CompressionMode.Decompress))
                using (MemoryStream binaryStream = new MemoryStream())
                {
                    uncompressedStream.CopyTo(binaryStream);
                    binaryStream.Position = 0;
                    using (StreamReader reader = new StreamReader(binaryStream))
                    {
                        SampleRecord thisObj = SampleRecord.Read(reader);

                        //round to 4 decimal places
                        float firCutoffFrequency = (float)Math.Round((float)thisObj.CutoffFrequency, 4);

                        List<float> firRoundedCoefficients = new List<float>();
                        foreach (float coefficient in thisObj.Coefficients)
                        {
                            // Coefficients are rounded the same way and stored in a set, so
                            // duplicates collapse and the original order is lost; the set only
                            // answers membership questions.
                            firRoundedCoefficients.Add((float)Math.Round((float)coefficient, 4));
                        }

                        filtersDic.Add(firCutoffFrequency, new HashSet<float>(firRoundedCoefficients));
                    }
                }
            }

            return filtersDic;
        }
    }
}
