using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Reflection;

using Common;

namespace Datasets
{ 
    static class ResourceLoader
    {
        static string[] Files2b4 = new string[]
        {
            "2b4elpf_4us.csv.gz",
            "2b4elpf_5us.csv.gz",
            "2b4elpf_6us.csv.gz",
            "2b4elpf_7us.csv.gz",
            "2b4elpf_8us.csv.gz",
            "2b4elpf_9us.csv.gz",
            "2b4elpf_10us.csv.gz"
        };
        static string[] Files3b4 = new string[]
        {
            "3b4elpf_4us.csv.gz",
            "3b4elpf_5us.csv.gz",
            "3b4elpf_6us.csv.gz",
            "3b4elpf_7us.csv.gz",
            "3b4elpf_8us.csv.gz",
            "3b4elpf_9us.csv.gz",
            "3b4elpf_10us.csv.gz",
            "3b4elpf_11us.csv.gz"
        };

        static string[] Files3b2 = new string[]
        {
            "3b2elpf_4us.csv.gz",
            "3b2elpf_5us.csv.gz",
            "3b2elpf_6us.csv.gz",
            "3b2elpf_7us.csv.gz",
            "3b2elpf_8us.csv.gz",
            "3b2elpf_9us.csv.gz",
            "3b2elpf_10us.csv.gz",
            "3b2elpf_11us.csv.gz",
            "3b2elpf_12us.csv.gz"
        };
        static string[] Files4b4 = new string[]
        {
            "4b4elpf_4us.csv.gz",
            "4b4elpf_5us.csv.gz",
            "4b4elpf_6us.csv.gz",
        };
        static string[] Files2b2 =  new string[]
        {
            "2b2elpf_4us.csv.gz",
            "2b2elpf_5us.csv.gz",
            "2b2elpf_6us.csv.gz",
            "2b2elpf_7us.csv.gz",
            "2b2elpf_8us.csv.gz",
            "2b2elpf_9us.csv.gz",
            "2b2elpf_10us.csv.gz",
            "2b2elpf_11us.csv.gz",
            "2b2elpf_12us.csv.gz"

        };
        static string[] Files4b2 = new string[]
        {
            "4b2elpf_4us.csv.gz",
            "4b2elpf_5us.csv.gz",
            "4b2elpf_6us.csv.gz",
            "4b2elpf_7us.csv.gz",
            "4b2elpf_8us.csv.gz",
            "4b2elpf_9us.csv.gz",
            "4b2elpf_10us.csv.gz",
            "4b2elpf_11us.csv.gz",
            "4b2elpf_12us.csv.gz"
        };

        static string[] Files5b2 = new string[]
        {
            "5b2elpf_4us.csv.gz",
            "5b2elpf_5us.csv.gz",
            "5b2elpf_6us.csv.gz",
            "5b2elpf_7us.csv.gz",
            "5b2elpf_8us.csv.gz",
            "5b2elpf_9us.csv.gz",
            "5b2elpf_10us.csv.gz",
            "5b2elpf_11us.csv.gz",
            "5b2elpf_12us.csv.gz",
        };
        static string[] Files6b2 = new string[]
        {
            "6b2elpf_4us.csv.gz",
            "6b2elpf_5us.csv.gz",
            "6b2elpf_6us.csv.gz",
            "6b2elpf_7us.csv.gz",
            "6b2elpf_8us.csv.gz",
            "6b2elpf_9us.csv.gz"
        };
		
        /// <summary>
        /// Maps a filter setup to its list of tables, one per time step from 4us upward. Only
        /// filterType 0 with band counts 2 to 6 is covered; any other input returns null.
        /// </summary>
        private static string[] GetFileNames(int bands, int order, ConfigFilterType filterType) 
        {
            string[] fileNames = null;
            
            if (bands == 6)
            {
                if (order == 2 && filterType == 0)
                {
                    fileNames = Files6b2;
                }
            }
            
            else if (bands == 5)
            {
                if (order == 2 && filterType == 0)
                {
                    fileNames = Files5b2;
                }
            }
            
            else if (bands == 4)
            {
                if (order == 4 && filterType == 0)
                {
                    fileNames = Files4b4;
                }
                else if (order == 2 && filterType == 0)
                {
                    fileNames = Files4b2;
                }
            }
            
            else if (bands == 3)
            {
                if (order == 4 && filterType == 0)
                {
                    fileNames = Files3b4;
                }
                else if (order == 2 && filterType == 0)
                {
                    fileNames = Files3b2;
                }
            }
            
            else if (bands == 2)
            {
                if (order == 4 && filterType == 0)
                {
                    fileNames = Files2b4;
                }
                else if (order == 2 && filterType == 0)
                {
                    fileNames = Files2b2;
                }
            }
            
            return fileNames;
        }
        public static Trace[] LoadSamples(int bands, int order, ConfigFilterType filterType)
        {
            string[] fileNames = GetFileNames(bands, order, filterType);
            // Unsupported setups give null rather than an empty array, so callers must check for
            // null.
            if (fileNames == null)
            {
                return null;
            }

            // One trace per file, kept in the same order as the file list, so index 0 is always
            // the 4us table.
            Trace[] result = new Trace[fileNames.Length];
            for (int index = 0; index < fileNames.Length; index++)
            {
                // Each table is an embedded resource under the SelsaTiaGui.Resources. prefix; a
                // name with no matching resource gives a null stream, and the GZipStream
                // constructor then throws.
                using (Stream stream = Assembly.GetExecutingAssembly().GetManifestResourceStream("SelsaTiaGui.Resources." + fileNames[index]))
                using (GZipStream gzip = new GZipStream(stream, CompressionMode.Decompress))
                using (MemoryStream buffer = new MemoryStream())
                {
                    // The whole table is decompressed into memory first, so the reader works on a
                    // seekable buffer instead of the gzip stream.
                    gzip.CopyTo(buffer);
                    // Rewind after the copy; without this the reader starts at the end and sees an
                    // empty table.
                    buffer.Position = 0;

                    using (StreamReader reader = new StreamReader(buffer)) 
                    {
                        result[index] = Trace.Load(reader);
                    }
                }
            }
            return result;
        }
        public static Dictionary<float, HashSet<float>> LoadSampleMap(int bands, int order, ConfigFilterType filterType)
        {
            string[] fileNames = GetFileNames(bands, order, filterType);
            // As in LoadSamples, an unsupported setup returns null rather than an empty map.
            if (fileNames == null)
            {
                return null;
            }

            var result = new Dictionary<float, HashSet<float>>();
            for (int index = 0; index < fileNames.Length; index++)
            {
                using (Stream stream = Assembly.GetExecutingAssembly().GetManifestResourceStream("SelsaTiaGui.Resources." + fileNames[index]))
                using (GZipStream gzip = new GZipStream(stream, CompressionMode.Decompress))
                using (MemoryStream buffer = new MemoryStream())
                {
                    gzip.CopyTo(buffer);
                    buffer.Position = 0;

                    using (StreamReader reader = new StreamReader(buffer))
                    {
                        Trace trace = Trace.Load(reader);
                        // Keys are rounded to 4 decimals so that small float noise in a table maps
                        // to one stable key; two files with the same rounded key make Add throw
                        // ArgumentException.
                        float key = (float)Math.Round(trace.GetKey(), 4);
                        var values = new List<float>();
                        foreach(float value in trace.GetValues())
                        {
                            // Values get the same 4-decimal rounding as keys, so lookups against
                            // this map must round the same way to find a match.
                            values.Add((float)Math.Round(value, 4));
                        }
                        // The HashSet drops duplicate values that become equal after rounding,
                        // e.g. 0.12341 and 0.12344 both become 0.1234.
                        result.Add(key, new HashSet<float>(values));
                    }
                }
            }
            return result;
        }
        
    }
}
