/*
 * Runs external tools as background jobs and turns the text files they leave behind into pass/fail
 * results. Each task stores its paths in the constructor. RunTask first calls ToolLauncher.Run and
 * only then reads the output file, so the file is read after Run returns. The outcome goes into
 * e.Result as a nested TaskResult subclass, read back through GetPassed, GetMessage and, for the
 * third-party test, GetLog. If the output file does not exist, both tasks still produce a result,
 * with status false.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using SelsaTiaGui;
using System.IO;
using Common;
using Device;

namespace Channels
{
    internal class UpdateWifTask : BackgroundTask
    {
        private string sourceData;
        private string targetPath;
        /// <summary>
        /// Path of the result file that is read after the tool has run; it is checked with
        /// File.Exists before reading.
        /// </summary>
        private string fileContent;
        public UpdateWifTask(string _sourceData, string _targetPath, string _fileContent)
        {
            sourceData = _sourceData;
            targetPath = _targetPath;
            fileContent = _fileContent;
        }

        public override void RunTask(BackgroundWorker bw, DoWorkEventArgs e)
        {
            ToolLauncher Send_A601_Req = new ToolLauncher();

            // Passes no hashtable as the third argument, unlike ThirdPartyTestTask, which passes
            // its record table.
            Send_A601_Req.Run(sourceData, targetPath, null, -1, true);

            bool _status = false;
            // Kept unchanged when the file is missing or holds no usable line.
            string showMsg = ">> Update Wif, Get Log FAIL";
            if (File.Exists(fileContent))
            {
                string[] _wifDataLine = File.ReadAllLines(fileContent);

                for (int i = 0; i < _wifDataLine.Length - 1; i++)
                {
                    string _lastLineString = _wifDataLine[_wifDataLine.Length - 1 - i];
                    if (_lastLineString.Trim() == "")
                        continue;

                    // Case-insensitive: a last line of "Pass" or "TEST PASSED" counts as a pass.
                    if (_lastLineString.ToUpper().Contains("PASS"))
                        _status = true;

                    // The message is the line just above the last non-blank line. For example,
                    // with lines "A", "B", "PASS" the message is "B".
                    showMsg = _wifDataLine[_wifDataLine.Length - 2 - i];

                    // Adds a space after the first two characters when one is missing, so "OKdone"
                    // becomes "OK done". Strings of three characters or fewer are left as they
                    // are.
                    if (showMsg.Length > 3)
                        if (showMsg.Substring(2, 1) != " ")
                            showMsg = showMsg.Substring(0, 2) + " " + showMsg.Substring(2);

                    break;

                }
            }


            UpdateWifResult temp = new UpdateWifTask.UpdateWifResult(_status, showMsg);
            e.Result = temp;
        }

        public class UpdateWifResult : TaskResult
        {
            /// <summary>
            /// The setters are private, so status and message are fixed once the constructor has
            /// run.
            /// </summary>
            private bool status;
            private string showMsg;

            public bool GetPassed()
            {
                return this.status;
            }
            private void SetPassed(bool _status)
            {
                this.status = _status;
            }

            public string GetMessage()
            {
                return this.showMsg;
            }
            private void SetMessage(string _showMsg)
            {
                this.showMsg = _showMsg;
            }

            public UpdateWifResult(bool _status, string _showMsg)
            {
                this.SetPassed(_status);
                this.SetMessage(_showMsg);
            }
        }

    }

    internal class ThirdPartyTestTask : BackgroundTask
    {
        private string sourceData;
        private string targetPath;
        private string reportPath;
        private string exam_Item;
        /// <summary>
        /// Passed straight to ToolLauncher.Run.
        /// </summary>
        private System.Collections.Hashtable G_OP_Record;

        public ThirdPartyTestTask(string _sourceData, string _targetPath, string _reportPath, string _exam_Item, System.Collections.Hashtable OP_Record)
        {
            sourceData = _sourceData;
            targetPath = _targetPath;
            reportPath = _reportPath;
            exam_Item = _exam_Item;
            G_OP_Record = OP_Record;
        }

        public override void RunTask(BackgroundWorker bw, DoWorkEventArgs e)
        {
            ToolLauncher Send_3rd_Party = new ToolLauncher();

            Send_3rd_Party.Run(sourceData, targetPath, G_OP_Record, -1, true);

            bool _status = false;
            string showMsg = ">> 3rd Party Test(" + exam_Item + ")";
            // The log always starts with "#", even when the report has no log section.
            string Log = "#";
            if (File.Exists(reportPath))
            {
                string[] _wifDataLine = File.ReadAllLines(reportPath);
                //hanlde log
                int log_start_index = 0;
                int log_end_index = 0;
                // Lines must equal the markers exactly. If a marker appears more than once, the
                // last one wins. If "# Summary" is missing, the end index stays 0 and no log lines
                // are copied.
                for (int i = 0; i < _wifDataLine.Length; i++)
                {
                    if (_wifDataLine[i].ToString().Equals("# Log"))
                        log_start_index = i + 1;

                    if (_wifDataLine[i].ToString().Equals("# Summary"))
                        log_end_index = i;
                }
                // Copies the lines between the markers. For "# Log", "a", "b", "# Summary", the
                // log becomes "#a\nb\n".
                for (int j = log_start_index; j < log_end_index; j++)
                {
                    Log = Log + _wifDataLine[j] + "\n";
                }

                //hanlde summary
                if (_wifDataLine.Length > 0 && _wifDataLine[_wifDataLine.Length - 1].ToUpper().Contains("PASS"))
                    _status = true;

                if (_status)
                    showMsg += ", PASS\r\n";
                else
                    showMsg += ", FAIL\r\n";

                // Appends the summary lines, leaving out the last one. For "# Summary", "x",
                // "PASS", the message gets "x\n" after ", PASS\r\n".
                for (int i = log_end_index + 1; i < _wifDataLine.Length - 1; i++)
                {
                    showMsg = showMsg + _wifDataLine[i] + "\n";
                }

            }


            ThirdPartyTestResult temp = new ThirdPartyTestTask.ThirdPartyTestResult(_status, showMsg,Log);
            e.Result = temp;
        }

        public class ThirdPartyTestResult : TaskResult
        {
            private bool status;
            private string showMsg;
            private string showLog;

            public bool GetPassed()
            {
                return this.status;
            }
            private void SetPassed(bool _status)
            {
                this.status = _status;
            }

            public string GetMessage()
            {
                return this.showMsg;
            }
            private void SetMessage(string _showMsg)
            {
                this.showMsg = _showMsg;
            }

            public string GetLog()
            {
                return this.showLog;
            }
            private void SetLog(string _showLog)
            {
                this.showLog = _showLog;
            }
            public ThirdPartyTestResult(bool _status, string _showMsg, string _showLog)
            {
                this.SetPassed(_status);
                this.SetMessage(_showMsg);
                this.SetLog(_showLog);
            }
        }

    }
}
