/*
 * Holds the limit tables for the discovery check and fills them from an encrypted limits file.
 * LoadSettingsFile first hashes the raw file bytes with MD5 and keeps the hex digest. It then
 * reopens the file, decrypts it with Triple DES using the key and IV from CryptoKeys, and hands
 * the text to ParseStream. ParseStream checks the header line, then for each recognised label
 * replaces one of eight tables with the numbers on the following line. Factory passes the loaded
 * object to a DiscoveryTest job, which reads the tables through the getters.
 */
using System;
using System.Text;
using System.Xml;
using System.IO;
using System.Security.Cryptography;
using Acquisition;
using Adapters;
using App.FlashImage;
using App.Sync;
using Capture;
using ChannelProfiles;


namespace ElectrodeChecks
{
    class DiscoveryThresholdTest : CheckBase
    {
        /// <summary>
        /// Length of each CD table before any file is loaded; a loaded line replaces the table with
        /// whatever array the parser returns.
        /// </summary>
        const int NUM_PARAMS = 11;
        /// <summary>
        /// Length of each CS table before any file is loaded.
        /// </summary>
        const int NUM_SAMPLES = 20;

        /// <summary>
        /// Returns the BC/CD/Max table. The new modifier hides an inherited Settings rather than
        /// overriding it, so a call through a base-class reference binds to the inherited member.
        /// </summary>
        public new ushort[] Settings() { return m_BCmaxCD; }
        /// <summary>
        /// Setters are private, so the tables change only through ParseStream. Each setter swaps
        /// the array reference, so an array handed out earlier by a getter keeps its old values.
        /// </summary>
        private void SetBcCdMaxTable(ushort[] value) { m_BCmaxCD = value; }
        public ushort[] GetPtCdMaxTable() { return m_PTmaxCD; }
        private void SetPtCdMaxTable(ushort[] value) { m_PTmaxCD = value; }
        public ushort[] GetBcCsMaxTable() { return m_BCmaxCS; }
        private void SetBcCsMaxTable(ushort[] value) { m_BCmaxCS = value; }
        public ushort[] GetPtCsMaxTable() { return m_PTmaxCS; }
        private void SetPtCsMaxTable(ushort[] value) { m_PTmaxCS = value; }
        public ushort[] GetBcCdMinTable() { return m_BCminCD; }
        private void SetBcCdMinTable(ushort[] value) { m_BCminCD = value; }
        public ushort[] GetPtCdMinTable() { return m_PTminCD; }
        private void SetPtCdMinTable(ushort[] value) { m_PTminCD = value; }
        public ushort[] GetBcCsMinTable() { return m_BCminCS; }
        private void SetBcCsMinTable(ushort[] value) { m_BCminCS = value; }
        public ushort[] GetPtCsMinTable() { return m_PTminCS; }
        private void SetPtCsMinTable(ushort[] value) { m_PTminCS = value; }
        /// <summary>
        /// Lowercase hex MD5 of the last .csvs file opened, or null if none has been opened.
        /// </summary>
        public string GetFileHash() { return m_file_md5; }
        private void SetFileHash(string value) { m_file_md5 = value; }

        private ushort[] m_BCminCD = new ushort[NUM_PARAMS];
        private ushort[] m_BCminCS = new ushort[NUM_SAMPLES];
        private ushort[] m_BCmaxCD = new ushort[NUM_PARAMS];
        private ushort[] m_BCmaxCS = new ushort[NUM_SAMPLES];
        private ushort[] m_PTminCD = new ushort[NUM_PARAMS];
        private ushort[] m_PTminCS = new ushort[NUM_SAMPLES];
        private ushort[] m_PTmaxCD = new ushort[NUM_PARAMS];
        private ushort[] m_PTmaxCS = new ushort[NUM_SAMPLES];
        private string m_file_md5;

        /// <summary>
        /// Defaults to disabled, while the single-point and small-area settings default to enabled.
        /// The clears leave every table all zero until a file is loaded.
        /// </summary>
        public DiscoveryThresholdTest(string name = "DiscoveryTest", bool enabled = false)
        : base(name, true, enabled, LineMode.C_LINE)
        {
            Array.Clear(Settings(), 0, Settings().Length); Array.Clear(GetPtCdMaxTable(), 0, GetPtCdMaxTable().Length); Array.Clear(GetBcCsMaxTable(), 0, GetBcCsMaxTable().Length); Array.Clear(GetPtCsMaxTable(), 0, GetPtCsMaxTable().Length);
            Array.Clear(GetBcCdMinTable(), 0, GetBcCdMinTable().Length); Array.Clear(GetPtCdMinTable(), 0, GetPtCdMinTable().Length); Array.Clear(GetBcCsMinTable(), 0, GetBcCsMinTable().Length); Array.Clear(GetPtCsMinTable(), 0, GetPtCsMinTable().Length);
        }

        /// <summary>
        /// Clones every table so the copy and the source never share an array, and element writes
        /// through one object's getters do not reach the other. The hash string is immutable and is
        /// shared as is.
        /// </summary>
        public DiscoveryThresholdTest(DiscoveryThresholdTest p)
            : base(p)
        {
            m_BCminCD = (ushort[])p.m_BCminCD.Clone(); m_BCminCS = (ushort[])p.m_BCminCS.Clone(); m_BCmaxCD = (ushort[])p.m_BCmaxCD.Clone(); m_BCmaxCS = (ushort[])p.m_BCmaxCS.Clone();
            m_PTminCD = (ushort[])p.m_PTminCD.Clone(); m_PTminCS = (ushort[])p.m_PTminCS.Clone(); m_PTmaxCD = (ushort[])p.m_PTmaxCD.Clone(); m_PTmaxCS = (ushort[])p.m_PTmaxCS.Clone();
            m_file_md5 = p.m_file_md5;
        }

        /// <summary>
        /// Returns true without reading anything when the path does not end in .csvs (any case).
        /// For .csvs files it returns false if the header check fails or if any exception is thrown
        /// while opening, hashing, decrypting or parsing, so a missing file gives false. A null
        /// path throws, since EndsWith runs before the try.
        /// </summary>
        public bool LoadSettingsFile(string thresholdLimitsFile, bool enableCIM = false)
        {
            if (thresholdLimitsFile.EndsWith(".csvs", StringComparison.OrdinalIgnoreCase))
            {
                // Only the Key and IV of this provider are used; the decryptor itself comes from
                // TripleDES.Create below.
                TripleDESCryptoServiceProvider des = new TripleDESCryptoServiceProvider();
                {
                    des.Key = CryptoKeys.Key;
                    des.IV = CryptoKeys.IV;
                }
                try
                {
                    using (FileStream inputfile = File.OpenRead(thresholdLimitsFile))
                    {
                        if (inputfile != null)
                        {
                            inputfile.Seek(0, SeekOrigin.Begin);
                            // The digest covers the encrypted bytes as stored on disk, not the
                            // decrypted text. It is recorded before decryption, so it is set even
                            // when parsing later fails.
                            byte[] MD5 = System.Security.Cryptography.MD5.Create().ComputeHash(inputfile);
                            inputfile.Seek(0, SeekOrigin.Begin);
                            // Create a new Stringbuilder to collect the bytes and create a string.
                            StringBuilder sBuilder = new StringBuilder();
                            // Loop through each byte of the hashed data and format each one as a hexadecimal string.
                            foreach (byte t in MD5)
                            {
                                // x2 gives two lowercase digits per byte, zero-padded: 0x0A
                                // becomes "0a", so the 16-byte digest becomes 32 characters.
                                sBuilder.Append(t.ToString("x2"));
                            }
                            SetFileHash(sBuilder.ToString());
                        };
                    }
                    // A second, fresh stream feeds the decryptor from the start of the file.
                    using (FileStream filename = File.OpenRead(thresholdLimitsFile))    //读二进制文件
                    {
                        using (TripleDES vhkey = TripleDES.Create())
                        {
                            using (CryptoStream fileStream = new CryptoStream(filename, vhkey.CreateDecryptor(des.Key, des.IV), CryptoStreamMode.Read))
                            {
                                using (StreamReader cryptoStreamReader = new StreamReader(fileStream))
                                {
                                    // The whole decrypted text is read into memory, then
                                    // re-encoded as ASCII for ParseStream; any non-ASCII character
                                    // becomes '?'.
                                    string inteceptedMessage = cryptoStreamReader.ReadToEnd();
                                    MemoryStream ms = new MemoryStream(Encoding.ASCII.GetBytes(inteceptedMessage));
                                    if (ParseStream(ms) == false)
                                        return false;
                                }
                            }
                        }
                    }
                }
                catch (Exception e)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Each line after the header that starts with one of the eight labels causes the next line
        /// to be consumed and parsed as that table's values, so a values line is never itself
        /// tested as a label. Unrecognised lines are skipped. A label seen twice keeps its last
        /// values, and labels absent from the file leave their previous tables in place.
        /// </summary>
        bool ParseStream(Stream stream)
        {
            using (StreamReader sr = new StreamReader(stream))
            {
                // An empty stream makes line null, and StartsWith then throws; LoadSettingsFile
                // catches that and returns false.
                String line = sr.ReadLine();

                if (!line.StartsWith("# Pen Discovery Test Threshold Map"))
                    return false;
                // Case-sensitive: a header "...Threshold Map version X" is rejected, while one
                // with no lowercase "version" passes whatever else it says.
                if (!line.Contains("CI40") && line.Contains("version"))
                    return false;
                while (!sr.EndOfStream)
                {
                    String input = sr.ReadLine();
                    if (input.StartsWith("BC/CD/Min"))
                        SetBcCdMinTable(NumberListParser.Read_xml_tag(sr.ReadLine()));
                    else if (input.StartsWith("PT/CD/Min"))
                        SetPtCdMinTable(NumberListParser.Read_xml_tag(sr.ReadLine()));
                    else if (input.StartsWith("BC/CS/Min"))
                        SetBcCsMinTable(NumberListParser.Read_xml_tag(sr.ReadLine()));
                    else if (input.StartsWith("PT/CS/Min"))
                        SetPtCsMinTable(NumberListParser.Read_xml_tag(sr.ReadLine()));
                    else if (input.StartsWith("BC/CD/Max"))
                        SetBcCdMaxTable(NumberListParser.Read_xml_tag(sr.ReadLine()));
                    else if (input.StartsWith("PT/CD/Max"))
                        SetPtCdMaxTable(NumberListParser.Read_xml_tag(sr.ReadLine()));
                    else if (input.StartsWith("BC/CS/Max"))
                        SetBcCsMaxTable(NumberListParser.Read_xml_tag(sr.ReadLine()));
                    else if (input.StartsWith("PT/CS/Max"))
                        SetPtCsMaxTable(NumberListParser.Read_xml_tag(sr.ReadLine()));
                }
                return true;
            }
        }

        /// <summary>
        /// The job receives this object itself, not a copy.
        /// </summary>
        public override WorkerJob Factory()
        { return new DiscoveryTest(this); }

        /// <summary>
        /// Both XML methods are empty, so the tables and hash come only from LoadSettingsFile or
        /// the copy constructor.
        /// </summary>
        public override void ReadXml(XmlNode n) { }
        public override void WriteXml(XmlElement n) { }

    }
}
