/*
 * Holds the minimum and maximum threshold tables of the pen discovery test and loads them from a
 * TripleDES-encrypted .csvs file. LoadThresholdFile first records the file's MD5 as a lowercase
 * hex string in FileHash. It then decrypts the whole file into memory and hands it to ParseV1,
 * which fills the eight tables from tagged lines. The copy constructor clones every table, so
 * copies do not share arrays. XML loading is not supported, and CreateProcessor passes these
 * settings to a DiscoveryTest2 runner.
 */
using System;
using System.Xml;
using App.FlashImage;
using ChannelProfiles;
using Channels;
using Datasets;
using Capture;
using System.IO;
using System.Security.Cryptography;

namespace Inspection
{
    /// <summary>
    /// Common settings for Pen Discovery pattern
    /// </summary>
    internal class DiscoveryTest : CheckSettingsBase
    {
        const int kArrayLen = 11; // only fetch bc_cd_max rows
        /// <summary>
        /// Length of the four size tables before a file replaces them; the four density tables
        /// start at kArrayLen.
        /// </summary>
        const int kShortsArrayLen = 20;

        /// <summary>
        /// The eight tables start zeroed at these lengths and keep them only until ParseV1 assigns
        /// whatever NumberListParser.A returns for the matching tag.
        /// </summary>
        private UInt16[] blackCellDensityMax = new UInt16[kArrayLen]; // BC CD Max
        private UInt16[] penTipDensityMax = new UInt16[kArrayLen]; // PT CD Max
        private UInt16[] blackCellSizeMax = new UInt16[kShortsArrayLen]; // BC CS Max
        private UInt16[] penTipSizeMax = new UInt16[kShortsArrayLen]; // PT CS Max

        private UInt16[] blackCellDensityMin = new UInt16[kArrayLen]; // BC CD Min
        private UInt16[] penTipDensityMin = new UInt16[kArrayLen]; // PT CD Min
        private UInt16[] blackCellSizeMin = new UInt16[kShortsArrayLen]; // BC CS Min
        private UInt16[] penTipSizeMin = new UInt16[kShortsArrayLen]; // PT CS Min

        /// <summary>
        /// Set by LoadThresholdFile before decryption, so it holds the hash of the encrypted bytes
        /// and stays set even when parsing later fails.
        /// </summary>
        private string fileHash; // file md5

        public UInt16[] BlackCellDensityMax
        {
            get { return this.blackCellDensityMax; }
            private set { this.blackCellDensityMax = value; }
        }

        public UInt16[] PenTipDensityMax
        {
            get { return this.penTipDensityMax; }
            private set { this.penTipDensityMax = value; }
        }

        public UInt16[] BlackCellSizeMax
        {
            get { return this.blackCellSizeMax; }
            private set { this.blackCellSizeMax = value; }
        }

        public UInt16[] PenTipSizeMax
        {
            get { return this.penTipSizeMax; }
            private set { this.penTipSizeMax = value; }
        }

        public UInt16[] BlackCellDensityMin
        {
            get { return this.blackCellDensityMin; }
            private set { this.blackCellDensityMin = value; }
        }

        public UInt16[] PenTipDensityMin
        {
            get { return this.penTipDensityMin; }
            private set { this.penTipDensityMin = value; }
        }

        public UInt16[] BlackCellSizeMin
        {
            get { return this.blackCellSizeMin; }
            private set { this.blackCellSizeMin = value; }
        }

        public UInt16[] PenTipSizeMin
        {
            get { return this.penTipSizeMin; }
            private set { this.penTipSizeMin = value; }
        }

        public String FileHash
        {
            get { return this.fileHash; }
            private set { this.fileHash = value; }
        }

        /// <summary>
        /// Initializes a new instance of the DiscoveryTest class
        /// </summary>
        public DiscoveryTest(string srcChildName = "DiscoveryTest", bool fromFile = false) : 
            base(srcChildName, true, fromFile, FaultLevel.SinglePoint)
        {
            // Leaves every table zero-filled, so a table the file never mentions reads as all
            // zeros.
            Array.Clear(BlackCellDensityMax, 0, BlackCellDensityMax.Length);
            Array.Clear(PenTipDensityMax, 0, PenTipDensityMax.Length);
            Array.Clear(BlackCellSizeMax, 0, BlackCellSizeMax.Length);
            Array.Clear(PenTipSizeMax, 0, PenTipSizeMax.Length);

            Array.Clear(BlackCellDensityMin, 0, BlackCellDensityMin.Length);
            Array.Clear(PenTipDensityMin, 0, PenTipDensityMin.Length);
            Array.Clear(BlackCellSizeMin, 0, BlackCellSizeMin.Length);
            Array.Clear(PenTipSizeMin, 0, PenTipSizeMin.Length);
        }
        public DiscoveryTest(DiscoveryTest source) : 
            base(source)
        {
            // Clone makes a separate array per table, so later loads or edits on either object do
            // not affect the other; the hash string is immutable and can be shared.
            BlackCellDensityMax = (UInt16[])source.BlackCellDensityMax.Clone();
            PenTipDensityMax = (UInt16[])source.PenTipDensityMax.Clone();
            BlackCellSizeMax = (UInt16[])source.BlackCellSizeMax.Clone();
            PenTipSizeMax = (UInt16[])source.PenTipSizeMax.Clone();

            BlackCellDensityMin = (UInt16[])source.BlackCellDensityMin.Clone();
            PenTipDensityMin = (UInt16[])source.PenTipDensityMin.Clone();
            BlackCellSizeMin = (UInt16[])source.BlackCellSizeMin.Clone();
            PenTipSizeMin = (UInt16[])source.PenTipSizeMin.Clone();

            FileHash = source.FileHash;
        }

        public bool LoadThresholdFile(String dataFile, bool v2 = false)
        {
            // Only paths ending in .csvs, in any letter case, are read; any other path returns
            // true with the tables and FileHash left as they were.
            if (dataFile.EndsWith(".csvs", StringComparison.OrdinalIgnoreCase))
            {
                 // Only its Key and IV are used, as the key and IV passed to the decryptor created
                 // below.
                 TripleDESCryptoServiceProvider des = new TripleDESCryptoServiceProvider()
                     {
                         Key = CryptoKeys.cps,
                         IV = CryptoKeys.cpt
                     };
                // Any exception from opening, hashing, decrypting or parsing, including a
                // CryptographicException from bad padding, makes the method return false.
                try
                {
                    using (FileStream fileStream = File.OpenRead(dataFile)) 
                    { 
                        if (fileStream != null) 
                        {
                            fileStream.Seek(0L, SeekOrigin.Begin);
                            byte[] array = MD5.Create().ComputeHash(fileStream);
                            fileStream.Seek(0L, SeekOrigin.Begin);
                            var stringBuilder = new System.Text.StringBuilder();
                            // Each of the 16 MD5 bytes becomes two lowercase hex digits, e.g. 0x0A
                            // gives "0a", for a 32-character FileHash.
                            foreach (byte b in array)
                            {
                                stringBuilder.Append(b.ToString("x2"));
                            }
                            FileHash = stringBuilder.ToString();
                        }
                    }
                    using (var fs = File.OpenRead(dataFile))
                    {
                        using (var tripleDESAlg = TripleDES.Create())
                        {
                            using (CryptoStream cs = new CryptoStream(fs, tripleDESAlg.CreateDecryptor(des.Key, des.IV), CryptoStreamMode.Read))
                            {
                                using (StreamReader reader = new StreamReader(cs))
                                {
                                    // The whole plaintext is read at once and re-encoded as ASCII
                                    // into a MemoryStream, so ParseV1 works on an in-memory copy
                                    // and any non-ASCII character becomes '?'.
                                    string plaintext = reader.ReadToEnd();
                                    MemoryStream file = new MemoryStream(System.Text.Encoding.ASCII.GetBytes(plaintext));
                                    // ParseV1 returns false only when the header line is rejected,
                                    // which happens before any table is assigned, so the tables
                                    // are untouched in that case.
                                    if (!ParseV1(file))
                                    {
                                        return false;
                                    }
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
            // Reached after a successful parse or for a path that is not .csvs.
            return true;
        }
        /// <summary>
        /// Parses the decrypted text: the first line must be the header, then each tag line such as
        /// "BC/CD/Max" is followed by one line of values read into the matching table. Lines that
        /// start with no known tag are skipped, and a tag the file lacks leaves that table
        /// unchanged.
        /// </summary>
        bool ParseV1(Stream fileStream)
        {
            using (StreamReader reader = new StreamReader(fileStream))
            {
                // On empty input ReadLine returns null and StartsWith throws; LoadThresholdFile
                // catches that and returns false.
                string fl = reader.ReadLine();
                if (!fl.StartsWith("# Pen Discovery Test Threshold Map"))
                {
                    return false;
                }
                // A header that mentions "version" must also contain "CI40"; a header without
                // "version" passes, e.g. "# Pen Discovery Test Threshold Map" alone is accepted.
                if (!fl.Contains("CI40") && fl.Contains("version"))
                {
                    return false; 
                }
                while (!reader.EndOfStream)
                {
                    string line = reader.ReadLine();
                    // The tag line itself is discarded and the next line is consumed as the value
                    // list, so a tag on the last line passes null to NumberListParser.A.
                    if (line.StartsWith("BC/CD/Max"))
                    {
                        BlackCellDensityMax = NumberListParser.A(reader.ReadLine());
                    }
                    else if (line.StartsWith("PT/CD/Max"))
                    {
                        PenTipDensityMax = NumberListParser.A(reader.ReadLine());
                    }
                    else if (line.StartsWith("BC/CS/Max"))
                    {
                        BlackCellSizeMax = NumberListParser.A(reader.ReadLine());
                    }
                    else if (line.StartsWith("PT/CS/Max"))
                    {
                        PenTipSizeMax = NumberListParser.A(reader.ReadLine());
                    }
                    else if (line.StartsWith("BC/CD/Min"))
                    {
                        BlackCellDensityMin = NumberListParser.A(reader.ReadLine());
                    }
                    else if (line.StartsWith("PT/CD/Min"))
                    {
                        PenTipDensityMin = NumberListParser.A(reader.ReadLine());
                    }
                    else if (line.StartsWith("BC/CS/Min"))
                    {
                        BlackCellSizeMin = NumberListParser.A(reader.ReadLine());
                    }
                    else if (line.StartsWith("PT/CS/Min"))
                    {
                        PenTipSizeMin = NumberListParser.A(reader.ReadLine());
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Creates the runner of the pen discovery test
        /// </summary>
        public override WorkerJob CreateProcessor()
        {
            // Passes this settings object itself, not a copy, to the runner.
            return new DiscoveryTest2(this);
        }

        public override void ReadXmlNode(XmlNode xmlNode)
        {
            // Thresholds come only through LoadThresholdFile; any attempt to read these settings
            // from XML throws.
            throw new NotSupportedException();
        }

        public override void ReadXmlElement(XmlElement xmlElement)
        {
            throw new NotSupportedException();
        }
    }
}
