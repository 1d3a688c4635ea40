/*
 * Gathers records streamed by the pen. After switching mode and asking the user to touch the pen
 * down, it reads chunks, joins them in a buffer and cuts them into fixed-size q records, logging
 * each one. It stops at a record whose aya field is 0xFF or on cancellation, and the device is
 * always sent A(100, 5) on exit.
 */
using App.Merging;
using App.Sweep;
using B;
using C;
using ConfigFiles;
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace Axis.Config
{
    class PenReadWorker : BackgroundJob
    {
        private ScanDevice m_pen;
        private Action<string> m_actField;

        public PenReadWorker(ScanDevice pen, Action<string> actField)
        {
            m_pen = pen;
            m_actField = actField;
        }

        private void Log(string msg)
        {
            m_actField?.Invoke(msg);
        }

        public override void DoWork(BackgroundWorker n, DoWorkEventArgs p)
        {
            try
            {
                Log("Set device to measurement mode." + Environment.NewLine);

                m_pen.a(((DeviceLink)m_pen).at().f(), 100, 5);

                Log("Please touch the tip of the pen to the touchpad." + Environment.NewLine);

                m_pen.aN().g();
                m_pen.aN().i();

                
                // The record length is the marshalled size of q. A chunk may end in the middle of
                // a record, so bytes stay buffered until a whole record is present.
                int iRdSize = System.Runtime.InteropServices.Marshal.SizeOf(typeof(q));

                byte[] bgReport = new byte[1024];

                int iRdCnt = 0;

                List<q> qs = new List<q>();
                p.Result = qs;

                while (true)
                {
                    byte[] buf = m_pen.aN().H();

                    if (buf.Length > 0)
                    {
                        System.Buffer.BlockCopy(buf, 0, bgReport, iRdCnt, buf.Length);

                        iRdCnt += buf.Length;

                        int iHdr = 0;

                        // iRdCnt counts unconsumed bytes and iHdr marks where the next record
                        // starts. For example, with 12-byte records, 5 leftover bytes plus a
                        // 20-byte chunk give 25: records at offsets 0 and 12 are decoded and 1
                        // byte remains.
                        for (; iRdCnt >= iRdSize; iRdCnt -= iRdSize)
                        {
                            q pos;

                            StructMarshaller.A(bgReport, iHdr, out pos );

                            Log(pos.ToString() + Environment.NewLine);

                            qs.Add(pos);

                            if( pos.aya == 0xFF)
                            {
                                return;
                            }

                            iHdr += iRdSize;
                        }

                        // Moves the leftover partial record to the front of the buffer, so the
                        // next chunk is appended right after it.
                        if (iHdr > 0)
                        {
                            System.Buffer.BlockCopy(bgReport, iHdr, bgReport, 0, iRdCnt);
                        }
                    }

                    if (n.CancellationPending)
                    {
                        Log("Cancelled!" + Environment.NewLine);
                        return;
                    }

                    // p.Result refers to the same list object, so records added after this
                    // assignment still show up in it.
                    p.Result = qs;
                }
            }
            catch
            {
                throw;
            }
            finally
            {
                ((DeviceLink)m_pen).A(100, 5);
            }
        }
    }
}
