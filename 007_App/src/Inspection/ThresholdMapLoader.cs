/*
 * Loads pen sync test threshold tables from a TripleDES-encrypted ".csvs" file into 32 lists of
 * ushort rows and exposes each list through its own getter. LoadFile first records an MD5 hex
 * signature of the raw file bytes, then decrypts the whole file into an ASCII MemoryStream held in
 * a field. ParseThresholdMap clears every list, checks the header line, and then reads heading
 * lines in turn. It looks up each heading in a dictionary of reader methods, and each reader pulls
 * a fixed number of rows from the shared lineReader. The dataStream and lineReader fields carry
 * the state between these steps, so the decrypt step must run before parsing, and parsing must set
 * lineReader before any block reader runs.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using App.FlashImage;
using Capture;
using ChannelProfiles;
using Channels;
using Datasets;

namespace Inspection
{
    /// <summary>
    /// Holds one list per combination of the four heading parts (BC/PT/PR/HFBC, T/R, CD/CS,
    /// Max/Min). Each list element is one parsed row, and the lists are refilled on every
    /// successful .csvs load.
    /// </summary>
    class ThresholdMapLoader : CheckSettingsBase
    {
        private const int CdRowCount = 4; // rows per CD threshold block
        private const int CsRowCount = 6; // rows per CS threshold block
        /// <summary>
        /// Lowercase hex MD5 of the encrypted file as stored on disk, 32 characters for MD5's 16
        /// bytes; it stays null until a .csvs path is loaded.
        /// </summary>
        private string fileHash;//file signature
        /// <summary>
        /// Decrypted text, re-encoded as ASCII; LoadFile assigns it before calling
        /// ParseThresholdMap, which reads from it.
        /// </summary>
        private MemoryStream dataStream;
        /// <summary>
        /// Created over dataStream by ParseThresholdMap and read by ReadCdBlock and ReadCsBlock; it
        /// is only valid during a parse.
        /// </summary>
        private StreamReader lineReader;

        private List<ushort[]> bcTCdMax = new List<ushort[]>();
        private List<ushort[]> ptTCdMax = new List<ushort[]>();
        private List<ushort[]> prTCdMax = new List<ushort[]>();
        private List<ushort[]> hfbcTCdMax = new List<ushort[]>();
        private List<ushort[]> bcRCdMax = new List<ushort[]>();
        private List<ushort[]> ptRCdMax = new List<ushort[]>();
        private List<ushort[]> prRCdMax = new List<ushort[]>();
        private List<ushort[]> hfbcRCdMax = new List<ushort[]>();
        private List<ushort[]> bcTCdMin = new List<ushort[]>();
        private List<ushort[]> ptTCdMin = new List<ushort[]>();
        private List<ushort[]> prTCdMin = new List<ushort[]>();
        private List<ushort[]> hfbcTCdMin = new List<ushort[]>();
        private List<ushort[]> bcRCdMin = new List<ushort[]>();
        private List<ushort[]> ptRCdMin = new List<ushort[]>();
        private List<ushort[]> prRCdMin = new List<ushort[]>();
        private List<ushort[]> hfbcRCdMin = new List<ushort[]>();
        private List<ushort[]> bcTCsMax = new List<ushort[]>();
        private List<ushort[]> ptTCsMax = new List<ushort[]>();
        private List<ushort[]> prTCsMax = new List<ushort[]>();
        private List<ushort[]> hfbcTCsMax = new List<ushort[]>();
        private List<ushort[]> bcRCsMax = new List<ushort[]>();
        private List<ushort[]> ptRCsMax = new List<ushort[]>();
        private List<ushort[]> prRCsMax = new List<ushort[]>();
        private List<ushort[]> hfbcRCsMax = new List<ushort[]>();
        private List<ushort[]> bcTCsMin = new List<ushort[]>();
        private List<ushort[]> ptTCsMin = new List<ushort[]>();
        private List<ushort[]> prTCsMin = new List<ushort[]>();
        private List<ushort[]> hfbcTCsMin = new List<ushort[]>();
        private List<ushort[]> bcRCsMin = new List<ushort[]>();
        private List<ushort[]> ptRCsMin = new List<ushort[]>();
        private List<ushort[]> prRCsMin = new List<ushort[]>();
        private List<ushort[]> hfbcRCsMin = new List<ushort[]>();

        /// <summary>
        /// Despite its name, this is the getter for the BC/T/CD/Max list. Like every getter here it
        /// returns the live list, so a caller that adds or clears entries changes what the loader
        /// holds.
        /// </summary>
        public List<ushort[]> Settings()
        {
            return bcTCdMax;
        }

        public List<ushort[]> PtTCdMax()
        {
            return ptTCdMax;
        }

        public List<ushort[]> PrTCdMax()
        {
            return prTCdMax;
        }

        public List<ushort[]> HfbcTCdMax()
        {
            return hfbcTCdMax;
        }

        public List<ushort[]> BcRCdMax()
        {
            return bcRCdMax;
        }

        public List<ushort[]> PtRCdMax()
        {
            return ptRCdMax;
        }

        public List<ushort[]> PrRCdMax()
        {
            return prRCdMax;
        }

        public List<ushort[]> HfbcRCdMax()
        {
            return hfbcRCdMax;
        }

        public List<ushort[]> BcTCdMin()
        {
            return bcTCdMin;
        }

        public List<ushort[]> PtTCdMin()
        {
            return ptTCdMin;
        }

        public List<ushort[]> PrTCdMin()
        {
            return prTCdMin;
        }

        public List<ushort[]> HfbcTCdMin()
        {
            return hfbcTCdMin;
        }

        public List<ushort[]> BcRCdMin()
        {
            return bcRCdMin;
        }

        public List<ushort[]> PtRCdMin()
        {
            return ptRCdMin;
        }

        public List<ushort[]> PrRCdMin()
        {
            return prRCdMin;
        }

        public List<ushort[]> HfbcRCdMin()
        {
            return hfbcRCdMin;
        }

        /// <summary>
        /// The CS getters from here on return lists filled six rows per heading, unlike the
        /// four-row CD lists above.
        /// </summary>
        public List<ushort[]> BcTCsMax()
        {
            return bcTCsMax;
        }

        public List<ushort[]> PtTCsMax()
        {
            return ptTCsMax;
        }

        public List<ushort[]> PrTCsMax()
        {
            return prTCsMax;
        }

        public List<ushort[]> HfbcTCsMax()
        {
            return hfbcTCsMax;
        }

        public List<ushort[]> BcRCsMax()
        {
            return bcRCsMax;
        }

        public List<ushort[]> PtRCsMax()
        {
            return ptRCsMax;
        }

        public List<ushort[]> PrRCsMax()
        {
            return prRCsMax;
        }

        public List<ushort[]> HfbcRCsMax()
        {
            return hfbcRCsMax;
        }

        public List<ushort[]> BcTCsMin()
        {
            return bcTCsMin;
        }

        public List<ushort[]> PtTCsMin()
        {
            return ptTCsMin;
        }

        public List<ushort[]> PrTCsMin()
        {
            return prTCsMin;
        }

        public List<ushort[]> HfbcTCsMin()
        {
            return hfbcTCsMin;
        }

        public List<ushort[]> BcRCsMin()
        {
            return bcRCsMin;
        }

        public List<ushort[]> PtRCsMin()
        {
            return ptRCsMin;
        }

        public List<ushort[]> PrRCsMin()
        {
            return prRCsMin;
        }

        public List<ushort[]> HfbcRCsMin()
        {
            return hfbcRCsMin;
        }
        
        /// <summary>
        /// Returns null until LoadFile has hashed a .csvs file; the value is kept even if
        /// decryption or parsing later fails.
        /// </summary>
        public string FileHash()
        {
            return fileHash;
        }

        private void SetFileHash(string hash)
        {
            fileHash = hash;
        }


        /// <summary>
        /// A new loader starts with all 32 lists empty and no file hash; it gets data only through
        /// LoadFile or the copy constructor.
        /// </summary>
        public ThresholdMapLoader(string name = "SyncTest", bool enabled = false) : base(name, true, enabled, (FaultLevel)17)
        {
        }

        /// <summary>
        /// Each list is a new List holding the same ushort[] row references as the other loader, so
        /// adding or removing rows on one side does not affect the other, but editing a value
        /// inside a shared row does.
        /// </summary>
        public ThresholdMapLoader(ThresholdMapLoader other) : base(other)
        {
            bcTCdMax = new List<ushort[]>(other.bcTCdMax);
            ptTCdMax = new List<ushort[]>(other.ptTCdMax);
            prTCdMax = new List<ushort[]>(other.prTCdMax);
            hfbcTCdMax = new List<ushort[]>(other.hfbcTCdMax);
            bcRCdMax = new List<ushort[]>(other.bcRCdMax);
            ptRCdMax = new List<ushort[]>(other.ptRCdMax);
            prRCdMax = new List<ushort[]>(other.prRCdMax);
            hfbcRCdMax = new List<ushort[]>(other.hfbcRCdMax);
            bcTCdMin = new List<ushort[]>(other.bcTCdMin);
            ptTCdMin = new List<ushort[]>(other.ptTCdMin);
            prTCdMin = new List<ushort[]>(other.prTCdMin);
            hfbcTCdMin = new List<ushort[]>(other.hfbcTCdMin);
            bcRCdMin = new List<ushort[]>(other.bcRCdMin);
            ptRCdMin = new List<ushort[]>(other.ptRCdMin);
            prRCdMin = new List<ushort[]>(other.prRCdMin);
            hfbcRCdMin = new List<ushort[]>(other.hfbcRCdMin);
            bcTCsMax = new List<ushort[]>(other.bcTCsMax);
            ptTCsMax = new List<ushort[]>(other.ptTCsMax);
            prTCsMax = new List<ushort[]>(other.prTCsMax);
            hfbcTCsMax = new List<ushort[]>(other.hfbcTCsMax);
            bcRCsMax = new List<ushort[]>(other.bcRCsMax);
            ptRCsMax = new List<ushort[]>(other.ptRCsMax);
            prRCsMax = new List<ushort[]>(other.prRCsMax);
            hfbcRCsMax = new List<ushort[]>(other.hfbcRCsMax);
            bcTCsMin = new List<ushort[]>(other.bcTCsMin);
            ptTCsMin = new List<ushort[]>(other.ptTCsMin);
            prTCsMin = new List<ushort[]>(other.prTCsMin);
            hfbcTCsMin = new List<ushort[]>(other.hfbcTCsMin);
            bcRCsMin = new List<ushort[]>(other.bcRCsMin);
            ptRCsMin = new List<ushort[]>(other.ptRCsMin);
            prRCsMin = new List<ushort[]>(other.prRCsMin);
            hfbcRCsMin = new List<ushort[]>(other.hfbcRCsMin);
            fileHash = other.fileHash;
        }

        /// <summary>
        /// Only paths ending in ".csvs" (case-insensitive) are loaded; any other path returns true
        /// without reading anything or touching the lists or hash. It returns false when an
        /// exception is thrown or when the header check fails.
        /// </summary>
        public bool LoadFile(string path, bool allowPlainText = false)
        {
            if (path.EndsWith(".csvs", StringComparison.OrdinalIgnoreCase))
            {
                // This provider object only carries the key and IV; the decryptor that is used
                // comes from the separate TripleDES instance created below.
                TripleDESCryptoServiceProvider key = new TripleDESCryptoServiceProvider
                {
                    Key = CryptoKeys.cps,
                    IV = CryptoKeys.cpt
                };
                try
                {
                    using (FileStream foo = System.IO.File.OpenRead(path))
                    {
                        if (foo != null)
                        {
                            foo.Seek(0, SeekOrigin.Begin);
                            // The hash covers the encrypted bytes, so two files with the same
                            // thresholds but different encryption would produce different
                            // signatures.
                            var hash = MD5.Create().ComputeHash(foo);
                            foo.Seek(0, SeekOrigin.Begin);
                            StringBuilder sb = new StringBuilder();
                            foreach (byte value in hash)
                            {
                                // The "x2" format gives two lowercase hex digits per byte, e.g.
                                // byte 0x0A becomes "0a".
                                sb.Append(value.ToString("x2"));
                            }
                            SetFileHash(sb.ToString());
                        }
                    }

                    // The file is opened a second time here because the hashing stream above has
                    // already been closed by its using block.
                    using (FileStream fileStream2 = File.Open(path, FileMode.Open, FileAccess.Read))
                    {
                        using (TripleDES tripleDES = TripleDES.Create())
                        {
                            using (CryptoStream cryptoStream = new CryptoStream(fileStream2, tripleDES.CreateDecryptor(key.Key, key.IV), CryptoStreamMode.Read))
                            {
                                using (var reader = new StreamReader(cryptoStream))
                                {
                                    // Reads and decrypts the whole file into memory. TripleDES
                                    // defaults to PKCS7 padding, so a wrong key or a damaged file
                                    // typically throws here, and the catch below turns that into
                                    // false.
                                    string contents = reader.ReadToEnd();
                                    // Encoding.ASCII replaces any non-ASCII character with '?', so
                                    // headings must be plain ASCII to match the dictionary keys
                                    // exactly.
                                    byte[] byteRead = Encoding.ASCII.GetBytes(contents);
                                    dataStream = new MemoryStream(byteRead);
                                    // ParseThresholdMap reads the dataStream field, so that field
                                    // must be assigned before this call.
                                    if (!ParseThresholdMap())
                                    {
                                        return false;
                                    }
                                    // ParseThresholdMap has already disposed lineReader, and that
                                    // also closes this stream; disposing it again has no further
                                    // effect.
                                    dataStream.Dispose();
                                }
                            }

                        }
                    }
                }
                catch (Exception)
                {
                    // This catch also covers failures inside parsing, such as an unknown heading
                    // or an empty file. By then the lists may already be cleared or only partly
                    // filled, while fileHash has already been updated.
                    return false;
                }
                
            }
            // Reached after a successful .csvs parse, and also directly for every non-.csvs path.
            return true;
        }

        private bool ParseThresholdMap()
        {
            // Keys are whole lines that end in a comma and use the default case-sensitive
            // comparison, so "PT/R/CS/Min," matches but "pt/r/cs/min," or "PT/R/CS/Min, " does
            // not. Headings with CD map to four-row readers and headings with CS map to six-row
            // readers.
            var dictionary = new Dictionary<string, Action>
            {
                {
                    "BC/T/CD/Max,", ReadBcTCdMax
                },
                {
                    "PT/T/CD/Max,", ReadPtTCdMax
                },
                {
                    "PR/T/CD/Max,", ReadPrTCdMax
                },
                {
                    "HFBC/T/CD/Max,", ReadHfbcTCdMax
                },
                {
                    "BC/R/CD/Max,", ReadBcRCdMax
                },
                {
                    "PT/R/CD/Max,", ReadPtRCdMax
                },
                {
                    "PR/R/CD/Max,", ReadPrRCdMax
                },
                {
                    "HFBC/R/CD/Max,", ReadHfbcRCdMax
                },
                {
                    "BC/T/CS/Max,", ReadBcTCsMax
                },
                {
                    "PT/T/CS/Max,", ReadPtTCsMax
                },
                {
                    "PR/T/CS/Max,", ReadPrTCsMax
                },
                {
                    "HFBC/T/CS/Max,", ReadHfbcTCsMax
                },
                {
                    "BC/R/CS/Max,", ReadBcRCsMax
                },
                {
                    "PT/R/CS/Max,", ReadPtRCsMax
                },
                {
                    "PR/R/CS/Max,", ReadPrRCsMax
                },
                {
                    "HFBC/R/CS/Max,", ReadHfbcRCsMax
                },
                {
                    "BC/T/CD/Min,", ReadBcTCdMin
                },
                {
                    "PT/T/CD/Min,", ReadPtTCdMin
                },
                {
                    "PR/T/CD/Min,", ReadPrTCdMin
                },
                {
                    "HFBC/T/CD/Min,", ReadHfbcTCdMin
                },
                {
                    "BC/R/CD/Min,", ReadBcRCdMin
                },
                {
                    "PT/R/CD/Min,", ReadPtRCdMin
                },
                {
                    "PR/R/CD/Min,", ReadPrRCdMin
                },
                {
                    "HFBC/R/CD/Min,", ReadHfbcRCdMin
                },
                {
                    "BC/T/CS/Min,", ReadBcTCsMin
                },
                {
                    "PT/T/CS/Min,", ReadPtTCsMin
                },
                {
                    "PR/T/CS/Min,", ReadPrTCsMin
                },
                {
                    "HFBC/T/CS/Min,", ReadHfbcTCsMin
                },
                {
                    "BC/R/CS/Min,", ReadBcRCsMin
                },
                {
                    "PT/R/CS/Min,", ReadPtRCsMin
                },
                {
                    "PR/R/CS/Min,", ReadPrRCsMin
                },
                {
                    "HFBC/R/CS/Min,", ReadHfbcRCsMin
                }
            };
            // Clearing first means a second load replaces the earlier tables instead of adding to
            // them.
            ClearThresholds();
            this.lineReader = new StreamReader(this.dataStream);
            // For empty decrypted text ReadLine returns null, and the StartsWith call then throws;
            // LoadFile's catch turns that into false.
            string text = this.lineReader.ReadLine();
            if (!text.StartsWith("# Pen Sync Test Threshold Map"))
            {
                return false;
            }
            // A header that mentions "version" must also contain "CI40". For example,
            // "...Threshold Map version CI40" passes, "...Threshold Map version 2" fails, and a
            // header with no "version" passes.
            if (!text.Contains("CI40") && text.Contains("version"))
            {
                return false;
            }
            // Example: the lines "BC/T/CD/Max," plus four rows, then "PT/T/CS/Min," plus six rows,
            // then an empty line, give four rows and six rows in those two lists, and anything
            // after the empty line is ignored.
            while (!this.lineReader.EndOfStream)
            {
                string key = this.lineReader.ReadLine();
                if (key == "")
                {
                    break;
                }
                // A line that is not a known heading throws KeyNotFoundException here, which
                // propagates to LoadFile's catch. A row line read where a heading is expected
                // fails the same way.
                dictionary[key]();
            }
            // Disposing the reader also closes dataStream.
            this.lineReader.Dispose();
            return true;
        }

        private void ClearThresholds()
        {
            // The same 32 lists are listed here as in the dictionary; a list added to one place
            // must be added to the other.
            foreach (List<ushort[]> list in new[]
            {
                bcTCdMax, ptTCdMax, prTCdMax, hfbcTCdMax, bcRCdMax, ptRCdMax, prRCdMax, hfbcRCdMax,
                bcTCdMin, ptTCdMin, prTCdMin, hfbcTCdMin, bcRCdMin, ptRCdMin, prRCdMin, hfbcRCdMin,
                bcTCsMax, ptTCsMax, prTCsMax, hfbcTCsMax, bcRCsMax, ptRCsMax, prRCsMax, hfbcRCsMax,
                bcTCsMin, ptTCsMin, prTCsMin, hfbcTCsMin, bcRCsMin, ptRCsMin, prRCsMin, hfbcRCsMin
            })
            {
                list.Clear();
            }
        }

        /// <summary>
        /// Consumes exactly CdRowCount lines, passes each to NumberListParser.A, and appends the
        /// returned array. The count is not checked against the file, so if a heading appears twice
        /// its list gets eight rows.
        /// </summary>
        private void ReadCdBlock(List<ushort[]> target)
        {
            for (int row = 0; row < CdRowCount; row++)
            {
                target.Add(NumberListParser.A(lineReader.ReadLine()));
            }
        }

        /// <summary>
        /// Same as ReadCdBlock but consumes CsRowCount lines. If fewer rows follow the heading, the
        /// next heading line is consumed as a row.
        /// </summary>
        private void ReadCsBlock(List<ushort[]> target)
        {
            for (int row = 0; row < CsRowCount; row++)
            {
                target.Add(NumberListParser.A(lineReader.ReadLine()));
            }
        }

        public override WorkerJob CreateRowReader()
        {
            return new a(this);
        }

        /// <summary>
        /// The readers go through the public getters, so they fill the same list instances that
        /// callers of the getters hold.
        /// </summary>
        private void ReadBcTCdMax()
        {
            ReadCdBlock(Settings());
        }

        private void ReadPtTCdMax()
        {
            ReadCdBlock(PtTCdMax());
        }

        private void ReadPrTCdMax()
        {
            ReadCdBlock(PrTCdMax());
        }

        private void ReadHfbcTCdMax()
        {
            ReadCdBlock(HfbcTCdMax());
        }

        private void ReadBcRCdMax()
        {
            ReadCdBlock(BcRCdMax());
        }

        private void ReadPtRCdMax()
        {
            ReadCdBlock(PtRCdMax());
        }

        private void ReadPrRCdMax()
        {
            ReadCdBlock(PrRCdMax());
        }

        private void ReadHfbcRCdMax()
        {
            ReadCdBlock(HfbcRCdMax());
        }

        /// <summary>
        /// From here the handlers read CS blocks of six rows; the CD handlers above and below read
        /// four.
        /// </summary>
        private void ReadBcTCsMax()
        {
            ReadCsBlock(BcTCsMax());
        }

        private void ReadPtTCsMax()
        {
            ReadCsBlock(PtTCsMax());
        }

        private void ReadPrTCsMax()
        {
            ReadCsBlock(PrTCsMax());
        }

        private void ReadHfbcTCsMax()
        {
            ReadCsBlock(HfbcTCsMax());
        }

        private void ReadBcRCsMax()
        {
            ReadCsBlock(BcRCsMax());
        }

        private void ReadPtRCsMax()
        {
            ReadCsBlock(PtRCsMax());
        }

        private void ReadPrRCsMax()
        {
            ReadCsBlock(PrRCsMax());
        }

        private void ReadHfbcRCsMax()
        {
            ReadCsBlock(HfbcRCsMax());
        }

        /// <summary>
        /// The Min handlers match the Max handlers above and differ only in the target list.
        /// </summary>
        private void ReadBcTCdMin()
        {
            ReadCdBlock(BcTCdMin());
        }

        private void ReadPtTCdMin()
        {
            ReadCdBlock(PtTCdMin());
        }

        private void ReadPrTCdMin()
        {
            ReadCdBlock(PrTCdMin());
        }

        private void ReadHfbcTCdMin()
        {
            ReadCdBlock(HfbcTCdMin());
        }

        private void ReadBcRCdMin()
        {
            ReadCdBlock(BcRCdMin());
        }

        private void ReadPtRCdMin()
        {
            ReadCdBlock(PtRCdMin());
        }

        private void ReadPrRCdMin()
        {
            ReadCdBlock(PrRCdMin());
        }

        private void ReadHfbcRCdMin()
        {
            ReadCdBlock(HfbcRCdMin());
        }

        /// <summary>
        /// CS Min blocks, six rows each.
        /// </summary>
        private void ReadBcTCsMin()
        {
            ReadCsBlock(BcTCsMin());
        }

        private void ReadPtTCsMin()
        {
            ReadCsBlock(PtTCsMin());
        }

        private void ReadPrTCsMin()
        {
            ReadCsBlock(PrTCsMin());
        }

        private void ReadHfbcTCsMin()
        {
            ReadCsBlock(HfbcTCsMin());
        }

        private void ReadBcRCsMin()
        {
            ReadCsBlock(BcRCsMin());
        }

        private void ReadPtRCsMin()
        {
            ReadCsBlock(PtRCsMin());
        }

        private void ReadPrRCsMin()
        {
            ReadCsBlock(PrRCsMin());
        }

        /// <summary>
        /// The last dictionary entry, "HFBC/R/CS/Min,", leads here.
        /// </summary>
        private void ReadHfbcRCsMin()
        {
            ReadCsBlock(HfbcRCsMin());
        }
    }
}
