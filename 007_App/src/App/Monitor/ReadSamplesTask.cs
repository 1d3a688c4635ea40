/*
 * Reads streamed tip/ring sample records from the pen into a list on a background worker. doScan
 * switches the link, calls F() then H() on the pen's aN() object, then polls it for bytes, cuts
 * them into fixed-size TipRingSample structs and reports each one until a record with esh 255
 * arrives or cancellation is requested. In HW out mode a second scan appends to the same list. The
 * list is stored as the result even when an exception propagates.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace App.Monitor
{
    class ReadSamplesTask : global::C.BackgroundJob
    {
        global::App.ParameterLinks.PenDevice pen;

        bool isHWOutMode;

        public ReadSamplesTask(global::App.ParameterLinks.PenDevice pen, bool isHWOutMode)
        {
            this.pen = pen;
            this.isHWOutMode = isHWOutMode;
        }

        public override void DoWork(BackgroundWorker bw, DoWorkEventArgs e)
        {
            global::App.Merging.DeviceLink link = pen;
            List<global::DeviceAccess.TipRingSample> buffer = new List<global::DeviceAccess.TipRingSample>();
            try
            {
                this.doScan(bw, buffer);

                if (isHWOutMode)
                {
                    doScan(bw, buffer);
                    // Clearing the flag means a later DoWork on the same task object performs a
                    // single scan.
                    isHWOutMode = false;
                }
            }
            catch (Exception)
            {
                throw;
            }
            finally
            {
                link.A(100, 5);
                // Set in finally, so samples gathered before an exception are still handed back.
                e.Result = buffer;
            }
        }

        private void doScan(BackgroundWorker bw, List<global::DeviceAccess.TipRingSample> buffer)
        {
            global::App.Merging.DeviceLink link = pen;
            pen.a(link.at().f(), 100, 5);
            pen.aN().F();
            pen.aN().H();
            // Record size comes from the struct's marshalled layout; each record is read as
            // exactly this many bytes.
            int nGetLen = Marshal.SizeOf(typeof(global::DeviceAccess.TipRingSample));
            byte[] receive_buffer = new byte[1024];
            int receive_index = 0;
            do
            {
                global::DeviceAccess.TipRingSample P;
                // An empty read adds nothing, and the loop polls again until cancellation.
                byte[] r = pen.aN().f();
                if (r.Length != 0)
                {
                    System.Buffer.BlockCopy(r, 0, receive_buffer, receive_index, r.Length);
                    receive_index += r.Length;

                    int j = 0;
                    // Worked example with a record size of 8: after 20 bytes, records are read at
                    // offsets 0 and 8, j ends at 16 and receive_index at 4, and those 4 bytes are
                    // moved to the front to join the next read.
                    while (receive_index >= nGetLen)
                    {
                        global::App.Sweep.StructMarshaller.A(receive_buffer, j, out P);
                        buffer.Add(P);
                        // Non-terminal records are reported with esh as the progress value and the
                        // record as user state; the terminal record with esh 255 is also added to
                        // the list, is reported without state, and ends this scan, dropping any
                        // bytes after it.
                        if (P.esh != 255)
                        {
                            bw.ReportProgress((int)P.esh, P);
                        }
                        if (P.esh == 255)
                        {
                            bw.ReportProgress((int)P.esh);
                            return;
                        }
                        j += nGetLen;
                        receive_index -= nGetLen;
                    }

                    if (j > 0)
                    {
                        Buffer.BlockCopy(receive_buffer, j, receive_buffer, 0, receive_index);
                    }
                }
            } while (!bw.CancellationPending);
        }
    }
}
