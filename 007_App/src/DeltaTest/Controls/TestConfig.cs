/*
 * Keeps the test program's settings in memory and moves them to and from an INI file through the
 * IniFile instance held in Ini. The constructor opens the file and then runs one Load method per
 * settings group; each reads its keys into properties, turning "1"/"0" text into booleans, decimal
 * text into ints and hex text into the GPIO bitmap. SaveAll runs the matching Save method for each
 * group, writing the same keys and sections back in the same encodings, and then calls the
 * OnSaving hook. The properties are the state that loads and saves share. A setting round-trips
 * only when its Load and Save use an identical key, section and encoding.
 */
using System;
using System.Collections.Generic;
using System.IO;
using App.Merging;
using Configuration;

namespace DeltaTest.Controls
{
    /// <summary>
    /// Settings are grouped in regions, and each group has a Load and a Save method over the same
    /// keys. Adding a setting means touching the field, the property and both methods. Load methods
    /// throw on malformed numeric text, which aborts construction. OnSaving and CreateItems are
    /// virtual, so derived classes can extend saving and report creation.
    /// </summary>
    class TestConfig
    {
        #region -* TestConfig Attributes *-
        /// <summary>
        /// Created once in the constructor and used by every Load and Save method. It is a public
        /// field, so assigning another IniFile later redirects subsequent saves, while IniPath
        /// keeps the path the object was built with.
        /// </summary>
        public IniFile Ini;
        /// <summary>
        /// Holds the password without the delimiter characters that surround it in the file;
        /// LoadGeneralSettings strips one character from each end and SaveGeneralSettings adds "/"
        /// on each side.
        /// </summary>
        private string _Password;
        private bool _AutorunEnable;
        private bool _FailMsgOnly;
        private bool _HotkeyEnable;
        private string _CustomizedName;
        private int _ExitCode;
        /// <summary>
        /// _RetryCounts and _ConnectionDelay are kept as text, not numbers. This class never parses
        /// them, so whatever string the file holds is loaded and saved back unchanged, and any
        /// numeric check is left to the code that reads the properties.
        /// </summary>
        private string _RetryCounts = "2";
        private string _ConnectionDelay = "300";
        private bool _EnableRunIfPass;
        private bool _TcpEnable;
        private bool _BarcodeEnable;
        /// <summary>
        /// _StopIfFail, _GpioPowerOnReset and _StopDrawTestIfFail start true, unlike the other
        /// flags here, so at construction their loads pass "1" rather than "0" as the third
        /// ReadValue argument.
        /// </summary>
        private bool _StopIfFail = true;
        private bool _GpioControl;
        private bool _ShowOsd;
        private bool _GpioPowerOnReset = true;
        private bool _StopDrawTestIfFail = true;
        private bool _RecPrefixNameEnable;
        private string _RecPrefixName = "Model";
        private bool _PnlWrite;
        /// <summary>
        /// The four filename-format fields start at 0, but LoadGeneralSettings passes the literals
        /// "1", "2", "3" and "5" as the third ReadValue argument instead of the current values, so
        /// the zero start never reaches ReadValue.
        /// </summary>
        private int _FilenameFormat1;
        private int _FilenameFormat2;
        private int _FilenameFormat3;
        private int _FilenameFormat4;
        private string _ModelName = "Model :";
        private bool _ShowModelName;
        private int _LogSelect;
        /// <summary>
        /// Filled by LoadGeneralSettings either from the Path section or from a dated file name
        /// computed there, and written back by SaveGeneralSettings.
        /// </summary>
        private string _LogPath;
        private bool _TestConditionEnable;
        private string _TestConditionString;
        private bool _LockDevice;
        /// <summary>
        /// _CusVid and _CusPid are strings carrying a "0x" prefix. Nothing in this class converts
        /// them, so text without the prefix, or text that is not hex, is loaded and saved as it
        /// stands.
        /// </summary>
        private string _CusVid = "0x2575";
        private string _CusPid = "0xC300";
        /// <summary>
        /// Another number kept as text: it is stored under the key "Reset_Timeout" and never parsed
        /// here.
        /// </summary>
        private string _ResetTimeout = "0";
        private bool _AllowIspProgram;
        /// <summary>
        /// A 16-bit value, so it ranges from 0 to 65535. It is loaded from hex text by
        /// LoadGpioBitmap and saved as "0x"-prefixed hex by SaveGpioBitmap.
        /// </summary>
        private ushort _GpioBitmap;
        #endregion;

        #region -* TestConfig Property *-
        /// <summary>
        /// Records the path passed to the constructor. Changing it afterwards does not reopen Ini,
        /// which stays bound to the original file.
        /// </summary>
        public string IniPath { get; set; }
        public string GuiPath { get; set; }
        public string Password
        {
            get
            {
                return _Password;
            }
            set
            {
                _Password = value;
            }
        }
        public bool AutorunEnable
        {
            get
            {
                return _AutorunEnable;
            }
            set
            {
                _AutorunEnable = value;
            }
        }
        public bool FailMsgOnly
        {
            get
            {
                return _FailMsgOnly;
            }
            set
            {
                _FailMsgOnly = value;
            }
        }
        public bool HotkeyEnable
        {
            get
            {
                return _HotkeyEnable;
            }
            set
            {
                _HotkeyEnable = value;
            }
        }
        public string CustomizedName
        {
            get
            {
                return _CustomizedName;
            }
            set
            {
                _CustomizedName = value;
            }
        }
        /// <summary>
        /// Read from the key "Exit" with Convert.ToInt32. Text such as "abc" throws
        /// FormatException, and because that happens inside the constructor, no TestConfig is
        /// created.
        /// </summary>
        public int ExitCode
        {
            get
            {
                return _ExitCode;
            }
            set
            {
                _ExitCode = value;
            }
        }
        public string RetryCounts
        {
            get
            {
                return _RetryCounts;
            }
            set
            {
                _RetryCounts = value;
            }
        }
        public string ConnectionDelay
        {
            get
            {
                return _ConnectionDelay;
            }
            set
            {
                _ConnectionDelay = value;
            }
        }
        public bool EnableRunIfPass
        {
            get
            {
                return _EnableRunIfPass;
            }
            set
            {
                _EnableRunIfPass = value;
            }
        }
        /// <summary>
        /// Read by LoadGeneralSettings from the key "TCP" but written by SaveTcpSettings, not
        /// SaveGeneralSettings. Saving only the general group therefore leaves the stored TCP flag
        /// as it was.
        /// </summary>
        public bool TcpEnable
        {
            get
            {
                return _TcpEnable;
            }
            set
            {
                _TcpEnable = value;
            }
        }
        public bool BarcodeEnable
        {
            get
            {
                return _BarcodeEnable;
            }
            set
            {
                _BarcodeEnable = value;
            }
        }
        public bool StopIfFail
        {
            get
            {
                return _StopIfFail;
            }
            set
            {
                _StopIfFail = value;
            }
        }
        public bool GpioControl
        {
            get
            {
                return _GpioControl;
            }
            set
            {
                _GpioControl = value;
            }
        }
        public bool ShowOsd
        {
            get
            {
                return _ShowOsd;
            }
            set
            {
                _ShowOsd = value;
            }
        }
        public bool GpioPowerOnReset
        {
            get
            {
                return _GpioPowerOnReset;
            }
            set
            {
                _GpioPowerOnReset = value;
            }
        }
        public bool StopDrawTestIfFail
        {
            get
            {
                return _StopDrawTestIfFail;
            }
            set
            {
                _StopDrawTestIfFail = value;
            }
        }
        public bool RecPrefixNameEnable
        {
            get
            {
                return _RecPrefixNameEnable;
            }
            set
            {
                _RecPrefixNameEnable = value;
            }
        }
        public string RecPrefixName
        {
            get
            {
                return _RecPrefixName;
            }
            set
            {
                _RecPrefixName = value;
            }
        }
        public bool PnlWrite
        {
            get
            {
                return _PnlWrite;
            }
            set
            {
                _PnlWrite = value;
            }
        }
        public int FilenameFormat1
        {
            get
            {
                return _FilenameFormat1;
            }
            set
            {
                _FilenameFormat1 = value;
            }
        }
        public int FilenameFormat2
        {
            get
            {
                return _FilenameFormat2;
            }
            set
            {
                _FilenameFormat2 = value;
            }
        }
        public int FilenameFormat3
        {
            get
            {
                return _FilenameFormat3;
            }
            set
            {
                _FilenameFormat3 = value;
            }
        }
        public int FilenameFormat4
        {
            get
            {
                return _FilenameFormat4;
            }
            set
            {
                _FilenameFormat4 = value;
            }
        }
        public string ModelName
        {
            get
            {
                return _ModelName;
            }
            set
            {
                _ModelName = value;
            }
        }
        public bool ShowModelName
        {
            get
            {
                return _ShowModelName;
            }
            set
            {
                _ShowModelName = value;
            }
        }
        public int LogSelect
        {
            get
            {
                return _LogSelect;
            }
            set
            {
                _LogSelect = value;
            }
        }
        public string LogPath
        {
            get
            {
                return _LogPath;
            }
            set
            {
                _LogPath = value;
            }
        }
        public bool TestConditionEnable
        {
            get
            {
                return _TestConditionEnable;
            }
            set
            {
                _TestConditionEnable = value;
            }
        }
        public string TestConditionString
        {
            get
            {
                return _TestConditionString;
            }
            set
            {
                _TestConditionString = value;
            }
        }
        public bool LockDevice
        {
            get
            {
                return _LockDevice;
            }
            set
            {
                _LockDevice = value;
            }
        }
        public string CusVid
        {
            get
            {
                return _CusVid;
            }
            set
            {
                _CusVid = value;
            }
        }
        public string CusPid
        {
            get
            {
                return _CusPid;
            }
            set
            {
                _CusPid = value;
            }
        }
        public string ResetTimeout
        {
            get
            {
                return _ResetTimeout;
            }
            set
            {
                _ResetTimeout = value;
            }
        }
        public bool AllowIspProgram
        {
            get
            {
                return _AllowIspProgram;
            }
            set
            {
                _AllowIspProgram = value;
            }
        }
        public ushort GpioBitmap
        {
            get
            {
                return _GpioBitmap;
            }
            set
            {
                _GpioBitmap = value;
            }
        }
        #endregion;

        #region -* TestConfig init *-
        /// <summary>
        /// Ini has to be assigned before any Load call, because each Load reads through it. The
        /// parameter IniPath shadows the property of the same name, hence the this. prefix on the
        /// assignment. An exception from any Load, for example Convert.ToInt32 on non-numeric text,
        /// propagates out of the constructor.
        /// </summary>
        public TestConfig(string IniPath, string GuiPath)
        {
            Ini = new IniFile(IniPath);

            this.IniPath = IniPath;
            this.GuiPath = GuiPath;

            // The loads run in this fixed order. None of them reads a property that another one
            // sets, so reordering them changes nothing except which malformed entry throws first.
            // TcpEnable is set here inside LoadGeneralSettings, and LoadTcpSettings reads the rest
            // of the TCP group.
            LoadGeneralSettings(); //-* General *-
            LoadDeviceLock(); //-* DeviceLock *-
            LoadBarcodeSettings(); //-* Barcode *-
            LoadWifSettings(); //-* WIF FW *-
            LoadFwSettings(); //-* Bin FW *-
            LoadIdChecks(); //-* Add Check Message *-
            LoadImageSettings(); //-* Image Display *-
            LoadDumpSettings(); //-* Image Record *-
            Load3rdPartyTest(); //-* 3rd Party *-
            LoadBlSettings(); //-* Black Level *-
            LoadNoiseSettings(); //-* Noise *-
            LoadDiscoverySettings(); //-* Discovery *-
            LoadSyncSettings(); //-* SyncTest *-
            LoadMpReset(); //-* MpReset *-
            LoadTenFingersSettings(); //-* 10 Fingers*-
            LoadDrawingSettings(); //-* Drawing *-
            LoadDrawing2Settings(); //-* Drawing2 *-
            LoadDrawingPenSettings(); //-* DrawingPen *-
            LoadEventMonitorSettings(); //-* Event Monitor *-
            LoadTcpSettings(); //-* TCP *-
            // Runs near the end of the sequence. A non-hex entry makes it throw, and the groups
            // already loaded are lost along with the half-built object.
            LoadGpioBitmap();
            LoadAllowIsp(); //-* ISP *-
        }
        #endregion

        #region -* General *-
        /// <summary>
        /// Reads the general group from the Parameters, String_Parameters and Path sections. A
        /// boolean is true only when the stored text is exactly "1", so "true", "yes" or " 1" all
        /// give false. Integers go through Convert.ToInt32, which returns 0 for null, throws
        /// FormatException on non-numeric text and throws OverflowException outside the int range.
        /// </summary>
        public void LoadGeneralSettings()
        {
            // The stored password has one delimiter character at each end, and Substring(1, Length
            // - 2) removes both, so "/abc/" becomes "abc" and "//" becomes an empty string. Text
            // shorter than two characters makes the length argument negative, and Substring throws
            // ArgumentOutOfRangeException.
            Password = Ini.ReadValue("PW", "String_Parameters", "/CHANGE_ME/");
            Password = Password.Substring(1, Password.Length - 2);

            // The third ReadValue argument is built from the property's current value. During
            // construction that value comes from the field initializer, so "0" is passed here
            // because _AutorunEnable starts false.
            AutorunEnable = (Ini.ReadValue("AutorunEnable", "Parameters", this.AutorunEnable ? "1" : "0") == "1");
            FailMsgOnly = (Ini.ReadValue("FailMsgOnly", "Parameters", this.FailMsgOnly ? "1" : "0") == "1");
            HotkeyEnable = (Ini.ReadValue("HotkeyEnable", "Parameters", this.HotkeyEnable ? "1" : "0") == "1");

            // CustomizedName has no initializer, so at construction the third argument passed here
            // is null.
            CustomizedName = Ini.ReadValue("CustomizedName", "String_Parameters", this.CustomizedName);
            // Unlike most integer loads, this one passes the literal "0" rather than the current
            // ExitCode.
            this.ExitCode = Convert.ToInt32(Ini.ReadValue("Exit", "Parameters", "0"));

            // These two are copied as text with no parsing, so an entry like "abc" loads without
            // error. At construction the third arguments are "2" and "300", taken from the field
            // initializers.
            RetryCounts = Ini.ReadValue("RetryCounts", "Parameters", this.RetryCounts);
            ConnectionDelay = Ini.ReadValue("ConnectionDelay", "Parameters", this.ConnectionDelay);
            EnableRunIfPass = (Ini.ReadValue("EnableRunIfPass", "Parameters", this.EnableRunIfPass ? "1" : "0") == "1");

            this.TcpEnable = (Ini.ReadValue("TCP", "Parameters", this.TcpEnable ? "1" : "0") == "1");

            BarcodeEnable = (Ini.ReadValue("Barcode", "Parameters", this.BarcodeEnable ? "1" : "0") == "1");
            StopIfFail = (Ini.ReadValue("StopIfFail", "Parameters", this.StopIfFail ? "1" : "0") == "1");

            GpioControl = (Ini.ReadValue("GpioControl", "Parameters", this.GpioControl ? "1" : "0") == "1");
            ShowOsd = (Ini.ReadValue("ShowOsd", "Parameters", this.ShowOsd ? "1" : "0") == "1");
            // The key "GpioPwrOnRst" does not match the property name. SaveGeneralSettings writes
            // the same abbreviated key, and both places must change together.
            GpioPowerOnReset = (Ini.ReadValue("GpioPwrOnRst", "Parameters", this.GpioPowerOnReset ? "1" : "0") == "1");
            StopDrawTestIfFail = (Ini.ReadValue("StopDrawTestIfFail", "Parameters", this.StopDrawTestIfFail ? "1" : "0") == "1");

            RecPrefixNameEnable = (Ini.ReadValue("RecPrefixNameEnable", "Parameters", this.RecPrefixNameEnable ? "1" : "0") == "1");
            RecPrefixName = Ini.ReadValue("RecPrefixName", "String_Parameters", this.RecPrefixName);

            PnlWrite = (Ini.ReadValue("PnlWrite", "Parameters", this.PnlWrite ? "1" : "0") == "1");
            // Literal fallbacks are used here, not the current values, so a second call to
            // LoadGeneralSettings passes the same "1", "2", "3" and "5" even if the properties
            // have since changed.
            FilenameFormat1 = Convert.ToInt32(Ini.ReadValue("FilenameFormat1", "Parameters", "1"));
            FilenameFormat2 = Convert.ToInt32(Ini.ReadValue("FilenameFormat2", "Parameters", "2"));
            FilenameFormat3 = Convert.ToInt32(Ini.ReadValue("FilenameFormat3", "Parameters", "3"));
            FilenameFormat4 = Convert.ToInt32(Ini.ReadValue("FilenameFormat4", "Parameters", "5"));

            ModelName = Ini.ReadValue("ModelName", "String_Parameters", this.ModelName);
            ShowModelName = (Ini.ReadValue("ShowModelName", "Parameters", this.ShowModelName ? "1" : "0") == "1");
            LogSelect = Convert.ToInt32(Ini.ReadValue("LogSelect", "Parameters", "0"));

            // Builds a default log name: "Log_", then the local date as eight digits (four-digit
            // year, two-digit month, two-digit day), then ".txt". It is placed under "_Log" only
            // when that folder exists; both the check and the resulting path are relative to the
            // process working directory.
            string user_log_path = "Log_" + System.DateTime.Now.ToString("yyyyMMdd") + ".txt";
            if (Directory.Exists("_Log"))
                user_log_path = Path.Combine("_Log", user_log_path);
            // The computed name is passed as the third argument. An empty result is replaced by
            // the computed name on the next line, so an empty entry still ends up with a dated log
            // path.
            string ini_log_path = Ini.ReadValue("LogPath", "Path", user_log_path);
            // SaveGeneralSettings writes LogPath back under Path, so a dated name computed on one
            // day is persisted and read back on later loads. Only an entry cleared to empty makes
            // a later load compute a fresh dated name.
            this.LogPath = ini_log_path == "" ? user_log_path : ini_log_path;

            TestConditionEnable = (Ini.ReadValue("TestConditionEnable", "Parameters", this.TestConditionEnable ? "1" : "0") == "1");
            // TestConditionString has no initializer, so the third argument is null at
            // construction; TestConditionEnable is read separately as a "1"/"0" flag.
            TestConditionString = Ini.ReadValue("TestConditionString", "String_Parameters", this.TestConditionString);
            ResetTimeout = Ini.ReadValue("Reset_Timeout", "Parameters", this.ResetTimeout);
        }

        /// <summary>
        /// Writes the general group under the same keys and sections that LoadGeneralSettings
        /// reads, with booleans as "1" or "0" and integers through ToString. The "TCP" key read by
        /// LoadGeneralSettings is not written here, because SaveTcpSettings writes it.
        /// </summary>
        public void SaveGeneralSettings()
        {
            Ini.WriteValue("FailMsgOnly", this.FailMsgOnly ? "1" : "0", "Parameters");
            // The password is wrapped as "/" + Password + "/", so "abc" is stored as "/abc/",
            // which the Substring in LoadGeneralSettings undoes. A password that itself contains
            // "/" still round-trips, because the load strips only the first and last characters.
            Ini.WriteString("PW", "/" + this.Password + "/", "String_Parameters");
            Ini.WriteValue("Reset_Timeout", this.ResetTimeout, "Parameters");
            Ini.WriteValue("RetryCounts", this.RetryCounts, "Parameters");
            Ini.WriteValue("ConnectionDelay", this.ConnectionDelay, "Parameters");
            Ini.WriteValue("EnableRunIfPass", this.EnableRunIfPass ? "1" : "0", "Parameters");

            Ini.WriteValue("Barcode", this.BarcodeEnable ? "1" : "0", "Parameters");
            Ini.WriteValue("StopIfFail", this.StopIfFail ? "1" : "0", "Parameters");
            Ini.WriteValue("GpioControl", this.GpioControl ? "1" : "0", "Parameters");
            Ini.WriteValue("ShowOsd", this.ShowOsd ? "1" : "0", "Parameters");
            Ini.WriteValue("GpioPwrOnRst", GpioPowerOnReset ? "1" : "0", "Parameters");
            Ini.WriteValue("StopDrawTestIfFail", this.StopDrawTestIfFail ? "1" : "0", "Parameters");

            Ini.WriteValue("AutorunEnable", this.AutorunEnable ? "1" : "0", "Parameters");
            // ExitCode is written as decimal text, for example -1 as "-1", which Convert.ToInt32
            // reads back unchanged.
            Ini.WriteValue("Exit", ExitCode.ToString(), "Parameters");
            Ini.WriteValue("HotkeyEnable", this.HotkeyEnable ? "1" : "0", "Parameters");

            Ini.WriteValue("RecPrefixNameEnable", this.RecPrefixNameEnable ? "1" : "0", "Parameters");
            Ini.WriteString("RecPrefixName", this.RecPrefixName, "String_Parameters");

            // All four format values are written as decimal text under their own keys. After a
            // save, the literal fallbacks in LoadGeneralSettings matter only for keys that go
            // missing later.
            Ini.WriteValue("FilenameFormat1", this.FilenameFormat1.ToString(), "Parameters");
            Ini.WriteValue("FilenameFormat2", this.FilenameFormat2.ToString(), "Parameters");
            Ini.WriteValue("FilenameFormat3", this.FilenameFormat3.ToString(), "Parameters");
            Ini.WriteValue("FilenameFormat4", this.FilenameFormat4.ToString(), "Parameters");
            Ini.WriteValue("PnlWrite", this.PnlWrite ? "1" : "0", "Parameters");

            Ini.WriteValue("LogSelect", this.LogSelect.ToString(), "Parameters");
            Ini.WriteString("ModelName", this.ModelName, "String_Parameters");
            Ini.WriteValue("ShowModelName", this.ShowModelName ? "1" : "0", "Parameters");

            Ini.WriteValue("TestConditionEnable", this.TestConditionEnable ? "1" : "0", "Parameters");
            Ini.WriteValue("TestConditionString", this.TestConditionString, "String_Parameters");
            // LogPath goes to the Path section, not Parameters, matching the section that
            // LoadGeneralSettings reads it from.
            Ini.WriteString("LogPath", this.LogPath, "Path");
            Ini.WriteString("CustomizedName", this.CustomizedName, "String_Parameters");
        }

        /// <summary>
        /// LockDevice follows the "1"/"0" rule. CusVid and CusPid are read as raw text under the
        /// keys CusVID and CusPID, with their "0x"-prefixed initializers as the third argument at
        /// construction, and they are not validated here.
        /// </summary>
        public void LoadDeviceLock()
        {
            LockDevice = (Ini.ReadValue("LockDevice", "Parameters", this.LockDevice ? "1" : "0") == "1");
            CusVid = Ini.ReadValue("CusVID", "Parameters", this.CusVid);
            CusPid = Ini.ReadValue("CusPID", "Parameters", this.CusPid);
        }

        /// <summary>
        /// Writes the three device-lock keys to Parameters. The key spellings CusVID and CusPID
        /// must stay identical to the ones in LoadDeviceLock.
        /// </summary>
        public void SaveDeviceLock()
        {
            Ini.WriteValue("LockDevice", this.LockDevice ? "1" : "0", "Parameters");
            Ini.WriteValue("CusVID", this.CusVid, "Parameters");
            Ini.WriteValue("CusPID", this.CusPid, "Parameters");
        }
        #endregion

        #region -* TCP *-
        /// <summary>
        /// These are auto-properties without initializers: the strings start null and the booleans
        /// false. At construction, the FTP text entries therefore receive null as the third
        /// ReadValue argument, and the flags receive "0".
        /// </summary>
        public string ServerIp { get; set; }
        public string ServerPort { get; set; }
        public bool TcpLogEnable { get; set; }
        public bool TcpAutoConnectEnable { get; set; }
        public int TcpProtocolVer { get; set; }
        public bool TcpFtpInis { get; set; }
        public string TcpFtpInisIp { get; set; }
        public string TcpFtpInisPort { get; set; }
        public string TcpFtpInisPath { get; set; }
        public string TcpFtpInisUser { get; set; }
        public string TcpFtpInisPass { get; set; }
        public bool TcpFtpLog { get; set; }
        public string TcpFtpLogIp { get; set; }
        public string TcpFtpLogPort { get; set; }
        public string TcpFtpLogPath { get; set; }
        public string TcpFtpLogUser { get; set; }
        public string TcpFtpLogPass { get; set; }

        /// <summary>
        /// Server_IP and Server_Port use literal fallback text. Each result is assigned only when
        /// it is non-empty, so an empty entry leaves ServerIp or ServerPort at its previous value,
        /// which is null the first time this runs. The ports stay as text and are never parsed
        /// here.
        /// </summary>
        public void LoadTcpSettings()
        {
            string server_ip = Ini.ReadValue("Server_IP", "Parameters", "127.0.0.1");
            string server_port = Ini.ReadValue("Server_Port", "Parameters", "9999");

            if (server_ip != "")
                this.ServerIp = server_ip;
            if (server_port != "")
                this.ServerPort = server_port;

            this.TcpLogEnable = (Ini.ReadValue("TCP_LogEn", "Parameters", this.TcpLogEnable ? "1" : "0") == "1");
            this.TcpAutoConnectEnable = (Ini.ReadValue("TCP_AutoConnectEn", "Parameters", this.TcpAutoConnectEnable ? "1" : "0") == "1");
            // The only integer in the TCP group. It is read with the literal "0" fallback, and
            // Convert.ToInt32 throws on non-numeric text.
            this.TcpProtocolVer = Convert.ToInt32(Ini.ReadValue("TCP_ProtocolVer", "Parameters", "0"));
            // Two parallel FTP blocks follow, one for the FtpInis keys and one for the FtpLog
            // keys. Each has a flag, host, port, path, user name and password, and all of them are
            // stored as text under Parameters.
            this.TcpFtpInis = (Ini.ReadValue("TCP_FtpInis", "Parameters", this.TcpFtpInis ? "1" : "0") == "1");
            this.TcpFtpInisIp = Ini.ReadValue("TCP_FtpInisIP", "Parameters", this.TcpFtpInisIp);
            this.TcpFtpInisPort = Ini.ReadValue("TCP_FtpInisPort", "Parameters", this.TcpFtpInisPort);
            this.TcpFtpInisPath = Ini.ReadValue("TCP_FtpInisPath", "Parameters", this.TcpFtpInisPath);
            this.TcpFtpInisUser = Ini.ReadValue("TCP_FtpInisUser", "Parameters", this.TcpFtpInisUser);
            this.TcpFtpInisPass = Ini.ReadValue("TCP_FtpInisPass", "Parameters", this.TcpFtpInisPass);
            this.TcpFtpLog = (Ini.ReadValue("TCP_FtpLog", "Parameters", this.TcpFtpLog ? "1" : "0") == "1");
            this.TcpFtpLogIp = Ini.ReadValue("TCP_FtpLogIP", "Parameters", this.TcpFtpLogIp);
            this.TcpFtpLogPort = Ini.ReadValue("TCP_FtpLogPort", "Parameters", this.TcpFtpLogPort);
            this.TcpFtpLogPath = Ini.ReadValue("TCP_FtpLogPath", "Parameters", this.TcpFtpLogPath);
            this.TcpFtpLogUser = Ini.ReadValue("TCP_FtpLogUser", "Parameters", this.TcpFtpLogUser);
            this.TcpFtpLogPass = Ini.ReadValue("TCP_FtpLogPass", "Parameters", this.TcpFtpLogPass);
        }

        /// <summary>
        /// Writes the "TCP" flag that LoadGeneralSettings reads, plus every key that
        /// LoadTcpSettings reads. ServerIp and ServerPort are passed as they are, including null
        /// when the entry was empty at first load.
        /// </summary>
        public void SaveTcpSettings()
        {
            Ini.WriteValue("TCP", TcpEnable ? "1" : "0", "Parameters");
            Ini.WriteValue("Server_IP", this.ServerIp, "Parameters");
            Ini.WriteValue("Server_Port", this.ServerPort, "Parameters");
            Ini.WriteValue("TCP_LogEn", this.TcpLogEnable ? "1" : "0", "Parameters");
            Ini.WriteValue("TCP_AutoConnectEn", this.TcpAutoConnectEnable ? "1" : "0", "Parameters");
            Ini.WriteValue("TCP_ProtocolVer", this.TcpProtocolVer.ToString(), "Parameters");
            Ini.WriteValue("TCP_FtpInis", this.TcpFtpInis ? "1" : "0", "Parameters");
            Ini.WriteValue("TCP_FtpInisIP", this.TcpFtpInisIp, "Parameters");
            Ini.WriteValue("TCP_FtpInisPort", this.TcpFtpInisPort, "Parameters");
            Ini.WriteValue("TCP_FtpInisPath", this.TcpFtpInisPath, "Parameters");
            Ini.WriteValue("TCP_FtpInisUser", this.TcpFtpInisUser, "Parameters");
            Ini.WriteValue("TCP_FtpInisPass", this.TcpFtpInisPass, "Parameters");
            Ini.WriteValue("TCP_FtpLog", this.TcpFtpLog ? "1" : "0", "Parameters");
            Ini.WriteValue("TCP_FtpLogIP", this.TcpFtpLogIp, "Parameters");
            Ini.WriteValue("TCP_FtpLogPort", this.TcpFtpLogPort, "Parameters");
            Ini.WriteValue("TCP_FtpLogPath", this.TcpFtpLogPath, "Parameters");
            Ini.WriteValue("TCP_FtpLogUser", this.TcpFtpLogUser, "Parameters");
            Ini.WriteValue("TCP_FtpLogPass", this.TcpFtpLogPass, "Parameters");
        }
        #endregion

        #region -* Barcode *-
        /// <summary>
        /// BcInputChars starts at 12, so at construction the text "12" is passed as the third
        /// ReadValue argument for BC_InputChars.
        /// </summary>
        private int _BcInputChars = 12;
        public bool BarcodeTi { get; set; }
        public int BcInputChars { get { return _BcInputChars; } set { _BcInputChars = value; } }
        public bool BcCharLimit { get; set; }

        /// <summary>
        /// Reads the barcode flag, the input character count and the character-limit flag. The
        /// count goes through Convert.ToInt32, so non-numeric text throws and aborts construction.
        /// </summary>
        public void LoadBarcodeSettings()
        {
            Ini.ReadValue("BarcodeInfoPath", "Path", "");
            this.BarcodeTi = (Ini.ReadValue("BarcodeTI", "Parameters", BarcodeTi ? "1" : "0") == "1");
            this.BcInputChars = Convert.ToInt32(Ini.ReadValue("BC_InputChars", "Parameters", BcInputChars.ToString()));
            this.BcCharLimit = (Ini.ReadValue("BC_CharLimit", "Parameters", BcCharLimit ? "1" : "0") == "1");
        }

        /// <summary>
        /// Mirrors the keys in LoadBarcodeSettings. BcInputChars is written as decimal text, so 12
        /// is stored as "12".
        /// </summary>
        public void SaveBarcodeSettings()
        {
            Ini.WriteValue("BarcodeTI", this.BarcodeTi ? "1" : "0", "Parameters");
            Ini.WriteValue("BC_InputChars", this.BcInputChars.ToString(), "Parameters");
            Ini.WriteValue("BC_CharLimit", this.BcCharLimit ? "1" : "0", "Parameters");
        }
        #endregion

        #region -* WIF FW *-
        /// <summary>
        /// WifProgramSelect holds an index and WifProgramSelectText a label, and both are saved
        /// separately. Nothing in this class keeps them in step, so a caller that changes one has
        /// to set the other for them to agree.
        /// </summary>
        public bool WifProgram { get; set; }
        public string WifPath { get; set; }
        public int WifProgramSelect { get; set; }
        public string WifProgramSelectText { get; set; }

        /// <summary>
        /// WifPath is read from the Path section with a wildcard pattern as literal fallback, and
        /// WifProgramSelect with the literal "0". Because the fallbacks are literals, a reload does
        /// not fall back to values set in memory.
        /// </summary>
        public void LoadWifSettings()
        {
            this.WifProgram = (Ini.ReadValue("WifProgram", "Parameters", WifProgram ? "1" : "0") == "1");
            this.WifPath = Ini.ReadValue("WifPath", "Path", "*.wif");
            this.WifProgramSelect = Convert.ToInt32(Ini.ReadValue("WifProgramSelect", "Parameters", "0"));
            this.WifProgramSelectText = Ini.ReadValue("WifProgramSelectText", "Parameters", "Normal Mode");
        }

        /// <summary>
        /// WifPath is written with WriteString into Path, while the other WIF keys go to
        /// Parameters, which matches the sections LoadWifSettings reads.
        /// </summary>
        public void SaveWifSettings()
        {
            Ini.WriteValue("WifProgram", WifProgram ? "1" : "0", "Parameters");
            Ini.WriteValue("WifProgramSelectText", WifProgramSelectText, "Parameters");
            Ini.WriteValue("WifProgramSelect", WifProgramSelect.ToString(), "Parameters");
            Ini.WriteString("WifPath", WifPath, "Path");
        }
        #endregion

        #region -* Binary FW *-
        public bool FwProgram { get; set; }
        public string BinPath { get; set; }
        public int FwProgramSelect { get; set; }

        /// <summary>
        /// Reads the binary firmware flag, the path from the Path section and the selection index.
        /// The index uses the literal "0" as fallback and throws on non-numeric text.
        /// </summary>
        public void LoadFwSettings()
        {
            this.FwProgram = (Ini.ReadValue("FwProgram", "Parameters", FwProgram ? "1" : "0") == "1");
            this.BinPath = Ini.ReadValue("BinPath", "Path", "*.wif");
            this.FwProgramSelect = Convert.ToInt32(Ini.ReadValue("FwProgramSelect", "Parameters", "0"));
        }

        /// <summary>
        /// Writes the same three keys as LoadFwSettings. BinPath goes through WriteString into
        /// Path, and the index is written as decimal text.
        /// </summary>
        public void SaveFwSettings()
        {
            Ini.WriteValue("FwProgram", FwProgram ? "1" : "0", "Parameters");
            Ini.WriteString("BinPath", BinPath, "Path");
            Ini.WriteValue("FwProgramSelect", FwProgramSelect.ToString(), "Parameters");
        }
        #endregion

        #region -* Add Check Message *-
        /// <summary>
        /// All three check strings start as "_ _ _ _", which is the text passed as the third
        /// ReadValue argument at construction.
        /// </summary>
        private string _FwIdChk = "_ _ _ _";
        private string _XmlIdChk = "_ _ _ _";
        private string _FwCksumChk = "_ _ _ _";
        public bool DeviceIdCheck { get; set; }
        public string FwIdChk { get { return _FwIdChk; } set { _FwIdChk = value; } }
        public string XmlIdChk { get { return _XmlIdChk; } set { _XmlIdChk = value; } }
        public string FwCksumChk { get { return _FwCksumChk; } set { _FwCksumChk = value; } }

        /// <summary>
        /// DeviceIdCheck follows the "1"/"0" rule. The three check strings are copied as text from
        /// String_Parameters, and SaveIdChecks writes them back to that same section.
        /// </summary>
        public void LoadIdChecks()
        {
            this.DeviceIdCheck = (Ini.ReadValue("DeviceIdCheck", "Parameters", DeviceIdCheck ? "1" : "0") == "1");
            this.FwIdChk = Ini.ReadValue("FwIdChk", "String_Parameters", FwIdChk);
            this.XmlIdChk = Ini.ReadValue("XmlIdChk", "String_Parameters", XmlIdChk);
            this.FwCksumChk = Ini.ReadValue("FwCksumChk", "String_Parameters", FwCksumChk);
        }

        public void SaveIdChecks()
        {
            Ini.WriteValue("DeviceIdCheck", this.DeviceIdCheck ? "1" : "0", "Parameters");
            Ini.WriteString("FwIdChk", FwIdChk, "String_Parameters");
            Ini.WriteString("XmlIdChk", XmlIdChk, "String_Parameters");
            Ini.WriteString("FwCksumChk", FwCksumChk, "String_Parameters");
        }
        #endregion

        #region -* Image Display *-
        /// <summary>
        /// These three image-display flags start true, so at construction their loads pass "1".
        /// ShowImage has no initializer and passes "0".
        /// </summary>
        private bool _ShowImgArrange = true;
        private bool _StillImg = true;
        private bool _ShowImgTopMost = true;
        public bool ShowImage { get; set; }
        public bool ShowImgArrange { get { return _ShowImgArrange; } set { _ShowImgArrange = value; } }
        public bool StillImg { get { return _StillImg; } set { _StillImg = value; } }
        public bool ShowImgTopMost { get { return _ShowImgTopMost; } set { _ShowImgTopMost = value; } }

        /// <summary>
        /// Reads four independent display flags. A missing or malformed entry cannot throw here,
        /// because each flag is just a string comparison with "1".
        /// </summary>
        public void LoadImageSettings()
        {
            ShowImage = (Ini.ReadValue("ShowImage", "Parameters", ShowImage ? "1" : "0") == "1");
            ShowImgArrange = (Ini.ReadValue("ShowImgArrange", "Parameters", this.ShowImgArrange ? "1" : "0") == "1");
            StillImg = (Ini.ReadValue("StillImg", "Parameters", StillImg ? "1" : "0") == "1");
            ShowImgTopMost = (Ini.ReadValue("ShowImgTopMost", "Parameters", ShowImgTopMost ? "1" : "0") == "1");
        }

        public void SaveImageSettings()
        {
            Ini.WriteValue("ShowImage", ShowImage ? "1" : "0", "Parameters");
            Ini.WriteValue("ShowImgArrange", ShowImgArrange ? "1" : "0", "Parameters");
            Ini.WriteValue("StillImg", StillImg ? "1" : "0", "Parameters");
            Ini.WriteValue("ShowImgTopMost", ShowImgTopMost ? "1" : "0", "Parameters");
        }
        #endregion

        #region -* Image Record *-
        /// <summary>
        /// DumpFrames starts at 1 and RawImage starts true. DeltaImage and ReferenceImage are
        /// auto-properties that start false.
        /// </summary>
        private int _DumpFrames = 1;
        private bool _RawImage = true;
        public bool DumpImageData { get; set; }
        public int DumpFrames { get { return _DumpFrames; } set { _DumpFrames = value; } }
        public bool RawImage { get { return _RawImage; } set { _RawImage = value; } }
        public bool DeltaImage { get; set; }
        public bool ReferenceImage { get; set; }

        /// <summary>
        /// DumpFrames is the only integer in this group. It passes its current value as text, "1"
        /// at construction, and throws on non-numeric text.
        /// </summary>
        public void LoadDumpSettings()
        {
            DumpImageData = (Ini.ReadValue("DumpImageData", "Parameters", DumpImageData ? "1" : "0") == "1");
            DumpFrames = Convert.ToInt32(Ini.ReadValue("DumpFrames", "Parameters", DumpFrames.ToString()));
            RawImage = (Ini.ReadValue("RawImage", "Parameters", RawImage ? "1" : "0") == "1");
            DeltaImage = (Ini.ReadValue("DeltaImage", "Parameters", DeltaImage ? "1" : "0") == "1");
            ReferenceImage = (Ini.ReadValue("ReferenceImage", "Parameters", ReferenceImage ? "1" : "0") == "1");
        }

        public void SaveDumpSettings()
        {
            Ini.WriteValue("DumpImageData", DumpImageData ? "1" : "0", "Parameters");
            Ini.WriteValue("DumpFrames", DumpFrames.ToString(), "Parameters");
            Ini.WriteValue("RawImage", RawImage ? "1" : "0", "Parameters");
            Ini.WriteValue("DeltaImage", DeltaImage ? "1" : "0", "Parameters");
            Ini.WriteValue("ReferenceImage", ReferenceImage ? "1" : "0", "Parameters");
        }
        #endregion

        #region -* Black Level *-
        /// <summary>
        /// BlPltEnable and BlTpenEnable start true, and BlPollution starts false. The keys carry a
        /// "BL_" prefix in the file.
        /// </summary>
        private bool _BlPltEnable = true;
        private bool _BlTpenEnable = true;
        public bool BlPollution { get; set; }
        public bool BlPltEnable { get { return _BlPltEnable; } set { _BlPltEnable = value; } }
        public bool BlTpenEnable { get { return _BlTpenEnable; } set { _BlTpenEnable = value; } }

        /// <summary>
        /// Reads the three black-level flags. Each follows the exact-"1" rule, so this method
        /// cannot throw on malformed text.
        /// </summary>
        public void LoadBlSettings()
        {
            this.BlPollution = (Ini.ReadValue("BL_Pollution", "Parameters", BlPollution ? "1" : "0") == "1");
            this.BlPltEnable = (Ini.ReadValue("BL_PltEnable", "Parameters", BlPltEnable ? "1" : "0") == "1");
            this.BlTpenEnable = (Ini.ReadValue("BL_TpenEnable", "Parameters", BlTpenEnable ? "1" : "0") == "1");
        }

        public void SaveBlSettings()
        {
            Ini.WriteValue("BL_Pollution", BlPollution ? "1" : "0", "Parameters");
            Ini.WriteValue("BL_PltEnable", BlPltEnable ? "1" : "0", "Parameters");
            Ini.WriteValue("BL_TpenEnable", BlTpenEnable ? "1" : "0", "Parameters");
        }
        #endregion

        #region -* 3rd Party *-
        /// <summary>
        /// The property is named ThirdPartyTst because a C# identifier cannot begin with a digit,
        /// while the file key is "3rdPartyTst". The load and the save both use that digit-first
        /// key.
        /// </summary>
        public bool ThirdPartyTst { get; set; }
        public string ExePath { get; set; }
        public string ThirdTestArgs { get; set; }

        /// <summary>
        /// ExePath is read from Path with a wildcard pattern as literal fallback, and ThirdTestArgs
        /// from Parameters. Both stay as text and are not checked here.
        /// </summary>
        public void Load3rdPartyTest()
        {
            this.ThirdPartyTst = (Ini.ReadValue("3rdPartyTst", "Parameters", ThirdPartyTst ? "1" : "0") == "1");
            this.ExePath = Ini.ReadValue("ExePath", "Path", "*.exe");
            this.ThirdTestArgs = Ini.ReadValue("3rdTestArgs", "Parameters", "");
        }

        /// <summary>
        /// Writes the flag and arguments to Parameters and ExePath to Path with WriteString,
        /// mirroring Load3rdPartyTest.
        /// </summary>
        public void Save3rdPartyTest()
        {
            Ini.WriteValue("3rdPartyTst", ThirdPartyTst ? "1" : "0", "Parameters");
            Ini.WriteString("ExePath", ExePath, "Path");
            Ini.WriteValue("3rdTestArgs", ThirdTestArgs, "Parameters");
        }
        #endregion

        #region -* Noise imgNoise *-
        /// <summary>
        /// The noise limits start in pairs whose Min is the negative of its Max, for example 60 and
        /// -60. Nothing in this class checks that a Min is no larger than its Max, so the file can
        /// hold any pair.
        /// </summary>
        private int _NoiseFrames = 128;
        private int _NoiseDeltaLfMax = 60;
        private int _NoiseDeltaLfMin = -60;
        private int _NoiseDeltaInMax = 50;
        private int _NoiseDeltaInMin = -50;
        private int _NoiseDeltaRtMax = 60;
        private int _NoiseDeltaRtMin = -60;
        private int _NoiseREdgeTh1 = 40;
        private int _NoiseLEdgeTh1 = 40;
        private int _NoiseInnerTh1 = 40;
        private int _NoiseREdgeTh2 = 40;
        private int _NoiseLEdgeTh2 = 40;
        private int _NoiseInnerTh2 = 40;
        private int _NoiseREdgeMinCount = 40;
        private int _NoiseLEdgeMinCount = 40;
        private int _NoiseInnerMinCount = 40;
        public bool ImgNoiseChk { get; set; }
        public int NoiseFrames { get { return _NoiseFrames; } set { _NoiseFrames = value; } }
        public int NoiseDeltaLfMax { get { return _NoiseDeltaLfMax; } set { _NoiseDeltaLfMax = value; } }
        public int NoiseDeltaLfMin { get { return _NoiseDeltaLfMin; } set { _NoiseDeltaLfMin = value; } }
        public int NoiseDeltaInMax { get { return _NoiseDeltaInMax; } set { _NoiseDeltaInMax = value; } }
        public int NoiseDeltaInMin { get { return _NoiseDeltaInMin; } set { _NoiseDeltaInMin = value; } }
        public int NoiseDeltaRtMax { get { return _NoiseDeltaRtMax; } set { _NoiseDeltaRtMax = value; } }
        public int NoiseDeltaRtMin { get { return _NoiseDeltaRtMin; } set { _NoiseDeltaRtMin = value; } }
        public int NoiseREdgeTh1 { get { return _NoiseREdgeTh1; } set { _NoiseREdgeTh1 = value; } }
        public int NoiseLEdgeTh1 { get { return _NoiseLEdgeTh1; } set { _NoiseLEdgeTh1 = value; } }
        public int NoiseInnerTh1 { get { return _NoiseInnerTh1; } set { _NoiseInnerTh1 = value; } }
        public int NoiseREdgeTh2 { get { return _NoiseREdgeTh2; } set { _NoiseREdgeTh2 = value; } }
        public int NoiseLEdgeTh2 { get { return _NoiseLEdgeTh2; } set { _NoiseLEdgeTh2 = value; } }
        public int NoiseInnerTh2 { get { return _NoiseInnerTh2; } set { _NoiseInnerTh2 = value; } }
        public int NoiseREdgeMinCount { get { return _NoiseREdgeMinCount; } set { _NoiseREdgeMinCount = value; } }
        public int NoiseLEdgeMinCount { get { return _NoiseLEdgeMinCount; } set { _NoiseLEdgeMinCount = value; } }
        public int NoiseInnerMinCount { get { return _NoiseInnerMinCount; } set { _NoiseInnerMinCount = value; } }

        /// <summary>
        /// Reads the noise flag and sixteen integers, each passing its current value as the third
        /// ReadValue argument. Negative text such as "-60" parses back with Convert.ToInt32, while
        /// text like "60.5" throws FormatException and stops construction.
        /// </summary>
        public void LoadNoiseSettings()
        {
            this.ImgNoiseChk = (Ini.ReadValue("ImgNoiseChk", "Parameters", ImgNoiseChk ? "1" : "0") == "1");
            this.NoiseFrames = Convert.ToInt32(Ini.ReadValue("Noise_Frames", "Parameters", NoiseFrames.ToString()));
            this.NoiseDeltaLfMax = Convert.ToInt32(Ini.ReadValue("Noise_DeltaLfMax", "Parameters", NoiseDeltaLfMax.ToString()));
            this.NoiseDeltaLfMin = Convert.ToInt32(Ini.ReadValue("Noise_DeltaLfMin", "Parameters", NoiseDeltaLfMin.ToString()));
            this.NoiseDeltaInMax = Convert.ToInt32(Ini.ReadValue("Noise_DeltaInMax", "Parameters", NoiseDeltaInMax.ToString()));
            this.NoiseDeltaInMin = Convert.ToInt32(Ini.ReadValue("Noise_DeltaInMin", "Parameters", NoiseDeltaInMin.ToString()));
            this.NoiseDeltaRtMax = Convert.ToInt32(Ini.ReadValue("Noise_DeltaRtMax", "Parameters", NoiseDeltaRtMax.ToString()));
            this.NoiseDeltaRtMin = Convert.ToInt32(Ini.ReadValue("Noise_DeltaRtMin", "Parameters", NoiseDeltaRtMin.ToString()));
            this.NoiseREdgeTh1 = Convert.ToInt32(Ini.ReadValue("Noise_REdgeTh1", "Parameters", NoiseREdgeTh1.ToString()));
            this.NoiseLEdgeTh1 = Convert.ToInt32(Ini.ReadValue("Noise_LEdgeTh1", "Parameters", NoiseLEdgeTh1.ToString()));
            this.NoiseInnerTh1 = Convert.ToInt32(Ini.ReadValue("Noise_InnerTh1", "Parameters", NoiseInnerTh1.ToString()));
            this.NoiseREdgeTh2 = Convert.ToInt32(Ini.ReadValue("Noise_REdgeTh2", "Parameters", NoiseREdgeTh2.ToString()));
            this.NoiseLEdgeTh2 = Convert.ToInt32(Ini.ReadValue("Noise_LEdgeTh2", "Parameters", NoiseLEdgeTh2.ToString()));
            this.NoiseInnerTh2 = Convert.ToInt32(Ini.ReadValue("Noise_InnerTh2", "Parameters", NoiseInnerTh2.ToString()));
            this.NoiseREdgeMinCount = Convert.ToInt32(Ini.ReadValue("Noise_REdgeMinCount", "Parameters", NoiseREdgeMinCount.ToString()));
            this.NoiseLEdgeMinCount = Convert.ToInt32(Ini.ReadValue("Noise_LEdgeMinCount", "Parameters", NoiseLEdgeMinCount.ToString()));
            this.NoiseInnerMinCount = Convert.ToInt32(Ini.ReadValue("Noise_InnerMinCount", "Parameters", NoiseInnerMinCount.ToString()));
        }

        /// <summary>
        /// Writes each noise value as decimal text under the same "Noise_" keys that
        /// LoadNoiseSettings reads. A key renamed in only one of the two methods stops that value
        /// from round-tripping.
        /// </summary>
        public void SaveNoiseSettings()
        {
            Ini.WriteValue("ImgNoiseChk", this.ImgNoiseChk ? "1" : "0", "Parameters");
            Ini.WriteValue("Noise_Frames", this.NoiseFrames.ToString(), "Parameters");
            Ini.WriteValue("Noise_DeltaLfMax", this.NoiseDeltaLfMax.ToString(), "Parameters");
            Ini.WriteValue("Noise_DeltaLfMin", this.NoiseDeltaLfMin.ToString(), "Parameters");
            Ini.WriteValue("Noise_DeltaInMax", this.NoiseDeltaInMax.ToString(), "Parameters");
            Ini.WriteValue("Noise_DeltaInMin", this.NoiseDeltaInMin.ToString(), "Parameters");
            Ini.WriteValue("Noise_DeltaRtMax", this.NoiseDeltaRtMax.ToString(), "Parameters");
            Ini.WriteValue("Noise_DeltaRtMin", this.NoiseDeltaRtMin.ToString(), "Parameters");
            Ini.WriteValue("Noise_REdgeTh1", this.NoiseREdgeTh1.ToString(), "Parameters");
            Ini.WriteValue("Noise_LEdgeTh1", this.NoiseLEdgeTh1.ToString(), "Parameters");
            Ini.WriteValue("Noise_InnerTh1", this.NoiseInnerTh1.ToString(), "Parameters");
            Ini.WriteValue("Noise_REdgeTh2", this.NoiseREdgeTh2.ToString(), "Parameters");
            Ini.WriteValue("Noise_LEdgeTh2", this.NoiseLEdgeTh2.ToString(), "Parameters");
            Ini.WriteValue("Noise_InnerTh2", this.NoiseInnerTh2.ToString(), "Parameters");
            Ini.WriteValue("Noise_REdgeMinCount", this.NoiseREdgeMinCount.ToString(), "Parameters");
            Ini.WriteValue("Noise_LEdgeMinCount", this.NoiseLEdgeMinCount.ToString(), "Parameters");
            Ini.WriteValue("Noise_InnerMinCount", this.NoiseInnerMinCount.ToString(), "Parameters");
        }
        #endregion

        #region -* Discovery *-
        public bool DiscoveryTst { get; set; }
        public string DiscoveryTholdMap { get; set; }

        /// <summary>
        /// DiscoveryTholdMap is read from the Path section with a wildcard fallback and kept as
        /// text. The flag follows the exact-"1" rule.
        /// </summary>
        public void LoadDiscoverySettings()
        {
            this.DiscoveryTst = (Ini.ReadValue("DiscoveryTst", "Parameters", DiscoveryTst ? "1" : "0") == "1");
            this.DiscoveryTholdMap = Ini.ReadValue("DiscoveryTholdMap", "Path", "*.csvs");
        }

        public void SaveDiscoverySettings()
        {
            Ini.WriteValue("DiscoveryTst", DiscoveryTst ? "1" : "0", "Parameters");
            Ini.WriteValue("DiscoveryTholdMap", DiscoveryTholdMap, "Path");
        }
        #endregion

        #region -* SyncTest *-
        public bool SyncTst { get; set; }
        public string SyncTholdMap { get; set; }

        /// <summary>
        /// Same pattern as discovery: one flag under Parameters and the map path under Path, with a
        /// wildcard fallback.
        /// </summary>
        public void LoadSyncSettings()
        {
            this.SyncTst = (Ini.ReadValue("SyncTst", "Parameters", SyncTst ? "1" : "0") == "1");
            this.SyncTholdMap = Ini.ReadValue("SyncTholdMap", "Path", "*.csvs");
        }

        public void SaveSyncSettings()
        {
            Ini.WriteValue("SyncTholdMap", SyncTholdMap, "Path");
            Ini.WriteValue("SyncTst", SyncTst ? "1" : "0", "Parameters");
        }
        #endregion

        #region -* MpReset *-
        public bool MpReset { get; set; }

        /// <summary>
        /// A single flag. It is true only when the stored text is exactly "1".
        /// </summary>
        public void LoadMpReset()
        {
            this.MpReset = (Ini.ReadValue("MpReset", "Parameters", MpReset ? "1" : "0") == "1");
        }

        public void SaveMpReset()
        {
            Ini.WriteValue("MpReset", MpReset ? "1" : "0", "Parameters");
        }
        #endregion

        #region /* Drawing */
        /// <summary>
        /// The drawing defaults: width and height 30, time limit 60, fail limit 3, strict bar path
        /// on and slice size 100. At construction each of them is passed as text to ReadValue.
        /// </summary>
        private int _DrawingWidth = 30;
        private int _DrawingHeight = 30;
        private int _DrawingTimeLimit = 60;
        private int _DrawingFailLimit = 3;
        private bool _DrawingStrictBarPath = true;
        private int _DrawingSliceSizeOfBar = 100;
        public bool Drawing { get; set; }
        public int DrawingSelect { get; set; }
        public int DrawingPattern { get; set; }
        public bool DrawingGrid { get; set; }
        public int DrawingWidth { get { return _DrawingWidth; } set { _DrawingWidth = value; } }
        public int DrawingHeight { get { return _DrawingHeight; } set { _DrawingHeight = value; } }
        public int DrawingTimeLimit { get { return _DrawingTimeLimit; } set { _DrawingTimeLimit = value; } }
        public int DrawingFailLimit { get { return _DrawingFailLimit; } set { _DrawingFailLimit = value; } }
        public bool DrawingStrictBarPath { get { return _DrawingStrictBarPath; } set { _DrawingStrictBarPath = value; } }
        public int DrawingSliceSizeOfBar { get { return _DrawingSliceSizeOfBar; } set { _DrawingSliceSizeOfBar = value; } }

        public string DrawingSelectText { get; set; }
        public string DrawingPatternText { get; set; }

        /// <summary>
        /// DrawingSelect and DrawingPattern use the literal "0" fallback, while the other integers
        /// pass their current values. The select and pattern labels have literal text fallbacks and
        /// are loaded separately from their indexes.
        /// </summary>
        public void LoadDrawingSettings()
        {
            this.Drawing = (Ini.ReadValue("Drawing", "Parameters", Drawing ? "1" : "0") == "1");
            this.DrawingSelect = Convert.ToInt32(Ini.ReadValue("Drawing_Select", "Parameters", "0"));
            this.DrawingPattern = Convert.ToInt32(Ini.ReadValue("Drawing_Pattern", "Parameters", "0"));
            this.DrawingGrid = (Ini.ReadValue("Drawing_Grid", "Parameters", DrawingGrid ? "1" : "0") == "1");
            this.DrawingWidth = Convert.ToInt32(Ini.ReadValue("Drawing_Width", "Parameters", DrawingWidth.ToString()));
            this.DrawingHeight = Convert.ToInt32(Ini.ReadValue("Drawing_Height", "Parameters", DrawingHeight.ToString()));
            this.DrawingTimeLimit = Convert.ToInt32(Ini.ReadValue("Drawing_TimeLimit", "Parameters", DrawingTimeLimit.ToString()));
            this.DrawingFailLimit = Convert.ToInt32(Ini.ReadValue("Drawing_FailLimit", "Parameters", DrawingFailLimit.ToString()));
            this.DrawingStrictBarPath = (Ini.ReadValue("Drawing_StrictBarPath", "Parameters", DrawingStrictBarPath ? "1" : "0") == "1");
            this.DrawingSliceSizeOfBar = Convert.ToInt32(Ini.ReadValue("Drawing_SliceSizeOfBar", "Parameters", DrawingSliceSizeOfBar.ToString()));
            this.DrawingSelectText = Ini.ReadValue("Drawing_SelectText", "Parameters", "Touch Only");
            this.DrawingPatternText = Ini.ReadValue("Drawing_PatternText", "Parameters", "Rectangle + Bar");
        }

        /// <summary>
        /// Writes each index and its label as separate keys. Nothing here keeps Drawing_Select
        /// consistent with Drawing_SelectText, or Drawing_Pattern with Drawing_PatternText, so both
        /// members of a pair have to be set together.
        /// </summary>
        public void SaveDrawingSettings()
        {
            Ini.WriteValue("Drawing", Drawing ? "1" : "0", "Parameters");

            Ini.WriteValue("Drawing_SelectText", DrawingSelectText, "Parameters");
            Ini.WriteValue("Drawing_PatternText", DrawingPatternText, "Parameters");

            Ini.WriteValue("Drawing_Grid", DrawingGrid ? "1" : "0", "Parameters");
            Ini.WriteValue("Drawing_Width", DrawingWidth.ToString(), "Parameters");
            Ini.WriteValue("Drawing_Height", DrawingHeight.ToString(), "Parameters");
            Ini.WriteValue("Drawing_TimeLimit", DrawingTimeLimit.ToString(), "Parameters");
            Ini.WriteValue("Drawing_FailLimit", DrawingFailLimit.ToString(), "Parameters");
            Ini.WriteValue("Drawing_StrictBarPath", DrawingStrictBarPath ? "1" : "0", "Parameters");
            Ini.WriteValue("Drawing_SliceSizeOfBar", DrawingSliceSizeOfBar.ToString(), "Parameters");
            Ini.WriteValue("Drawing_Select", DrawingSelect.ToString(), "Parameters");
            Ini.WriteValue("Drawing_Pattern", DrawingPattern.ToString(), "Parameters");
        }
        #endregion

        #region -* Drawing2 *-
        /// <summary>
        /// Drawing2 starts with widths A, B and C at 1, 15 and 1, a time limit of 60, a fail limit
        /// of 3 and a slice size of 100.
        /// </summary>
        private int _Drawing2WidthA = 1;
        private int _Drawing2WidthB = 15;
        private int _Drawing2WidthC = 1;
        private int _Drawing2TimeLimit = 60;
        private int _Drawing2FailLimit = 3;
        private int _Drawing2SliceSizeOfBar = 100;
        public bool Drawing2 { get; set; }
        public bool Drawing2Grid { get; set; }
        public int Drawing2WidthA { get { return _Drawing2WidthA; } set { _Drawing2WidthA = value; } }
        public int Drawing2WidthB { get { return _Drawing2WidthB; } set { _Drawing2WidthB = value; } }
        public int Drawing2WidthC { get { return _Drawing2WidthC; } set { _Drawing2WidthC = value; } }
        public int Drawing2TimeLimit { get { return _Drawing2TimeLimit; } set { _Drawing2TimeLimit = value; } }
        public int Drawing2FailLimit { get { return _Drawing2FailLimit; } set { _Drawing2FailLimit = value; } }
        public int Drawing2Pattern { get; set; }
        public int Drawing2SliceSizeOfBar { get { return _Drawing2SliceSizeOfBar; } set { _Drawing2SliceSizeOfBar = value; } }

        public string Drawing2PatternText { get; set; }

        /// <summary>
        /// Unlike LoadDrawingSettings there is no select key here, only a pattern index with the
        /// literal "0" fallback and its label. All the integers throw on non-numeric text.
        /// </summary>
        public void LoadDrawing2Settings()
        {
            this.Drawing2 = (Ini.ReadValue("Drawing2", "Parameters", Drawing2 ? "1" : "0") == "1");
            this.Drawing2Grid = (Ini.ReadValue("Drawing2_Grid", "Parameters", Drawing2Grid ? "1" : "0") == "1");
            this.Drawing2WidthA = Convert.ToInt32(Ini.ReadValue("Drawing2_WidthA", "Parameters", Drawing2WidthA.ToString()));
            this.Drawing2WidthB = Convert.ToInt32(Ini.ReadValue("Drawing2_WidthB", "Parameters", Drawing2WidthB.ToString()));
            this.Drawing2WidthC = Convert.ToInt32(Ini.ReadValue("Drawing2_WidthC", "Parameters", Drawing2WidthC.ToString()));
            this.Drawing2TimeLimit = Convert.ToInt32(Ini.ReadValue("Drawing2_TimeLimit", "Parameters", Drawing2TimeLimit.ToString()));
            this.Drawing2FailLimit = Convert.ToInt32(Ini.ReadValue("Drawing2_FailLimit", "Parameters", Drawing2FailLimit.ToString()));
            this.Drawing2Pattern = Convert.ToInt32(Ini.ReadValue("Drawing2_Pattern", "Parameters", "0"));
            this.Drawing2SliceSizeOfBar = Convert.ToInt32(Ini.ReadValue("Drawing2_SliceSizeOfBar", "Parameters", Drawing2SliceSizeOfBar.ToString()));
            this.Drawing2PatternText = Ini.ReadValue("Drawing2_PatternText", "Parameters", "Rectangle + Bar");
        }

        /// <summary>
        /// Mirrors LoadDrawing2Settings key for key. The pattern index and its label are written
        /// independently.
        /// </summary>
        public void SaveDrawing2Settings()
        {
            Ini.WriteValue("Drawing2", Drawing2 ? "1" : "0", "Parameters");
            Ini.WriteValue("Drawing2_Grid", Drawing2Grid ? "1" : "0", "Parameters");
            Ini.WriteValue("Drawing2_WidthA", Drawing2WidthA.ToString(), "Parameters");
            Ini.WriteValue("Drawing2_WidthB", Drawing2WidthB.ToString(), "Parameters");
            Ini.WriteValue("Drawing2_WidthC", Drawing2WidthC.ToString(), "Parameters");
            Ini.WriteValue("Drawing2_TimeLimit", Drawing2TimeLimit.ToString(), "Parameters");
            Ini.WriteValue("Drawing2_FailLimit", Drawing2FailLimit.ToString(), "Parameters");
            Ini.WriteValue("Drawing2_PatternText", Drawing2PatternText, "Parameters");
            Ini.WriteValue("Drawing2_SliceSizeOfBar", Drawing2SliceSizeOfBar.ToString(), "Parameters");
            Ini.WriteValue("Drawing2_Pattern", Drawing2Pattern.ToString(), "Parameters");
        }
        #endregion

        #region -* 10 Fingers *-
        /// <summary>
        /// TenFingersTimeLimit starts at 60 and TenFingersAtLeast at 10. The file keys are prefixed
        /// "TenFingersTest_", not with the property names.
        /// </summary>
        private int _TenFingersTimeLimit = 60;
        private int _TenFingersAtLeast = 10;
        public bool TenFingersTest { get; set; }
        public int TenFingersTimeLimit { get { return _TenFingersTimeLimit; } set { _TenFingersTimeLimit = value; } }
        public int TenFingersAtLeast { get { return _TenFingersAtLeast; } set { _TenFingersAtLeast = value; } }

        /// <summary>
        /// The flag follows the exact-"1" rule, and the two integers pass their current values.
        /// Non-numeric text throws FormatException.
        /// </summary>
        public void LoadTenFingersSettings()
        {
            this.TenFingersTest = (Ini.ReadValue("TenFingersTest", "Parameters", TenFingersTest ? "1" : "0") == "1");
            this.TenFingersTimeLimit = Convert.ToInt32(Ini.ReadValue("TenFingersTest_TimeLimit", "Parameters", TenFingersTimeLimit.ToString()));
            this.TenFingersAtLeast = Convert.ToInt32(Ini.ReadValue("TenFingersTest_AtLeast", "Parameters", TenFingersAtLeast.ToString()));
        }

        public void SaveTenFingersSettings()
        {
            Ini.WriteValue("TenFingersTest", TenFingersTest ? "1" : "0", "Parameters");
            Ini.WriteValue("TenFingersTest_TimeLimit", TenFingersTimeLimit.ToString(), "Parameters");
            Ini.WriteValue("TenFingersTest_AtLeast", TenFingersAtLeast.ToString(), "Parameters");
        }
        #endregion

        #region -* DrawingPen *-
        /// <summary>
        /// The pen-drawing defaults match the Drawing group: width and height 30, time limit 60,
        /// fail limit 3, strict bar path on and slice size 100.
        /// </summary>
        private bool _DrawingPenStrictBarPath = true;
        private int _DrawingPenWidth = 30;
        private int _DrawingPenHeight = 30;
        private int _DrawingPenTimeLimit = 60;
        private int _DrawingPenFailLimit = 3;
        private int _DrawingPenSliceSizeOfBar = 100;
        public bool DrawingPen { get; set; }
        public int DrawingPenSelect { get; set; }
        public string DrawingPenSelectText { get; set; }
        public int DrawingPenPattern { get; set; }
        public string DrawingPenPatternText { get; set; }
        public bool DrawingPenGrid { get; set; }
        public int DrawingPenWidth { get { return _DrawingPenWidth; } set { _DrawingPenWidth = value; } }
        public int DrawingPenHeight { get { return _DrawingPenHeight; } set { _DrawingPenHeight = value; } }
        public int DrawingPenTimeLimit { get { return _DrawingPenTimeLimit; } set { _DrawingPenTimeLimit = value; } }
        public int DrawingPenFailLimit { get { return _DrawingPenFailLimit; } set { _DrawingPenFailLimit = value; } }
        public bool DrawingPenStrictBarPath { get { return _DrawingPenStrictBarPath; } set { _DrawingPenStrictBarPath = value; } }
        public int DrawingPenSliceSizeOfBar { get { return _DrawingPenSliceSizeOfBar; } set { _DrawingPenSliceSizeOfBar = value; } }
        /// <summary>
        /// The background type and the R, G and B components are plain ints starting at 0. Nothing
        /// here limits their range.
        /// </summary>
        public int DrawingPenBackGroundType { get; set; }
        public int DrawingPenBackgroundColorR { get; set; }
        public int DrawingPenBackgroundColorG { get; set; }
        public int DrawingPenBackgroundColorB { get; set; }
        public string DrawingPenBackgroundBmpFileName { get; set; }
        public bool DrawingPenTransparentPath { get; set; }

        /// <summary>
        /// The background bitmap is read from Path under the key
        /// "DrawingPen_BackgroundBmpImageFileName", which is longer than the property name. The
        /// select, pattern and background-type indexes use the literal "0" fallback, while the
        /// other integers pass their current values.
        /// </summary>
        public void LoadDrawingPenSettings()
        {
            this.DrawingPen = (Ini.ReadValue("DrawingPen", "Parameters", DrawingPen ? "1" : "0") == "1");
            this.DrawingPenSelect = Convert.ToInt32(Ini.ReadValue("DrawingPen_Select", "Parameters", "0"));
            this.DrawingPenSelectText = Ini.ReadValue("DrawingPen_SelectText", "Parameters", "Path Test");
            this.DrawingPenPattern = Convert.ToInt32(Ini.ReadValue("DrawingPen_Pattern", "Parameters", "0"));
            this.DrawingPenPatternText = Ini.ReadValue("DrawingPen_PatternText", "Parameters", "Rectangle + Bar");
            this.DrawingPenGrid = (Ini.ReadValue("DrawingPen_Grid", "Parameters", DrawingPenGrid ? "1" : "0") == "1");
            this.DrawingPenStrictBarPath = (Ini.ReadValue("DrawingPen_StrictBarPath", "Parameters", DrawingPenStrictBarPath ? "1" : "0") == "1");
            this.DrawingPenWidth = Convert.ToInt32(Ini.ReadValue("DrawingPen_Width", "Parameters", DrawingPenWidth.ToString()));
            this.DrawingPenHeight = Convert.ToInt32(Ini.ReadValue("DrawingPen_Height", "Parameters", DrawingPenHeight.ToString()));
            this.DrawingPenTimeLimit = Convert.ToInt32(Ini.ReadValue("DrawingPen_TimeLimit", "Parameters", DrawingPenTimeLimit.ToString()));
            this.DrawingPenFailLimit = Convert.ToInt32(Ini.ReadValue("DrawingPen_FailLimit", "Parameters", DrawingPenFailLimit.ToString()));
            this.DrawingPenSliceSizeOfBar = Convert.ToInt32(Ini.ReadValue("DrawingPen_SliceSizeOfBar", "Parameters", DrawingPenSliceSizeOfBar.ToString()));
            this.DrawingPenBackgroundColorR = Convert.ToInt32(Ini.ReadValue("DrawingPen_BackgroundColorR", "Parameters", DrawingPenBackgroundColorR.ToString()));
            this.DrawingPenBackgroundColorG = Convert.ToInt32(Ini.ReadValue("DrawingPen_BackgroundColorG", "Parameters", DrawingPenBackgroundColorG.ToString()));
            this.DrawingPenBackgroundColorB = Convert.ToInt32(Ini.ReadValue("DrawingPen_BackgroundColorB", "Parameters", DrawingPenBackgroundColorB.ToString()));
            this.DrawingPenBackgroundBmpFileName = Ini.ReadValue("DrawingPen_BackgroundBmpImageFileName", "Path", "*.bmp");
            this.DrawingPenTransparentPath = (Ini.ReadValue("DrawingPen_TransparentPath", "Parameters", DrawingPenTransparentPath ? "1" : "0") == "1");
            this.DrawingPenBackGroundType = Convert.ToInt32(Ini.ReadValue("DrawingPen_BackGroundType", "Parameters", "0"));
        }

        /// <summary>
        /// Writes every pen-drawing key that LoadDrawingPenSettings reads. The bitmap name goes
        /// through WriteString into Path, and the rest go to Parameters.
        /// </summary>
        public void SaveDrawingPenSettings()
        {
            Ini.WriteValue("DrawingPen", this.DrawingPen ? "1" : "0", "Parameters");
            Ini.WriteValue("DrawingPen_Select", this.DrawingPenSelect.ToString(), "Parameters");
            Ini.WriteValue("DrawingPen_SelectText", this.DrawingPenSelectText, "Parameters");
            Ini.WriteValue("DrawingPen_Pattern", this.DrawingPenPattern.ToString(), "Parameters");
            Ini.WriteValue("DrawingPen_PatternText", this.DrawingPenPatternText, "Parameters");
            Ini.WriteValue("DrawingPen_Grid", this.DrawingPenGrid ? "1" : "0", "Parameters");
            Ini.WriteValue("DrawingPen_Width", this.DrawingPenWidth.ToString(), "Parameters");
            Ini.WriteValue("DrawingPen_Height", this.DrawingPenHeight.ToString(), "Parameters");
            Ini.WriteValue("DrawingPen_TimeLimit", this.DrawingPenTimeLimit.ToString(), "Parameters");
            Ini.WriteValue("DrawingPen_FailLimit", this.DrawingPenFailLimit.ToString(), "Parameters");
            Ini.WriteValue("DrawingPen_StrictBarPath", this.DrawingPenStrictBarPath ? "1" : "0", "Parameters");
            Ini.WriteValue("DrawingPen_SliceSizeOfBar", this.DrawingPenSliceSizeOfBar.ToString(), "Parameters");
            Ini.WriteValue("DrawingPen_BackGroundType", this.DrawingPenBackGroundType.ToString(), "Parameters");
            Ini.WriteValue("DrawingPen_BackgroundColorR", this.DrawingPenBackgroundColorR.ToString(), "Parameters");
            Ini.WriteValue("DrawingPen_BackgroundColorG", this.DrawingPenBackgroundColorG.ToString(), "Parameters");
            Ini.WriteValue("DrawingPen_BackgroundColorB", this.DrawingPenBackgroundColorB.ToString(), "Parameters");
            Ini.WriteString("DrawingPen_BackgroundBmpImageFileName", this.DrawingPenBackgroundBmpFileName, "Path");
            Ini.WriteValue("DrawingPen_TransparentPath", this.DrawingPenTransparentPath ? "1" : "0", "Parameters");
        }
        #endregion

        #region -* Event Monitor *-
        /// <summary>
        /// The event-monitor defaults: most display and recording flags are on, the event stop time
        /// is 30, the video frame rate 25 and the wait time 5. MaxTouchIds and MaxEvents are
        /// auto-properties that start at 0.
        /// </summary>
        private bool _EventMonitorShowClock = true;
        private bool _EventMonitorShowFailMsg = true;
        private bool _EventMonitorShowTouch = true;
        private int _EventMonitorEventStopTime = 30;
        private bool _EventMonitorLogEvent = true;
        private bool _EventMonitorDmpImg = true;
        private bool _EventMonitorSaveVideo = true;
        private int _EventMonitorVideoFrameRate = 25;
        private int _EventMonitorWaitTime = 5;
        public bool EventMonitor { get; set; }
        public bool EventMonitorShowClock { get { return _EventMonitorShowClock; } set { _EventMonitorShowClock = value; } }
        public bool EventMonitorShowFailMsg { get { return _EventMonitorShowFailMsg; } set { _EventMonitorShowFailMsg = value; } }
        public bool EventMonitorShowTouch { get { return _EventMonitorShowTouch; } set { _EventMonitorShowTouch = value; } }
        public int EventMonitorStopSelect { get; set; }
        public int EventMonitorEventStopTime { get { return _EventMonitorEventStopTime; } set { _EventMonitorEventStopTime = value; } }
        public bool EventMonitorLogEvent { get { return _EventMonitorLogEvent; } set { _EventMonitorLogEvent = value; } }
        public bool EventMonitorDmpImg { get { return _EventMonitorDmpImg; } set { _EventMonitorDmpImg = value; } }
        public bool EventMonitorSnap { get; set; }
        public bool EventMonitorSaveVideo { get { return _EventMonitorSaveVideo; } set { _EventMonitorSaveVideo = value; } }
        public int EventMonitorVideoSize { get; set; }
        public int EventMonitorVideoBitRate { get; set; }
        public int EventMonitorVideoFrameRate { get { return _EventMonitorVideoFrameRate; } set { _EventMonitorVideoFrameRate = value; } }
        public int EventMonitorMaxTouchIds { get; set; }
        public int EventMonitorMaxEvents { get; set; }
        public int EventMonitorWaitTime { get { return _EventMonitorWaitTime; } set { _EventMonitorWaitTime = value; } }
        public bool EventMonitorRepeatable { get; set; }
        public string EventMonitorStopSelectText { get; set; }
        public string EventMonitorVideoSizeText { get; set; }
        public string EventMonitorVideoBitRateText { get; set; }

        /// <summary>
        /// StopSelect, VideoSize and VideoBitRate use the literal "0" fallback, while the other
        /// integers pass their current values. The three labels have literal text fallbacks and are
        /// stored separately from their indexes.
        /// </summary>
        public void LoadEventMonitorSettings()
        {
            this.EventMonitor = (Ini.ReadValue("EventMonitor", "Parameters", EventMonitor ? "1" : "0") == "1");
            this.EventMonitorShowClock = (Ini.ReadValue("EventMonitor_ShowClock", "Parameters", EventMonitorShowClock ? "1" : "0") == "1");
            this.EventMonitorShowFailMsg = (Ini.ReadValue("EventMonitor_ShowFailMsg", "Parameters", EventMonitorShowFailMsg ? "1" : "0") == "1");
            this.EventMonitorShowTouch = (Ini.ReadValue("EventMonitor_ShowTouch", "Parameters", EventMonitorShowTouch ? "1" : "0") == "1");
            this.EventMonitorStopSelect = Convert.ToInt32(Ini.ReadValue("EventMonitor_StopSelect", "Parameters", "0"));
            this.EventMonitorEventStopTime = Convert.ToInt32(Ini.ReadValue("EventMonitor_EventStopTime", "Parameters", EventMonitorEventStopTime.ToString()));
            this.EventMonitorLogEvent = (Ini.ReadValue("EventMonitor_LogEvent", "Parameters", EventMonitorLogEvent ? "1" : "0") == "1");
            this.EventMonitorDmpImg = (Ini.ReadValue("EventMonitor_DmpImg", "Parameters", EventMonitorDmpImg ? "1" : "0") == "1");
            this.EventMonitorSnap = (Ini.ReadValue("EventMonitor_Snap", "Parameters", EventMonitorSnap ? "1" : "0") == "1");
            this.EventMonitorSaveVideo = (Ini.ReadValue("EventMonitor_SaveVideo", "Parameters", EventMonitorSaveVideo ? "1" : "0") == "1");
            this.EventMonitorVideoSize = Convert.ToInt32(Ini.ReadValue("EventMonitor_VideoSize", "Parameters", "0"));
            this.EventMonitorVideoBitRate = Convert.ToInt32(Ini.ReadValue("EventMonitor_VideoBitRate", "Parameters", "0"));
            this.EventMonitorVideoFrameRate = Convert.ToInt32(Ini.ReadValue("EventMonitor_VideoFrameRate", "Parameters", EventMonitorVideoFrameRate.ToString()));
            this.EventMonitorMaxTouchIds = Convert.ToInt32(Ini.ReadValue("EventMonitor_MaxTouchIds", "Parameters", EventMonitorMaxTouchIds.ToString()));
            this.EventMonitorMaxEvents = Convert.ToInt32(Ini.ReadValue("EventMonitor_MaxEvents", "Parameters", EventMonitorMaxEvents.ToString()));
            this.EventMonitorWaitTime = Convert.ToInt32(Ini.ReadValue("EventMonitor_WaitTime", "Parameters", EventMonitorWaitTime.ToString()));
            this.EventMonitorRepeatable = (Ini.ReadValue("EventMonitor_Repeatable", "Parameters", EventMonitorRepeatable ? "1" : "0") == "1");
            this.EventMonitorStopSelectText = Ini.ReadValue("EventMonitor_StopSelectText", "Parameters", "Stop by User");
            this.EventMonitorVideoSizeText = Ini.ReadValue("EventMonitor_VideoSizeText", "Parameters", "100%");
            this.EventMonitorVideoBitRateText = Ini.ReadValue("EventMonitor_VideoBitRateText", "Parameters", "Good  (300 Kbps)");
        }

        /// <summary>
        /// Writes the same twenty keys that LoadEventMonitorSettings reads. Each index and its
        /// label are written independently, so they stay consistent only if callers set both.
        /// </summary>
        public void SaveEventMonitorSettings()
        {
            Ini.WriteValue("EventMonitor", EventMonitor ? "1" : "0", "Parameters");
            Ini.WriteValue("EventMonitor_ShowClock", EventMonitorShowClock ? "1" : "0", "Parameters");
            Ini.WriteValue("EventMonitor_ShowFailMsg", EventMonitorShowFailMsg ? "1" : "0", "Parameters");
            Ini.WriteValue("EventMonitor_ShowTouch", EventMonitorShowTouch ? "1" : "0", "Parameters");
            Ini.WriteValue("EventMonitor_StopSelectText", EventMonitorStopSelectText, "Parameters");
            Ini.WriteValue("EventMonitor_EventStopTime", EventMonitorEventStopTime.ToString(), "Parameters");
            Ini.WriteValue("EventMonitor_LogEvent", EventMonitorLogEvent ? "1" : "0", "Parameters");
            Ini.WriteValue("EventMonitor_DmpImg", EventMonitorDmpImg ? "1" : "0", "Parameters");
            Ini.WriteValue("EventMonitor_Snap", EventMonitorSnap ? "1" : "0", "Parameters");
            Ini.WriteValue("EventMonitor_SaveVideo", EventMonitorSaveVideo ? "1" : "0", "Parameters");
            Ini.WriteValue("EventMonitor_VideoSizeText", EventMonitorVideoSizeText, "Parameters");
            Ini.WriteValue("EventMonitor_VideoBitRateText", EventMonitorVideoBitRateText, "Parameters");
            Ini.WriteValue("EventMonitor_VideoFrameRate", EventMonitorVideoFrameRate.ToString(), "Parameters");
            Ini.WriteValue("EventMonitor_MaxTouchIds", EventMonitorMaxTouchIds.ToString(), "Parameters");
            Ini.WriteValue("EventMonitor_MaxEvents", EventMonitorMaxEvents.ToString(), "Parameters");
            Ini.WriteValue("EventMonitor_WaitTime", EventMonitorWaitTime.ToString(), "Parameters");
            Ini.WriteValue("EventMonitor_Repeatable", EventMonitorRepeatable ? "1" : "0", "Parameters");
            Ini.WriteValue("EventMonitor_VideoSize", EventMonitorVideoSize.ToString(), "Parameters");
            Ini.WriteValue("EventMonitor_VideoBitRate", EventMonitorVideoBitRate.ToString(), "Parameters");
            Ini.WriteValue("EventMonitor_StopSelect", EventMonitorStopSelect.ToString(), "Parameters");
        }
        #endregion

        /// <summary>
        /// This flag lives in its own "ISP" section rather than in Parameters. It is true only when
        /// the text is exactly "1".
        /// </summary>
        public void LoadAllowIsp()
        {
            this.AllowIspProgram = (Ini.ReadValue("AllowISP_Program", "ISP", AllowIspProgram ? "1" : "0") == "1");
        }

        /// <summary>
        /// Writes to the "ISP" section, matching LoadAllowIsp.
        /// </summary>
        public void SaveAllowIsp()
        {
            Ini.WriteValue("AllowISP_Program", AllowIspProgram ? "1" : "0", "ISP");
        }

        public void LoadGpioBitmap()
        {
            // The value is parsed as base 16, and Convert.ToUInt16 accepts an optional "0x"
            // prefix, so "0x1A" loads as 26. Text that is not hex throws FormatException, and a
            // value above 0xFFFF throws OverflowException; either one aborts construction. The
            // section "ZALNOZA_CT" and key "GetGpioBitmap" must match SaveGpioBitmap.
            this.GpioBitmap = System.Convert.ToUInt16(Ini.ReadValue("GetGpioBitmap", "ZALNOZA_CT", "0x00"), 16);
        }

        /// <summary>
        /// "X2" gives at least two uppercase hex digits, so 5 is written as "0x05", 26 as "0x1A"
        /// and 0x1234 as "0x1234". LoadGpioBitmap parses each of these back to the same number.
        /// </summary>
        public void SaveGpioBitmap()
        {
            Ini.WriteValue("GetGpioBitmap", "0x" + GpioBitmap.ToString("X2"), "ZALNOZA_CT");
        }

        protected virtual void OnLoading()
        {
        }

        /// <summary>
        /// Called by SaveAll after every group has been written. It is empty here, so derived
        /// classes can add their own work once the standard keys are saved.
        /// </summary>
        protected virtual void OnSaving()
        {
        }

        #region -* ButtonClick *-
        /// <summary>
        /// Saves every group that the constructor loads, though in a different order, and then
        /// calls OnSaving. If one Save throws, the later groups are not written and OnSaving does
        /// not run.
        /// </summary>
        public void SaveAll()
        {
            SaveGeneralSettings(); //-* General *-
            SaveDeviceLock(); //-* DeviceLock *-
            SaveTcpSettings(); //-* TCP *-
            SaveBarcodeSettings(); //-* Barcode *-
            SaveWifSettings(); //-* WIF FW *-
            SaveFwSettings(); //-* Bin FW *-
            SaveIdChecks(); //-* Add Check Message *-
            SaveImageSettings(); //-* Image Display *-
            SaveDumpSettings(); //-* Image Record *-
            SaveBlSettings(); //-* Black Level *-
            Save3rdPartyTest(); //-* 3rd Party *-
            SaveNoiseSettings(); //-* Noise *-
            SaveDiscoverySettings(); //-* Discovery *-
            SaveSyncSettings(); //-* SyncTest *-
            SaveMpReset(); //-* MpReset *-
            SaveDrawingSettings(); //-* Drawing *-
            SaveDrawing2Settings(); //-* Drawing2 *-
            SaveTenFingersSettings(); //-* 10 Fingers *-
            SaveDrawingPenSettings(); //-* DrawingPen *-
            SaveEventMonitorSettings(); //-* Event Monitor *-
            SaveAllowIsp(); //-* ISP *-
            SaveGpioBitmap();

            OnSaving();
        }
        #endregion

        /// <summary>
        /// This version returns null. A caller must therefore handle a null result unless a derived
        /// class overrides the method.
        /// </summary>
        public virtual List<C.ReportEntry> CreateItems(DeviceLink link)
        {
            return null;
        }
    }
}
