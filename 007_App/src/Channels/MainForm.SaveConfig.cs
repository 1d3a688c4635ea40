/*
 * Collects the form's current settings and hands each one, as a string, to an IniWriter built on
 * the given path, grouped under names such as Config, Parameters, String_Parameters, Path and ISP.
 * Values are read from controls on this form and on socketClient. Check states become 1 or 0,
 * combo boxes give their SelectedIndex, text boxes give their Text unchanged, and several option
 * objects are read through their own methods. The device type combo also yields a numeric
 * DeviceType code, chosen by exact string match. After all these calls, a try block passes the
 * customer VID and PID to A for two zalnoza_cfg.ini paths, or passes empty strings when LockDevice
 * is off; exceptions there are swallowed, while anything thrown earlier reaches the caller.
 */
namespace Channels
{
    using Device;
    using Capture;
    using SelsaTiaGui;
    using Common;
    using Hardware.Callbacks;
    using Microsoft.CSharp;
    using Newtonsoft.Json;
    using Newtonsoft.Json.Converters;
    using Newtonsoft.Json.Linq;
    using SocketClient;
    using System.CodeDom;
    using System.CodeDom.Compiler;
    using System.Drawing.Imaging;
    using System.IO;
    using System.Runtime.CompilerServices;
    using System.Runtime.Versioning;
    using System.Windows.Forms;

    internal partial class MainForm : Form
    {
        /// <summary>
        /// path is used only by the IniWriter constructor. The two zalnoza_cfg.ini locations are
        /// built from Program.StationIniPath and configBasePath, not from path.
        /// </summary>
        private void SaveConfig(string path)
        {
            IniWriter ini = new IniWriter(path);
            // Ini_Version is the only entry in the Config group, and its value is a fixed literal
            // rather than anything read from the form.
            ini.a("Ini_Version", "20171208", "Config");
            // DeviceTypeString keeps the combo's SelectedValue text, and the chain below compares
            // that same text. SelectedValue is dereferenced before the try block, so a null value
            // throws here and reaches the caller.
            ini.a("DeviceTypeString", this.deviceTypeCombo.SelectedValue.ToString(), "Parameters");
            // The comparisons test the whole text for equality, so a pipe-separated list must
            // match character for character. For example, "8913|8915" gives DeviceType 2 and
            // "WT0032|8762|6740" gives 4. "8913" alone, or the same ids in another order, falls to
            // the else branch and gives 0. No branch here produces 1.
            if (this.deviceTypeCombo.SelectedValue.ToString() == "8913|8915")
            {
                ini.a("DeviceType", "2", "Parameters");
            }
            else if (this.deviceTypeCombo.SelectedValue.ToString() == "WT0031|8758|8760|8761|6739")
            {
                ini.a("DeviceType", "3", "Parameters");
            }
            else if (this.deviceTypeCombo.SelectedValue.ToString() == "WT0032|8762|6740")
            {
                ini.a("DeviceType", "4", "Parameters");
            }
            else
            {
                ini.a("DeviceType", "0", "Parameters");
            }
            // failMsgOnly is read as a plain bool field rather than from a control, but it is
            // mapped to 1 or 0 like the check boxes around it.
            ini.a("FailMsgOnly", this.failMsgOnly ? "1" : "0", "Parameters");
            // The value is passwordText enclosed in slashes. If passwordText is abc, the string
            // passed is "/abc/".
            ini.B("PW", "/" + this.passwordText + "/", "String_Parameters");
            // Text boxes are passed exactly as typed. Nothing here checks that Reset_Timeout,
            // RetryCounts or ConnectionDelay hold numbers, and an empty box passes an empty
            // string.
            ini.a("Reset_Timeout", this.resetTimeout.Text, "Parameters");
            ini.a("RetryCounts", this.retryCounts.Text, "Parameters");
            ini.a("ConnectionDelay", this.connectionDelay.Text, "Parameters");
            ini.a("TCP", this.tcpCheck.Checked ? "1" : "0", "Parameters");
            // Server_IP and all the TCP_ entries that follow are read from controls owned by
            // socketClient, so they reflect that object's state at the moment SaveConfig runs.
            ini.a("Server_IP", this.socketClient.tbIp.Text, "Parameters");
            ini.a("Server_Port", this.socketClient.txtBoxPort.Text, "Parameters");
            ini.a("TCP_LogEn", this.socketClient.cbLog.Checked ? "1" : "0", "Parameters");
            ini.a("TCP_AutoConnectEn", this.socketClient.cbAutoConnect.Checked ? "1" : "0", "Parameters");
            // SelectedIndex is -1 when the combo has no selection, so TCP_ProtocolVer and the
            // other index-based entries can carry "-1".
            ini.a("TCP_ProtocolVer", this.socketClient.cmbTcpProtVer.SelectedIndex.ToString(), "Parameters");
            ini.a("TCP_FtpInis", this.socketClient.cbFtpInis.Checked ? "1" : "0", "Parameters");
            ini.a("TCP_FtpInisIP", this.socketClient.tbInisFtpAddr.Text, "Parameters");
            ini.a("TCP_FtpInisPort", this.socketClient.tbInisFtpPort.Text, "Parameters");
            ini.a("TCP_FtpInisPath", this.socketClient.tbInisFtpPath.Text, "Parameters");
            ini.a("TCP_FtpInisUser", this.socketClient.tbInisFtpUsrName.Text, "Parameters");
            ini.a("TCP_FtpInisPass", this.socketClient.tbInisFtpPassWd.Text, "Parameters");
            ini.a("TCP_FtpLog", this.socketClient.cbFtpLog.Checked ? "1" : "0", "Parameters");
            ini.a("TCP_FtpLogIP", this.socketClient.tbLogFtpAddr.Text, "Parameters");
            ini.a("TCP_FtpLogPort", this.socketClient.tbLogFtpPort.Text, "Parameters");
            ini.a("TCP_FtpLogPath", this.socketClient.tbLogFtpPath.Text, "Parameters");
            ini.a("TCP_FtpLogUser", this.socketClient.tbLogFtpUsrName.Text, "Parameters");
            ini.a("TCP_FtpLogPass", this.socketClient.tbLogFtpPassWd.Text, "Parameters");
            // The LockDevice state and the CusVID and CusPID texts recorded here are the same
            // values that decide, in the try block at the end, what A receives for
            // zalnoza_cfg.ini.
            ini.a("LockDevice", this.lockDevice.Checked ? "1" : "0", "Parameters");
            ini.a("CusVID", this.cusVid.Text, "Parameters");
            ini.a("CusPID", this.cusPid.Text, "Parameters");
            ini.a("EnableRunIfPass", this.enableRunIfPass.Checked ? "1" : "0", "Parameters");
            ini.a("Barcode", this.barcodeCheck.Checked ? "1" : "0", "Parameters");
            ini.a("StopIfFail", this.stopIfFail.Checked ? "1" : "0", "Parameters");
            ini.a("GpioControl", this.gpioControl.Checked ? "1" : "0", "Parameters");
            ini.a("ShowOsd", this.showOsd.Checked ? "1" : "0", "Parameters");
            ini.a("GpioPwrOnRst", this.gpioPwrOnRst.Checked ? "1" : "0", "Parameters");
            ini.a("StopDrawTestIfFail", this.stopDrawTestIfFail.Checked ? "1" : "0", "Parameters");
            ini.a("AutorunEnable", this.autorunCheck.Checked ? "1" : "0", "Parameters");
            ini.a("Exit", this.exitCombo.SelectedIndex.ToString(), "Parameters");
            ini.a("HotkeyEnable", this.hotkeyCheck.Checked ? "1" : "0", "Parameters");
            ini.a("RecPrefixNameEnable", this.recPrefixNameEnable.Checked ? "1" : "0", "Parameters");
            ini.B("RecPrefixName", this.recPrefixName.Text, "String_Parameters");
            // The four filename format combos are saved by position, not by text. Reordering or
            // inserting items in those combos changes what a saved index refers to.
            ini.a("FilenameFormat1", this.filenameFormat1.SelectedIndex.ToString(), "Parameters");
            ini.a("FilenameFormat2", this.filenameFormat2.SelectedIndex.ToString(), "Parameters");
            ini.a("FilenameFormat3", this.filenameFormat3.SelectedIndex.ToString(), "Parameters");
            ini.a("FilenameFormat4", this.filenameFormat4.SelectedIndex.ToString(), "Parameters");
            ini.a("PnlWrite", this.pnlWrite.Checked ? "1" : "0", "Parameters");
            ini.a("LogSelect", this.logSelect.SelectedIndex.ToString(), "Parameters");
            ini.B("ModelName", this.modelName.Text, "String_Parameters");
            ini.a("ShowModelName", this.showModelName.Checked ? "1" : "0", "Parameters");
            // From here on, many test options are read through b() on their own objects instead of
            // through Checked. The bool result is still mapped to 1 or 0.
            ini.a("BarcodeTI", this.barcodeTi.b() ? "1" : "0", "Parameters");
            // CharCount is passed through ToString, so BC_InputChars carries a number's text.
            // BC_CharLimit stores FixedCharLength as 1 or 0.
            ini.a("BC_InputChars", this.barcodeInput.CharCount.ToString(), "Parameters");
            ini.a("BC_CharLimit", this.barcodeInput.FixedCharLength ? "1" : "0", "Parameters");
            ini.a("WifProgram", this.wifProgram.b() ? "1" : "0", "Parameters");
            ini.a("WifProgramSelect", this.wifProgramSelect.SelectedIndex.ToString(), "Parameters");
            ini.a("FwProgram", this.fwProgram.b() ? "1" : "0", "Parameters");
            ini.a("3rdPartyTst", this.thirdPartyTest.b() ? "1" : "0", "Parameters");
            ini.a("TestConditionEnable", this.testCondition.A() ? "1" : "0", "Parameters");
            ini.a("TestConditionString", this.testCondition.a(), "String_Parameters");
            ini.a("DeviceIdCheck", this.deviceIdCheck.b() ? "1" : "0", "Parameters");
            ini.B("FwIdChk", this.fwIdChkBox.Text, "String_Parameters");
            ini.B("XmlIdChk", this.xmlIdChkBox.Text, "String_Parameters");
            ini.B("FwCksumChk", this.fps.Text, "String_Parameters");
            ini.a("DumpImageData", this.dumpImageData.b() ? "1" : "0", "Parameters");
            ini.a("DumpFrames", this.dumpFrames.Text, "Parameters");
            ini.a("RawImage", this.rawImageCheck.Checked ? "1" : "0", "Parameters");
            ini.a("DeltaImage", this.deltaImageCheck.Checked ? "1" : "0", "Parameters");
            ini.a("ReferenceImage", this.referenceImageCheck.Checked ? "1" : "0", "Parameters");
            ini.a("ShortTestCD", this.shortTestCd.b() ? "1" : "0", "Parameters");
            ini.a("ShortTestCS", this.shortTestCs.b() ? "1" : "0", "Parameters");
            ini.a("OpenTestCD", this.openTestCd.b() ? "1" : "0", "Parameters");
            ini.a("OpenTestCS", this.openTestCs.b() ? "1" : "0", "Parameters");
            ini.a("BL_Pollution", this.blPollution.b() ? "1" : "0", "Parameters");
            ini.a("BL_PltEnable", this.bLPltOption.A() ? "1" : "0", "Parameters");
            // ini is handed to this.a together with the result of this.b(). The call sits between
            // BL_PltEnable and RawImgChk in the sequence of calls on ini.
            this.a(ini, this.b());
            ini.a("RawImgChk", this.rawImgChk.b() ? "1" : "0", "Parameters");
            ini.a("RawImg_Dump", this.rawImageOptions.D() ? "1" : "0", "Parameters");
            ini.a("RawImg_Range", this.rawImageOptions.C() ? "1" : "0", "Parameters");
            ini.a("RawImg_Uni", this.rawImageOptions.c() ? "1" : "0", "Parameters");
            ini.a("ImgE2ECSChk", this.imgE2ecsChk.b() ? "1" : "0", "Parameters");
            // The two E2ECS radio buttons each get their own 1 or 0 entry rather than one shared
            // index. The three Palm radios further down are stored the same way.
            ini.a("E2ECS_1Pixel", this.e2ecs1PixelRadio.Checked ? "1" : "0", "Parameters");
            ini.a("E2ECS_4PixelAvg", this.e2ecs4PixelAvgRadio.Checked ? "1" : "0", "Parameters");
            ini.a("ImgL2LCDChk", this.imgL2lcdChk.b() ? "1" : "0", "Parameters");
            // get_NeighborChecked is called as a method on l2lcdComp and l2lcsComp, and its bool
            // is mapped to 1 or 0 like the rest.
            ini.a("L2LCD_CompNbr", this.l2lcdComp.get_NeighborChecked() ? "1" : "0", "Parameters");
            ini.a("ImgL2LCSChk", this.imgL2lcsChk.b() ? "1" : "0", "Parameters");
            ini.a("L2LCS_CompNbr", this.l2lcsComp.get_NeighborChecked() ? "1" : "0", "Parameters");
            ini.a("SinglePointTst", this.singlePointTest.b() ? "1" : "0", "Parameters");
            ini.a("SmallAreaUniformChk", this.smallAreaUniform.b() ? "1" : "0", "Parameters");
            ini.a("PowerOnPalm", this.powerOnPalm.b() ? "1" : "0", "Parameters");
            ini.a("Palm_SetMask", this.palmSetMaskRadio.Checked ? "1" : "0", "Parameters");
            ini.a("Palm_LocalMinCheck", this.palmLocalMinCheckRadio.Checked ? "1" : "0", "Parameters");
            ini.a("Palm_RemoveMask", this.palmRemoveMaskRadio.Checked ? "1" : "0", "Parameters");
            ini.a("MpReset", this.mpReset.b() ? "1" : "0", "Parameters");
            ini.a("ShowImage", this.showImage.b() ? "1" : "0", "Parameters");
            ini.a("ShowImgArrange", this.showImgArrange.Checked ? "1" : "0", "Parameters");
            ini.a("StillImg", this.stillImg.Checked ? "1" : "0", "Parameters");
            ini.a("ShowImgTopMost", this.showImgTopMost.Checked ? "1" : "0", "Parameters");
            ini.a("PanelShiftCali", this.panelShiftCali.b() ? "1" : "0", "Parameters");
            ini.a("PS_SaveToFlash", this.psSaveToFlash.Checked ? "1" : "0", "Parameters");
            ini.a("DiscoveryTst", this.discoveryTst.b() ? "1" : "0", "Parameters");
            // The two threshold map entries go to the Path group, and their strings come from A()
            // on their controls rather than from Text.
            ini.a("DiscoveryTholdMap", this.discoveryTholdMap.A(), "Path");
            ini.a("SyncTholdMap", this.syncTholdMap.A(), "Path");
            ini.a("SyncTst", this.syncTst.b() ? "1" : "0", "Parameters");
            ini.a("Drawing", this.drawing.b() ? "1" : "0", "Parameters");
            // Drawing_Select and Drawing_TouchFingers are stored as indexes, so they depend on the
            // item order of their combos.
            ini.a("Drawing_Select", this.drawingSelect.SelectedIndex.ToString(), "Parameters");
            // Text is the chosen item's text as shown in the combo. The index on the next
            // line is the value that identifies the pattern.
            ini.a("Drawing_PatternText", this.drawingPattern.Text, "Parameters");
            ini.a("Drawing_Pattern", this.drawingPattern.SelectedIndex.ToString(), "Parameters");
            ini.a("Drawing_TouchFingers", this.drawingTouchFingers.SelectedIndex.ToString(), "Parameters");
            ini.a("Drawing_Grid", this.drawingGrid.Checked ? "1" : "0", "Parameters");
            ini.a("Drawing_Width", this.drawingWidth.Text, "Parameters");
            ini.a("Drawing_Height", this.drawingHeight.Text, "Parameters");
            ini.a("Drawing_TimeLimit", this.drawingTimeLimit.Text, "Parameters");
            ini.a("Drawing_FailLimit", this.drawingFailLimit.Text, "Parameters");
            ini.a("Drawing_StrictBarPath", this.drawingStrictBarPath.Checked ? "1" : "0", "Parameters");
            ini.a("Drawing_SliceSizeOfBar", this.drawingSliceSize.Text, "Parameters");
            ini.a("Drawing2", this.drawing2.b() ? "1" : "0", "Parameters");
            ini.a("Drawing2_Grid", this.drawing2Grid.Checked ? "1" : "0", "Parameters");
            ini.a("Drawing2_WidthA", this.drawing2WidthA.Text, "Parameters");
            ini.a("Drawing2_WidthB", this.drawing2WidthB.Text, "Parameters");
            ini.a("Drawing2_WidthC", this.drawing2WidthC.Text, "Parameters");
            ini.a("Drawing2_TimeLimit", this.drawing2TimeLimit.Text, "Parameters");
            ini.a("Drawing2_FailLimit", this.drawing2FailLimit.Text, "Parameters");
            // Drawing2_PatternText is taken from Text in the same way as Drawing_PatternText
            // above.
            ini.a("Drawing2_PatternText", this.drawing2Pattern.Text, "Parameters");
            ini.a("Drawing2_Pattern", this.drawing2Pattern.SelectedIndex.ToString(), "Parameters");
            ini.a("Drawing2_SliceSizeOfBar", this.drawing2SliceSize.Text, "Parameters");
            ini.a("TenFingersTest", this.tenFingersTest.b() ? "1" : "0", "Parameters");
            // The ten-finger limits are numbers from gls() and a() on tenFingers, turned into text
            // with ToString.
            ini.a("TenFingersTest_TimeLimit", this.tenFingers.gls().ToString(), "Parameters");
            ini.a("TenFingersTest_AtLeast", this.tenFingers.a().ToString(), "Parameters");
            ini.a("TenFingersTest", this.tenFingersTest.b() ? "1" : "0", "Parameters");
            ini.a("TenFingersTest_TimeLimit", this.tenFingers.gls().ToString(), "Parameters");
            ini.a("TenFingersTest_AtLeast", this.tenFingers.a().ToString(), "Parameters");
            ini.a("DrawingPen", this.drawingPen.b() ? "1" : "0", "Parameters");
            // Every DrawingPen entry is read from drawingPenOptions. Numbers go through ToString,
            // flags become 1 or 0, and the background colour is split into separate R, G and B
            // entries.
            ini.a("DrawingPen_Select", this.drawingPenOptions.A().ToString(), "Parameters");
            ini.a("DrawingPen_Pattern", this.drawingPenOptions.B().ToString(), "Parameters");
            ini.a("DrawingPen_PatternText", this.drawingPenOptions.b(), "Parameters");
            ini.a("DrawingPen_Grid", this.drawingPenOptions.E() ? "1" : "0", "Parameters");
            ini.a("DrawingPen_Width", this.drawingPenOptions.C().ToString(), "Parameters");
            ini.a("DrawingPen_Height", this.drawingPenOptions.c().ToString(), "Parameters");
            ini.a("DrawingPen_TimeLimit", this.drawingPenOptions.d().ToString(), "Parameters");
            ini.a("DrawingPen_FailLimit", this.drawingPenOptions.D().ToString(), "Parameters");
            ini.a("DrawingPen_StrictBarPath", this.drawingPenOptions.e() ? "1" : "0", "Parameters");
            ini.a("DrawingPen_SliceSizeOfBar", this.drawingPenOptions.F().ToString(), "Parameters");
            ini.a("DrawingPen_BackGroundType", this.drawingPenOptions.f().ToString(), "Parameters");
            ini.a("DrawingPen_BackgroundColorR", this.drawingPenOptions.g().ToString(), "Parameters");
            ini.a("DrawingPen_BackgroundColorG", this.drawingPenOptions.H().ToString(), "Parameters");
            ini.a("DrawingPen_BackgroundColorB", this.drawingPenOptions.h().ToString(), "Parameters");
            // The background bitmap file name goes to the Path group through B, unlike the other
            // DrawingPen values.
            ini.B("DrawingPen_BackgroundBmpImageFileName", this.drawingPenOptions.I(), "Path");
            ini.a("DrawingPen_TransparentPath", this.drawingPenOptions.i() ? "1" : "0", "Parameters");
            ini.a("EventMonitor", this.eventMonitor.b() ? "1" : "0", "Parameters");
            ini.a("EventMonitor_ShowClock", this.eventMonitorShowClock.Checked ? "1" : "0", "Parameters");
            ini.a("EventMonitor_ShowFailMsg", this.eventMonitorShowFailMsg.Checked ? "1" : "0", "Parameters");
            ini.a("EventMonitor_ShowTouch", this.eventMonitorShowTouch.Checked ? "1" : "0", "Parameters");
            ini.a("EventMonitor_StopSelect", this.eventMonitorStopSelect.SelectedIndex.ToString(), "Parameters");
            ini.a("EventMonitor_EventStopTime", this.eventMonitorStopTime.Text, "Parameters");
            ini.a("EventMonitor_LogEvent", this.eventLogEventCheck.Checked ? "1" : "0", "Parameters");
            ini.a("EventMonitor_DmpImg", this.eventDmpImgCheck.Checked ? "1" : "0", "Parameters");
            ini.a("EventMonitor_Snap", this.eventMonitorSnap.Checked ? "1" : "0", "Parameters");
            ini.a("EventMonitor_SaveVideo", this.eventMonitorSaveVideo.Checked ? "1" : "0", "Parameters");
            ini.a("EventMonitor_VideoSize", this.eventMonitorVideoSize.SelectedIndex.ToString(), "Parameters");
            ini.a("EventMonitor_VideoBitRate", this.eventMonitorVideoBitRate.SelectedIndex.ToString(), "Parameters");
            // The video frame rate, max touch IDs, max events and wait time are taken as raw box
            // text, while video size and bit rate two lines up are saved as combo indexes.
            ini.a("EventMonitor_VideoFrameRate", this.eventFrameRateBox.Text, "Parameters");
            ini.a("EventMonitor_MaxTouchIds", this.eventMaxTouchIdsBox.Text, "Parameters");
            ini.a("EventMonitor_MaxEvents", this.eventMaxEventsBox.Text, "Parameters");
            ini.a("EventMonitor_WaitTime", this.eventMonitorWaitTime.Text, "Parameters");
            ini.a("EventMonitor_Repeatable", this.eventMonitorRepeatable.Checked ? "1" : "0", "Parameters");
            ini.a("ImgNoiseChk", this.imgNoiseChk.b() ? "1" : "0", "Parameters");
            // The noise thresholds and counts below are all raw Text values, passed without any
            // range or ordering check between each Max and Min pair.
            ini.a("Noise_Frames", this.noiseFrames.Text, "Parameters");
            ini.a("Noise_DeltaLfMax", this.noiseDeltaLfMax.Text, "Parameters");
            ini.a("Noise_DeltaLfMin", this.noiseDeltaLfMin.Text, "Parameters");
            ini.a("Noise_DeltaInMax", this.noiseDeltaInMax.Text, "Parameters");
            ini.a("Noise_DeltaInMin", this.noiseDeltaInMin.Text, "Parameters");
            ini.a("Noise_DeltaRtMax", this.noiseDeltaRtMax.Text, "Parameters");
            ini.a("Noise_DeltaRtMin", this.noiseDeltaRtMin.Text, "Parameters");
            ini.a("Noise_DeltaRtTHR", this.noiseDeltaRtThr.Text, "Parameters");
            ini.a("Noise_REdgeTh1", this.noiseREdgeTh1.Text, "Parameters");
            ini.a("Noise_LEdgeTh1", this.noiseLEdgeTh1.Text, "Parameters");
            ini.a("Noise_InnerTh1", this.noiseInnerTh1.Text, "Parameters");
            ini.a("Noise_REdgeTh2", this.noiseREdgeTh2.Text, "Parameters");
            ini.a("Noise_LEdgeTh2", this.noiseLEdgeTh2.Text, "Parameters");
            ini.a("Noise_InnerTh2", this.noiseInnerTh2.Text, "Parameters");
            ini.a("Noise_REdgeMinCount", this.noiseREdgeMinCount.Text, "Parameters");
            ini.a("Noise_LEdgeMinCount", this.noiseLEdgeMinCount.Text, "Parameters");
            ini.a("Noise_InnerMinCount", this.noiseInnerMinCount.Text, "Parameters");
            // exePath supplies two entries: its arguments through GetArgs here under Parameters,
            // and its file through GetExeFile under Path further down.
            ini.a("3rdTestArgs", this.exePath.GetArgs(), "Parameters");
            // LogPath, WifPath and BinPath pass the box text as typed, without checking that the
            // folders or files exist.
            ini.B("LogPath", this.logPath.Text, "Path");
            ini.B("WifPath", this.wifPath.Text, "Path");
            ini.B("BinPath", this.binPath.Text, "Path");
            ini.B("CustomizedName", this.customizedName.Text, "String_Parameters");
            ini.B("ExePath", this.exePath.GetExeFile(), "Path");
            // allowIspProgram is a bool field and is the only value placed in the ISP group.
            ini.a("AllowISP_Program", this.allowIspProgram ? "1" : "0", "ISP");
            ini.a("AllowISP_Program", this.allowIspProgram ? "1" : "0", "ISP");
            // PostRunEventPath is passed whether or not HasPostRunEvent is on, so the path and its
            // enable flag are independent entries.
            ini.B("PostRunEventPath", this.postRunEvent.FilePath, "Path");
            ini.a("HasPostRunEvent", this.hasPostRunEvent.b() ? "1" : "0", "Parameters");
            // Only the zalnoza_cfg.ini updates are inside the try. Everything above has already
            // been passed to ini, and an exception here neither skips nor undoes those calls.
            try
            {
                // The locked IDs go into two copies of zalnoza_cfg.ini: one beside the path held
                // in Program.StationIniPath, one beside the folder of configBasePath. Both names come from
                // GetDirectoryName, so each is a sibling file, not the file at that path.
                string appIniPath = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(Program.StationIniPath), "zalnoza_cfg.ini");
                string cfgIniPath = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(this.configBasePath), "zalnoza_cfg.ini");
                // With LockDevice checked, appIniPath always receives the VID and PID, while
                // cfgIniPath receives them only when P() returns true. With it unchecked, both
                // paths receive empty strings.
                if (this.lockDevice.Checked)
                {
                    // appIniPath is handled first. If this call throws, control jumps to the catch
                    // and cfgIniPath is not reached.
                    this.A(appIniPath, this.cusVid.Text, this.cusPid.Text);
                    if (this.P())
                    {
                        this.A(cfgIniPath, this.cusVid.Text, this.cusPid.Text);
                    }
                }
                else
                {
                    // The clearing branch does not consult P(), so cfgIniPath receives empty
                    // strings even in cases where the locked branch would have skipped it.
                    this.A(appIniPath, "", "");
                    this.A(cfgIniPath, "", "");
                }
            }
            catch
            {
            }
        }
    }
}
