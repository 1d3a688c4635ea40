/*
 * Connects a TouchDevice to the WifHandler operations. These are: checking whether a file can be
 * programmed or verified, parsing .wif packages into blocks, starting the background programming
 * run, checking block checksums, and reading identity values from the device's parameter table.
 * ProgramAsync and Verify both parse with WifReader.ReadBlocks using a device parameter. A parse
 * exception becomes a "FAIL:" text in errMsg and a false return. ProgramAsync only hands a
 * VerifyScanWorker to the caller's BackgroundWorker, and Verify reports through
 * Program.VerifyMessage rather than errMsg.
 */
using System;
using System.Collections.Generic;
using SelsaTiaGui;
using System.ComponentModel;
using System.Windows.Forms;
using System.IO;
using Common;
using CheckFramework;
using Control;
using Capture;
using App.FlashImage;
using Device.Extended;
using Hardware.Layouts;

namespace Channels
{
    internal class WifFileProcessor : WifHandler
    {
        /// <summary>
        /// The device given to the constructor; every method queries it.
        /// </summary>
        TouchDevice _sbs;

        /// <summary>
        /// WifFileProcessor 的构造函数
        /// </summary>
        /// <param name="sb"></param>
        internal WifFileProcessor(TouchDevice sb)
        {
            _sbs = sb;
        }

        /// <summary>
        /// 解析 Wif 文件并在后台烧录
        /// </summary>
        /// <param name="sourceFile"> Wif File 文件路径</param>
        /// <param name="sourceData">Wif file数据</param>
        /// <param name="bw"> 状态查询</param>
        /// <param name="errMsg">错误信息</param>
        /// <returns></returns>
        public override bool ProgramAsync(string sourceFile, string sourceData, BackgroundWorker bw, ref string errMsg)
        {
            // The extension test ignores case, so "FW.WIF" is accepted, while any other extension
            // ends in the unsupported-format message.
            if (sourceFile.EndsWith(".wif", StringComparison.OrdinalIgnoreCase))
            {
                List<PacketEntry> wifBlock;
                try
                {
                    wifBlock = WifReader.ReadBlocks(sourceFile, (uint)_sbs.GetParameter(26u), _sbs, true);
                }
                catch (Exception ex)
                {
                    errMsg = "FAIL: Invalid TM4.0 wif file, " + ex.Message;
                    return false;
                }

                // Raised only after parsing succeeds and before the worker starts.
                AppEvents.StatusChanged(this, new StatusEventArgs(_sbs, true));
                // The identity lambda depends on PacketEntry converting to ChannelAddress.
                List<ChannelAddress> A_List = wifBlock.ConvertAll<ChannelAddress>(x => x);

                // RunWorkerAsync throws InvalidOperationException when the worker is already busy;
                // nothing here catches it. Returning true means the worker was started, not that
                // programming finished.
                bw.RunWorkerAsync(new VerifyScanWorker(_sbs, A_List, Program.OutputMessage, sourceData));

                return true;
            }
            errMsg = "FAIL: Unsupported file format.";
            return false;
        }

        /// <summary>
        /// 校验 Wif 文件各区块的校验和
        /// </summary>
        /// <param name="sourceData">wif文件数据</param>
        /// <param name="errMsg">报错信息</param>
        /// <returns></returns>
        public override bool Verify(string sourceData, ref string errMsg)
        {
            string showMsg = "";
            List<PacketEntry> wifBlock;

            try
            {
                wifBlock = WifReader.ReadBlocks(sourceData, (uint)_sbs.GetParameter(26u), _sbs, true);
            }
            catch (Exception ex)
            {
                errMsg = "FAIL: Invalid TM4.0 wif file, " + ex.Message;
                return false;
            }

            foreach (var v in wifBlock)
            {
                string block_name;
                // Block types are compared in a fixed order. Any other type stops verification at
                // once and returns false, leaving Program.VerifyMessage as it was.
                if (v.GetBlockType() == _sbs.GetFwBlockType())
                {
                    block_name = "FW ";
                }
                else if (v.GetBlockType() == _sbs.GetParameterBlockType())
                {
                    block_name = "Parameter ";
                }
                else if (v.GetBlockType() == _sbs.GetPenTableBlockType())
                {
                    block_name = "PenTable ";
                }
                else if (v.GetBlockType() == _sbs.GetAuthorityKeyBlockType())
                {
                    block_name = "AuthorityKey ";
                }
                else
                {
                    errMsg = "FAIL: Unkown Wif bin_block.";
                    return false;
                }

                // Compares the checksum carried in the block key with one computed over the
                // block's data.
                uint bin_key_check_sum = _sbs.GetChecksumFromKey(v.GetKey());
                uint cal_check_sum = Checksum.Compute(0, v.GetData(), 0, v.GetData().Length);
                if (bin_key_check_sum != cal_check_sum)
                {
                    // A mismatch only adds text and does not change the return value. The first
                    // value shown is the one from the key, and "Expected" is the computed one. X4
                    // pads to at least four hex digits, for example "FW Checksum FAIL: 0x00AB,
                    // Expected: 0x1234; ".
                    showMsg += String.Format("{0}Checksum FAIL: 0x{1:X4}, Expected: 0x{2:X4}; ", block_name, bin_key_check_sum, cal_check_sum);
                }
                else
                {
                    showMsg += String.Format("{0}Checksum PASS: 0x{1:X4}; ", block_name, bin_key_check_sum);
                }

            }

            // Replaces any earlier message with the text for every block of this file.
            Program.VerifyMessage = showMsg;

            // True means the file parsed and every block type was known, even if some checksums
            // failed.
            return true;
        }

        /// <summary>
        /// 执行 DiscoveryTest 检测
        /// </summary>
        /// <param name="file"> 文件路径</param>
        /// <returns></returns>
        public override bool CanProgram(string file)
        {
            // A new configuration is created on each call, and the result of the discovery test is
            // returned as it is.
            PenTestConfig x = new PenTestConfig();

            if (!x.DiscoveryTest().Execute(file, false))
                return false;

            return true;
        }

        public override bool CanVerify( string file )
        {
            PenTestConfig x = new PenTestConfig();

            // Same pattern as CanProgram, but runs the sync test.
            if (!x.SyncTest().Execute(file, false))
                return false;

            return true;
        }

        /// <summary>
        /// 读取HardWare_ID 
        /// </summary>
        /// <returns></returns>
        public override string HardwareId()
        {
            string hardWare_ID;
            // For any event type other than Tap, "" is returned without reading the parameter
            // table.
            if (_sbs.GetEventType() == TouchEvent.Tap)
            {
                try
                {
                   hardWare_ID =  _sbs.GetParameterTable().GetValue("System", "Interface", "HARDWARE_ID", false).ToString();
                }
                catch
                {
                    // Any exception from the lookup or from ToString gives "".
                    hardWare_ID = "";
                }
            }
            else
            {
                return "";
            }

            return hardWare_ID;
        }

        /// <summary>
        /// 读取 Serial_No
        /// </summary>
        /// <returns></returns>
        public override string SerialNumber()
        {
            string serial_No;
            if (_sbs.GetEventType() == TouchEvent.Tap)
            {
                try
                {
                    // Same lookup as HardwareId, for the serial number key.
                    serial_No = _sbs.GetParameterTable().GetValue("System", "Interface", "SERIAL_NO", false).ToString();
                }
                catch
                {
                    serial_No = "";
                }
            }
            else
            {
                return "";
            }

            return serial_No;
        }

        /// <summary>
        /// 给报错信息转码
        /// </summary>
        /// <param name="e">报错信息</param>
        /// <returns></returns>
        public override string FormatResult(IConfigNamer e)
        {
            return e.GetName();
        }

    }
}
