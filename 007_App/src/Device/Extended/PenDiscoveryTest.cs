/*
 * Pen discovery check that holds eight threshold arrays, max and min for BC and PT on the CD and
 * CS sides. These arrays are filled from an encrypted threshold map. LoadFile hashes a .csvs file
 * with MD5, decrypts it with TripleDES and hands the plain text to LoadStream. LoadStream checks
 * the header and replaces each array named by a label line with the numbers on the line after it.
 * CreateJob wraps the check in a DiscoveryTest job.
 */
using System;
using System.Linq;
using System.Text;
using System.IO;
using System.Xml;
using System.Windows.Forms;
using System.Data;
using System.Security.Cryptography;

using Hardware.Layouts;
using ChannelProfiles;
using App.FlashImage;
using Capture;
using CheckFramework;

namespace Device.Extended
{
    internal class PenDiscoveryTest : CheckBase
    {
        /// <summary>
        /// These are the starting lengths only; an array loaded from a file takes whatever
        /// NumberListParser returns.
        /// </summary>
        private const int CdSize = 18;
        private const int CsSize = 32;
        private ushort[] bcCdMax = new ushort[CdSize];
        private ushort[] ptCdMax = new ushort[CdSize];
        private ushort[] bcCsMax = new ushort[CsSize];
        private ushort[] ptCsMax = new ushort[CsSize];
        private ushort[] bcCdMin = new ushort[CdSize];
        private ushort[] ptCdMin = new ushort[CdSize];
        private ushort[] bcCsMin = new ushort[CsSize];
        private ushort[] ptCsMin = new ushort[CsSize];
        /// <summary>
        /// Lowercase hex MD5 of the last .csvs file read, 32 characters long; it stays null until
        /// LoadFile hashes a file.
        /// </summary>
        private string fileHash;
        /// <summary>
        /// Returns bcCdMax, the BC/CD/Max array. Because it is declared with new, it hides the
        /// inherited GetDefinition.
        /// </summary>
        public new ushort[] GetDefinition()
        {
            return bcCdMax;
        }
        /// <summary>
        /// The setters are private, so only LoadStream replaces the arrays. The getters return the
        /// field itself, so writing into a returned array changes this check.
        /// </summary>
        private void BcCdMax(ushort[] t)
        {
            bcCdMax = t;
        }
        public ushort[] PtCdMax()
        {
            return ptCdMax;
        }
        private void PtCdMax(ushort[] t)
        {
            ptCdMax = t;
        }
        public ushort[] BcCsMax()
        {
            return bcCsMax;
        }
        private void BcCsMax(ushort[] t)
        {
            bcCsMax = t;
        }
        public ushort[] PtCsMax()
        {
            return ptCsMax;
        }
        private void PtCsMax(ushort[] t)
        {
            ptCsMax = t;
        }
        public ushort[] BcCdMin()
        {
            return bcCdMin;
        }
        private void BcCdMin(ushort[] t)
        {
            bcCdMin = t;
        }
        public ushort[] PtCdMin()
        {
            return ptCdMin;
        }
        private void PtCdMin(ushort[] t)
        {
            ptCdMin = t;
        }
        public ushort[] BcCsMin()
        {
            return bcCsMin;
        }
        private void BcCsMin(ushort[] t)
        {
            bcCsMin = t;
        }
        public ushort[] PtCsMin()
        {
            return ptCsMin;
        }
        private void PtCsMin(ushort[] t)
        {
            ptCsMin = t;
        }
        public string FileHash()
        {
            return fileHash;
        }
        private void FileHash(string t)
        {
            fileHash = t;
        }
        /// <summary>
        /// Defaults to the name DiscoveryTest and to u false, and passes ErrorCode.ThresholdFail to
        /// CheckBase; every array starts zero-filled.
        /// </summary>
        public PenDiscoveryTest(string t = "DiscoveryTest", bool u = false)
            : base(t, true, u, ErrorCode.ThresholdFail)
        {
            Array.Clear(GetDefinition(), 0, GetDefinition().Length);
            Array.Clear(PtCdMax(), 0, PtCdMax().Length);
            Array.Clear(BcCsMax(), 0, BcCsMax().Length);
            Array.Clear(PtCsMax(), 0, PtCsMax().Length);
            Array.Clear(BcCdMin(), 0, BcCdMin().Length);
            Array.Clear(PtCdMin(), 0, PtCdMin().Length);
            Array.Clear(BcCsMin(), 0, BcCsMin().Length);
            Array.Clear(PtCsMin(), 0, PtCsMin().Length);
        }

        /// <summary>
        /// Clone gives the copy its own arrays, so writing into an array from one check does not
        /// change the other; the hash string is shared.
        /// </summary>
        public PenDiscoveryTest(PenDiscoveryTest t)
            : base(t)
        {
            bcCdMax = (ushort[])t.bcCdMax.Clone();
            ptCdMax = (ushort[])t.ptCdMax.Clone();
            bcCsMax = (ushort[])t.bcCsMax.Clone();
            ptCsMax = (ushort[])t.ptCsMax.Clone();
            bcCdMin = (ushort[])t.bcCdMin.Clone();
            ptCdMin = (ushort[])t.ptCdMin.Clone();
            bcCsMin = (ushort[])t.bcCsMin.Clone();
            ptCsMin = (ushort[])t.ptCsMin.Clone();
            fileHash = t.fileHash;
        }
        /// <summary>
        /// 讀入.csvs檔, 解密並計算md5
        /// </summary>
        public bool LoadFile(string t, bool u = false)
        {
            // Only .csvs names, in any letter case, are read; any other path returns true with
            // nothing loaded.
            if (t.EndsWith(".csvs", StringComparison.OrdinalIgnoreCase))
            {
                // tripleDES
                TripleDESCryptoServiceProvider tripleDES = new TripleDESCryptoServiceProvider();
                // This provider only carries the key and IV; decryption below runs through a
                // separate TripleDES instance.
                tripleDES.Key = CryptoKeys.TripleDesKey;
                tripleDES.IV = CryptoKeys.TripleDesIV;

                try
                {
                    using (FileStream hashStream = File.OpenRead(t))
                    {
                        if (hashStream != null)
                        {
                            // Hashes the encrypted bytes as stored, before decryption, so FileHash
                            // is set even when the content later fails to load.
                            hashStream.Seek(0, SeekOrigin.Begin);
                            MD5 md5 = MD5.Create();
                            byte[] mdc = md5.ComputeHash(hashStream);
                            hashStream.Seek(0, SeekOrigin.Begin);
                            StringBuilder st = new StringBuilder();
                            // Each byte becomes two lowercase hex digits, so 0x0A gives "0a" and
                            // the 16 MD5 bytes give 32 characters.
                            foreach (byte b in mdc)
                                st.Append(b.ToString("x2"));
                            FileHash(st.ToString());
                        }
                    }

                    using (FileStream fileStream = File.OpenRead(t))
                    {
                        using (TripleDES triDes = TripleDES.Create())
                        {
                            using (CryptoStream cryptoStream = new CryptoStream(fileStream, triDes.CreateDecryptor(tripleDES.Key, tripleDES.IV), CryptoStreamMode.Read))
                            {
                                using (StreamReader reader = new StreamReader(cryptoStream))
                                {
                                    string content = reader.ReadToEnd();
                                    // The decrypted text is turned back into ASCII bytes so that
                                    // LoadStream can read it as a stream.
                                    MemoryStream data = new MemoryStream(Encoding.ASCII.GetBytes(content));
                                    if (!LoadStream(data))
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
                    // Any exception, such as a missing file or a decryption error, makes LoadFile
                    // return false; arrays already replaced before the failure stay replaced.
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// 實際讀入.csv檔
        /// </summary>
        private bool LoadStream(Stream t)
        {

            using (StreamReader reader = new StreamReader(t))
            {
                string header = reader.ReadLine();

                // The first line must start with the map title and also contain TM40, or nothing
                // is loaded. On an empty stream, ReadLine gives null and this call throws, which
                // LoadFile turns into false.
                if (!header.StartsWith("# Pen Discovery Test Threshold Map"))
                {
                    return false;
                }

                if (!header.Contains("TM40"))
                {
                    return false;
                }
                // Labels are matched by prefix in any order, and the line after a label is taken
                // as its number list. Other lines are skipped. A repeated label overwrites the
                // earlier array, and a missing label leaves that array as it was.
                while (!reader.EndOfStream)
                {
                    string line = reader.ReadLine();

                    if (line.StartsWith("BC/CD/Max"))
                    {
                        BcCdMax(NumberListParser.Parse(reader.ReadLine()));
                    }
                    else if (line.StartsWith("PT/CD/Max"))
                    {
                        PtCdMax(NumberListParser.Parse(reader.ReadLine()));
                    }
                    else if (line.StartsWith("BC/CS/Max"))
                    {
                        BcCsMax(NumberListParser.Parse(reader.ReadLine()));
                    }
                    else if (line.StartsWith("PT/CS/Max"))
                    {
                        PtCsMax(NumberListParser.Parse(reader.ReadLine()));
                    }
                    else if (line.StartsWith("BC/CD/Min"))
                    {
                        BcCdMin(NumberListParser.Parse(reader.ReadLine()));
                    }
                    else if (line.StartsWith("PT/CD/Min"))
                    {
                        PtCdMin(NumberListParser.Parse(reader.ReadLine()));
                    }
                    else if (line.StartsWith("BC/CS/Min"))
                    {
                        BcCsMin(NumberListParser.Parse(reader.ReadLine()));
                    }
                    else if (line.StartsWith("PT/CS/Min"))
                    {
                        PtCsMin(NumberListParser.Parse(reader.ReadLine()));
                    }
                }

            }



            return true;
        }


        public override WorkerJob CreateJob()
        {
            return new DiscoveryTest(this);
        }

        public override void LoadXmlSettings(XmlNode t)
        {
        }

        public override void SaveXmlSettings(XmlElement t)
        {
        }
    }
}
