/*
 * Restores the form's saved configuration from an INI file into its controls and a few fields,
 * reading each key once in a fixed order. Boolean options are stored as "1" or "0". The current
 * state of each control is passed in as the fallback, so a missing key leaves that control as it
 * was. Some numeric reads are wrapped in try/catch and fall back to index 0 or an empty device
 * type, while the rest let an exception end loading part way through. After certain groups of
 * settings, handlers such as UpdateRunOptions, UpdateLogPath and LoadPltSettings are called so
 * that related state follows the values just loaded.
 */
namespace Channels
{
    using System;
    using System.Drawing;
    using System.IO;
    using System.Runtime.CompilerServices;
    using System.Text.RegularExpressions;
    using System.Windows.Forms;

    internal partial class MainForm : Form, Capture.C
    {
        /// <summary>
        /// The combo boxes must already hold their items before this runs, because stored indexes
        /// and values are assigned to SelectedIndex and SelectedValue directly. Settings are
        /// applied in sequence, so an exception part way through leaves the earlier settings
        /// applied and the later ones at their previous values.
        /// </summary>
        private void LoadSettings(string iniPath)
        {
            // Every Read below passes a key, a section ("Parameters", "String_Parameters", "Path"
            // or "ISP") and a fallback string. That fallback is what the code relies on when the
            // key is absent.
            Common.IniWriter ini = new Common.IniWriter(iniPath);
            this.passwordText = ini.Read("PW", "String_Parameters", "/12345678/");
            // The stored password is wrapped in one delimiter character at each end, and both are
            // removed here; for example "/abc/" becomes "abc". The value must be at least two
            // characters long, or Substring throws and the remaining settings are not loaded.
            this.passwordText = this.passwordText.Substring(1, this.passwordText.Length - 2);
            string deviceTypeString = ini.Read("DeviceTypeString", "Parameters", "LegacyVersion");
            // If there is no DeviceTypeString key, the fallback "LegacyVersion" sends the code to
            // the older numeric DeviceType key. That number is then translated into a
            // pipe-separated selection string.
            if (deviceTypeString == "LegacyVersion")
            {
                int deviceType = Convert.ToInt32(ini.Read("DeviceType", "Parameters", "0"));
                // Only the codes 2, 3 and 4 map to fixed strings, and any other number, including
                // the fallback 0, selects the empty value. A non-numeric DeviceType makes
                // Convert.ToInt32 throw FormatException, and that call is not caught.
                if (deviceType == 2)
                {
                    this.deviceTypeCombo.SelectedValue = "8913|8915";
                }
                else if (deviceType == 3)
                {
                    this.deviceTypeCombo.SelectedValue = "WT0031|8758|8760|8761|6739";
                }
                else if (deviceType == 4)
                {
                    this.deviceTypeCombo.SelectedValue = "WT0032|8762|6740";
                }
                else
                {
                    this.deviceTypeCombo.SelectedValue = "";
                }
            }
            else
            {
                // A newer file stores the selection string itself, which is assigned unchanged and
                // has to match one of the combo's values.
                this.deviceTypeCombo.SelectedValue = deviceTypeString;
            }
            try
            {
                // If the assigned value matched no item, SelectedValue can be null, and ToString
                // then throws. The catch handles that case, and any exception from
                // ApplyDeviceType, by applying the empty device type instead.
                this.ApplyDeviceType(this.deviceTypeCombo.SelectedValue.ToString());
            }
            catch
            {
                this.ApplyDeviceType("");
            }
            // This is the boolean pattern used throughout. The fallback is the control's own state
            // rendered as "1" or "0", and only the exact text "1" counts as true, so a stored
            // "true" or "yes" unchecks the box.
            this.autorunCheck.Checked = ini.Read("AutorunEnable", "Parameters", this.autorunCheck.Checked ? "1" : "0") == "1";
            try
            {
                // A non-numeric or out-of-range Exit value throws here, and the catch resets the
                // selection to the first item rather than ending the load.
                this.exitCombo.SelectedIndex = Convert.ToInt32(ini.Read("Exit", "Parameters", "0"));
            }
            catch
            {
                this.exitCombo.SelectedIndex = 0;
            }
            this.failMsgOnly = ini.Read("FailMsgOnly", "Parameters", this.failMsgOnly ? "1" : "0") == "1";
            this.resetTimeout.Text = ini.Read("Reset_Timeout", "Parameters", this.resetTimeout.Text);
            // SetValue receives the stored text, or the control's current Text when the key is
            // missing, so how the string is parsed is up to that control.
            this.retryCounts.SetValue(ini.Read("RetryCounts", "Parameters", this.retryCounts.Text));
            this.connectionDelay.SetValue(ini.Read("ConnectionDelay", "Parameters", this.connectionDelay.Text));
            this.lockDevice.Checked = ini.Read("LockDevice", "Parameters", this.lockDevice.Checked ? "1" : "0") == "1";
            this.cusVid.SetValue(ini.Read("CusVID", "Parameters", this.cusVid.Text));
            this.cusPid.SetValue(ini.Read("CusPID", "Parameters", this.cusPid.Text));
            this.barcodeCheck.Checked = ini.Read("Barcode", "Parameters", this.barcodeCheck.Checked ? "1" : "0") == "1";
            this.stopIfFail.Checked = ini.Read("StopIfFail", "Parameters", this.stopIfFail.Checked ? "1" : "0") == "1";
            this.gpioControl.Checked = ini.Read("GpioControl", "Parameters", this.gpioControl.Checked ? "1" : "0") == "1";
            this.showOsd.Checked = ini.Read("ShowOsd", "Parameters", this.showOsd.Checked ? "1" : "0") == "1";
            this.gpioPwrOnRst.Checked = ini.Read("GpioPwrOnRst", "Parameters", this.gpioPwrOnRst.Checked ? "1" : "0") == "1";
            this.stopDrawTestIfFail.Checked = ini.Read("StopDrawTestIfFail", "Parameters", this.stopDrawTestIfFail.Checked ? "1" : "0") == "1";
            this.hotkeyCheck.Checked = ini.Read("HotkeyEnable", "Parameters", this.hotkeyCheck.Checked ? "1" : "0") == "1";
            this.enableRunIfPass.Checked = ini.Read("EnableRunIfPass", "Parameters", this.enableRunIfPass.Checked ? "1" : "0") == "1";
            // The handler is called directly with a null sender and null arguments once all the
            // run-option checkboxes above are set, so it has to accept null parameters.
            this.UpdateRunOptions(null, null);
            this.recPrefixNameEnable.Checked = ini.Read("RecPrefixNameEnable", "Parameters", this.recPrefixNameEnable.Checked ? "1" : "0") == "1";
            this.recPrefixName.Text = ini.Read("RecPrefixName", "String_Parameters", this.recPrefixName.Text);
            // The four filename parts have defaults of 1, 2, 3 and 5. Unlike the Exit and
            // LogSelect reads, these have no try/catch, so a non-numeric or out-of-range value
            // throws out of LoadSettings.
            this.filenameFormat1.SelectedIndex = Convert.ToInt32(ini.Read("FilenameFormat1", "Parameters", "1"));
            this.filenameFormat2.SelectedIndex = Convert.ToInt32(ini.Read("FilenameFormat2", "Parameters", "2"));
            this.filenameFormat3.SelectedIndex = Convert.ToInt32(ini.Read("FilenameFormat3", "Parameters", "3"));
            this.filenameFormat4.SelectedIndex = Convert.ToInt32(ini.Read("FilenameFormat4", "Parameters", "5"));
            this.pnlWrite.Checked = ini.Read("PnlWrite", "Parameters", this.pnlWrite.Checked ? "1" : "0") == "1";
            try
            {
                this.logSelect.SelectedIndex = Convert.ToInt32(ini.Read("LogSelect", "Parameters", "0"));
            }
            catch
            {
                this.logSelect.SelectedIndex = 0;
            }
            // The default log name is "Log_" followed by the current date as eight digits and
            // ".txt". It is a relative path, so it resolves against the process working directory.
            string defaultLogPath = "Log_" + DateTime.Now.ToString("yyyyMMdd") + ".txt";
            // The default is placed under the _Log folder only when that folder already exists; it
            // is not created here.
            if (Directory.Exists("_Log"))
            {
                defaultLogPath = Path.Combine("_Log", defaultLogPath);
            }
            string savedLogPath = ini.Read("LogPath", "Path", defaultLogPath);
            // A key that exists but is empty also falls back to the dated default, so the log path
            // box is never left blank.
            this.logPath.Text = (savedLogPath == "") ? defaultLogPath : savedLogPath;
            // This handler is called by hand, as with UpdateRunOptions above, after the path text
            // is set.
            this.UpdateLogPath(null, null);
            this.wifPath.Text = ini.Read("WifPath", "Path", "*.wif");
            this.binPath.Text = ini.Read("BinPath", "Path", "*.wif");
            // The executable path and its argument string are read from separate sections, Path
            // and Parameters, and passed to the control through separate setters.
            this.exePath.SetExeFile(ini.Read("ExePath", "Path", "*.exe"));
            this.exePath.SetArgs(ini.Read("3rdTestArgs", "Parameters", ""));
            this.postRunEvent.FilePath = ini.Read("PostRunEventPath", "Path", "");
            // Setting PostRunEventPath first and then the enabling flag matches the order the path
            // and the checkbox are read in.
            this.hasPostRunEvent.SetChecked(ini.Read("HasPostRunEvent", "Parameters", this.hasPostRunEvent.IsChecked() ? "1" : "0") == "1");
            string barcodeInfoPath = ini.Read("BarcodeInfoPath", "Path", @"C:\FAE_BarCode\ShareFile.INI");
            this.modelName.Text = ini.Read("ModelName", "String_Parameters", this.modelName.Text);
            this.showModelName.Checked = ini.Read("ShowModelName", "Parameters", this.showModelName.Checked ? "1" : "0") == "1";
            this.barcodeTi.SetChecked(ini.Read("BarcodeTI", "Parameters", this.barcodeTi.IsChecked() ? "1" : "0") == "1");
            // CharCount goes through Convert.ToInt32 without a catch, so a non-numeric
            // BC_InputChars stops the load here.
            this.barcodeInput.CharCount = Convert.ToInt32(ini.Read("BC_InputChars", "Parameters", this.barcodeInput.CharCount.ToString()));
            this.barcodeInput.FixedCharLength = ini.Read("BC_CharLimit", "Parameters", this.barcodeInput.FixedCharLength ? "1" : "0") == "1";
            this.wifProgram.SetChecked(ini.Read("WifProgram", "Parameters", this.wifProgram.IsChecked() ? "1" : "0") == "1");
            try
            {
                // As with Exit, an unusable WifProgramSelect value falls back to the first item.
                this.wifProgramSelect.SelectedIndex = Convert.ToInt32(ini.Read("WifProgramSelect", "Parameters", "0"));
            }
            catch
            {
                this.wifProgramSelect.SelectedIndex = 0;
            }
            this.fwProgram.SetChecked(ini.Read("FwProgram", "Parameters", this.fwProgram.IsChecked() ? "1" : "0") == "1");
            this.thirdPartyTest.SetChecked(ini.Read("3rdPartyTst", "Parameters", this.thirdPartyTest.IsChecked() ? "1" : "0") == "1");
            this.testCondition.ConditionEnabled = ini.Read("TestConditionEnable", "Parameters", this.testCondition.ConditionEnabled ? "1" : "0") == "1";
            this.testCondition.ConditionString = ini.Read("TestConditionString", "String_Parameters", this.testCondition.ConditionString);
            this.deviceIdCheck.SetChecked(ini.Read("DeviceIdCheck", "Parameters", this.deviceIdCheck.IsChecked() ? "1" : "0") == "1");
            this.fwIdChkBox.Text = ini.Read("FwIdChk", "String_Parameters", this.fwIdChkBox.Text);
            this.xmlIdChkBox.Text = ini.Read("XmlIdChk", "String_Parameters", this.xmlIdChkBox.Text);
            this.fwCksumChkBox.Text = ini.Read("FwCksumChk", "String_Parameters", this.fwCksumChkBox.Text);
            this.dumpImageData.SetChecked(ini.Read("DumpImageData", "Parameters", this.dumpImageData.IsChecked() ? "1" : "0") == "1");
            this.dumpFrames.SetValue(ini.Read("DumpFrames", "Parameters", this.dumpFrames.Text));
            this.rawImageCheck.Checked = ini.Read("RawImage", "Parameters", this.rawImageCheck.Checked ? "1" : "0") == "1";
            this.deltaImageCheck.Checked = ini.Read("DeltaImage", "Parameters", this.deltaImageCheck.Checked ? "1" : "0") == "1";
            this.referenceImageCheck.Checked = ini.Read("ReferenceImage", "Parameters", this.referenceImageCheck.Checked ? "1" : "0") == "1";
            this.shortTestCd.SetChecked(ini.Read("ShortTestCD", "Parameters", this.shortTestCd.IsChecked() ? "1" : "0") == "1");
            this.shortTestCs.SetChecked(ini.Read("ShortTestCS", "Parameters", this.shortTestCs.IsChecked() ? "1" : "0") == "1");
            this.openTestCd.SetChecked(ini.Read("OpenTestCD", "Parameters", this.openTestCd.IsChecked() ? "1" : "0") == "1");
            this.openTestCs.SetChecked(ini.Read("OpenTestCS", "Parameters", this.openTestCs.IsChecked() ? "1" : "0") == "1");
            this.blPollution.SetChecked(ini.Read("BL_Pollution", "Parameters", this.blPollution.IsChecked() ? "1" : "0") == "1");
            this.bLPltOption.PltEnabled = ini.Read("BL_PltEnable", "Parameters", this.bLPltOption.PltEnabled ? "1" : "0") == "1";
            // The open reader is passed on so that LoadPltSettings can read its own keys from the
            // same file, after BL_PltEnable has been applied.
            this.LoadPltSettings(ini, this.GetPltSettings());
            this.rawImgChk.SetChecked(ini.Read("RawImgChk", "Parameters", this.rawImgChk.IsChecked() ? "1" : "0") == "1");
            this.rawImageOptions.DumpEnabled = ini.Read("RawImg_Dump", "Parameters", this.rawImageOptions.DumpEnabled ? "1" : "0") == "1";
            this.rawImageOptions.RangeEnabled = ini.Read("RawImg_Range", "Parameters", this.rawImageOptions.RangeEnabled ? "1" : "0") == "1";
            this.rawImageOptions.UniformityEnabled = ini.Read("RawImg_Uni", "Parameters", this.rawImageOptions.UniformityEnabled ? "1" : "0") == "1";
            this.imgE2ecsChk.SetChecked(ini.Read("ImgE2ECSChk", "Parameters", this.imgE2ecsChk.IsChecked() ? "1" : "0") == "1");
            // The E2ECS pixel radios are assigned one after another. When more than one key reads
            // "1", the later assignment is the one applied last and decides the final state.
            this.e2ecs1PixelRadio.Checked = ini.Read("E2ECS_1Pixel", "Parameters", this.e2ecs1PixelRadio.Checked ? "1" : "0") == "1";
            this.e2ecs4PixelAvgRadio.Checked = ini.Read("E2ECS_4PixelAvg", "Parameters", this.e2ecs4PixelAvgRadio.Checked ? "1" : "0") == "1";
            this.imgL2lcdChk.SetChecked(ini.Read("ImgL2LCDChk", "Parameters", this.imgL2lcdChk.IsChecked() ? "1" : "0") == "1");
            this.l2lcdComp.NeighborChecked = ini.Read("L2LCD_CompNbr", "Parameters", this.l2lcdComp.NeighborChecked ? "1" : "0") == "1";
            this.imgL2lcsChk.SetChecked(ini.Read("ImgL2LCSChk", "Parameters", this.imgL2lcsChk.IsChecked() ? "1" : "0") == "1");
            this.l2lcsComp.NeighborChecked = ini.Read("L2LCS_CompNbr", "Parameters", this.l2lcsComp.NeighborChecked ? "1" : "0") == "1";
            this.singlePointTest.SetChecked(ini.Read("SinglePointTst", "Parameters", this.singlePointTest.IsChecked() ? "1" : "0") == "1");
            this.smallAreaUniform.SetChecked(ini.Read("SmallAreaUniformChk", "Parameters", this.smallAreaUniform.IsChecked() ? "1" : "0") == "1");
            this.powerOnPalm.SetChecked(ini.Read("PowerOnPalm", "Parameters", this.powerOnPalm.IsChecked() ? "1" : "0") == "1");
            // The three palm-mode radios follow the same rule: each is set from its own key in
            // turn, so their order decides the result when several stored flags are "1".
            this.palmSetMaskRadio.Checked = ini.Read("Palm_SetMask", "Parameters", this.palmSetMaskRadio.Checked ? "1" : "0") == "1";
            this.palmLocalMinCheckRadio.Checked = ini.Read("Palm_LocalMinCheck", "Parameters", this.palmLocalMinCheckRadio.Checked ? "1" : "0") == "1";
            this.palmRemoveMaskRadio.Checked = ini.Read("Palm_RemoveMask", "Parameters", this.palmRemoveMaskRadio.Checked ? "1" : "0") == "1";
            this.mpReset.SetChecked(ini.Read("MpReset", "Parameters", this.mpReset.IsChecked() ? "1" : "0") == "1");
            this.showImage.SetChecked(ini.Read("ShowImage", "Parameters", this.showImage.IsChecked() ? "1" : "0") == "1");
            this.showImgArrange.Checked = ini.Read("ShowImgArrange", "Parameters", this.showImgArrange.Checked ? "1" : "0") == "1";
            this.stillImg.Checked = ini.Read("StillImg", "Parameters", this.stillImg.Checked ? "1" : "0") == "1";
            this.showImgTopMost.Checked = ini.Read("ShowImgTopMost", "Parameters", this.showImgTopMost.Checked ? "1" : "0") == "1";
            this.panelShiftCali.SetChecked(ini.Read("PanelShiftCali", "Parameters", this.panelShiftCali.IsChecked() ? "1" : "0") == "1");
            this.psSaveToFlash.Checked = ini.Read("PS_SaveToFlash", "Parameters", this.psSaveToFlash.Checked ? "1" : "0") == "1";
            this.syncTst.SetChecked(ini.Read("SyncTst", "Parameters", this.syncTst.IsChecked() ? "1" : "0") == "1");
            // The sync and discovery threshold map paths default to the pattern "*.csvs" when no
            // path has been saved.
            this.syncTholdMap.FilePath = ini.Read("SyncTholdMap", "Path", "*.csvs");
            this.discoveryTst.SetChecked(ini.Read("DiscoveryTst", "Parameters", this.discoveryTst.IsChecked() ? "1" : "0") == "1");
            this.discoveryTholdMap.FilePath = ini.Read("DiscoveryTholdMap", "Path", "*.csvs");
            this.drawing.SetChecked(ini.Read("Drawing", "Parameters", this.drawing.IsChecked() ? "1" : "0") == "1");
            this.drawing.SetChecked(ini.Read("Drawing", "Parameters", this.drawing.IsChecked() ? "1" : "0") == "1");
            // Drawing_Select has no fallback handler, so a value outside the combo's item range
            // throws ArgumentOutOfRangeException.
            this.drawingSelect.SelectedIndex = Convert.ToInt32(ini.Read("Drawing_Select", "Parameters", "0"));
            this.drawingPattern.SelectedIndex = Convert.ToInt32(ini.Read("Drawing_Pattern", "Parameters", "0"));
            // The same Drawing_Pattern key is read twice, first as an index and then as a value.
            // A numeric stored value is applied only as the index; the value read is applied only
            // when it is not numeric, as with the default "Rectangle + Bar" for a missing key.
            int drawingPatternIndex;
            string drawingPatternValue = ini.Read("Drawing_Pattern", "Parameters", "Rectangle + Bar");
            if (!int.TryParse(drawingPatternValue, out drawingPatternIndex))
            {
                this.drawingPattern.SelectedValue = drawingPatternValue;
            }
            this.drawingTouchFingers.SelectedIndex = Convert.ToInt32(ini.Read("Drawing_TouchFingers", "Parameters", "0"));
            this.drawingGrid.Checked = ini.Read("Drawing_Grid", "Parameters", this.drawingGrid.Checked ? "1" : "0") == "1";
            this.drawingWidth.SetValue(ini.Read("Drawing_Width", "Parameters", this.drawingWidth.Text));
            this.drawingHeight.SetValue(ini.Read("Drawing_Height", "Parameters", this.drawingHeight.Text));
            this.drawingTimeLimit.SetValue(ini.Read("Drawing_TimeLimit", "Parameters", this.drawingTimeLimit.Text));
            this.drawingFailLimit.SetValue(ini.Read("Drawing_FailLimit", "Parameters", this.drawingFailLimit.Text));
            this.drawingStrictBarPath.Checked = ini.Read("Drawing_StrictBarPath", "Parameters", this.drawingStrictBarPath.Checked ? "1" : "0") == "1";
            this.drawingSliceSize.SetValue(ini.Read("Drawing_SliceSizeOfBar", "Parameters", this.drawingSliceSize.Text));
            this.drawing2.SetChecked(ini.Read("Drawing2", "Parameters", this.drawing2.IsChecked() ? "1" : "0") == "1");
            this.drawing2Grid.Checked = ini.Read("Drawing2_Grid", "Parameters", this.drawing2Grid.Checked ? "1" : "0") == "1";
            this.drawing2WidthA.SetValue(ini.Read("Drawing2_WidthA", "Parameters", this.drawing2WidthA.Text));
            this.drawing2WidthB.SetValue(ini.Read("Drawing2_WidthB", "Parameters", this.drawing2WidthB.Text));
            this.drawing2WidthC.SetValue(ini.Read("Drawing2_WidthC", "Parameters", this.drawing2WidthC.Text));
            this.drawing2TimeLimit.SetValue(ini.Read("Drawing2_TimeLimit", "Parameters", this.drawing2TimeLimit.Text));
            this.drawing2FailLimit.SetValue(ini.Read("Drawing2_FailLimit", "Parameters", this.drawing2FailLimit.Text));
            // Drawing2_Pattern is read the same way as Drawing_Pattern. A stored non-numeric value
            // makes this Convert.ToInt32 throw before the TryParse below. A missing key gives
            // index 0 here, and then the text fallback is applied as SelectedValue.
            this.drawing2Pattern.SelectedIndex = Convert.ToInt32(ini.Read("Drawing2_Pattern", "Parameters", "0"));
            int drawing2PatternIndex;
            string drawing2PatternValue = ini.Read("Drawing2_Pattern", "Parameters", "Rectangle + Bar");
            if (!int.TryParse(drawing2PatternValue, out drawing2PatternIndex))
            {
                this.drawing2Pattern.SelectedValue = drawing2PatternValue;
            }
            this.drawing2SliceSize.SetValue(ini.Read("Drawing2_SliceSizeOfBar", "Parameters", this.drawing2SliceSize.Text));
            this.tenFingersTest.SetChecked(ini.Read("TenFingersTest", "Parameters", this.tenFingersTest.IsChecked() ? "1" : "0") == "1");
            // The ten-finger limits use their current numbers, turned into strings, as fallbacks,
            // and are parsed back with Convert.ToInt32.
            this.tenFingers.TimeLimit = Convert.ToInt32(ini.Read("TenFingersTest_TimeLimit", "Parameters", this.tenFingers.TimeLimit.ToString()));
            this.tenFingers.AtLeast = Convert.ToInt32(ini.Read("TenFingersTest_AtLeast", "Parameters", this.tenFingers.AtLeast.ToString()));
            this.drawingPen.SetChecked(ini.Read("DrawingPen", "Parameters", this.drawingPen.IsChecked() ? "1" : "0") == "1");
            // The pen drawing options keep the pattern index and the pattern text under separate
            // keys, DrawingPen_Pattern and DrawingPen_PatternText, unlike the two combos above,
            // which read one key twice.
            this.drawingPenOptions.SelectIndex = Convert.ToInt32(ini.Read("DrawingPen_Select", "Parameters", "0"));
            this.drawingPenOptions.PatternIndex = Convert.ToInt32(ini.Read("DrawingPen_Pattern", "Parameters", "0"));
            this.drawingPenOptions.PatternText = ini.Read("DrawingPen_PatternText", "Parameters", "Rectangle + Bar");
            this.drawingPenOptions.StrictBarPath = ini.Read("DrawingPen_StrictBarPath", "Parameters", this.drawingPenOptions.StrictBarPath ? "1" : "0") == "1";
            this.drawingPenOptions.PenWidth = Convert.ToInt32(ini.Read("DrawingPen_Width", "Parameters", this.drawingPenOptions.PenWidth.ToString()));
            this.drawingPenOptions.PenHeight = Convert.ToInt32(ini.Read("DrawingPen_Height", "Parameters", this.drawingPenOptions.PenHeight.ToString()));
            this.drawingPenOptions.TimeLimit = Convert.ToInt32(ini.Read("DrawingPen_TimeLimit", "Parameters", this.drawingPenOptions.TimeLimit.ToString()));
            this.drawingPenOptions.FailLimit = Convert.ToInt32(ini.Read("DrawingPen_FailLimit", "Parameters", this.drawingPenOptions.FailLimit.ToString()));
            this.drawingPenOptions.SliceSizeOfBar = Convert.ToInt32(ini.Read("DrawingPen_SliceSizeOfBar", "Parameters", this.drawingPenOptions.SliceSizeOfBar.ToString()));
            // The red, green and blue background components are three separate integer keys. No
            // range check is done here, so any limit on them has to be enforced by the options
            // object.
            this.drawingPenOptions.BackgroundColorR = Convert.ToInt32(ini.Read("DrawingPen_BackgroundColorR", "Parameters", this.drawingPenOptions.BackgroundColorR.ToString()));
            this.drawingPenOptions.BackgroundColorG = Convert.ToInt32(ini.Read("DrawingPen_BackgroundColorG", "Parameters", this.drawingPenOptions.BackgroundColorG.ToString()));
            this.drawingPenOptions.BackgroundColorB = Convert.ToInt32(ini.Read("DrawingPen_BackgroundColorB", "Parameters", this.drawingPenOptions.BackgroundColorB.ToString()));
            this.drawingPenOptions.BackgroundBmpFileName = ini.Read("DrawingPen_BackgroundBmpImageFileName", "Path", "*.bmp");
            this.drawingPenOptions.TransparentPath = ini.Read("DrawingPen_TransparentPath", "Parameters", this.drawingPenOptions.TransparentPath ? "1" : "0") == "1";
            try
            {
                // An unusable BackgroundType falls back to 0. This and Exit, LogSelect and
                // WifProgramSelect are the only numeric reads here with a catch.
                this.drawingPenOptions.BackgroundType = Convert.ToInt32(ini.Read("DrawingPen_BackGroundType", "Parameters", "0"));
            }
            catch
            {
                this.drawingPenOptions.BackgroundType = 0;
            }
            this.eventMonitor.SetChecked(ini.Read("EventMonitor", "Parameters", this.eventMonitor.IsChecked() ? "1" : "0") == "1");
            this.eventMonitorShowClock.Checked = ini.Read("EventMonitor_ShowClock", "Parameters", this.eventMonitorShowClock.Checked ? "1" : "0") == "1";
            this.eventMonitorShowFailMsg.Checked = ini.Read("EventMonitor_ShowFailMsg", "Parameters", this.eventMonitorShowFailMsg.Checked ? "1" : "0") == "1";
            this.eventMonitorShowTouch.Checked = ini.Read("EventMonitor_ShowTouch", "Parameters", this.eventMonitorShowTouch.Checked ? "1" : "0") == "1";
            // The stop-mode, video-size and bit-rate selections are read as raw indexes with a
            // fallback of 0 and no catch.
            this.eventMonitorStopSelect.SelectedIndex = Convert.ToInt32(ini.Read("EventMonitor_StopSelect", "Parameters", "0"));
            this.eventMonitorStopTime.SetValue(ini.Read("EventMonitor_EventStopTime", "Parameters", this.eventMonitorStopTime.Text));
            this.eventLogEventCheck.Checked = ini.Read("EventMonitor_LogEvent", "Parameters", this.eventLogEventCheck.Checked ? "1" : "0") == "1";
            this.eventDmpImgCheck.Checked = ini.Read("EventMonitor_DmpImg", "Parameters", this.eventDmpImgCheck.Checked ? "1" : "0") == "1";
            this.eventMonitorSnap.Checked = ini.Read("EventMonitor_Snap", "Parameters", this.eventMonitorSnap.Checked ? "1" : "0") == "1";
            this.eventMonitorSaveVideo.Checked = ini.Read("EventMonitor_SaveVideo", "Parameters", this.eventMonitorSaveVideo.Checked ? "1" : "0") == "1";
            this.eventMonitorVideoSize.SelectedIndex = Convert.ToInt32(ini.Read("EventMonitor_VideoSize", "Parameters", "0"));
            this.eventMonitorVideoBitRate.SelectedIndex = Convert.ToInt32(ini.Read("EventMonitor_VideoBitRate", "Parameters", "0"));
            this.eventFrameRateBox.SetValue(ini.Read("EventMonitor_VideoFrameRate", "Parameters", this.eventFrameRateBox.Text));
            this.eventMaxTouchIdsBox.SetValue(ini.Read("EventMonitor_MaxTouchIds", "Parameters", this.eventMaxTouchIdsBox.Text));
            this.eventMaxEventsBox.SetValue(ini.Read("EventMonitor_MaxEvents", "Parameters", this.eventMaxEventsBox.Text));
            this.eventMonitorWaitTime.SetValue(ini.Read("EventMonitor_WaitTime", "Parameters", this.eventMonitorWaitTime.Text));
            this.eventMonitorRepeatable.Checked = ini.Read("EventMonitor_Repeatable", "Parameters", this.eventMonitorRepeatable.Checked ? "1" : "0") == "1";
            // The server address and port fall back to fixed values when their keys are missing.
            string serverIp = ini.Read("Server_IP", "Parameters", "127.0.0.1");
            string serverPort = ini.Read("Server_Port", "Parameters", "9999");
            // A key that is present but empty is not written, so the socket client keeps whatever
            // address text it already had.
            if (serverIp != "")
            {
                this.socketClient.tbIp.Text = serverIp;
            }
            if (serverPort != "")
            {
                this.socketClient.txtBoxPort.Text = serverPort;
            }
            this.socketClient.cbLog.Checked = ini.Read("TCP_LogEn", "Parameters", this.socketClient.cbLog.Checked ? "1" : "0") == "1";
            this.socketClient.cbAutoConnect.Checked = ini.Read("TCP_AutoConnectEn", "Parameters", this.socketClient.cbAutoConnect.Checked ? "1" : "0") == "1";
            // The protocol version is a combo index with no catch, so an out-of-range value ends
            // the load before the FTP settings are read.
            this.socketClient.cmbTcpProtVer.SelectedIndex = Convert.ToInt32(ini.Read("TCP_ProtocolVer", "Parameters", "0"));
            this.socketClient.cbFtpInis.Checked = ini.Read("TCP_FtpInis", "Parameters", this.socketClient.cbFtpInis.Checked ? "1" : "0") == "1";
            // The FTP address, port, path, user name and password for the INI files and for the
            // logs are plain strings. Each one keeps the text box's current content when its key
            // is missing.
            this.socketClient.tbInisFtpAddr.Text = ini.Read("TCP_FtpInisIP", "Parameters", this.socketClient.tbInisFtpAddr.Text);
            this.socketClient.tbInisFtpPort.Text = ini.Read("TCP_FtpInisPort", "Parameters", this.socketClient.tbInisFtpPort.Text);
            this.socketClient.tbInisFtpPath.Text = ini.Read("TCP_FtpInisPath", "Parameters", this.socketClient.tbInisFtpPath.Text);
            this.socketClient.tbInisFtpUsrName.Text = ini.Read("TCP_FtpInisUser", "Parameters", this.socketClient.tbInisFtpUsrName.Text);
            this.socketClient.tbInisFtpPassWd.Text = ini.Read("TCP_FtpInisPass", "Parameters", this.socketClient.tbInisFtpPassWd.Text);
            this.socketClient.cbFtpLog.Checked = ini.Read("TCP_FtpLog", "Parameters", this.socketClient.cbFtpLog.Checked ? "1" : "0") == "1";
            this.socketClient.tbLogFtpAddr.Text = ini.Read("TCP_FtpLogIP", "Parameters", this.socketClient.tbLogFtpAddr.Text);
            this.socketClient.tbLogFtpPort.Text = ini.Read("TCP_FtpLogPort", "Parameters", this.socketClient.tbLogFtpPort.Text);
            this.socketClient.tbLogFtpPath.Text = ini.Read("TCP_FtpLogPath", "Parameters", this.socketClient.tbLogFtpPath.Text);
            this.socketClient.tbLogFtpUsrName.Text = ini.Read("TCP_FtpLogUser", "Parameters", this.socketClient.tbLogFtpUsrName.Text);
            this.socketClient.tbLogFtpPassWd.Text = ini.Read("TCP_FtpLogPass", "Parameters", this.socketClient.tbLogFtpPassWd.Text);
            // The TCP checkbox is read only after all the socket-client fields are filled in, so
            // anything it enables sees the loaded address and FTP settings.
            this.tcpCheck.Checked = ini.Read("TCP", "Parameters", this.tcpCheck.Checked ? "1" : "0") == "1";
            this.customizedName.Text = ini.Read("CustomizedName", "String_Parameters", this.customizedName.Text);
            this.imgNoiseChk.SetChecked(ini.Read("ImgNoiseChk", "Parameters", this.imgNoiseChk.IsChecked() ? "1" : "0") == "1");
            // The noise-test frame count, delta limits, edge and inner thresholds and minimum
            // counts each go through SetValue with the current text as fallback. Parsing and range
            // handling are left to each control.
            this.noiseFrames.SetValue(ini.Read("Noise_Frames", "Parameters", this.noiseFrames.Text));
            this.noiseDeltaLfMax.SetValue(ini.Read("Noise_DeltaLfMax", "Parameters", this.noiseDeltaLfMax.Text));
            this.noiseDeltaLfMin.SetValue(ini.Read("Noise_DeltaLfMin", "Parameters", this.noiseDeltaLfMin.Text));
            this.noiseDeltaInMax.SetValue(ini.Read("Noise_DeltaInMax", "Parameters", this.noiseDeltaInMax.Text));
            this.noiseDeltaInMin.SetValue(ini.Read("Noise_DeltaInMin", "Parameters", this.noiseDeltaInMin.Text));
            this.noiseDeltaRtMax.SetValue(ini.Read("Noise_DeltaRtMax", "Parameters", this.noiseDeltaRtMax.Text));
            this.noiseDeltaRtMin.SetValue(ini.Read("Noise_DeltaRtMin", "Parameters", this.noiseDeltaRtMin.Text));
            this.noiseDeltaRtThr.SetValue(ini.Read("Noise_DeltaRtTHR", "Parameters", this.noiseDeltaRtThr.Text));
            this.noiseREdgeTh1.SetValue(ini.Read("Noise_REdgeTh1", "Parameters", this.noiseREdgeTh1.Text));
            this.noiseLEdgeTh1.SetValue(ini.Read("Noise_LEdgeTh1", "Parameters", this.noiseLEdgeTh1.Text));
            this.noiseInnerTh1.SetValue(ini.Read("Noise_InnerTh1", "Parameters", this.noiseInnerTh1.Text));
            this.noiseREdgeTh2.SetValue(ini.Read("Noise_REdgeTh2", "Parameters", this.noiseREdgeTh2.Text));
            this.noiseLEdgeTh2.SetValue(ini.Read("Noise_LEdgeTh2", "Parameters", this.noiseLEdgeTh2.Text));
            this.noiseInnerTh2.SetValue(ini.Read("Noise_InnerTh2", "Parameters", this.noiseInnerTh2.Text));
            this.noiseREdgeMinCount.SetValue(ini.Read("Noise_REdgeMinCount", "Parameters", this.noiseREdgeMinCount.Text));
            this.noiseLEdgeMinCount.SetValue(ini.Read("Noise_LEdgeMinCount", "Parameters", this.noiseLEdgeMinCount.Text));
            this.noiseInnerMinCount.SetValue(ini.Read("Noise_InnerMinCount", "Parameters", this.noiseInnerMinCount.Text));
            // This flag is read from the ISP section rather than Parameters and is stored in a
            // field instead of a control. Its fallback is the field's current value.
            this.allowIspProgram = ini.Read("AllowISP_Program", "ISP", this.allowIspProgram ? "1" : "0") == "1";
        }
    }
}
