/*
 * Collects pen data packets that the device streams in measurement mode. Reading stops when a
 * packet carries the end marker or when the worker is cancelled. DoWork calls ReadPackets once, or
 * twice when built with sync set, and both calls append to one list. That list is put into
 * args.Result in the finally block, even when an exception propagates. ReadPackets rebuilds
 * fixed-size PenDataPacket structs from reads of any length.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace Channels
{
    class PacketReader : Capture.BackgroundTask
    {
        CheckFramework.PenDevice device;
        /// <summary>
        /// When true, a second full read follows the first; the flag is then cleared, so later runs
        /// on the same instance read only once.
        /// </summary>
        bool ValueOutputSync;
        public PacketReader(CheckFramework.PenDevice t, bool sync)
        {
            device = t;
            ValueOutputSync = sync;
        }
        public override void DoWork(BackgroundWorker worker, DoWorkEventArgs args)
        {
            List<Datasets.PenDataPacket> pen_raw_datas = new List<Datasets.PenDataPacket>();
            try
            {
                ReadPackets(worker, pen_raw_datas);
                if (ValueOutputSync)
                {
                    ReadPackets(worker, pen_raw_datas);
                    ValueOutputSync = false;
                }
            }
            catch (Exception) { throw; }
            finally
            {
                device.ResetMode(100, 5);
                args.Result = pen_raw_datas;
            }
        }
        /// <summary>
        /// Each call resets the stream and clears its buffer, so bytes left over from an earlier
        /// call are never parsed.
        /// </summary>
        private void ReadPackets(BackgroundWorker worker, List<Datasets.PenDataPacket> final_pen_datas_form_device)
        {
            device.ChangeMode(device.GetModes().Measurement(), 100, 5);
            device.GetStream().Reset();
            device.GetStream().ClearBuffer();
            int pen_value_size = System.Runtime.InteropServices.Marshal.SizeOf(typeof(Datasets.PenDataPacket));
            byte[] raw_data = new byte[1024];
            int list_count = 0;
            do
            {
                Datasets.PenDataPacket pen_value;
                byte[] pen_data = device.GetStream().ReadPacket();
                // An empty read jumps to the loop condition, so cancellation is still checked
                // while the stream is idle.
                if (pen_data.Length == 0)
                {
                    continue;
                }
                Buffer.BlockCopy(pen_data, 0, raw_data, list_count, pen_data.Length);
                list_count += pen_data.Length;
                int index = 0;
                while (list_count >= pen_value_size)
                {
                    App.FlashImage.BufferHelper.ToStruct<Datasets.PenDataPacket>(raw_data, index, out pen_value);
                    final_pen_datas_form_device.Add(pen_value);
                    // eop is used as the progress value, and ordinary packets are passed along as
                    // user state; the packet with eop 255 is also added to the list, but it is
                    // reported without state and ends the read.
                    if (pen_value.eop != 255) worker.ReportProgress(pen_value.eop, pen_value);
                    if (pen_value.eop == 255)
                    {
                        worker.ReportProgress(pen_value.eop);
                        return;
                    }
                    index += pen_value_size;
                    list_count -= pen_value_size;
                }
                // Bytes that do not yet form a whole struct are moved to the front. For example,
                // with a 12-byte struct and 30 bytes buffered, two structs are parsed, index
                // becomes 24, and 6 bytes are kept.
                if (index > 0) Buffer.BlockCopy(raw_data, index, raw_data, 0, list_count);
            } while (!worker.CancellationPending);
        }
    }
}
