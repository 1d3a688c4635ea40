/*
 * Appends error text to a log file in the running assembly's folder. WriteErrorLog builds a new
 * ErrorLog for each message. The constructor opens the file and writes a start-time line,
 * WriteLine adds the message, and CloseLog releases the file. As a result, every entry costs one
 * open and close and appears under its own timestamp. The StringBuilder buffer is reset at
 * construction and is kept apart from what is written to disk.
 */
using System;
using System.Text;
using System.IO;
using System.Windows.Forms;
using System.Reflection;

namespace Common
{
    internal static class ErrorLogHelper
    {
        /// <summary>
        /// 写入一条错误日志
        /// </summary>
        public static void WriteErrorLog(string LOG)
        {
            // Opening happens in the constructor, so any file error there reaches the caller
            // before anything is written.
            ErrorLog StaticConstructor = new ErrorLog();
            StaticConstructor.WriteLine(LOG);

            if (StaticConstructor != null)
            {
                StaticConstructor.CloseLog();
            }
        }
    }


    /// <summary>
    /// 错误日志类，保存产生的错误日志
    /// </summary>
    internal class ErrorLog
    {
        /// <summary>
        /// These stay null until OpenLogFile runs, and CloseLog checks them for null before
        /// closing.
        /// </summary>
        private FileStream ERRLOGfile = null;
        private StreamWriter sw_tr = null;
        private StringBuilder str_out = null;

        /// <summary>
        /// 输出错误内容字符串
        /// </summary>
        public StringBuilder GetBuffer()
        {
            return str_out;
        }

        /// <summary>
        /// 设置错误内容字符串
        /// </summary>
        public void SetBuffer(StringBuilder value)
        {
            str_out = value;
        }

        /// <summary>
        /// ErrorLog 的构造函数
        /// </summary>
        public ErrorLog()
        {            
            sw_tr = null;
            ERRLOGfile = null;
           
            this.OpenLogFile();

            this.ResetBuffer();
        }

        /// <summary>
        /// 检查&创建文件保存路径
        /// </summary>
        public void OpenLogFile()
        {
            ERRLOGfile = null;
            sw_tr = null;
            bool logExisted = false; //檢查是否已存在Error Log 檔案

            string path = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            string fileName = "MpTool_Error_Log.txt";

            string file = path + "\\" + fileName;

            // An existing file is opened for appending; otherwise OpenOrCreate creates a new file.
            if (File.Exists(file))
            {
                ERRLOGfile = new FileStream(file, FileMode.Append, FileAccess.Write);
                logExisted = true;
            }
            else
            {
                ERRLOGfile = new FileStream(file, FileMode.OpenOrCreate, FileAccess.Write);
            }

            sw_tr = new StreamWriter(ERRLOGfile);

            // A blank line separates this session from earlier text in an existing file.
            if(logExisted)
                this.WriteLine(string.Empty);
            // The timestamp has an eight-digit date and a time with six fractional-second digits.
            this.WriteLine("Start Time : " + DateTime.Now.ToString("yyyyMMdd HH:mm:ss.ffffff"));

        }

        /// <summary>
        /// 保存运行日志文件
        /// </summary>
        public void CloseLog()
        {
            //日志文件写入关闭
            if (sw_tr != null)
            {
                // Closing the writer flushes its buffered text; without CloseLog, written lines
                // may never reach the file.
                sw_tr.Close();
            }

            if (ERRLOGfile != null)
            {
                //运行日志文件保存关闭
                ERRLOGfile.Close();
            }

        }

        /// <summary>
        /// 按行写入错误日志相关信息
        /// </summary>
        public void WriteLine(string str)
        {
            // OpenLogFile must run first. After CloseLog, the closed writer throws.
            sw_tr.WriteLine(str);
        }

        /// <summary>
        /// 写入错误日志相关信息
        /// </summary>
        public void Write(string str)
        {
            sw_tr.Write(str);
        }

        /// <summary>
        /// 重置错误内容字符串
        /// </summary>
        public void ResetBuffer()
        {
            this.SetBuffer(new StringBuilder());
        }

    }
}
