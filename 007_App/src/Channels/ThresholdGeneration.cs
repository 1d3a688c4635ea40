/*
 * Builds a threshold report from a set of image files and a base level, off the UI thread. On
 * success the report text goes into Data with a pass message. On failure the result is set with
 * the exception text and then a wrapping exception is thrown.
 */
using System;
using System.ComponentModel;

namespace Channels
{
    class ThresholdGeneration : Capture.BackgroundTask
    {
        /// <summary>
        /// Paths or names handed unchanged to Common.Devices.Load.
        /// </summary>
        string[] images;
        double base_level;
        public ThresholdGeneration(string[] images, double base_level)
        {
            this.images = images;
            this.base_level = base_level;
        }
        public override void DoWork(BackgroundWorker worker, DoWorkEventArgs args)
        {
            try
            {
                Common.Devices generator = new Common.Devices();
                generator.Load(images);
                // The base level and the fixed 3 are passed straight to BuildReport, which returns
                // the whole threshold text.
                String thresholds = generator.BuildReport(base_level, 3d);
                // Thresholds go in as the third argument, so they end up in Data.
                args.Result = new ThresholdGenerationResult(true, ">> Generate Threshold, PASS", thresholds);
            }
            catch (Exception ex)
            {
                // The exception text is passed second and so becomes Message; Data stays null.
                args.Result = new ThresholdGenerationResult(false, ex.Message, null);
                throw new Exception("Generate threshold Failed : " + ex.Message);
            }
        }
        /// <summary>
        /// Second constructor argument goes to Message and third to Data, matching how DoWork calls
        /// it.
        /// </summary>
        public class ThresholdGenerationResult : Capture.BackgroundTask.TaskResultBase
        {
            public bool Succeeded { get; private set; }
            public string Message { get; private set; }
            public string Data { get; private set; }
            public ThresholdGenerationResult(bool result, string data, string message)
            {
                this.Succeeded = result;
                this.Data = message;
                this.Message = data;
            }
        }
    }
}
