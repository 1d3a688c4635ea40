/*
 * Logs pen status to a text file. It sends a command, waits the given interval, reads one status
 * record and writes it as a line, then repeats for the requested count. Along the way it reports
 * percentage progress and stops on cancellation or a failed read.
 */
using App.Merging;
using C;
using ConfigFiles;
using System;
using System.ComponentModel;
using System.IO;

namespace Axis.Config
{
    class PenStatusLogWorker : BackgroundJob
    {
        DeviceLink m_pen;
        string m_path;
        byte m_cmdId;
        int m_cmdNum;
        int m_inteveal;

        public PenStatusLogWorker(DeviceLink pen, string path, byte cmdId, int cmdNum, int inteveal)
        {
            m_pen = pen;
            m_cmdId = cmdId;
            m_path = path;
            m_cmdNum = cmdNum;
            m_inteveal = inteveal;
        }

        /// <summary>
        /// The command is sent once before the loop and once after each read, so cmdNum reads mean
        /// cmdNum + 1 sends. With cmdNum 4, progress goes 25, 50, 75, 100, and with 0 the file is
        /// created empty. A null read throws, and the using block still closes the file with the
        /// lines written so far.
        /// </summary>
        public override void DoWork(BackgroundWorker n, DoWorkEventArgs p)
        {
            using (StreamWriter sw = new StreamWriter(m_path))
            {
                m_pen.A(m_cmdId);

                System.Threading.Thread.Sleep(m_inteveal);

                for (int i = 0; i < m_cmdNum; i++)
                {
                    PenStatus ret = global::B.h.A(m_pen as ScanDevice);

                    if (ret == null)
                    {
                        throw new Exception("Failed to read Pen status");
                    }

                    sw.WriteLine(ret.ToString());

                    if (n.CancellationPending)
                    {
                        p.Cancel = true;
                        return;
                    }

                    if (n.WorkerReportsProgress)
                        n.ReportProgress((i + 1) * 100 / m_cmdNum);

                    m_pen.A(m_cmdId);

                    System.Threading.Thread.Sleep(m_inteveal);

                }
            }
        }
    }
}
