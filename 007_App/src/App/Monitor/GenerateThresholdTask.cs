/*
 * Runs threshold generation on a background worker. The given files are loaded into a
 * DeltaTest.Controls.M instance, whose A method computes a string from dThresMinPara and a fixed
 * 3, and that string becomes the Data of a passing GenerateThresholdResult. On any exception a
 * failing result carrying the exception message is stored and a new exception is thrown.
 */
using System;
using System.ComponentModel;

namespace App.Monitor
{
    class GenerateThresholdTask : global::C.BackgroundJob
    {
        double dThresMinPara;
        string[] strFiles;

        public GenerateThresholdTask(string[] strFiles, double dThresMinPara)
        {
            this.dThresMinPara = dThresMinPara;
            this.strFiles = strFiles;
        }

        public override void DoWork(BackgroundWorker bw, DoWorkEventArgs e)
        {
            try
            {
                global::DeltaTest.Controls.M penTipRingTest = new global::DeltaTest.Controls.M();
                penTipRingTest.a(strFiles);
                string s = penTipRingTest.A(dThresMinPara, 3d);

                e.Result = new GenerateThresholdResult(true, ">> Generate Threshold, PASS", s);
            }
            catch (Exception ex)
            {
                e.Result = new GenerateThresholdResult(false, ex.Message, null);
                // The failure result is stored before the throw; only the message of the original
                // exception is carried, and it is not attached as an inner exception.
                throw new Exception("Generate threshold Failed : " + ex.Message);
            }
        }

        public class GenerateThresholdResult : global::C.BackgroundJob.JobResult
        {
            bool b_result;
            string s_description;
            string s_content;

            public bool Succeeded { get { return b_result; } private set { b_result = value; } }
            public string Message { get { return s_description; } private set { s_description = value; } }
            public string Data { get { return s_content; } private set { s_content = value; } }

            /// <summary>
            /// Data is null for failures produced by the catch block.
            /// </summary>
            public GenerateThresholdResult(bool r, string des, string cont)
            {
                Succeeded = r;
                Message = des;
                Data = cont;
            }
        }
    }
}
