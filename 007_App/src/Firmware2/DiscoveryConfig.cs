/*
 * Holds a discovery test's threshold limits as eight ushort arrays, each a maximum or minimum for
 * one BC/PT and Cd/Cs pairing, plus a map title string. A new instance starts with every array
 * zeroed, and the copy constructor gives the copy its own arrays. LoadFile chooses a path by file
 * extension. For .csvs files it stores an MD5 hex digest of the raw file as the map title,
 * decrypts the file with TripleDES and passes the text to From_File, which checks the header and
 * fills each array from the line after its label.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using App.ParameterLinks;
using App.Sweep;
using ConfigFiles;
using Diagnostics;
using Framing;

namespace Firmware2
{
    class DiscoveryConfig : SyncTestBase
    {
        /// <summary>
        /// Cd arrays start with ROWS (18) entries and Cs arrays with COLS (32). Arrays set later
        /// from a file take whatever length the parser returns, and nothing checks that length
        /// against these sizes.
        /// </summary>
        const int ROWS = 18;
        const int COLS = 32;

        /// <summary>
        /// The new modifier hides an inherited member of the same name, so a caller holding a
        /// SyncTestBase reference reaches the base version. This method returns the array that
        /// SetBcCdMax replaces.
        /// </summary>
        public new ushort[] GetStrategy()
        {
            return _TCBM;
        }
        private void SetBcCdMax(ushort[] value)
        {
            _TCBM = value;
        }
        ushort[] _TCBM = new ushort[ROWS];
        public ushort[] GetBcCdMin()
        {
            return _TCBm;
        }
        private void SetBcCdMin(ushort[] value)
        {
            _TCBm = value;
        }
        ushort[] _TCBm = new ushort[ROWS];
        public ushort[] GetBcCsMax()
        {
            return _TCSM;
        }
        private void SetBcCsMax(ushort[] value)
        {
            _TCSM = value;
        }
        ushort[] _TCSM = new ushort[COLS];
        public ushort[] GetBcCsMin()
        {
            return _TCSm;
        }
        private void SetBcCsMin(ushort[] value)
        {
            _TCSm = value;
        }
        ushort[] _TCSm = new ushort[COLS];
        public ushort[] GetPtCdMax()
        {
            return _PMBM;
        }
        private void SetPtCdMax(ushort[] value)
        {
            _PMBM = value;
        }
        ushort[] _PMBM = new ushort[ROWS];
        public ushort[] GetPtCdMin()
        {
            return _PMBm;
        }
        private void SetPtCdMin(ushort[] value)
        {
            _PMBm = value;
        }
        ushort[] _PMBm = new ushort[ROWS];
        public ushort[] GetPtCsMax()
        {
            return _PMSM;
        }
        private void SetPtCsMax(ushort[] value)
        {
            _PMSM = value;
        }
        ushort[] _PMSM = new ushort[COLS];
        public ushort[] GetPtCsMin()
        {
            return _PMSm;
        }
        private void SetPtCsMin(ushort[] value)
        {
            _PMSm = value;
        }
        ushort[] _PMSm = new ushort[COLS];


        /// <summary>
        /// Returns null until a .csvs load or the copy constructor sets a title.
        /// </summary>
        public string GetMapTitle()
        {
            return _Serial_Number;
        }
        private void SetMapTitle(string value)
        {
            _Serial_Number = value;
        }
        string _Serial_Number;
        public DiscoveryConfig(string n = "DiscoveryTest", bool li = false)
           : base(n, true, li, DiagnosticTag.ushort_e)
        {
            Array.Clear(this.GetStrategy(), 0, this.GetStrategy().Length);
            Array.Clear(this.GetBcCdMin(), 0, this.GetBcCdMin().Length);
            Array.Clear(this.GetBcCsMax(), 0, this.GetBcCsMax().Length);
            Array.Clear(this.GetBcCsMin(), 0, this.GetBcCsMin().Length);

            Array.Clear(this.GetPtCdMax(), 0, this.GetPtCdMax().Length);
            Array.Clear(this.GetPtCdMin(), 0, this.GetPtCdMin().Length);
            Array.Clear(this.GetPtCsMax(), 0, this.GetPtCsMax().Length);
            Array.Clear(this.GetPtCsMin(), 0, this.GetPtCsMin().Length);
        }
        public DiscoveryConfig(DiscoveryConfig c)
            : base(c)
        {
            // Cloning gives this copy its own arrays, so element writes in one instance never show
            // in the other. The title string is shared, since strings cannot change in place.
            SetBcCdMax((ushort[])c.GetStrategy().Clone());
            SetBcCdMin((ushort[])c.GetBcCdMin().Clone());
            SetBcCsMax((ushort[])c.GetBcCsMax().Clone());
            SetBcCsMin((ushort[])c.GetBcCsMin().Clone());
            SetPtCdMax((ushort[])c.GetPtCdMax().Clone());
            SetPtCdMin((ushort[])c.GetPtCdMin().Clone());
            SetPtCsMax((ushort[])c.GetPtCsMax().Clone());
            SetPtCsMin((ushort[])c.GetPtCsMin().Clone());
            SetMapTitle(c.GetMapTitle());
        }

        //returns true if file exists and is valid
        //returns false if there is a problem reading or verifying encrypted file
        public bool LoadFile(string f, bool isEncrypted = false)
        {
            //if file has .csv extension, it has unencrypted thresholds
            isEncrypted = false;
            if (f.EndsWith(".csv", StringComparison.OrdinalIgnoreCase))
            {
                if (isEncrypted == true)
                {
                    using (FileStream fs_o = File.OpenRead(f))
                    {
                        if (From_File(fs_o) == false)
                            return false;
                    }
                }
            }
            //if file has .csvs extension, it has encrypted theshold data
            else if (f.EndsWith(".csvs", StringComparison.OrdinalIgnoreCase))
            {
                // Key and IV come from inherited members. This provider only carries them into
                // CreateDecryptor below, and the TripleDES instance does the decrypting.
                TripleDESCryptoServiceProvider encoder = new TripleDESCryptoServiceProvider()
                {
                    Key = Key,
                    IV = IV
                };
                try
                {
                    using (FileStream fs_o = File.OpenRead(f))
                    {
                        if (fs_o != null)
                        {
                            fs_o.Seek(0, SeekOrigin.Begin);
                            // The digest covers the encrypted bytes as stored, so the title
                            // identifies the exact file that was read.
                            byte[] bytes = MD5.Create().ComputeHash(fs_o);
                            fs_o.Seek(0, SeekOrigin.Begin);
                            StringBuilder sb = new StringBuilder();
                            foreach (byte b in bytes)
                            {
                                // Each of the 16 MD5 bytes becomes two lowercase hex digits, so
                                // byte 0x0A gives "0a" and the title is 32 characters long.
                                sb.Append(b.ToString("x2"));
                            }
                            SetMapTitle(sb.ToString());
                        }
                    }
                    using (FileStream fs = File.OpenRead(f))
                    using (TripleDES des = TripleDES.Create())
                    using (CryptoStream csDecrypt = new CryptoStream(fs, des.CreateDecryptor(encoder.Key, encoder.IV), CryptoStreamMode.Read))
                    using (StreamReader srDecrypt = new StreamReader(csDecrypt))
                    {
                        // The decrypted text is read in full and re-encoded as ASCII, so any
                        // non-ASCII character reaches From_File as '?'.
                        String txt = srDecrypt.ReadToEnd();
                        MemoryStream ms = new MemoryStream(Encoding.ASCII.GetBytes(txt));
                        if (From_File(ms) == false)
                            return false;
                    }
                }
                catch (Exception)
                {
                    // An exception from opening, decrypting with a wrong key or padding, or
                    // parsing returns false. The title may already be set by then, and arrays
                    // filled before the failure keep their new values.
                    return false;
                }
            }
            // Any extension other than .csv or .csvs also reaches this point, with the arrays left
            // unchanged.
            return true;
        }

        public override IMapView CreateReport()
        {
            return new DiscoveryReport(this);
        }

        //returns true if sucessfully read threshold file
        //returns false if unsuccessfully read threshold file
        bool From_File(Stream st)
        {
            // Disposing the reader also disposes the stream it wraps, so the caller's stream is
            // closed once parsing ends.
            using (StreamReader rdr = new StreamReader(st))
            {
                //first line of file needs to follow format of 
                //"# Pen Discovery Test Threshold Map"
                string first_ln = rdr.ReadLine();
                // The first line must both start with the map heading and contain TM40. A bare
                // heading without TM40 returns false before any array is touched.
                if (first_ln.StartsWith("# Pen Discovery Test Threshold Map") == false)
                    return false;
                if (first_ln.Contains("TM40") == false)
                    return false;
                // Lines that match no label are skipped, and a label's value is always the next
                // line. Because matching uses StartsWith, text after a label on the same line is
                // ignored. If a label appears twice, the later row wins.
                while (!rdr.EndOfStream)
                {
                    string stop_searching = rdr.ReadLine();
                    if (stop_searching.StartsWith("BC/CD/Max"))
                    {
                        SetBcCdMax(RowParser.From_Hex_To_Uint(rdr.ReadLine()));
                    }
                    else if (stop_searching.StartsWith("PT/CD/Max"))
                    {
                        SetPtCdMax(RowParser.From_Hex_To_Uint(rdr.ReadLine()));
                    }
                    else if (stop_searching.StartsWith("BC/CS/Max"))
                    {
                        SetBcCsMax(RowParser.From_Hex_To_Uint(rdr.ReadLine()));
                    }
                    else if (stop_searching.StartsWith("PT/CS/Max"))
                    {
                        SetPtCsMax(RowParser.From_Hex_To_Uint(rdr.ReadLine()));
                    }
                    else if (stop_searching.StartsWith("BC/CD/Min"))
                    {
                        SetBcCdMin(RowParser.From_Hex_To_Uint(rdr.ReadLine()));
                    }
                    else if (stop_searching.StartsWith("PT/CD/Min"))
                    {
                        SetPtCdMin(RowParser.From_Hex_To_Uint(rdr.ReadLine()));
                    }
                    else if (stop_searching.StartsWith("BC/CS/Min"))
                    {
                        SetBcCsMin(RowParser.From_Hex_To_Uint(rdr.ReadLine()));
                    }
                    else if (stop_searching.StartsWith("PT/CS/Min"))
                    {
                        SetPtCsMin(RowParser.From_Hex_To_Uint(rdr.ReadLine()));
                    }
                }
            }
            // True only means the header passed, because labels absent from the file leave their
            // arrays as they were.
            return true;
        }
    }
}
