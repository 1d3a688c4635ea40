using CheckFramework;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using App.FlashImage;
using App.Sync;
using Capture;
using Control;
using WV0038;

namespace Acquisition
{
    /// <summary>
    /// Puts the device to sleep repeatedly and writes the pen status to a log file.
    /// </summary>
    /// <seealso cref="Capture.BackgroundTask" />
    internal class PenStatusLogger : BackgroundTask
    {
        private DeviceConnection _mp_tester;
        private string _log_file;
        private byte _trigger_byte;
        private int _seq_times;
        private int _delay_ms;

        /// <summary>
        /// Initializes a new instance of the <see cref="PenStatusLogger"/> class.
        /// </summary>
        /// <param name="mp_tester">The tester.</param>
        /// <param name="log_file">The log file.</param>
        /// <param name="trigger_byte">The trigger byte.</param>
        /// <param name="seq_times">The Sequence number.</param>
        /// <param name="delay_ms">The delay after each sleep command.</param>
        public PenStatusLogger(DeviceConnection mp_tester, string log_file, byte trigger_byte, int seq_times, int delay_ms)
        {
            _mp_tester = mp_tester;
            _trigger_byte = trigger_byte;
            _log_file = log_file;
            _seq_times = seq_times;
            _delay_ms = delay_ms;
        }

        /// <summary>
        /// Executes the task.
        /// </summary>
        /// <param name="_worker">The worker.</param>
        /// <param name="e">The <see cref="System.ComponentModel.DoWorkEventArgs" /> instance containing the event data.</param>
        /// <exception cref="System.Exception">Failed to read Pen status</exception>
        public override void DoWork(System.ComponentModel.BackgroundWorker _worker, System.ComponentModel.DoWorkEventArgs e)
        {
            // The StreamWriter(path) constructor overwrites any existing file. The using block
            // closes the file even when a read fails.
            using (System.IO.StreamWriter sw = new System.IO.StreamWriter(_log_file))
            {
                // The device is put to sleep once before the first read and again after each read,
                // so every status read follows a sleep and a delay.
                _mp_tester.GoSleep(_trigger_byte);

                Thread.Sleep(_delay_ms);

                // When seq_times is 0 or less, the device sleeps once and the log stays empty.
                for (int i = 0; i < _seq_times; i++)
                {
                    TouchFrame ret = PenStatusReader.GetPenStatus(_mp_tester as PenDevice);

                    if (ret == null)
                    {
                        throw new Exception("Failed to read Pen status");
                    }

                    sw.WriteLine(ret.ToString());

                    // Cancellation is checked only after the current status has been written, so
                    // the last line in the file is complete.
                    if (_worker.CancellationPending)
                    {
                        e.Cancel = true;
                        break;
                    }

                    if (_worker.WorkerReportsProgress)
                    {
                        // Example: with seq_times = 3, progress goes 33, 66, 100.
                        _worker.ReportProgress((i + 1) * 100 / _seq_times);
                    }

                    _mp_tester.GoSleep(_trigger_byte);

                    Thread.Sleep(_delay_ms);
                }
            }
        }
    }

    /// <summary>
    /// Reads the same data repeatedly and checks that it does not change.
    /// </summary>
    /// <seealso cref="Capture.BackgroundTask" />
    internal class PenDataVerifier : BackgroundTask
    {
        private PenDevice _mp_tester;
        private Action<string> _log;

        /// <summary>
        /// Initializes a new instance of the <see cref="PenDataVerifier"/> class.
        /// </summary>
        /// <param name="mp_tester">The tester.</param>
        /// <param name="__log">The log.</param>
        public PenDataVerifier(PenDevice mp_tester, Action<string> __log)
        {
            _mp_tester = mp_tester;
            _log = __log;
        }

        private void Log(string msg)
        {
            _log?.Invoke(msg);
        }

        /// <summary>
        /// Executes the task.
        /// </summary>
        /// <param name="_worker">The worker.</param>
        /// <param name="e">The <see cref="System.ComponentModel.DoWorkEventArgs" /> instance containing the event data.</param>
        public override void DoWork(System.ComponentModel.BackgroundWorker _worker, System.ComponentModel.DoWorkEventArgs e)
        {
            // The first read is the reference; every later read of the same 256-byte range must
            // equal it byte for byte.
            IPenRequest cmd = new ReadRequest(0u, 256u);
            byte[] buffer = _mp_tester.ReadData(cmd);
            int count = 0;

            while (true)
            {
                byte[] data = _mp_tester.ReadData(cmd);

                // A null read counts as a mismatch. The task then logs ERROR and ends without
                // setting e.Cancel or a result.
                if ((data == null) || (buffer == null) || !data.SequenceEqual(buffer))
                {
                    Log("ERROR!" + Environment.NewLine); return;
                }

                Log(count.ToString() + Environment.NewLine);
                count++;

                // Waits about 3 s (30 × 100 ms) between reads while checking for cancellation
                // every 100 ms, so a cancel takes effect within roughly 0.1 s.
                for (int i = 0; i < 30; i++)
                {
                    if (_worker.CancellationPending)
                    {
                        Log("Cancelled!" + Environment.NewLine);
                        e.Cancel = true;
                        return;
                    }
                    Thread.Sleep(100);
                }
            }
        }
    }

    /// <summary>
    /// Runs a touch measurement.
    /// </summary>
    /// <seealso cref="Capture.BackgroundTask" />
    internal class PenMeasurementTask : BackgroundTask
    {
        private PenDevice _mp_tester;
        private TouchMeasurement _openshort;

        /// <summary>
        /// Initializes a new instance of the <see cref="PenMeasurementTask"/> class.
        /// </summary>
        /// <param name="mp_tester">The tester.</param>
        /// <param name="s0to">The s0to.</param>
        /// <param name="freq_step">The freq step.</param>
        /// <param name="rx_num">The rx number.</param>
        /// <param name="freq_max">The freq maximum.</param>
        /// <param name="_freq_min">The freq minimum.</param>
        public PenMeasurementTask(PenDevice mp_tester, byte s0to, byte freq_step, byte rx_num, int freq_max, int _freq_min)
        {
            _mp_tester = mp_tester;
            _openshort = new TouchMeasurement(mp_tester, s0to, freq_step, rx_num, freq_max, _freq_min);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PenMeasurementTask"/> class.
        /// </summary>
        /// <param name="mp_tester">The tester.</param>
        /// <param name="min_cap_thresh">The minimum threshold.</param>
        /// <param name="max_cap_thresh">The maximum threshold.</param>
        public PenMeasurementTask(PenDevice mp_tester, int min_cap_thresh, int max_cap_thresh)
        {
            _mp_tester = mp_tester;
            _openshort = new TouchMeasurement(mp_tester, min_cap_thresh, max_cap_thresh);
        }

        /// <summary>
        /// Executes the task.
        /// </summary>
        /// <param name="_worker">The worker.</param>
        /// <param name="e">The <see cref="System.ComponentModel.DoWorkEventArgs" /> instance containing the event data.</param>
        public override void DoWork(System.ComponentModel.BackgroundWorker _worker, System.ComponentModel.DoWorkEventArgs e)
        {
            // Forwards measurement progress to the worker. ReportProgress throws if the worker was
            // not set to report progress.
            Action<int, string> __monitor = delegate (int i, string msg)
            {
                _worker.ReportProgress(i, msg);
            };

            _openshort.RunMeasurement(__monitor);

            e.Result = new MeasurementResult(_mp_tester, _openshort);
        }

        public class MeasurementResult : TaskResultBase
        {
            public PenDevice Device { get; private set; }

            public TouchMeasurement Runner { get; private set; }

            public MeasurementResult(PenDevice device, TouchMeasurement runner)
            {
                this.Device = device;
                this.Runner = runner;
            }
        }
    }

    /// <summary>
    /// Scans each point and keeps the lowest level found.
    /// </summary>
    /// <seealso cref="Capture.BackgroundTask" />
    internal class PenSampleTask : BackgroundTask
    {
        private PenDevice _mp_tester;
        private PenScanner _cdnoise_sense;
        private int _wait_for_open_test_done_ms;
        private int _progress;

        /// <summary>
        /// Initializes a new instance of the <see cref="PenSampleTask"/> class.
        /// </summary>
        /// <param name="mp_tester">The tester.</param>
        /// <param name="cd_noise_sense">The scanner.</param>
        /// <param name="_wait_for_open_test_done_ms">The wait time.</param>
        public PenSampleTask(PenDevice mp_tester, PenScanner cd_noise_sense, int _wait_for_open_test_done_ms)
        {
            _mp_tester = mp_tester;
            _cdnoise_sense = cd_noise_sense;
            this._wait_for_open_test_done_ms = _wait_for_open_test_done_ms;

            _progress = 0;
        }

        /// <summary>
        /// Executes the task.
        /// </summary>
        /// <param name="_worker">The worker.</param>
        /// <param name="e">The <see cref="System.ComponentModel.DoWorkEventArgs" /> instance containing the event data.</param>
        public override void DoWork(System.ComponentModel.BackgroundWorker _worker, System.ComponentModel.DoWorkEventArgs e)
        {
            try
            {
                var freqs = this._cdnoise_sense.GetScanPoints();

                _mp_tester.EnterMode(_mp_tester.GetScanModes().MeasurementMode(), 100, 5);

                // Despite its name, this ends up holding the minimum scan value. It starts at
                // double.MaxValue, so with no scan points Minimum reports double.MaxValue.
                double avg_background = double.MaxValue;

                System.Diagnostics.Stopwatch stopwatch = new System.Diagnostics.Stopwatch();

                stopwatch.Restart();

                List<PenScanner.ScanResult> _results = new List<PenScanner.ScanResult>();

                for (int i = 0; i < freqs.Count; i++)
                {
                    var res = this._cdnoise_sense.Scan(freqs[i]);
                    _results.Add(res);

                    if (avg_background > res.Value)
                        avg_background = res.Value;

                    // Example: with 4 points, progress goes 25, 50, 75, 100.
                    _progress = ((i + 1) * 100 / freqs.Count);
                    _worker.ReportProgress(_progress);

                    // On cancel, e.Result stays unset and the partial results are discarded.
                    if (_worker.CancellationPending)
                    {
                        e.Cancel = true;
                        return;
                    }
                }

                stopwatch.Stop();

                e.Result = new SampleResult(_mp_tester, avg_background, _results);
            }
            catch
            {
                throw;
            }
            finally
            {
                ((DeviceConnection)_mp_tester).RestoreMode(100, 5);
            }
        }

        public class SampleResult : TaskResultBase
        {
            public List<PenScanner.ScanResult> Results;

            public PenDevice Device { get; private set; }

            public double Minimum { get; private set; }

            public SampleResult(PenDevice device, double minimum, List<PenScanner.ScanResult> results)
            {
                this.Device = device;
                this.Minimum = minimum;
                Results = results;
            }
        }
    }

    /// <summary>
    /// Reads pen data records until the pen reports the end marker.
    /// </summary>
    /// <seealso cref="Capture.BackgroundTask" />
    internal class PenDataReader : BackgroundTask
    {
        private PenDevice _mp_tester;
        private Action<string> _log;

        /// <summary>
        /// Initializes a new instance of the <see cref="PenDataReader"/> class.
        /// </summary>
        /// <param name="mp_tester">The tester.</param>
        /// <param name="__log">The log.</param>
        public PenDataReader(PenDevice mp_tester, Action<string> __log)
        {
            _mp_tester = mp_tester;
            _log = __log;
        }

        private void Log(string msg)
        {
            _log?.Invoke(msg);
        }

        /// <summary>
        /// Executes the specified my worker.
        /// </summary>
        /// <param name="_worker">My worker.</param>
        /// <param name="e">The <see cref="System.ComponentModel.DoWorkEventArgs" /> instance containing the event data.</param>
        public override void DoWork(System.ComponentModel.BackgroundWorker _worker, System.ComponentModel.DoWorkEventArgs e)
        {
            try
            {
                Log("Set device to measurement mode." + Environment.NewLine);
                _mp_tester.EnterMode(((DeviceConnection)_mp_tester).GetModes().MeasurementMode(), 100, 5);

                Log("Please touch the tip of the pen to the touchpad." + Environment.NewLine);

                // The stream is reset before it is started, so bytes from an earlier session are
                // not parsed as records.
                _mp_tester.GetPenStream().Reset();
                _mp_tester.GetPenStream().Start();

                int pen_status_size = System.Runtime.InteropServices.Marshal.SizeOf(typeof(PenDataRecord));

                // Bytes carried over between reads plus each new chunk must fit in 1024 bytes;
                // BlockCopy throws if they do not.
                byte[] buffer = new byte[1024];
                int buffer_tail_index = 0;

                List<PenDataRecord> list_pen_status = new List<PenDataRecord>();

                while (true)
                {
                    byte[] _frame_data = _mp_tester.GetPenStream().Read();

                    if (_frame_data.Length != 0)
                    {
                        Buffer.BlockCopy(_frame_data, 0, buffer, buffer_tail_index, _frame_data.Length);
                        buffer_tail_index += _frame_data.Length;

                        int data_offset = 0;

                        // Splits the buffer into whole records. Example: with a 12-byte record and
                        // 30 bytes buffered, two records are parsed and the remaining 6 bytes are
                        // kept for the next read.
                        while (buffer_tail_index >= pen_status_size)
                        {
                            PenDataRecord _pen_status;
                            BufferHelper.ReadStruct(buffer, data_offset, out _pen_status);
                            Log(_pen_status.ToString() + Environment.NewLine);
                            list_pen_status.Add(_pen_status);
                            // A status of 0xFF is the end marker. It is added to the list before
                            // returning.
                            if (_pen_status.Status == 0xFF)
                            {
                                e.Result = list_pen_status;
                                return;
                            }

                            data_offset += pen_status_size;
                            buffer_tail_index -= pen_status_size;
                        }

                        // Moves the unparsed tail to the front so the next chunk is appended right
                        // after it.
                        if (data_offset > 0)
                            Buffer.BlockCopy(buffer, data_offset, buffer, 0, buffer_tail_index);
                    }

                    if (_worker.CancellationPending)
                    {
                        Log("Cancelled!" + Environment.NewLine); break;
                    }

                    // e.Result refers to the same list object, so records added later, including
                    // the end marker, are still visible through it. If the end marker arrives in
                    // the first non-empty chunk, e.Result is assigned before returning.
                    e.Result = list_pen_status;
                }
            }
            catch
            {
                throw;
            }
            finally
            {
                ((DeviceConnection)_mp_tester).RestoreMode(100, 5);
            }
        }
    }

    /// <summary>
    /// Runs a sync scan for the selected reference sets.
    /// </summary>
    /// <seealso cref="Capture.BackgroundTask" />
    internal class PenSyncScanTask : BackgroundTask
    {
        private PenDevice _mp_tester;
        private Action<string> _log;
        private PenScanSet _set;
        private List<SyncScanData> _set0_records = new List<SyncScanData>();
        private List<SyncScanData> _set1_records = new List<SyncScanData>();

        /// <summary>
        /// Initializes a new instance of the <see cref="PenSyncScanTask"/> class.
        /// </summary>
        /// <param name="mp_tester">The tester.</param>
        /// <param name="_set">The reference sets to scan.</param>
        /// <param name="__log">The log.</param>
        public PenSyncScanTask(PenDevice mp_tester, PenScanSet _set, Action<string> __log)
        {
            _mp_tester = mp_tester;
            this._set = _set;
            _log = __log;
        }

        private void Log(string msg)
        {
            _log?.Invoke(msg);
        }

        /// <summary>
        /// Executes the specified my worker.
        /// </summary>
        /// <param name="_worker">My worker.</param>
        /// <param name="e">The <see cref="System.ComponentModel.DoWorkEventArgs" /> instance containing the event data.</param>
        public override void DoWork(System.ComponentModel.BackgroundWorker _worker, System.ComponentModel.DoWorkEventArgs e)
        {
            // Cleared on each run so a reused task does not mix records from earlier scans.
            _set0_records.Clear();
            _set1_records.Clear();
            try
            {
                ((DeviceConnection)_mp_tester).SwitchMode(((DeviceConnection)_mp_tester).GetModes().MeasurementMode(), 100, 5);
                Log("Set device to measurement mode." + Environment.NewLine);
            }
            catch
            {
                // If the switch into measurement mode fails, the task returns a failed result and
                // skips the switch back to sensing mode.
                Log("Set device to measurement mode Failed." + Environment.NewLine);
                e.Result = new SyncScanResult(false, "Set device to measurement mode Failed.", _set0_records, _set1_records);
                return;
            }

            try
            {
                bool need_cal_succeed = false;
                if (_set.Set0 || _set.All)
                {
                    need_cal_succeed = OutputScanResult_BeforeTipRepair(0);
                }
                if (_set.Set1 || _set.All)
                {
                    // Success needs every requested set to scan without a null result.
                    need_cal_succeed = OutputScanResult_BeforeTipRepair(1) && (need_cal_succeed || !(_set.Set0 || _set.All));
                }

                if (need_cal_succeed)
                    e.Result = new SyncScanResult(true, "", _set0_records, _set1_records);
                else
                    e.Result = new SyncScanResult(false, "Scan Result is Null", _set0_records, _set1_records);


                return;
            }
            catch (System.Exception ex)
            {
                throw new System.Exception("Pen Sync Scan Failed : " + ex.Message);
            }
            finally
            {
                ((DeviceConnection)_mp_tester).SwitchMode(((DeviceConnection)_mp_tester).GetModes().SensingMode(), 100, 5);
                Log("Set device to Sensing mode." + Environment.NewLine);
            }
        }

        /// <summary>
        /// Runs six scans per reference set. The start addresses step by 14: 0, 14, 28, 42, 56, 70.
        /// The first null result stops the series, and the records collected up to that point are
        /// kept.
        /// </summary>
        private bool OutputScanResult_BeforeTipRepair(int ref_num)
        {
            Log(string.Format("ref_set_num = {0}.", ref_num) + Environment.NewLine);

            for (int i = 0; i < 6; i++)
            {
                int s4fmcd = 14 * i;
                int s4fmcs = 14 * i;

                SyncScanData ret = _mp_tester.SyncScan(64, s4fmcd, s4fmcs, ref_num);

                if (ret == null)
                {
                    Log("Scan Result is Null!" + Environment.NewLine);
                    return false;
                }

                // Marks only the first record of the series.
                if (i == 0)
                {
                    ret.SetFirst(true);
                }
                else
                {
                    ret.SetFirst(false);
                }

                Log(string.Format("Start_Adr_CD = {0}, Start_Adr_CS = {1}", s4fmcd, s4fmcs) + Environment.NewLine);
                Log(ret.ToString());

                // Records for any ref_num other than 0 or 1 are logged but not stored.
                if (ref_num == 0)
                {
                    _set0_records.Add(ret);
                }
                else if (ref_num == 1)
                {
                    _set1_records.Add(ret);
                }
            }

            return true;
        }

        /// <summary>
        /// Result of a sync scan.
        /// </summary>
        public class SyncScanResult : TaskResultBase
        {
            public List<SyncScanData> set0Records;
            public List<SyncScanData> set1Records;

            public bool Success { get; private set; }

            public string Message { get; private set; }

            public SyncScanResult(bool __result, string __msg, List<SyncScanData> __set0_records, List<SyncScanData> __set1_records)
            {
                this.Success = __result;
                this.Message = __msg;
                set0Records = __set0_records;
                set1Records = __set1_records;
            }

            /// <summary>
            /// Builds the text for the test log.
            /// </summary>
            public string BuildReport(int set_num = 0)
            {
                System.Text.StringBuilder SB = new System.Text.StringBuilder(8192);

                SB.AppendLine("# Sync Scan, ref_num 0");
                int start_adr_cd, start_adr_cs;

                // Recomputes the same 14-step start addresses from the record index, so it must
                // stay in step with the scan loop. Only set 0 records are written.
                for (int i = 0; i < this.set0Records.Count; i++)
                {
                    start_adr_cd = 14 * i;
                    start_adr_cs = 14 * i;
                    SB.AppendLine(String.Format("Start_Adr_CD, {0}, Start_Adr_CS, {1}", start_adr_cd, start_adr_cs));
                    SB.AppendLine(this.set0Records[i].GetReportText());
                }
                return SB.ToString();
            }

            public string GetMessage()
            {
                return this.Message;
            }
        }
    }

    /// <summary>
    /// Scans the pen in discovery mode.
    /// </summary>
    /// <seealso cref="Capture.BackgroundTask" />
    internal class PenDiscoveryTask : BackgroundTask
    {
        private PenDevice _mp_tester;
        private Action<string> _log;

        /// <summary>
        /// Initializes a new instance of the <see cref="PenDiscoveryTask"/> class.
        /// </summary>
        /// <param name="mp_tester">The tester.</param>
        /// <param name="__log">The log.</param>
        public PenDiscoveryTask(PenDevice mp_tester, Action<string> __log)
        {
            _mp_tester = mp_tester;
            _log = __log;
        }

        private void Log(string msg)
        {
            _log?.Invoke(msg);
        }

        /// <summary>
        /// Executes the specified my worker.
        /// </summary>
        /// <param name="_worker">My worker.</param>
        /// <param name="e">The <see cref="System.ComponentModel.DoWorkEventArgs" /> instance containing the event data.</param>
        public override void DoWork(System.ComponentModel.BackgroundWorker _worker, System.ComponentModel.DoWorkEventArgs e)
        {
            try
            {
                Log("Set device to measurement mode." + Environment.NewLine);
                ((DeviceConnection)_mp_tester).SwitchMode(((DeviceConnection)_mp_tester).GetModes().MeasurementMode(), 100, 5);

                PenDevice __tester = _mp_tester;
                Log("Scan pen in discovery mode."+ Environment.NewLine);
                DiscoveryData ret = __tester.DiscoveryScan(64);

                if (ret == null)
                {
                    Log("Scan Result is Null!" + Environment.NewLine);
                    e.Result = new DiscoveryResult(false, "Scan Result is Null!", null);
                }
                else
                {
                    Log(ret.ToString());
                    e.Result = new DiscoveryResult(true, "", ret.GetLuts());
                }

                return;
            }
            catch (System.Exception ex)
            {
                // The result is set before rethrowing so that a failure description exists even
                // when the exception ends the task.
                e.Result = new DiscoveryResult(false, ex.Message, null);
                throw new System.Exception("Pen Discovery Scan Failed : " + ex.Message);
            }
            finally
            {
                // The finally block runs after the try block set its result, so a failed switch
                // back to sensing mode replaces any earlier result with a failure.
                if (!((DeviceConnection)_mp_tester).SwitchMode(((DeviceConnection)_mp_tester).GetModes().SensingMode(), 100, 5))
                {
                    e.Result = new DiscoveryResult(false, "Set device to Sensing mode Fail", null);
                }
                else
                {
                    Log("Set device to Sensing mode." + Environment.NewLine);
                }
            }
        }

        /// <summary>
        /// Result of a discovery scan.
        /// </summary>
        public class DiscoveryResult : TaskResultBase
        {
            public bool Success { get; private set; }

            public string Message { get; private set; }

            public string Data { get; private set; }

            public DiscoveryResult(bool __result, string __msg,string __luts)
            {
                this.Success = __result;
                this.Message = __msg;
                this.Data = __luts;
            }

            /// <summary>
            /// Builds the text for the test log.
            /// </summary>
            public string BuildReport(int set_num = 0)
            {
                System.Text.StringBuilder SB = new System.Text.StringBuilder(8192);

                SB.AppendLine("# Discovery Scan" );

                // The report prints Message as it was stored by the constructor.
                SB.AppendLine(this.Message);
                return SB.ToString();
            }

            public string GetData()
            {
                return this.Data;
            }
        }
    }
}
