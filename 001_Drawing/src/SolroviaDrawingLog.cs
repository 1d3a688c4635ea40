/*
 * Writes text lines to LogDrawing.txt next to the executing assembly while logging is enabled.
 * When logging is disabled, no file is opened, the writer stays null and every write method does
 * nothing. CloseLogFile must be called to release the file and push out buffered text.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;

namespace Drawing
{
    class SolroviaDrawingLog
    {        
        private FileStream _fs;
        private StreamWriter _sw;

        public StringBuilder MiddleMessage { get; set; }

        /// <summary>
        /// 是否记录日志。
        /// </summary>
        private bool _isLog = true;

        /// <summary>
        /// Only opens the file and creates MiddleMessage when isLog is true; otherwise
        /// MiddleMessage stays null.
        /// </summary>
        public SolroviaDrawingLog(bool isLog = true)
        {
            _sw = null;
            _fs = null;
            _isLog = isLog;

            if (_isLog)
            {
                CreateLogFile();
                ClearMiddleMessage();
            }
        }

        public void CreateLogFile()
        {
            _fs = null;
            _sw = null;
            // Set when an existing file is reopened, so a blank line separates this run's entries
            // from earlier ones.
            Boolean Append = false;
            string location = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            string fileName = "LogDrawing.txt";
            string filestring = location + "\\" + fileName;

            if (File.Exists(filestring))
            {
                _fs = new FileStream(filestring, FileMode.Append, FileAccess.Write);
                Append = true;
            }
            else
            {
                _fs = new FileStream(filestring, FileMode.OpenOrCreate, FileAccess.Write);
            }
            // The writer is not auto-flushed, so text may stay in memory until CloseLogFile closes
            // it.
            _sw = new StreamWriter(_fs);
            if (Append)
            {
                WriteLine(string.Empty);
            }
            WriteLine("Start Time : " + DateTime.Now.ToString("yyyyMMdd HH:mm:ss"));
        }

        public void CloseLogFile()
        {
            if (_isLog)
            {
                if (_sw != null)
                {
                    _sw.Close();
                }

                if (_fs != null)
                {
                    _fs.Close();
                }
            }
        }

        public void WriteLine(string msg)
        {
            if (_isLog)
            {
                // _sw exists only when logging was enabled at construction.
                _sw.WriteLine(msg);
            }
        }

        public void Write(string msg)
        {
            if (_isLog)
            {
                _sw.Write(msg);
            }
        }

        /// <summary>
        /// Replaces the builder rather than clearing it, and only when logging is on.
        /// </summary>
        public void ClearMiddleMessage()
        {
            if (_isLog)
            {
                MiddleMessage = new StringBuilder();
            }
        }
    }
}
