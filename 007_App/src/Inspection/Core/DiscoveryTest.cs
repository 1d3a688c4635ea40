/*
 * Test item that holds eight threshold tables, a Max and a Min table for each of four pattern
 * labels, and loads them from a threshold map file. LoadThresholds opens a .csvs file, stores its
 * MD5 digest in FilePath, decrypts it with TripleDES and passes the plain text to ParseThresholds.
 * ParseThresholds checks the header line, then fills each table from the row that follows its
 * label. CreateRunner hands the loaded test to a DiscoveryRunner.
 */
using System;
using System.Linq;
using System.Text;
using System.IO;
using System.Security.Cryptography;
using App.Sweep;
using App.Monitor;
using DeviceAccess;
using Inspection.Tests;
using System.Xml;

namespace Inspection.Core
{
    class DiscoveryTest : TestBase
    {
        /// <summary>
        /// The CD tables start with 11 values and the CS tables with 20; these sizes fix only the
        /// initial arrays, because loading replaces each array with whatever RowParser.ParseHexRow
        /// returns, unchecked against these constants.
        /// </summary>
        private const int CdPointCount = 11;

        /// <summary>
        /// All eight tables start zero-filled and stay so until a map row for them is parsed.
        /// </summary>
        private ushort[] bcCdMax = new ushort[CdPointCount];

        private ushort[] ptCdMax = new ushort[CdPointCount];

        private const int CsPointCount = 20;

        private ushort[] bcCsMax = new ushort[CsPointCount];

        private ushort[] ptCsMax = new ushort[CsPointCount];

        private ushort[] bcCdMin = new ushort[CdPointCount];

        private ushort[] ptCdMin = new ushort[CdPointCount];

        private ushort[] bcCsMin = new ushort[CsPointCount];

        private ushort[] ptCsMin = new ushort[CsPointCount];

        /// <summary>
        /// Set by LoadThresholds to the 32-character lowercase hex MD5 digest of the .csvs file it
        /// opened, and copied unchanged by the copy constructor.
        /// </summary>
        private string filePath;

        /// <summary>
        /// Setters are private, so outside code can read and change elements, but only this class
        /// replaces the arrays themselves.
        /// </summary>
        public ushort[] BcCdMax
        {
            get { return bcCdMax; }
            private set { bcCdMax = value; }
        }

        public ushort[] PtCdMax
        {
            get { return ptCdMax; }
            private set { ptCdMax = value; }
        }

        public ushort[] BcCsMax
        {
            get { return bcCsMax; }
            private set { bcCsMax = value; }
        }

        public ushort[] PtCsMax
        {
            get { return ptCsMax; }
            private set { ptCsMax = value; }
        }

        public ushort[] BcCdMin
        {
            get { return bcCdMin; }
            private set { bcCdMin = value; }
        }

        public ushort[] PtCdMin
        {
            get { return ptCdMin; }
            private set { ptCdMin = value; }
        }

        public ushort[] BcCsMin
        {
            get { return bcCsMin; }
            private set { bcCsMin = value; }
        }

        public ushort[] PtCsMin
        {
            get { return ptCsMin; }
            private set { ptCsMin = value; }
        }

        public string FilePath
        {
            get { return filePath; }
            private set { filePath = value; }
        }


        /**
            *@brief:=====> Initial already setting on test item update to class
            */
        public DiscoveryTest(string name = "DiscoveryTest", bool enabled = false)
            : base(name, true, enabled, BusStatus.bad)
        {
            /**
            * There are 8 patterns
            * BC/CD:=====>Black Center/Center White Diamond
            * PT/CD:=====>PT Center/Center White Diamond
            * BC/CS:=====>Black Center/Center White Square
            * PT/CS:=====>PT Center/Center White Square
            * Max:=====>Lighter
            * Min:=====>Darker
            */
            Array.Clear(BcCdMax, 0, this.BcCdMax.Length);
            Array.Clear(PtCdMax, 0, this.PtCdMax.Length);
            Array.Clear(BcCsMax, 0, this.BcCsMax.Length);
            Array.Clear(PtCsMax, 0, this.PtCsMax.Length);
            Array.Clear(BcCdMin, 0, this.BcCdMin.Length);
            Array.Clear(PtCdMin, 0, this.PtCdMin.Length);
            Array.Clear(BcCsMin, 0, this.BcCsMin.Length);
            Array.Clear(PtCsMin, 0, this.PtCsMin.Length);
        }

        /// <summary>
        /// Clones each table so the copy and the source can be edited without affecting each other;
        /// the filePath string is immutable and can be shared.
        /// </summary>
        public DiscoveryTest(DiscoveryTest source)
            : base(source)
        {
            this.bcCdMax = (ushort[])source.bcCdMax.Clone();
            this.ptCdMax = (ushort[])source.ptCdMax.Clone();
            this.bcCsMax = (ushort[])source.bcCsMax.Clone();
            this.ptCsMax = (ushort[])source.ptCsMax.Clone();
            this.bcCdMin = (ushort[])source.bcCdMin.Clone();
            this.ptCdMin = (ushort[])source.ptCdMin.Clone();
            this.bcCsMin = (ushort[])source.bcCsMin.Clone();
            this.ptCsMin = (ushort[])source.ptCsMin.Clone();
            this.filePath = source.filePath;
        }

        /// <summary>
        /// Returns false when parsing fails, and the .csvs branch also turns any exception during
        /// hashing, decryption or reading into false. A path not ending in .csvs leaves the tables
        /// unchanged and still returns true.
        /// </summary>
        public bool LoadThresholds(string path, bool allowPlain = false)
        {
            allowPlain = false;
            if (path.EndsWith(".csv", StringComparison.OrdinalIgnoreCase) && allowPlain != false)
            {
                using (FileStream fileStream = File.OpenRead(path))
                {
                    if (!this.ParseThresholds(fileStream))
                    {
                        return false;
                    }
                }
            }
            else
            {
                if (path.EndsWith(".csvs", StringComparison.OrdinalIgnoreCase))
                {
                    // This provider only carries the Key and IV; the decryptor itself comes from
                    // the TripleDES instance created below.
                    TripleDESCryptoServiceProvider triple_DESCryptoServiceProvider = new TripleDESCryptoServiceProvider
                    {
                        Key = global::C.CipherSettings.Key,
                        IV = global::C.CipherSettings.IV
                    };
                    try
                    {
                        using (FileStream fileStream2 = File.OpenRead(path))
                        {
                            if (fileStream2 != null)
                            {
                                // Hashing reads the stream to its end, so the position is reset
                                // before and after; this stream is then closed and a fresh one is
                                // opened for decryption.
                                fileStream2.Seek(0L, SeekOrigin.Begin);
                                byte[] value = MD5.Create().ComputeHash(fileStream2);
                                fileStream2.Seek(0L, SeekOrigin.Begin);
                                StringBuilder stringBuilder = new StringBuilder();
                                foreach (byte hashByte in value)
                                {
                                    // Each hash byte becomes two lowercase hex digits, for example
                                    // 0x0A gives "0a", so 16 bytes give 32 characters.
                                    stringBuilder.Append(hashByte.ToString("x2"));
                                }
                                this.FilePath = stringBuilder.ToString();
                            }
                        }
                        using (FileStream fileStream3 = File.OpenRead(path))
                        {
                            using (TripleDES tripleDES = TripleDES.Create())
                            {
                                // Decryption happens as the StreamReader pulls bytes, so padding
                                // errors from a wrong key or damaged file can surface during
                                // ReadToEnd and end in the catch as false.
                                using (CryptoStream stream = new CryptoStream(fileStream3, tripleDES.CreateDecryptor(triple_DESCryptoServiceProvider.Key, triple_DESCryptoServiceProvider.IV), CryptoStreamMode.Read))
                                {
                                    using (StreamReader streamReader = new StreamReader(stream))
                                    {
                                        string value2 = streamReader.ReadToEnd();
                                        // The decrypted text is re-encoded as ASCII so
                                        // ParseThresholds can read it as a stream; any non-ASCII
                                        // character becomes '?'.
                                        MemoryStream plainStream = new MemoryStream(Encoding.ASCII.GetBytes(value2));
                                        if (!this.ParseThresholds(plainStream))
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
            }
            return true;
        }

        /// <summary>
        /// Returns false when the first line lacks the map header; otherwise reads to the end and
        /// returns true even if some labels never appear, leaving those tables as they were.
        /// </summary>
        private bool ParseThresholds(Stream stream)
        {
            string header;
            bool result;
            using (StreamReader streamReader = new StreamReader(stream))
            {
                // An empty stream makes ReadLine return null, and StartsWith then throws, which
                // the .csvs caller catches and reports as false.
                header = streamReader.ReadLine();
                if (header.StartsWith("# Pen Discovery Test Threshold Map"))
                {
                    // A header that mentions version is accepted only if it also contains CI40; a
                    // header without version passes this check.
                    if (!header.Contains("CI40") && header.Contains("version"))
                        return false;

                    while (!streamReader.EndOfStream)
                    {
                        // Lines that match no label are skipped; a label seen twice lets the later
                        // row overwrite the earlier one.
                        string line = streamReader.ReadLine();
                        if (line.StartsWith("BC/CD/Max"))
                        {
                            // The data row is the line directly after the label; reading it here
                            // means the loop resumes after that row rather than testing it as a
                            // label.
                            this.BcCdMax = RowParser.ParseHexRow(streamReader.ReadLine());//Max 定義
                        }
                        else if (line.StartsWith("PT/CD/Max"))
                        {
                            this.PtCdMax = RowParser.ParseHexRow(streamReader.ReadLine());
                        }
                        else if (line.StartsWith("BC/CS/Max"))
                        {
                            this.BcCsMax = RowParser.ParseHexRow(streamReader.ReadLine());
                        }
                        else if (line.StartsWith("PT/CS/Max"))
                        {
                            this.PtCsMax = RowParser.ParseHexRow(streamReader.ReadLine());
                        }
                        else if (line.StartsWith("BC/CD/Min"))
                        {
                            this.BcCdMin = RowParser.ParseHexRow(streamReader.ReadLine());
                        }
                        else if (line.StartsWith("PT/CD/Min"))
                        {
                            this.PtCdMin = RowParser.ParseHexRow(streamReader.ReadLine());//Min 定義
                        }
                        else if (line.StartsWith("BC/CS/Min"))
                        {
                            this.BcCsMin = RowParser.ParseHexRow(streamReader.ReadLine());
                        }
                        else if (line.StartsWith("PT/CS/Min"))
                        {
                            this.PtCsMin = RowParser.ParseHexRow(streamReader.ReadLine());
                        }
                    }
                    return true;
                }
                result = false;
            }
            return result;
        }
        /// <summary>
        /// Hands this test, with its tables as loaded, to a new DiscoveryRunner.
        /// </summary>
        public override App.ParameterLinks.IMapView CreateRunner()
        {
            return new Firmware2.DiscoveryRunner(this);
        }

        public override void ReadXmlNode(XmlNode node)
        {
        }

        public override void WriteXmlElement(XmlElement element)
        {
        }

    }
}
