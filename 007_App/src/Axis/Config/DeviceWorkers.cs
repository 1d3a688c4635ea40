/*
 * Runs device jobs on a BackgroundWorker, each as a BackgroundJob whose DoWork checks
 * CancellationPending between steps and reports percent progress. PenStatusLogWorker2 writes one
 * pen-status line per repetition to a file. ReadbackVerifier rereads one device range and reports
 * a running count until a read differs, comes back null or the job is cancelled. MeasurementWorker
 * runs a TouchSensor and returns it in MeasurementResult. SweepWorker evaluates every SweepPlanner
 * candidate and returns the results together with the lowest ScaledRatio. The measurement and
 * sweep jobs hand their data back only through e.Result.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using Firmware;
using C;
using App.ParameterLinks;
using App.Merging;
using ConfigFiles;
using Calibration;
using System.Linq;

namespace Axis.Config
{
    /// <summary>
    /// Logs pen status to a text file. Before every read it calls _device.A(_format) and waits
    /// _sleepInterval ms, so a run of n repetitions makes n + 1 such calls, the last one after the
    /// final read.
    /// </summary>
    class PenStatusLogWorker2 : BackgroundJob
    {
        private DeviceLink _device;
        private string _fileName;
        private byte _format;
        private int _repetitions;
        private int _sleepInterval;

        public PenStatusLogWorker2(DeviceLink device, string fileName, byte format, int reps, int si)
        {
            _device = device;
            _format = format;
            _fileName = fileName;
            _repetitions = reps;
            _sleepInterval = si;
        }

        public override void DoWork(BackgroundWorker worker, DoWorkEventArgs e)
        {
            // The using block closes the file even when a failed read throws, so the lines already
            // written are kept.
            using (StreamWriter output = new StreamWriter(_fileName))
            {
                _device.A(_format);
                System.Threading.Thread.Sleep(_sleepInterval);

                for (int i = 0; i < _repetitions; i++)
                {
                    var s = PenStatusReader.A(_device as ITouchPanel);
                    if (s == null)
                    {
                        // A null status ends the whole job with an exception rather than skipping
                        // that sample.
                        throw new Exception("Failed to read Pen status");
                    }
                    output.WriteLine(s.ToString());

                    // Cancellation is checked only after the line is written, so a cancelled run
                    // keeps every sample read so far.
                    if (worker.CancellationPending)
                    {
                        e.Cancel = true;
                        return;
                    }

                    if (worker.WorkerReportsProgress)
                    {
                        // Integer percent of passes done, rounded down. Example: with 10
                        // repetitions the fifth pass reports (4 + 1) * 100 / 10 = 50, and the last
                        // reports 100.
                        worker.ReportProgress(((i + 1) * 100) / _repetitions);
                    }

                    _device.A(_format);
                    System.Threading.Thread.Sleep(_sleepInterval);
                }

            }
        }
    }

    /// <summary>
    /// Reads the same range over and over and compares each read with the first one. It reports a
    /// running count through the optional callback until a read differs, a read returns null or the
    /// job is cancelled; each of these ends the job with a message.
    /// </summary>
    class ReadbackVerifier : BackgroundJob
    {
        private ITouchPanel _device;
        private Action<string> _callBack;
        public ReadbackVerifier (ITouchPanel d, Action<string> cb)
        {
            _device = d;
            _callBack = cb;
        }

        private void Notify(string msg)
        {
            if (_callBack != null)
            {
                _callBack(msg);
            }
        }

        public override void DoWork(BackgroundWorker worker, DoWorkEventArgs e)
        {
            var r = new AddressRange(0, 256);

            // df is the reference read. The first comparison is therefore a second read, and it is
            // reported as count 0.
            byte[] df = _device.B((DeviceAddress)r);
            var count = 0;
            while (true)
            {
                var d = _device.B((DeviceAddress)r);

                if (d == null || df == null || !d.SequenceEqual(df))
                {
                    Notify($"ERROR!{Environment.NewLine}");
                    return;
                }

                Notify(count.ToString() + Environment.NewLine);
                count++;

                // Waits about 3 s (30 x 100 ms) between reads but checks for cancellation every
                // 100 ms, so a cancel request is noticed within one short sleep.
                for (int i = 0; i < 30; i++)
                {
                    if (worker.CancellationPending)
                    {
                        Notify($"Cancelled!{Environment.NewLine}");
                        e.Cancel = true;
                        return;
                    }
                    System.Threading.Thread.Sleep(100);
                }
            }
        }
    }

    /// <summary>
    /// Runs one TouchSensor measurement. The six-argument constructor fixes vcd, cfbsel and
    /// shgainsel. The three-argument constructor lets the sensor choose them during its calibration
    /// step.
    /// </summary>
    class MeasurementWorker : BackgroundJob
    {
        private ITouchPanel _device;
        private TouchSensor _worker;
        

        public MeasurementWorker (ITouchPanel device, byte vcd, byte cfbsel, byte shgainsel, int edges, int bursts)
        {
            _device = device;
            _worker = new TouchSensor(device, vcd, cfbsel, shgainsel, edges, bursts);
        }

        public MeasurementWorker(ITouchPanel device, int edges, int bursts)
        {
            _device = device;
            _worker = new TouchSensor(device, edges, bursts);
        }

        public override void DoWork(BackgroundWorker worker, DoWorkEventArgs e)
        {
            // Forwards the sensor's percent and text to ReportProgress, which throws if the
            // BackgroundWorker was not set to report progress.
            Action<int, string> cb = new Action<int, string>(delegate (int percent, string text)
            {
                worker.ReportProgress(percent, text);
            });

            // The measurement has no cancellation point. Run returns only when it is finished or
            // throws.
            _worker.Run(cb);
            e.Result = new MeasurementResult(_device, _worker);
        }

        /// <summary>
        /// Carries the device and the sensor; the sensor's BuildCsv and BuildSummary read the data
        /// that Run captured.
        /// </summary>
        public class MeasurementResult : BackgroundJob.JobResult
        {
            private ITouchPanel _device;
            private TouchSensor _sensor;

            public ITouchPanel Device
            {
                get { return this._device; }
                private set { this._device = value; }
            }

            public TouchSensor Sensor
            {
                get { return this._sensor; }
                private set { this._sensor = value; }
            }

            public MeasurementResult(ITouchPanel n, TouchSensor p)
            {
                this.Device = n;
                this.Sensor = p;
            }
        }
    }

    /// <summary>
    /// Evaluates every candidate from the SweepPlanner, tracks the smallest ScaledRatio and returns
    /// both the list of results and that minimum.
    /// </summary>
    class SweepWorker : BackgroundJob
    {
        private ITouchPanel _device;
        private SweepPlanner _worker;

        /// <summary>
        /// Holds the percent most recently reported to the worker.
        /// </summary>
        private int _counter = 0;

        private int _repetitions;

        public SweepWorker (ITouchPanel d, SweepPlanner w, int r)
        {
            _device = d;
            _worker = w;
            _repetitions = r;
            _counter = 0;
        }

        public override void DoWork(BackgroundWorker worker, DoWorkEventArgs e)
        {
            try
            {
                var raw_data = _worker.EnumerateCandidates();
                // This call on _device is paired with the DeviceLink A(100, 5) call in the finally
                // block, which runs on completion, on cancellation and on an exception.
                _device.a(_device.aO().f(), 100, 5);
 
                // Stays Double.MaxValue when there are no candidates; the result then holds an
                // empty list.
                var minRatio = Double.MaxValue;
                System.Diagnostics.Stopwatch sw = new System.Diagnostics.Stopwatch();
                sw.Restart();

                var computations = new List<SweepPlanner.ScanResult>();
                for (int j = 0; j < raw_data.Count; j++)
                {
                    var c = _worker.Evaluate(raw_data[j]);
                    computations.Add(c);
                    if (minRatio > c.ScaledRatio) { minRatio = c.ScaledRatio; }

                    // Example: with 4 candidates the first reports 25 and the last reports 100.
                    _counter = ((j + 1) * 100) / raw_data.Count;
                    worker.ReportProgress(_counter);

                    if (worker.CancellationPending)
                    {
                        // A cancelled sweep sets no result, so the results gathered so far are
                        // dropped.
                        e.Cancel = true;
                        return;
                    }
                }
                sw.Stop();

                e.Result = new SweepWorkResult(_device, minRatio, computations);

                return;
            }
            catch
            {
                throw;
            }
            finally
            {
                ((DeviceLink)_device).A(100, 5);
            }
        }

        public class SweepWorkResult : BackgroundJob.JobResult
        {
            private ITouchPanel _device;
            private double _minRatio;
            public List<SweepPlanner.ScanResult> results;

            public ITouchPanel Device
            {
                get { return _device; }
                private set { _device = value; }
            }

            public double MinimumRatio
            {
                get { return _minRatio; }
                private set { _minRatio = value; }
            }

            public SweepWorkResult(ITouchPanel n, double p, List<SweepPlanner.ScanResult> q)
            {
                this.Device = n;
                this.MinimumRatio = p;
                results = q;
            }
        }
    }
}
