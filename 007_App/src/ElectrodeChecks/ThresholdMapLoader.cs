/*
 * Loads pen sync test threshold tables from a map file and exposes them as lists of ushort rows,
 * one list for each combination of BC/PT/PR/HFBC, T/R, CD/CS and Max/Min. For a .csvs path,
 * LoadFile stores the MD5 of the encrypted file as the source name, decrypts the file with
 * TripleDES, and passes the text to ParseThresholdMap through the shared mapStream field.
 * ParseThresholdMap checks the header line, then looks up each section header in a table of Read
 * handlers. Each handler fetches its list through the matching accessor and refills it from the
 * shared mapReader with ReadCdRows (four rows) or ReadCsRows (six rows). mapStream must be set
 * before ParseThresholdMap runs, and the accessors hand out the same list objects that parsing
 * fills.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using Acquisition;
using Adapters;
using App.FlashImage;
using App.Sync;
using Capture;
using ChannelProfiles;

namespace ElectrodeChecks
{
    /// <summary>
    /// Holds 32 threshold tables, each a list of ushort rows, filled by parsing one map file;
    /// CreateView wraps the loader in a SyncTest job.
    /// </summary>
    internal class ThresholdMapLoader : CheckBase
    {
        /// <summary>
        /// Returns the stored bcTxCdMax list itself, not a copy. ReadBcTxCdMax fills that list
        /// through this accessor, so holders of the reference see later loads, and any change they
        /// make shows up here too.
        /// </summary>
        public List<ushort[]> Settings()
        {
            return this.bcTxCdMax;
        }

        /// <summary>
        /// Like every accessor below, returns the stored list object; the matching Read handler
        /// clears and refills this same object during parsing.
        /// </summary>
        public List<ushort[]> PtTxCdMax()
        {
            return this.ptTxCdMax;
        }

        public List<ushort[]> PrTxCdMax()
        {
            return this.prTxCdMax;
        }

        public List<ushort[]> HfbcTxCdMax()
        {
            return this.hfbcTxCdMax;
        }

        public List<ushort[]> BcRxCdMax()
        {
            return this.bcRxCdMax;
        }

        public List<ushort[]> PtRxCdMax()
        {
            return this.ptRxCdMax;
        }

        public List<ushort[]> PrRxCdMax()
        {
            return this.prRxCdMax;
        }

        public List<ushort[]> HfbcRxCdMax()
        {
            return this.hfbcRxCdMax;
        }

        public List<ushort[]> BcTxCdMin()
        {
            return this.bcTxCdMin;
        }

        public List<ushort[]> PtTxCdMin()
        {
            return this.ptTxCdMin;
        }

        public List<ushort[]> PrTxCdMin()
        {
            return this.prTxCdMin;
        }

        public List<ushort[]> HfbcTxCdMin()
        {
            return this.hfbcTxCdMin;
        }

        public List<ushort[]> BcRxCdMin()
        {
            return this.bcRxCdMin;
        }

        public List<ushort[]> PtRxCdMin()
        {
            return this.ptRxCdMin;
        }

        public List<ushort[]> PrRxCdMin()
        {
            return this.prRxCdMin;
        }

        public List<ushort[]> HfbcRxCdMin()
        {
            return this.hfbcRxCdMin;
        }

        public List<ushort[]> BcTxCsMax()
        {
            return this.bcTxCsMax;
        }

        public List<ushort[]> PtTxCsMax()
        {
            return this.ptTxCsMax;
        }

        public List<ushort[]> PrTxCsMax()
        {
            return this.prTxCsMax;
        }

        public List<ushort[]> HfbcTxCsMax()
        {
            return this.hfbcTxCsMax;
        }

        public List<ushort[]> BcRxCsMax()
        {
            return this.bcRxCsMax;
        }

        public List<ushort[]> PtRxCsMax()
        {
            return this.ptRxCsMax;
        }

        public List<ushort[]> PrRxCsMax()
        {
            return this.prRxCsMax;
        }

        public List<ushort[]> HfbcRxCsMax()
        {
            return this.hfbcRxCsMax;
        }

        public List<ushort[]> BcTxCsMin()
        {
            return this.bcTxCsMin;
        }

        public List<ushort[]> PtTxCsMin()
        {
            return this.ptTxCsMin;
        }

        public List<ushort[]> PrTxCsMin()
        {
            return this.prTxCsMin;
        }

        public List<ushort[]> HfbcTxCsMin()
        {
            return this.hfbcTxCsMin;
        }

        public List<ushort[]> BcRxCsMin()
        {
            return this.bcRxCsMin;
        }

        public List<ushort[]> PtRxCsMin()
        {
            return this.ptRxCsMin;
        }

        public List<ushort[]> PrRxCsMin()
        {
            return this.prRxCsMin;
        }

        public List<ushort[]> HfbcRxCsMin()
        {
            return this.hfbcRxCsMin;
        }

        /// <summary>
        /// Lowercase hex MD5 of the last .csvs file that LoadFile opened, 32 characters long; null
        /// until such a file has been hashed.
        /// </summary>
        public string sourceName()
        {
            return this.sourceNameValue;
        }

        /// <summary>
        /// Called only from LoadFile, right after the file hash is computed.
        /// </summary>
        private void SetSourceName(string value)
        {
            this.sourceNameValue = value;
        }

        /// <summary>
        /// Passes CheckType.SyncTest and the given name and flag to the base; all 32 tables start
        /// empty until a load fills them.
        /// </summary>
        public ThresholdMapLoader(string name = "SyncTest", bool flag = false) : base(name, true, flag, CheckType.SyncTest)
        {
        }

        /// <summary>
        /// Copies each table into a new list, so adding or removing rows on one instance leaves the
        /// other alone. The ushort[] rows themselves are shared, so editing a value inside a row
        /// affects both instances. mapStream and mapReader are not carried over.
        /// </summary>
        public ThresholdMapLoader(ThresholdMapLoader other) : base(other)
        {
            bcTxCdMax = new List<ushort[]>(other.bcTxCdMax);
            ptTxCdMax = new List<ushort[]>(other.ptTxCdMax);
            prTxCdMax = new List<ushort[]>(other.prTxCdMax);
            hfbcTxCdMax = new List<ushort[]>(other.hfbcTxCdMax);
            bcRxCdMax = new List<ushort[]>(other.bcRxCdMax);
            ptRxCdMax = new List<ushort[]>(other.ptRxCdMax);
            prRxCdMax = new List<ushort[]>(other.prRxCdMax);
            hfbcRxCdMax = new List<ushort[]>(other.hfbcRxCdMax);
            bcTxCdMin = new List<ushort[]>(other.bcTxCdMin);
            ptTxCdMin = new List<ushort[]>(other.ptTxCdMin);
            prTxCdMin = new List<ushort[]>(other.prTxCdMin);
            hfbcTxCdMin = new List<ushort[]>(other.hfbcTxCdMin);
            bcRxCdMin = new List<ushort[]>(other.bcRxCdMin);
            ptRxCdMin = new List<ushort[]>(other.ptRxCdMin);
            prRxCdMin = new List<ushort[]>(other.prRxCdMin);
            hfbcRxCdMin = new List<ushort[]>(other.hfbcRxCdMin);
            bcTxCsMax = new List<ushort[]>(other.bcTxCsMax);
            ptTxCsMax = new List<ushort[]>(other.ptTxCsMax);
            prTxCsMax = new List<ushort[]>(other.prTxCsMax);
            hfbcTxCsMax = new List<ushort[]>(other.hfbcTxCsMax);
            bcRxCsMax = new List<ushort[]>(other.bcRxCsMax);
            ptRxCsMax = new List<ushort[]>(other.ptRxCsMax);
            prRxCsMax = new List<ushort[]>(other.prRxCsMax);
            hfbcRxCsMax = new List<ushort[]>(other.hfbcRxCsMax);
            bcTxCsMin = new List<ushort[]>(other.bcTxCsMin);
            ptTxCsMin = new List<ushort[]>(other.ptTxCsMin);
            prTxCsMin = new List<ushort[]>(other.prTxCsMin);
            hfbcTxCsMin = new List<ushort[]>(other.hfbcTxCsMin);
            bcRxCsMin = new List<ushort[]>(other.bcRxCsMin);
            ptRxCsMin = new List<ushort[]>(other.ptRxCsMin);
            prRxCsMin = new List<ushort[]>(other.prRxCsMin);
            hfbcRxCsMin = new List<ushort[]>(other.hfbcRxCsMin);
            sourceNameValue = other.sourceNameValue;
        }

        /// <summary>
        /// Returns false when anything in the .csvs branch fails or the map header is rejected. Any
        /// path that matches no branch returns true and leaves every table and the source name
        /// unchanged.
        /// </summary>
        public bool LoadFile(string path, bool allowPlainText = false)
        {
            allowPlainText = false;
            if (path.EndsWith(".csv", StringComparison.OrdinalIgnoreCase) && allowPlainText)
            {
                using (FileStream fileStream = File.OpenRead(path))
                {
                    using (StreamReader streamReader = new StreamReader(fileStream))
                    {
                        string s = streamReader.ReadToEnd();
                        byte[] bytes = Encoding.ASCII.GetBytes(s);
                        this.mapStream = new MemoryStream(bytes);
                    }
                    if (!this.ParseThresholdMap())
                    {
                        return false;
                    }
                }
            }
            else if (path.EndsWith(".csvs", StringComparison.OrdinalIgnoreCase))
            {
                // Serves only to hold Key and IV; the decryptor itself is created from
                // TripleDES.Create() below.
                TripleDESCryptoServiceProvider tripleDESCryptoServiceProvider = new TripleDESCryptoServiceProvider
                {
                    Key = CryptoKeys.TripleDesKey,
                    IV = CryptoKeys.TripleDesIV
                };
                // Every exception in this branch ends in false, including a missing file, a wrong
                // key or bad padding, an empty decrypted text and an unknown section header.
                try
                {
                    using (FileStream fileStream2 = File.OpenRead(path))
                    {
                        if (fileStream2 != null)
                        {
                            fileStream2.Seek(0L, SeekOrigin.Begin);
                            // The hash covers the encrypted bytes as stored on disk, not the
                            // decrypted text, so any byte change in the file changes the source
                            // name.
                            byte[] array = MD5.Create().ComputeHash(fileStream2);
                            fileStream2.Seek(0L, SeekOrigin.Begin);
                            StringBuilder stringBuilder = new StringBuilder();
                            // Formats two hex digits per byte with x2, so the 16 hash bytes become
                            // a 32-character string; for example, byte 0x0A becomes "0a".
                            foreach (byte b in array)
                            {
                                stringBuilder.Append(b.ToString("x2"));
                            }
                            // Set before decryption and parsing, so sourceName changes even when
                            // the load then fails.
                            this.SetSourceName(stringBuilder.ToString());
                        }
                    }
                    // Opens the file a second time so decryption starts at byte zero, independent
                    // of the hashing pass.
                    using (FileStream fileStream3 = File.OpenRead(path))
                    {
                        using (TripleDES symmetricAlgorithm = TripleDES.Create())
                        {
                            // CryptoStream decrypts as StreamReader pulls data. A wrong key or a
                            // corrupted file throws while the text is read, and the catch below
                            // turns that into false.
                            using (CryptoStream cryptoStream = new CryptoStream(fileStream3, symmetricAlgorithm.CreateDecryptor(tripleDESCryptoServiceProvider.Key, tripleDESCryptoServiceProvider.IV), CryptoStreamMode.Read))
                            {
                                using (StreamReader streamReader2 = new StreamReader(cryptoStream))
                                {
                                    // The whole decrypted text is re-encoded as ASCII. Any
                                    // non-ASCII character becomes '?', so headers and numbers must
                                    // be plain ASCII to match the section keys.
                                    string s2 = streamReader2.ReadToEnd();
                                    byte[] bytes2 = Encoding.ASCII.GetBytes(s2);
                                    this.mapStream = new MemoryStream(bytes2);
                                    // ParseThresholdMap reads from mapStream, so the field has to
                                    // be assigned before this call.
                                    if (!this.ParseThresholdMap())
                                    {
                                        return false;
                                    }
                                    this.mapStream.Dispose();
                                }
                            }
                        }
                    }
                }
                catch (Exception)
                {
                    return false;
                }
            }
            // Reached after a successful parse, and also for any path that matched no branch, in
            // which case nothing was loaded.
            return true;
        }

        /// <summary>
        /// Returns false only when the first line is rejected; an empty stream or an unknown
        /// section throws instead. A caller outside a try block sees those exceptions.
        /// </summary>
        private bool ParseThresholdMap()
        {
            // Keys are whole lines with the trailing comma, so a header line must match exactly.
            // For example, the line "PT/R/CS/Max," routes the next six lines into ptRxCsMax, while
            // "PT/R/CS/Max" without the comma throws KeyNotFoundException.
            Dictionary<string, Action> sectionReaders = new Dictionary<string, Action>
            {
                {
                    "BC/T/CD/Max,",
                    new Action(this.ReadBcTxCdMax)
                },
                {
                    "PT/T/CD/Max,",
                    new Action(this.ReadPtTxCdMax)
                },
                {
                    "PR/T/CD/Max,",
                    new Action(this.ReadPrTxCdMax)
                },
                {
                    "HFBC/T/CD/Max,",
                    new Action(this.ReadHfbcTxCdMax)
                },
                {
                    "BC/R/CD/Max,",
                    new Action(this.ReadBcRxCdMax)
                },
                {
                    "PT/R/CD/Max,",
                    new Action(this.ReadPtRxCdMax)
                },
                {
                    "PR/R/CD/Max,",
                    new Action(this.ReadPrRxCdMax)
                },
                {
                    "HFBC/R/CD/Max,",
                    new Action(this.ReadHfbcRxCdMax)
                },
                {
                    "BC/T/CS/Max,",
                    new Action(this.ReadBcTxCsMax)
                },
                {
                    "PT/T/CS/Max,",
                    new Action(this.ReadPtTxCsMax)
                },
                {
                    "PR/T/CS/Max,",
                    new Action(this.ReadPrTxCsMax)
                },
                {
                    "HFBC/T/CS/Max,",
                    new Action(this.ReadHfbcTxCsMax)
                },
                {
                    "BC/R/CS/Max,",
                    new Action(this.ReadBcRxCsMax)
                },
                {
                    "PT/R/CS/Max,",
                    new Action(this.ReadPtRxCsMax)
                },
                {
                    "PR/R/CS/Max,",
                    new Action(this.ReadPrRxCsMax)
                },
                {
                    "HFBC/R/CS/Max,",
                    new Action(this.ReadHfbcRxCsMax)
                },
                {
                    "BC/T/CD/Min,",
                    new Action(this.ReadBcTxCdMin)
                },
                {
                    "PT/T/CD/Min,",
                    new Action(this.ReadPtTxCdMin)
                },
                {
                    "PR/T/CD/Min,",
                    new Action(this.ReadPrTxCdMin)
                },
                {
                    "HFBC/T/CD/Min,",
                    new Action(this.ReadHfbcTxCdMin)
                },
                {
                    "BC/R/CD/Min,",
                    new Action(this.ReadBcRxCdMin)
                },
                {
                    "PT/R/CD/Min,",
                    new Action(this.ReadPtRxCdMin)
                },
                {
                    "PR/R/CD/Min,",
                    new Action(this.ReadPrRxCdMin)
                },
                {
                    "HFBC/R/CD/Min,",
                    new Action(this.ReadHfbcRxCdMin)
                },
                {
                    "BC/T/CS/Min,",
                    new Action(this.ReadBcTxCsMin)
                },
                {
                    "PT/T/CS/Min,",
                    new Action(this.ReadPtTxCsMin)
                },
                {
                    "PR/T/CS/Min,",
                    new Action(this.ReadPrTxCsMin)
                },
                {
                    "HFBC/T/CS/Min,",
                    new Action(this.ReadHfbcTxCsMin)
                },
                {
                    "BC/R/CS/Min,",
                    new Action(this.ReadBcRxCsMin)
                },
                {
                    "PT/R/CS/Min,",
                    new Action(this.ReadPtRxCsMin)
                },
                {
                    "PR/R/CS/Min,",
                    new Action(this.ReadPrRxCsMin)
                },
                {
                    "HFBC/R/CS/Min,",
                    new Action(this.ReadHfbcRxCsMin)
                }
            };
            // Reads from the current position of mapStream, which is the start of a freshly
            // created MemoryStream.
            this.mapReader = new StreamReader(this.mapStream);
            string text = this.mapReader.ReadLine();
            // The first line must begin with this exact text; any other first line rejects the
            // whole map before a table is touched.
            if (!text.StartsWith("# Pen Sync Test Threshold Map"))
            {
                return false;
            }
            // A header containing "version" is accepted only if it also contains "CI40". A header
            // without the word "version" passes this check.
            if (!text.Contains("CI40") && text.Contains("version"))
            {
                return false;
            }
            // Sections may come in any order and any subset. A table whose header never appears
            // keeps the rows from an earlier load. A repeated header clears the table again, so
            // its last occurrence wins.
            while (!this.mapReader.EndOfStream)
            {
                string text2 = this.mapReader.ReadLine();
                // The first blank line ends parsing, so anything after it is ignored even if it
                // holds more sections.
                if (text2 == "")
                {
                    break;
                }
                // Each handler consumes its own row lines, so the next ReadLine lands on the
                // following header. A section with too few rows shifts every later header out of
                // step.
                sectionReaders[text2]();
            }
            // Disposing the reader also disposes mapStream, which is why the tables rather than
            // the stream carry the result.
            this.mapReader.Dispose();
            return true;
        }

        /// <summary>
        /// Clears rows first so a reload replaces the table instead of appending. It then reads
        /// exactly four lines whatever they hold, so a short section swallows the next header as
        /// data.
        /// </summary>
        private void ReadCdRows(List<ushort[]> rows)
        {
            rows.Clear();
            for (int i = 0; i < 4; i++)
            {
                string str = this.mapReader.ReadLine();
                rows.Add(NumberListParser.Parse(str));
            }
        }

        /// <summary>
        /// Same as ReadCdRows but with six lines. A CS table therefore ends with six rows, for
        /// example six comma-separated number lines after "BC/R/CS/Min,".
        /// </summary>
        private void ReadCsRows(List<ushort[]> rows)
        {
            rows.Clear();
            for (int i = 0; i < 6; i++)
            {
                string str = this.mapReader.ReadLine();
                rows.Add(NumberListParser.Parse(str));
            }
        }

        /// <summary>
        /// Passes this loader to a new SyncTest, which serves as the view job for this check.
        /// </summary>
        public override WorkerJob CreateView()
        {
            return new SyncTest(this);
        }

        /// <summary>
        /// Settings() is the accessor that returns bcTxCdMax, so this handler fills the BC/T/CD/Max
        /// table.
        /// </summary>
        private void ReadBcTxCdMax()
        {
            this.ReadCdRows(this.Settings());
        }

        /// <summary>
        /// Each handler below passes its own table, fetched through its accessor, to ReadCdRows for
        /// CD sections or ReadCsRows for CS sections; the list is refilled in place.
        /// </summary>
        private void ReadPtTxCdMax()
        {
            this.ReadCdRows(this.PtTxCdMax());
        }

        private void ReadPrTxCdMax()
        {
            this.ReadCdRows(this.PrTxCdMax());
        }

        private void ReadHfbcTxCdMax()
        {
            this.ReadCdRows(this.HfbcTxCdMax());
        }

        private void ReadBcRxCdMax()
        {
            this.ReadCdRows(this.BcRxCdMax());
        }

        private void ReadPtRxCdMax()
        {
            this.ReadCdRows(this.PtRxCdMax());
        }

        private void ReadPrRxCdMax()
        {
            this.ReadCdRows(this.PrRxCdMax());
        }

        private void ReadHfbcRxCdMax()
        {
            this.ReadCdRows(this.HfbcRxCdMax());
        }

        /// <summary>
        /// CS handlers start here and read six rows each, in contrast to the four-row CD handlers
        /// above.
        /// </summary>
        private void ReadBcTxCsMax()
        {
            this.ReadCsRows(this.BcTxCsMax());
        }

        private void ReadPtTxCsMax()
        {
            this.ReadCsRows(this.PtTxCsMax());
        }

        private void ReadPrTxCsMax()
        {
            this.ReadCsRows(this.PrTxCsMax());
        }

        private void ReadHfbcTxCsMax()
        {
            this.ReadCsRows(this.HfbcTxCsMax());
        }

        private void ReadBcRxCsMax()
        {
            this.ReadCsRows(this.BcRxCsMax());
        }

        private void ReadPtRxCsMax()
        {
            this.ReadCsRows(this.PtRxCsMax());
        }

        private void ReadPrRxCsMax()
        {
            this.ReadCsRows(this.PrRxCsMax());
        }

        private void ReadHfbcRxCsMax()
        {
            this.ReadCsRows(this.HfbcRxCsMax());
        }

        private void ReadBcTxCdMin()
        {
            this.ReadCdRows(this.BcTxCdMin());
        }

        private void ReadPtTxCdMin()
        {
            this.ReadCdRows(this.PtTxCdMin());
        }

        private void ReadPrTxCdMin()
        {
            this.ReadCdRows(this.PrTxCdMin());
        }

        private void ReadHfbcTxCdMin()
        {
            this.ReadCdRows(this.HfbcTxCdMin());
        }

        private void ReadBcRxCdMin()
        {
            this.ReadCdRows(this.BcRxCdMin());
        }

        private void ReadPtRxCdMin()
        {
            this.ReadCdRows(this.PtRxCdMin());
        }

        private void ReadPrRxCdMin()
        {
            this.ReadCdRows(this.PrRxCdMin());
        }

        private void ReadHfbcRxCdMin()
        {
            this.ReadCdRows(this.HfbcRxCdMin());
        }

        private void ReadBcTxCsMin()
        {
            this.ReadCsRows(this.BcTxCsMin());
        }

        private void ReadPtTxCsMin()
        {
            this.ReadCsRows(this.PtTxCsMin());
        }

        private void ReadPrTxCsMin()
        {
            this.ReadCsRows(this.PrTxCsMin());
        }

        private void ReadHfbcTxCsMin()
        {
            this.ReadCsRows(this.HfbcTxCsMin());
        }

        private void ReadBcRxCsMin()
        {
            this.ReadCsRows(this.BcRxCsMin());
        }

        private void ReadPtRxCsMin()
        {
            this.ReadCsRows(this.PtRxCsMin());
        }

        private void ReadPrRxCsMin()
        {
            this.ReadCsRows(this.PrRxCsMin());
        }

        private void ReadHfbcRxCsMin()
        {
            this.ReadCsRows(this.HfbcRxCsMin());
        }

        /// <summary>
        /// Four rows per CD table and six per CS table, the same counts that the loops in
        /// ReadCdRows and ReadCsRows use.
        /// </summary>
        private const int CdRowCount = 4;

        private const int CsRowCount = 6;

        /// <summary>
        /// Each table is created once here and then only cleared and refilled by parsing, so
        /// references obtained from the accessors stay attached to the current data across loads.
        /// </summary>
        private List<ushort[]> bcTxCdMax = new List<ushort[]>();

        private List<ushort[]> ptTxCdMax = new List<ushort[]>();

        private List<ushort[]> prTxCdMax = new List<ushort[]>();

        private List<ushort[]> hfbcTxCdMax = new List<ushort[]>();

        private List<ushort[]> bcRxCdMax = new List<ushort[]>();

        private List<ushort[]> ptRxCdMax = new List<ushort[]>();

        private List<ushort[]> prRxCdMax = new List<ushort[]>();

        private List<ushort[]> hfbcRxCdMax = new List<ushort[]>();

        private List<ushort[]> bcTxCdMin = new List<ushort[]>();

        private List<ushort[]> ptTxCdMin = new List<ushort[]>();

        private List<ushort[]> prTxCdMin = new List<ushort[]>();

        private List<ushort[]> hfbcTxCdMin = new List<ushort[]>();

        private List<ushort[]> bcRxCdMin = new List<ushort[]>();

        private List<ushort[]> ptRxCdMin = new List<ushort[]>();

        private List<ushort[]> prRxCdMin = new List<ushort[]>();

        private List<ushort[]> hfbcRxCdMin = new List<ushort[]>();

        private List<ushort[]> bcTxCsMax = new List<ushort[]>();

        private List<ushort[]> ptTxCsMax = new List<ushort[]>();

        private List<ushort[]> prTxCsMax = new List<ushort[]>();

        private List<ushort[]> hfbcTxCsMax = new List<ushort[]>();

        private List<ushort[]> bcRxCsMax = new List<ushort[]>();

        private List<ushort[]> ptRxCsMax = new List<ushort[]>();

        private List<ushort[]> prRxCsMax = new List<ushort[]>();

        private List<ushort[]> hfbcRxCsMax = new List<ushort[]>();

        private List<ushort[]> bcTxCsMin = new List<ushort[]>();

        private List<ushort[]> ptTxCsMin = new List<ushort[]>();

        private List<ushort[]> prTxCsMin = new List<ushort[]>();

        private List<ushort[]> hfbcTxCsMin = new List<ushort[]>();

        private List<ushort[]> bcRxCsMin = new List<ushort[]>();

        private List<ushort[]> ptRxCsMin = new List<ushort[]>();

        private List<ushort[]> prRxCsMin = new List<ushort[]>();

        private List<ushort[]> hfbcRxCsMin = new List<ushort[]>();

        private string sourceNameValue;

        /// <summary>
        /// Holds the decoded map text for the current parse; LoadFile reassigns it before each
        /// ParseThresholdMap call.
        /// </summary>
        private MemoryStream mapStream;

        /// <summary>
        /// Shared by ParseThresholdMap and the row readers, so each handler continues from the line
        /// after its section header.
        /// </summary>
        private StreamReader mapReader;
    }
}
