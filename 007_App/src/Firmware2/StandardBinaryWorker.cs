/*
 * Runs image verification as a background job, taking its constructors and its Images, Options and
 * Device members from VerifyImagesJob. Execute passes the images and a pretest flag to the device
 * and wraps the outcome in a VerifyResult. An empty image list or a thrown exception gives a
 * failed VerifyResult with a message instead.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft;
using Newtonsoft.Json;
using System.ComponentModel;

using App.Test;
using App.Merging;
using App.ParameterLinks;

namespace Firmware2
{
    internal class StandardBinaryWorker : VerifyImagesJob
    {
        public StandardBinaryWorker(DeviceLink mp_Tool0038_, ImageData TargetData, Action<string> RefreshMsg)
            : base(mp_Tool0038_, TargetData, RefreshMsg)
        {
        }

        public StandardBinaryWorker(DeviceLink mp_Tool0038_, ImageData[] TargetData, Action<string> RefreshMsg)
            : base(mp_Tool0038_, TargetData, RefreshMsg)
        {
        }

        public StandardBinaryWorker(DeviceLink mp_Tool0038_, List<ImageData> TargetData, Action<string> RefreshMsg, string verifyTestTag)
            : base(mp_Tool0038_, TargetData, RefreshMsg, verifyTestTag)
        {

        }



        /// <summary>
        /// hex下fileverify
        /// </summary>
        public override void Execute(BackgroundWorker worker, DoWorkEventArgs e)
        {
          
            string strErrorMsg = "";
            //確認目標資料有無設定數量
            if (this.Images.Count > 0)
            {
                bool isPretest = false;

                // Only the PreVerify option sets the pretest flag passed to the device.
                if (this.Options.Contains("PreVerify"))
                    isPretest = true;

                //設定工作完成的結果
                bool result = false;

                //創立一個變數型態為hex的空資料
                VerifyOutcome verify_Result = new VerifyOutcome();


                try
                {
                    // The as cast gives null when Device is not a PenDevice; the call then throws
                    // and is reported as a failure below.
                    verify_Result = (this.Device as PenDevice).a(this.Images, isPretest);
                }
                catch (Exception ex)
                {
                    strErrorMsg += Environment.NewLine + ex.Message;
                    // Here result marks that an exception occurred, and the finally block uses it
                    // to pick the failure branch.
                    result = true;
                }
                finally
                {
                    if (!result)
                    {
                        
                        e.Result = new VerifyResult(verify_Result.n_, verify_Result.a());
                    }
                    //有丟出例外時
                    else
                    {
                        e.Result = new VerifyResult(false, strErrorMsg);
                    }
                }

            }
            else
            {
                strErrorMsg = "No standard binaries.";
                e.Result = new VerifyResult(false, strErrorMsg);
                return;
            }
        }
    }
}
