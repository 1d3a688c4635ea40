/*
 * Holds eight threshold-map arrays, a Max and a Min for BC and PT in both a CD and a CS form, plus
 * a checksum, and fills them from a map file. For a .csvs file, LoadFile first takes an MD5 of the
 * stored bytes. It then decrypts the file with TripleDES and passes the plain text to readMAP.
 * readMAP checks the header and then reads label lines, each followed by one row that
 * RowParser.ParseHexRow turns into an array. The copy constructor clones every array, so a copy
 * can be changed without touching its source.
 */
using System;
using System.IO;
using System.Text;
using System.Security.Cryptography;
using System.Xml;
using App.ParameterLinks;
using App.Sweep;
using Axis.Config;
using B;
using C;

namespace PenSync {
    class DiscoveryTest : SyncTestBase {

        #region Properties

        /// <summary>
        /// Setters are private, so only this class swaps the arrays, but the getters hand out the
        /// live array, so callers can still change its elements.
        /// </summary>
        public ushort[] BcCdMax { get { return bcCdMax; } private set { bcCdMax = value; } }
        public ushort[] PtCdMax { get { return ptCdMax; } private set { ptCdMax = value; } }
        public ushort[] BcCsMax { get { return bcCsMax; } private set { bcCsMax = value; } }
        public ushort[] PtCsMax { get { return ptCsMax; } private set { ptCsMax = value; } }
        public ushort[] BcCdMin { get { return bcCdMin; } private set { bcCdMin = value; } }
        public ushort[] PtCdMin { get { return ptCdMin; } private set { ptCdMin = value; } }
        public ushort[] BcCsMin { get { return bcCsMin; } private set { bcCsMin = value; } }
        public ushort[] PtCsMin { get { return ptCsMin; } private set { ptCsMin = value; } }

        /// <summary>
        /// Holds the MD5 of the raw .csvs bytes as lowercase hex. It is null until such a file is
        /// loaded and is kept even if parsing fails afterwards.
        /// </summary>
        public string Checksum { get { return checksum; } private set { checksum = value; } }

        #endregion

        #region Fields

        /// <summary>
        /// CD arrays start with 11 entries and CS arrays with 20, but readMAP replaces arrays
        /// wholesale, so after a load each length is whatever ParseHexRow returned.
        /// </summary>
        private const int THRESHOLDMAP_ARRAY_SIZE = 11;
        private const int THRESHOLDMAP_ARRAY_SIZE_CS = 20;

        ushort[] bcCdMax = new ushort[THRESHOLDMAP_ARRAY_SIZE];
        ushort[] ptCdMax = new ushort[THRESHOLDMAP_ARRAY_SIZE];
        ushort[] bcCsMax = new ushort[THRESHOLDMAP_ARRAY_SIZE_CS];
        ushort[] ptCsMax = new ushort[THRESHOLDMAP_ARRAY_SIZE_CS];
        ushort[] bcCdMin = new ushort[THRESHOLDMAP_ARRAY_SIZE];
        ushort[] ptCdMin = new ushort[THRESHOLDMAP_ARRAY_SIZE];
        ushort[] bcCsMin = new ushort[THRESHOLDMAP_ARRAY_SIZE_CS];
        ushort[] ptCsMin = new ushort[THRESHOLDMAP_ARRAY_SIZE_CS];
        string checksum;

        #endregion

        #region Constructors
        /// <summary>
        /// strID and bCSNeeded default to "DiscoveryTest" and false and are passed on with true and
        /// PenMode.Default. After the clears, every threshold is zero until a map is loaded.
        /// </summary>
        public DiscoveryTest(string strID = "DiscoveryTest",  bool bCSNeeded = false) : base(strID, true, bCSNeeded, PenMode.Default) {

            Array.Clear(this.BcCdMax, 0, this.BcCdMax.Length);
            Array.Clear(this.PtCdMax, 0, this.PtCdMax.Length);
            Array.Clear(this.BcCsMax, 0, this.BcCsMax.Length);
            Array.Clear(this.PtCsMax, 0, this.PtCsMax.Length);
            Array.Clear(this.BcCdMin, 0, this.BcCdMin.Length);
            Array.Clear(this.PtCdMin, 0, this.PtCdMin.Length);
            Array.Clear(this.BcCsMin, 0, this.BcCsMin.Length);
            Array.Clear(this.PtCsMin, 0, this.PtCsMin.Length);
        }

        /// <summary>
        /// Clone gives each array its own storage, so editing thresholds on the copy leaves the
        /// source untouched; the checksum string is shared, and strings are immutable.
        /// </summary>
        public DiscoveryTest(DiscoveryTest discoveryTest) : base(discoveryTest) {
            bcCdMax = (ushort[])discoveryTest.bcCdMax.Clone(); ptCdMax = (ushort[])discoveryTest.ptCdMax.Clone(); bcCsMax = (ushort[])discoveryTest.bcCsMax.Clone(); ptCsMax = (ushort[])discoveryTest.ptCsMax.Clone();
            bcCdMin = (ushort[])discoveryTest.bcCdMin.Clone(); ptCdMin = (ushort[])discoveryTest.ptCdMin.Clone(); bcCsMin = (ushort[])discoveryTest.bcCsMin.Clone(); ptCsMin = (ushort[])discoveryTest.ptCsMin.Clone();
            checksum = discoveryTest.checksum;
        }

        /// <summary>
        /// For .csvs, the file is opened twice: once to hash the stored bytes and once to decrypt
        /// and parse them.
        /// </summary>
        public bool LoadFile(string filter, bool state = false) {
            state = false;
            if (filter.EndsWith(".csv", StringComparison.OrdinalIgnoreCase) && state != false) {
                using (var stream = File.OpenRead(filter)) {
                    if (!readMAP(stream)) {
                        return false;
                    }
                }
            } else if (filter.EndsWith(".csvs", StringComparison.OrdinalIgnoreCase)) {
                //decryption key and iv
                TripleDESCryptoServiceProvider tdes = new TripleDESCryptoServiceProvider();
                // The decryptor below is built from this Key and IV from CipherSettings, not from
                // the random key of the TripleDES instance it is created on.
                tdes.Key = CipherSettings.Key;
                tdes.IV = CipherSettings.IV;
                try {
                    using (var stream = File.OpenRead(filter)) {
                        if (stream != null) {
                            stream.Seek(0, SeekOrigin.Begin);
                            // The hash covers the encrypted file as stored, so the same map
                            // encrypted differently yields a different checksum.
                            byte[] checksum = MD5.Create().ComputeHash(stream);
                            stream.Seek(0, SeekOrigin.Begin);

                            var builder = new StringBuilder();
                            foreach (byte b in checksum) {
                                // Format "x2" gives two lowercase hex digits per byte, so byte
                                // 0x0A becomes "0a" and the 16-byte MD5 becomes 32 characters.
                                builder.Append(b.ToString("x2"));
                            }
                            this.Checksum = builder.ToString();
                        }
                    }
                    // The hashing stream was disposed at the end of the block above, so the file
                    // is opened again here for decryption.
                    using (var fileStream = File.OpenRead(filter))
                    {
                        using (var aes = TripleDES.Create())
                        {
                            // create the decrypt
                            using (var cryptoStream = new CryptoStream(fileStream, aes.CreateDecryptor(tdes.Key, tdes.IV), CryptoStreamMode.Read))
                            {
                                // wrap the crypto in a TextReader of some kind
                                using (var reader = new StreamReader(cryptoStream))
                                {
                                    string decryptedMessage = reader.ReadToEnd();
                                    // Encoding as ASCII turns any character outside ASCII into
                                    // '?'. readMAP gets a fresh stream positioned at its start,
                                    // and it disposes that stream.
                                    MemoryStream stream = new MemoryStream(Encoding.ASCII.GetBytes(decryptedMessage));
                                    if (!readMAP(stream))
                                    {
                                        return false;
                                    }
                                }
                            }
                        }
                    }
                }
                catch (Exception e)
                {
                    // Any exception ends the load with false, whether from a missing file, a
                    // CryptographicException from a wrong key or bad padding, or an error in
                    // readMAP. Arrays assigned before the failure keep their new rows.
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Disposing the StreamReader also closes the stream that was passed in, so callers cannot
        /// reuse it.
        /// </summary>
        private bool readMAP(Stream filter) {
            //open threshold map
            using (StreamReader sr = new StreamReader(filter)) {
                // On an empty stream, header is null and StartsWith throws; in the .csvs path,
                // LoadFile's catch turns that exception into false.
                string header = sr.ReadLine();
                if (!(header.StartsWith("# Pen Discovery Test Threshold Map"))) {
                    return false;
                } else if (!header.Contains("CI40") && header.Contains("version")) {
                    return false;
                } else {

                    // Each label consumes the following line as its data row. Lines matching no
                    // label are skipped, a repeated label overwrites the earlier row, and an
                    // absent label leaves that array as it was.
                    while (!sr.EndOfStream) {
                        string line = sr.ReadLine();
                        // Labels are matched by prefix, so any text after the label on the same
                        // line is ignored.
                        if (line.StartsWith("BC/CD/Max")) {
                            this.BcCdMax = RowParser.ParseHexRow(sr.ReadLine());
                        } else if (line.StartsWith("PT/CD/Max")) {
                            this.PtCdMax = RowParser.ParseHexRow(sr.ReadLine());
                        } else if (line.StartsWith("BC/CS/Max")) {
                            this.BcCsMax = RowParser.ParseHexRow(sr.ReadLine());
                        } else if (line.StartsWith("PT/CS/Max")) {
                            this.PtCsMax = RowParser.ParseHexRow(sr.ReadLine());
                        } else if (line.StartsWith("BC/CD/Min")) {
                            this.BcCdMin = RowParser.ParseHexRow(sr.ReadLine());
                        } else if (line.StartsWith("PT/CD/Min")) {
                            this.PtCdMin = RowParser.ParseHexRow(sr.ReadLine());
                        } else if (line.StartsWith("BC/CS/Min")) {
                            this.BcCsMin = RowParser.ParseHexRow(sr.ReadLine());
                        } else if (line.StartsWith("PT/CS/Min")) {
                            this.PtCsMin = RowParser.ParseHexRow(sr.ReadLine());
                        }
                    }
                    return true;
                }
            }
        }

        #endregion
        public override IMapView CreateRunner() {
            return new o(this);
        }

        #region ReadXML

        /// <summary>
        /// Both XML hooks are empty and do not call the base, so applying XML changes none of the
        /// thresholds or the checksum.
        /// </summary>
        public override void ApplyXmlNode (XmlNode node) {
        }
        public override void ApplyXmlElement(XmlElement node) {
        }

        #endregion
    }
}
