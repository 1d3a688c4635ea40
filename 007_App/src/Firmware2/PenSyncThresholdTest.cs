/*
 * Loads a pen sync test threshold map from an encrypted .csvs file and keeps it as thirty-two
 * lists of UInt16 rows, each reached through its own getter. LoadFile first records an MD5 hex
 * digest of the file as stored on disk, then decrypts it with TripleDES into the fileData memory
 * stream. ParseThresholdMap reads that stream through the shared reader field: a header line is
 * checked, then each section label line is matched to a handler. Each handler fills one list with
 * the 8 or 10 lines that follow the label. CreateRunner hands the loaded instance to a runner.
 */
namespace Firmware2 {

/// <summary>
/// 笔同步测试的阈值表，从阈值文件中读取各通道组的上下限数据。
/// </summary>
internal class PenSyncThresholdTest : global::ConfigFiles.SyncTestBase {
        /// <summary>
        /// Number of lines read after a CD section label versus a CS section label; the parser does
        /// not look for section ends, so these counts must match the file layout exactly.
        /// </summary>
        private const int CdRowCount = 8, CsRowCount = 10;

        /// <summary>
        /// Holds the lowercase hex MD5 digest of the last .csvs file that was opened, not a path:
        /// 16 hash bytes give 32 characters. It stays null until LoadFile gets that far.
        /// </summary>
        private string sourcePath;

        /// <summary>
        /// Decrypted file text re-encoded as ASCII; LoadFile sets it before calling
        /// ParseThresholdMap, which reads it only through reader.
        /// </summary>
        private global::System.IO.MemoryStream fileData;

        /// <summary>
        /// Shared by ParseThresholdMap and the row readers: the handlers take no arguments and pull
        /// their lines from this field. It therefore has to be positioned just after a section
        /// label when a handler runs.
        /// </summary>
        private global::System.IO.StreamReader reader;

        /// <summary>
        /// Each getter returns the live list, not a copy, so a caller sees rows replaced by a later
        /// LoadFile and any change the caller makes is visible to this object.
        /// </summary>
        public global::System.Collections.Generic.List<global::System.UInt16[]> BcTxCdMaxRows() {
            return bcTxCdMax;
        }

        public global::System.Collections.Generic.List<global::System.UInt16[]> PtTxCdMaxRows() {
            return ptTxCdMax;
        }

        public global::System.Collections.Generic.List<global::System.UInt16[]> PrTxCdMaxRows() {
            return prTxCdMax;
        }

        public global::System.Collections.Generic.List<global::System.UInt16[]> HfbcTxCdMaxRows() {
            return hfbcTxCdMax;
        }

        public global::System.Collections.Generic.List<global::System.UInt16[]> BcRxCdMaxRows() {
            return bcRxCdMax;
        }

        public global::System.Collections.Generic.List<global::System.UInt16[]> PtRxCdMaxRows() {
            return ptRxCdMax;
        }

        public global::System.Collections.Generic.List<global::System.UInt16[]> PrRxCdMaxRows() {
            return prRxCdMax;
        }

        public global::System.Collections.Generic.List<global::System.UInt16[]> HfbcRxCdMaxRows() {
            return hfbcRxCdMax;
        }

        /// <summary>
        /// Min getters follow the same pattern as the Max ones; the row count depends on the CD or
        /// CS part of the name, not on Max or Min.
        /// </summary>
        public global::System.Collections.Generic.List<global::System.UInt16[]> BcTxCdMinRows() {
            return bcTxCdMin;
        }

        public global::System.Collections.Generic.List<global::System.UInt16[]> PtTxCdMinRows() {
            return ptTxCdMin;
        }

        public global::System.Collections.Generic.List<global::System.UInt16[]> PrTxCdMinRows() {
            return prTxCdMin;
        }

        public global::System.Collections.Generic.List<global::System.UInt16[]> HfbcTxCdMinRows() {
            return hfbcTxCdMin;
        }

        public global::System.Collections.Generic.List<global::System.UInt16[]> BcRxCdMinRows() {
            return bcRxCdMin;
        }

        public global::System.Collections.Generic.List<global::System.UInt16[]> PtRxCdMinRows() {
            return ptRxCdMin;
        }

        public global::System.Collections.Generic.List<global::System.UInt16[]> PrRxCdMinRows() {
            return prRxCdMin;
        }

        public global::System.Collections.Generic.List<global::System.UInt16[]> HfbcRxCdMinRows() {
            return hfbcRxCdMin;
        }

        /// <summary>
        /// CS lists are filled with 10 rows per load, against 8 rows for the CD lists above.
        /// </summary>
        public global::System.Collections.Generic.List<global::System.UInt16[]> BcTxCsMaxRows() {
            return bcTxCsMax;
        }

        public global::System.Collections.Generic.List<global::System.UInt16[]> PtTxCsMaxRows() {
            return ptTxCsMax;
        }

        public global::System.Collections.Generic.List<global::System.UInt16[]> PrTxCsMaxRows() {
            return prTxCsMax;
        }

        public global::System.Collections.Generic.List<global::System.UInt16[]> HfbcTxCsMaxRows() {
            return hfbcTxCsMax;
        }

        public global::System.Collections.Generic.List<global::System.UInt16[]> BcRxCsMaxRows() {
            return bcRxCsMax;
        }

        public global::System.Collections.Generic.List<global::System.UInt16[]> PtRxCsMaxRows() {
            return ptRxCsMax;
        }

        public global::System.Collections.Generic.List<global::System.UInt16[]> PrRxCsMaxRows() {
            return prRxCsMax;
        }

        public global::System.Collections.Generic.List<global::System.UInt16[]> HfbcRxCsMaxRows() {
            return hfbcRxCsMax;
        }

        public global::System.Collections.Generic.List<global::System.UInt16[]> BcTxCsMinRows() {
            return bcTxCsMin;
        }

        public global::System.Collections.Generic.List<global::System.UInt16[]> PtTxCsMinRows() {
            return ptTxCsMin;
        }

        public global::System.Collections.Generic.List<global::System.UInt16[]> PrTxCsMinRows() {
            return prTxCsMin;
        }

        public global::System.Collections.Generic.List<global::System.UInt16[]> HfbcTxCsMinRows() {
            return hfbcTxCsMin;
        }

        public global::System.Collections.Generic.List<global::System.UInt16[]> BcRxCsMinRows() {
            return bcRxCsMin;
        }

        public global::System.Collections.Generic.List<global::System.UInt16[]> PtRxCsMinRows() {
            return ptRxCsMin;
        }

        public global::System.Collections.Generic.List<global::System.UInt16[]> PrRxCsMinRows() {
            return prRxCsMin;
        }

        public global::System.Collections.Generic.List<global::System.UInt16[]> HfbcRxCsMinRows() {
            return hfbcRxCsMin;
        }

        /// <summary>
        /// 获取已加载阈值文件的MD5校验值。
        /// </summary>
        public string SourcePath() {
            // Returns the digest set during LoadFile; because it is set before decryption and
            // parsing, it can describe a file whose thresholds failed to load.
            return sourcePath;
        }

        /// <summary>
        /// Thirty-two lists, one for each combination of four prefixes (BC, PT, PR, HFBC) × T/R ×
        /// CD/CS × Max/Min (4×2×2×2 = 32). Field initializers run for every constructor, so each
        /// instance, including one made by the copy constructor, starts with empty lists. A section
        /// absent from a loaded file leaves its list unchanged.
        /// </summary>
        private global::System.Collections.Generic.List<global::System.UInt16[]> bcTxCdMax = new global::System.Collections.Generic.List<global::System.UInt16[]>(), ptTxCdMax = new global::System.Collections.Generic.List<global::System.UInt16[]>(), prTxCdMax = new global::System.Collections.Generic.List<global::System.UInt16[]>(), hfbcTxCdMax = new global::System.Collections.Generic.List<global::System.UInt16[]>(), bcRxCdMax = new global::System.Collections.Generic.List<global::System.UInt16[]>(), ptRxCdMax = new global::System.Collections.Generic.List<global::System.UInt16[]>(), prRxCdMax = new global::System.Collections.Generic.List<global::System.UInt16[]>(), hfbcRxCdMax = new global::System.Collections.Generic.List<global::System.UInt16[]>(), bcTxCdMin = new global::System.Collections.Generic.List<global::System.UInt16[]>(), ptTxCdMin = new global::System.Collections.Generic.List<global::System.UInt16[]>(), prTxCdMin = new global::System.Collections.Generic.List<global::System.UInt16[]>(), hfbcTxCdMin = new global::System.Collections.Generic.List<global::System.UInt16[]>(), bcRxCdMin = new global::System.Collections.Generic.List<global::System.UInt16[]>(), ptRxCdMin = new global::System.Collections.Generic.List<global::System.UInt16[]>(), prRxCdMin = new global::System.Collections.Generic.List<global::System.UInt16[]>(), hfbcRxCdMin = new global::System.Collections.Generic.List<global::System.UInt16[]>(), bcTxCsMax = new global::System.Collections.Generic.List<global::System.UInt16[]>(), ptTxCsMax = new global::System.Collections.Generic.List<global::System.UInt16[]>(), prTxCsMax = new global::System.Collections.Generic.List<global::System.UInt16[]>(), hfbcTxCsMax = new global::System.Collections.Generic.List<global::System.UInt16[]>(), bcRxCsMax = new global::System.Collections.Generic.List<global::System.UInt16[]>(), ptRxCsMax = new global::System.Collections.Generic.List<global::System.UInt16[]>(), prRxCsMax = new global::System.Collections.Generic.List<global::System.UInt16[]>(), hfbcRxCsMax = new global::System.Collections.Generic.List<global::System.UInt16[]>(), bcTxCsMin = new global::System.Collections.Generic.List<global::System.UInt16[]>(), ptTxCsMin = new global::System.Collections.Generic.List<global::System.UInt16[]>(), prTxCsMin = new global::System.Collections.Generic.List<global::System.UInt16[]>(), hfbcTxCsMin = new global::System.Collections.Generic.List<global::System.UInt16[]>(), bcRxCsMin = new global::System.Collections.Generic.List<global::System.UInt16[]>(), ptRxCsMin = new global::System.Collections.Generic.List<global::System.UInt16[]>(), prRxCsMin = new global::System.Collections.Generic.List<global::System.UInt16[]>(), hfbcRxCsMin = new global::System.Collections.Generic.List<global::System.UInt16[]>();

        /// <summary>
        /// The only writer of sourcePath, called from LoadFile once the hash is computed.
        /// </summary>
        private void SetSourcePath(string value) {
            sourcePath = value;
        }

        /// <summary>
        /// 初始化PenSyncThresholdTest的一个新实例。
        /// </summary>
        public PenSyncThresholdTest(string name = "SyncTest", bool option = false)
            : base(name, true, option, global::Diagnostics.DiagnosticTag.SyncTest) {}

        /// <summary>
        /// 通过具有相同属性的PenSyncThresholdTest来初始化PenSyncThresholdTest的新实例。
        /// </summary>
        public PenSyncThresholdTest(PenSyncThresholdTest source)
            : base(source) {}

        /// <summary>
        /// 读取加密的阈值文件（.csvs）。
        /// </summary>
        public bool LoadFile(string path, bool allowCsv = false) {
            // Only a path ending in .csvs, in any letter case, is processed; any other path
            // returns false at once and changes no state.
            if (path.EndsWith(".csvs", global::System.StringComparison.OrdinalIgnoreCase)) {
                // This provider's Key and IV come from CipherSettings and are passed to the
                // decryptor built below.
                using (global::System.Security.Cryptography.TripleDESCryptoServiceProvider tripleDes =
                    new global::System.Security.Cryptography.TripleDESCryptoServiceProvider {
                        Key = global::C.CipherSettings.Key, IV = global::C.CipherSettings.IV
                    }) {
                    // Any exception from opening, hashing, decrypting or parsing, including an
                    // unknown section label, ends the load with false.
                    try {
                        // First pass over the file: the MD5 is taken over the raw encrypted bytes,
                        // so the digest identifies the file as stored, not its decrypted content.
                        using (global::System.IO.FileStream hashStream =
                            global::System.IO.File.OpenRead(path)) {
                            if (hashStream != null) {
                                hashStream.Seek(0, global::System.IO.SeekOrigin.Begin);
                                byte[] hash = global::System.Security.Cryptography.MD5.Create().ComputeHash(hashStream);
                                hashStream.Seek(0, global::System.IO.SeekOrigin.Begin);
                                global::System.Text.StringBuilder hex = new global::System.Text.StringBuilder();
                                // "x2" writes each byte as two lowercase hex digits, e.g. 10
                                // becomes "0a" and 255 becomes "ff".
                                foreach (byte b in hash)
                                    hex.Append(b.ToString("x2"));
                                // The digest is stored before decryption starts, so it changes
                                // even if the rest of the load fails.
                                SetSourcePath(hex.ToString());
                            }
                        }
                        // Second, separate opening of the same file, read from its start through a
                        // CryptoStream and then a StreamReader.
                        using (global::System.IO.FileStream fileStream =
                            global::System.IO.File.OpenRead(path))
                        using (global::System.Security.Cryptography.TripleDES des =
                            global::System.Security.Cryptography.TripleDES.Create())
                        using (global::System.Security.Cryptography.CryptoStream cryptoStream =
                            new global::System.Security.Cryptography.CryptoStream(fileStream,
                                des.CreateDecryptor(tripleDes.Key, tripleDes.IV),
                                global::System.Security.Cryptography.CryptoStreamMode.Read))
                        using (global::System.IO.StreamReader textReader = new global::System.IO.StreamReader(cryptoStream)) {
                            // The whole decrypted text is read at once; a wrong key or corrupt
                            // padding surfaces here as an exception and is caught below.
                            string text = textReader.ReadToEnd();
                            // ASCII encoding turns any character above 127 into '?', so section
                            // labels and numbers must be plain ASCII to survive.
                            byte[] bytes = global::System.Text.Encoding.ASCII.GetBytes(text);
                            fileData = new global::System.IO.MemoryStream(bytes);
                            // Returns false when the header check fails. Lists filled before a
                            // failing section label keep their new rows, because nothing is rolled
                            // back.
                            if (!ParseThresholdMap()) return false;
                            fileData.Dispose();
                        }
                    } catch (global::System.Exception) {
                        return false;
                    }
                }
            } else {
                return false;
            }
            // Reached only after the file was decrypted and ParseThresholdMap returned true.
            return true;
        }

        /// <summary>
        /// Keys are whole lines including the trailing comma, so a label line matches only if it
        /// has exactly this text, with no extra columns or spaces. Each label is routed to the
        /// reader for its list.
        /// </summary>
        private bool ParseThresholdMap() {
            global::System.Collections.Generic.
            Dictionary<string, System.Action> handlers = new global::System.Collections.Generic.
            Dictionary<string, System.Action>
            {
                {
                    "BC/T/CD/Max,"
                    , ReadBcTxCdMax
                }, {
                    "PT/T/CD/Max,"
                    , ReadPtTxCdMax
                }, {
                    "PR/T/CD/Max,"
                    , this.ReadPrTxCdMax
                }, {
                    "HFBC/T/CD/Max,"
                    , ReadHfbcTxCdMax
                }, {
                    "BC/R/CD/Max,"
                    , ReadBcRxCdMax
                }, {
                    "PT/R/CD/Max,"
                    , ReadPtRxCdMax
                }, {
                    "PR/R/CD/Max,"
                    , ReadPrRxCdMax
                }, {
                    "HFBC/R/CD/Max,"
                    , ReadHfbcRxCdMax
                }, {
                    "BC/T/CS/Max,"
                    , ReadBcTxCsMax
                }, {
                    "PT/T/CS/Max,"
                    , ReadPtTxCsMax
                }, {
                    "PR/T/CS/Max,"
                    , ReadPrTxCsMax
                }, {
                    "HFBC/T/CS/Max,"
                    , ReadHfbcTxCsMax
                }, {
                    "BC/R/CS/Max,"
                    , ReadBcRxCsMax
                }, {
                    "PT/R/CS/Max,"
                    , ReadPtRxCsMax
                }, {
                    "PR/R/CS/Max,"
                    , ReadPrRxCsMax
                }, {
                    "HFBC/R/CS/Max,"
                    , ReadHfbcRxCsMax
                }, {
                    "BC/T/CD/Min,"
                    , ReadBcTxCdMin
                }, {
                    "PT/T/CD/Min,"
                    , ReadPtTxCdMin
                }, {
                    "PR/T/CD/Min,"
                    , ReadPrTxCdMin
                }, {
                    "HFBC/T/CD/Min,"
                    , ReadHfbcTxCdMin
                }, {
                    "BC/R/CD/Min,"
                    , ReadBcRxCdMin
                }, {
                    "PT/R/CD/Min,"
                    , ReadPtRxCdMin
                }, {
                    "PR/R/CD/Min,"
                    , ReadPrRxCdMin
                }, {
                    "HFBC/R/CD/Min,"
                    , ReadHfbcRxCdMin
                }, {
                    "BC/T/CS/Min,", ReadBcTxCsMin
                }, {
                    "PT/T/CS/Min,"
                    , ReadPtTxCsMin
                }, {
                    "PR/T/CS/Min,"
                    , ReadPrTxCsMin
                }, {
                    "HFBC/T/CS/Min,"
                    , ReadHfbcTxCsMin
                }, {
                    "BC/R/CS/Min,"
                    , ReadBcRxCsMin
                }, {
                    "PT/R/CS/Min,"
                    , ReadPtRxCsMin
                }, {
                    "PR/R/CS/Min,"
                    , ReadPrRxCsMin
                }, {
                    "HFBC/R/CS/Min,"
                    , ReadHfbcRxCsMin
                }
            };
            // Rewraps fileData from its start; the row readers use this same reader, so it must be
            // assigned before any handler is invoked.
            reader = new global::System.IO.StreamReader(fileData);
            // For an empty text ReadLine returns null, and the StartsWith call below then throws,
            // which LoadFile turns into false.
            string header = reader.ReadLine();
            if (!header.StartsWith("# Pen Sync Test Threshold Map")) return false;
            // "TM40" may appear anywhere in the header line after the required prefix; any other
            // header returns false without touching the lists.
            if (header.Contains("TM40")) {
                // Each pass reads one section label; its handler then consumes the 8 or 10
                // following lines, so the next ReadLine lands on the next label.
                while (!reader.EndOfStream) {
                    string line = reader.ReadLine();
                    // A blank line ends parsing, and anything after it is ignored. For example, a
                    // header, "BC/T/CD/Max," with 8 rows, then "" fills only bcTxCdMax.
                    if (line == "")
                        break;
                    // An unlisted line throws KeyNotFoundException from the indexer. A label that
                    // appears twice is read twice, and the later block replaces the earlier one.
                    handlers[line].Invoke();
                }
            } else {
                return false;
            }
            // Disposing the StreamReader also closes fileData, since it was created without
            // leaveOpen.
            reader.Dispose();
            return true;
        }

        /// <summary>
        /// Clears first, so a repeated or reloaded section replaces the list contents rather than
        /// adding to them. It then passes exactly CdRowCount successive lines to RowParser.A and
        /// appends each result in file order.
        /// </summary>
        private void ReadCdRows(global::System.Collections.Generic.List<global::System.UInt16[]> rows) {
            rows.Clear();
            for (int i = 0; i < CdRowCount; i++) {
                rows.Add(global::App.Sweep.RowParser.A(reader.ReadLine()));
            }
        }

        /// <summary>
        /// Same as ReadCdRows but consumes CsRowCount (10) lines; choosing the wrong reader for a
        /// section would shift every later label out of place.
        /// </summary>
        private void ReadCsRows(global::System.Collections.Generic.List<global::System.UInt16[]> rows) {
            rows.Clear();
            for (int i = 0; i < CsRowCount; i++) {
                rows.Add(global::App.Sweep.RowParser.A(reader.ReadLine()));
            }
        }
        /// <summary>
        /// 创建执行此测试的运行器。
        /// </summary>
        public override global::App.ParameterLinks.IMapView CreateRunner() {
            // Passes this instance, so the runner sees whatever threshold lists were last loaded.
            return new global::K.SyncTestRunner(this);
        }

        /// <summary>
        /// The handlers pass the list returned by the getter, which is the field itself, so the
        /// rows land in the list that callers see.
        /// </summary>
        private void ReadBcTxCdMax() {
            ReadCdRows(BcTxCdMaxRows());
        }

        private void ReadPtTxCdMax() {
            ReadCdRows(PtTxCdMaxRows());
        }

        private void ReadPrTxCdMax() {
            ReadCdRows(PrTxCdMaxRows());
        }

        private void ReadHfbcTxCdMax() {
            ReadCdRows(HfbcTxCdMaxRows());
        }

        private void ReadBcRxCdMax() {
            ReadCdRows(BcRxCdMaxRows());
        }

        private void ReadPtRxCdMax() {
            ReadCdRows(PtRxCdMaxRows());
        }

        private void ReadPrRxCdMax() {
            ReadCdRows(PrRxCdMaxRows());
        }

        private void ReadHfbcRxCdMax() {
            ReadCdRows(HfbcRxCdMaxRows());
        }

        /// <summary>
        /// The CS handlers use ReadCsRows, so e.g. "BC/T/CS/Max," consumes the next 10 lines.
        /// </summary>
        private void ReadBcTxCsMax() {
            ReadCsRows(BcTxCsMaxRows());
        }

        private void ReadPtTxCsMax() {
            ReadCsRows(PtTxCsMaxRows());
        }

        private void ReadPrTxCsMax() {
            ReadCsRows(PrTxCsMaxRows());
        }

        private void ReadHfbcTxCsMax() {
            ReadCsRows(HfbcTxCsMaxRows());
        }

        private void ReadBcRxCsMax() {
            ReadCsRows(BcRxCsMaxRows());
        }

        private void ReadPtRxCsMax() {
            ReadCsRows(PtRxCsMaxRows());
        }

        private void ReadPrRxCsMax() {
            ReadCsRows(PrRxCsMaxRows());
        }

        private void ReadHfbcRxCsMax() {
            ReadCsRows(HfbcRxCsMaxRows());
        }

        /// <summary>
        /// The Min handlers mirror the Max ones; a file may hold Max and Min sections in any order,
        /// since each label is looked up on its own.
        /// </summary>
        private void ReadBcTxCdMin() {
            ReadCdRows(BcTxCdMinRows());
        }

        private void ReadPtTxCdMin() {
            ReadCdRows(PtTxCdMinRows());
        }

        private void ReadPrTxCdMin() {
            ReadCdRows(PrTxCdMinRows());
        }

        private void ReadHfbcTxCdMin() {
            ReadCdRows(HfbcTxCdMinRows());
        }

        private void ReadBcRxCdMin() {
            ReadCdRows(BcRxCdMinRows());
        }

        private void ReadPtRxCdMin() {
            ReadCdRows(PtRxCdMinRows());
        }

        private void ReadPrRxCdMin() {
            ReadCdRows(PrRxCdMinRows());
        }

        private void ReadHfbcRxCdMin() {
            ReadCdRows(HfbcRxCdMinRows());
        }

        /// <summary>
        /// Each of these last eight handlers reads 10 lines, like the CS Max group.
        /// </summary>
        private void ReadBcTxCsMin() {
            ReadCsRows(BcTxCsMinRows());
        }

        private void ReadPtTxCsMin() {
            ReadCsRows(PtTxCsMinRows());
        }

        private void ReadPrTxCsMin() {
            ReadCsRows(PrTxCsMinRows());
        }

        private void ReadHfbcTxCsMin() {
            ReadCsRows(HfbcTxCsMinRows());
        }

        private void ReadBcRxCsMin() {
            ReadCsRows(BcRxCsMinRows());
        }

        private void ReadPtRxCsMin() {
            ReadCsRows(PtRxCsMinRows());
        }

        private void ReadPrRxCsMin() {
            ReadCsRows(PrRxCsMinRows());
        }

        /// <summary>
        /// Last handler in the table; after it returns, the loop in ParseThresholdMap reads the
        /// next label or stops at a blank line or the end of the stream.
        /// </summary>
        private void ReadHfbcRxCsMin() {
            ReadCsRows(HfbcRxCsMinRows());
        }

    }
}
