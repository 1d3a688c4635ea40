/*
 * Runs a cell open/short test exchange over a framed text protocol. GetAckInByteArray parses each
 * incoming frame, copies the panel identity fields into static state, returns the matching
 * acknowledgement frame and moves CurrentState. ParseTestResult turns the open and short result
 * strings into defect points. After a recontact it keeps only points seen in both tests, drops
 * points that recur too often in the stored defect history, then appends the panel to
 * DefectLog.json, capped at 100 entries. GetCellTestResult then builds the report frame, grading
 * with the limits loaded by ParseCriteriaMsg, while JudgeIfNeedAlarm and GetCellTestAlarmData
 * check recent history and raise a per-day counter kept in AlarmLog.json. All state is static: the
 * criteria and the two result strings must be set before parsing, and the result list must be
 * cleared between panels because a non-empty list is taken as a second test.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Drawing;

using Newtonsoft.Json;
using System.IO;


/// <summary>
/// Every member is static, so only one panel flow is tracked at a time; a second flow running
/// alongside would overwrite PanelID, the result list and FinalTestResult of the first.
/// </summary>
public static class SYVOTIX_CellTest
{
    /// <summary>
    /// This class itself assigns None, RunTest, Recontact and SendTestReport; the remaining values
    /// are left for callers to set through the public CurrentState setter.
    /// </summary>
    public enum State
    {
        None,
        RunTest,
        SendTestReport,
        SendTestReportEnd,
        Recontact,
        Unloading,
    }

    #region Field
    /// <summary>
    /// These four hold the last values read from an incoming cell data report or synchronized
    /// report, at the widths read from the frame (1, 20, 5 and 5 characters). They are echoed
    /// unchanged into the result, recontact, unloading and alarm frames. Because PanelID keeps its
    /// space padding, the defect log stores it trimmed.
    /// </summary>
    public static string ICUnit;
    public static string PanelID;
    public static string CSTSEQ;
    public static string Slot;

    /// <summary>
    /// Raw result texts read by ParseOpenTestResult and ParseShortTestResult on every
    /// ParseTestResult call; an empty string or any text containing PASS, in any letter case,
    /// yields zero defects.
    /// </summary>
    public static string CellTestShortInfo = string.Empty;
    public static string CellTestOpenInfo = string.Empty;

    /// <summary>
    /// One entry per test of the current panel, in order: index 0 is the first test and index 1 the
    /// recontact test. The two-test comparison reads only these two indexes, however long the list
    /// grows.
    /// </summary>
    public static List<CellTestResult> CellTestReusltList;
    /// <summary>
    /// Result that is logged and reported; ParseTestResult must have set it before
    /// GetCellTestResult runs, and it keeps the previous panel's value while a recontact is
    /// pending.
    /// </summary>
    public static CellTestResult FinalTestResult;
    /// <summary>
    /// In-memory copy of DefectLog.json, oldest entry at index 0. It stays null until LoadDefectLog
    /// runs, and every reader here reloads it from disk first.
    /// </summary>
    public static List<CellTestDefectLog> CellTestDefectLogList;
    /// <summary>
    /// Per-day alarm counter; LoadAlarmCountLog replaces it with a fresh zero count when the stored
    /// date is not today.
    /// </summary>
    public static CellTestAlarmLog AlarmCountLog;

    /// <summary>
    /// Grade limits filled from criteria fields 0 to 7 by ParseCriteriaMsg. They stay 0 until
    /// parsed, and with all of them 0 a count of 0 grades P while every higher count falls through
    /// to L.
    /// </summary>
    public static int GradePHighLimit;
    public static int GradeSLowLimit;
    public static int GradeSHighLimit;
    public static int GradeRLowLimit;
    public static int GradeRHighLimit;
    public static int GradeQLowLimit;
    public static int GradeQHighLimit;
    public static int GradeLLowLimit;
    /// <summary>
    /// Fake-defect filter settings. FiltStatisticNum sets the history window: the newest
    /// FiltStatisticNum + 1 log entries are searched. A current point is discarded once it matches
    /// at least FiltFakeDefectCriteria times in that window.
    /// </summary>
    public static int FiltStatisticNum;
    public static int FiltFakeDefectCriteria;
    /// <summary>
    /// Alarm settings: the newest AlarmStatisticNum + 1 log entries are examined, a panel counts as
    /// bad when its open plus short count exceeds AlarmDefectPointCnt, and an alarm is due when
    /// AlarmBadPanelCnt or more panels are bad.
    /// </summary>
    public static int AlarmStatisticNum;
    public static int AlarmBadPanelCnt;
    public static int AlarmDefectPointCnt;

    /// <summary>
    /// Cap on defect log entries; the oldest entries are removed first. Both log file names are
    /// relative, so they resolve against the process working directory.
    /// </summary>
    private const int MAX_LOG_BUFFER_LEN = 100;
    private const string DEFECT_LOG_FILE_NAME = "DefectLog.json";
    private const string ALARM_COUNT_LOG_FILE_NAME = "AlarmLog.json";
    #endregion 

    #region Property
    /// <summary>
    /// Written by GetAckInByteArray and ParseTestResult as frames arrive and results are judged;
    /// callers read it to decide which frame to build next.
    /// </summary>
    public static State CurrentState { get; set; }
    #endregion

    #region Constructor
    /// <summary>
    /// Only the result list is created here; CellTestDefectLogList and AlarmCountLog wait for their
    /// Load methods, and FinalTestResult waits for ParseTestResult.
    /// </summary>
    static SYVOTIX_CellTest()
    {
        CurrentState = State.None;
        CellTestReusltList = new List<CellTestResult>();
    }
    #endregion

    #region Function

    #region ICCellTestCommandFunctions
    /// <summary>
    /// Parses one received frame and returns the acknowledgement to send, or null. Byte 0 is
    /// expected to be STX, byte 1 the equipment type, bytes 2-3 the command and bytes 4-5 the type,
    /// so data must hold at least six bytes. dataLength runs from the first STX to the last ETX
    /// inclusive. A 12-byte power payload framed by both markers gives 14, and CheckSize subtracts
    /// the 2 marker bytes. With no ETX, LastIndexOf returns -1, so dataLength is 0 and the size
    /// check fails with ack "2".
    /// </summary>
    public static byte[] GetAckInByteArray(byte[] data)
    {
        byte[] ackInByteArray = null;
        string eqpType = Encoding.UTF8.GetString(data, 1, 1);
        string cmd = Encoding.UTF8.GetString(data, 2, 2);
        string type = Encoding.UTF8.GetString(data, 4, 2);
        int dataLength = Array.LastIndexOf<byte>(data, 0x03) - Array.IndexOf<byte>(data, 0x02) + 1;

        // Frames whose equipment type is neither P nor E are dropped with null and leave every
        // static field untouched.
        if(string.Compare(eqpType,"P") != 0 && string.Compare(eqpType,"E") != 0)
            return null;

        // Only command 21 is handled; any other command falls through and returns null without
        // changing state.
        if(string.Compare(cmd, "21") == 0)
        {
            switch(type)
            {
                //IC Power On/Off
                case "01":
                    // The frame is parsed before its size is checked, so ICUnit is stored even
                    // when the acknowledgement reports a size error.
                    ICPowerOnOffSetCommand icPowerOnOffSetCommand = new ICPowerOnOffSetCommand();
                    icPowerOnOffSetCommand.AnalyzeDataByByteArray(data);
                    ICUnit = icPowerOnOffSetCommand.ICUnit;
                    ICPowerOnOffSetCommandAck icPowerOnOffSetCommandAck = new ICPowerOnOffSetCommandAck();
                    icPowerOnOffSetCommandAck.EQPType = "E";
                    icPowerOnOffSetCommandAck.Command = "21";
                    icPowerOnOffSetCommandAck.Type = "02";
                    icPowerOnOffSetCommandAck.ICUnit = ICUnit;
                    // Ack "0" means the payload length matched the expected field total, and "2"
                    // means it did not; the acknowledgement is built and returned in both cases.
                    icPowerOnOffSetCommandAck.Ack = (icPowerOnOffSetCommand.CheckSize(data, dataLength))? "0" : "2";
                    ackInByteArray = icPowerOnOffSetCommandAck.GetCommandInByteArray();
                    // A power frame resets the flow to None whatever state it was in.
                    CurrentState = State.None;
                    break;
                //Data Report
                case "03":
                    // Captures the panel identity for the coming test; these values are later
                    // echoed into the result, recontact, unloading and alarm frames.
                    ICCellDataReportCommand icCellDataReportCommand = new ICCellDataReportCommand();
                    icCellDataReportCommand.AnalyzeDataByByteArray(data);
                    ICUnit = icCellDataReportCommand.ICUnit;
                    PanelID = icCellDataReportCommand.PanelID;
                    CSTSEQ = icCellDataReportCommand.CSTSEQ;
                    Slot = icCellDataReportCommand.Slot;
                    ICCellDataReportCommandAck icCellDataReportCommandAck = new ICCellDataReportCommandAck();
                    icCellDataReportCommandAck.EQPType = "E";
                    icCellDataReportCommandAck.Command = "21";
                    // The acknowledgement type is set here explicitly, so it does not depend on
                    // the Type value the ack class's constructor starts with.
                    icCellDataReportCommandAck.Type = "04";
                    icCellDataReportCommandAck.PanelID = PanelID;
                    icCellDataReportCommandAck.Ack = (icCellDataReportCommand.CheckSize(data, dataLength))? "0" : "2";
                    ackInByteArray = icCellDataReportCommandAck.GetCommandInByteArray();
                    // RunTest is set even when the size check fails, so the test starts on
                    // whatever identity fields were read.
                    CurrentState = State.RunTest;
                    break;
                //Test Result Event Report
                case "05":
                    // From a received result report only PanelID is kept; grade, judge and defect
                    // entries are parsed into the command object and then discarded.
                    ICTestResultEventReportCommand icTestResultEventReportCommand = new ICTestResultEventReportCommand();
                    icTestResultEventReportCommand.AnalyzeDataByByteArray(data);
                    PanelID = icTestResultEventReportCommand.PanelID;
                    ICTestResultEventReportCommandAck icTestResultEventReportCommandAck = new ICTestResultEventReportCommandAck();
                    // This acknowledgement is sent with equipment type P, while the
                    // acknowledgements for types 01, 03 and 07 use E.
                    icTestResultEventReportCommandAck.EQPType = "P";
                    icTestResultEventReportCommandAck.Command = "21";
                    icTestResultEventReportCommandAck.Type = "06";
                    icTestResultEventReportCommandAck.PanelID = PanelID;
                    // CheckSize for this report reads the three-character count field directly and
                    // is not wrapped in a try block, so a non-numeric count throws out of
                    // GetAckInByteArray instead of yielding ack "2".
                    icTestResultEventReportCommandAck.Ack = (icTestResultEventReportCommand.CheckSize(data, dataLength))? "0" : "2";
                    ackInByteArray = icTestResultEventReportCommandAck.GetCommandInByteArray();
                    break;
                //Syncronized Cell Data Report
                case "07":
                    // Stores the same identity fields as a cell data report, but CurrentState is
                    // left as it was, so a synchronized report does not start a test.
                    ICCellDataSyncReportCommand icCellDataSyncReportCommand = new ICCellDataSyncReportCommand();
                    icCellDataSyncReportCommand.AnalyzeDataByByteArray(data);
                    ICUnit = icCellDataSyncReportCommand.ICUnit;
                    PanelID = icCellDataSyncReportCommand.PanelID;
                    CSTSEQ = icCellDataSyncReportCommand.CSTSEQ;
                    Slot = icCellDataSyncReportCommand.Slot;
                    ICCellDataSyncReportCommandAck icCellDataSyncReportCommandAck = new ICCellDataSyncReportCommandAck();
                    icCellDataSyncReportCommandAck.EQPType = "E";
                    icCellDataSyncReportCommandAck.Command = "21";
                    icCellDataSyncReportCommandAck.Type = "08";
                    icCellDataSyncReportCommandAck.PanelID = PanelID;
                    icCellDataSyncReportCommandAck.Ack = (icCellDataSyncReportCommand.CheckSize(data, dataLength))? "0" : "2";
                    ackInByteArray = icCellDataSyncReportCommandAck.GetCommandInByteArray();
                    break;
                // AP Panel Recontact Set
                case "15":
                    // The frame body is not parsed here; only its length is checked, so PanelID
                    // and the other identity fields keep their earlier values.
                    APPanelRecontactSetCommand aPPanelRecontactSetCommand = new APPanelRecontactSetCommand();
                    APPanelRecontactSetCommandAck aPPanelRecontactSetCommandAck = new APPanelRecontactSetCommandAck();
                    aPPanelRecontactSetCommandAck.EQPType = "P";
                    aPPanelRecontactSetCommandAck.Command = "21";
                    aPPanelRecontactSetCommandAck.Type = "16";
                    aPPanelRecontactSetCommandAck.Ack = (aPPanelRecontactSetCommand.CheckSize(data, dataLength))? "0" : "2";
                    ackInByteArray = aPPanelRecontactSetCommandAck.GetCommandInByteArray();     
                    break;
                // AP Panel Unloading Set
                case "19":
                    // The size check and acknowledgement use the recontact classes, whose field
                    // widths (36 payload bytes for the set command, 6 for the ack) equal those of
                    // the unloading classes. The Type "20" set below replaces the ack class's
                    // constructor value.
                    APPanelRecontactSetCommand aPPanelUnloadingSetCommand = new APPanelRecontactSetCommand();
                    APPanelRecontactSetCommandAck aPPanelUnloadingSetCommandAck = new APPanelRecontactSetCommandAck();
                    aPPanelUnloadingSetCommandAck.EQPType = "P";
                    aPPanelUnloadingSetCommandAck.Command = "21";
                    aPPanelUnloadingSetCommandAck.Type = "20";
                    aPPanelUnloadingSetCommandAck.Ack = (aPPanelUnloadingSetCommand.CheckSize(data, dataLength))? "0" : "2";
                    ackInByteArray = aPPanelUnloadingSetCommandAck.GetCommandInByteArray();     
                    break;
                // Any other type under command 21 returns null, and no acknowledgement is
                // produced.
                default:
                    break;
            }
        }

        return ackInByteArray;
    }

    /// <summary>
    /// Expects 13 integers separated by semicolons, in the order of the assignments below; extra
    /// fields are ignored. Example: "0;1;5;6;20;21;50;51;10;3;20;5;10" sets P up to 0, S 1-5, R
    /// 6-20, Q 21-50, a filter window of 10 with a threshold of 3, and an alarm window of 20 with 5
    /// bad panels above 10 points.
    /// </summary>
    public static void ParseCriteriaMsg(string data)
    {
        try
	    {
            // A null data string throws here and is caught below like any other parse failure.
            string[] splitstr = data.Split(';');
            // Fields are assigned one by one, so a failure partway leaves earlier limits updated
            // and later ones at their previous values.
            GradePHighLimit = Convert.ToInt32(splitstr[0]);
            GradeSLowLimit = Convert.ToInt32(splitstr[1]);
            GradeSHighLimit = Convert.ToInt32(splitstr[2]);
            GradeRLowLimit = Convert.ToInt32(splitstr[3]);
            GradeRHighLimit = Convert.ToInt32(splitstr[4]);
            GradeQLowLimit = Convert.ToInt32(splitstr[5]);
            GradeQHighLimit = Convert.ToInt32(splitstr[6]);
            GradeLLowLimit = Convert.ToInt32(splitstr[7]);
            FiltStatisticNum = Convert.ToInt32(splitstr[8]);
            FiltFakeDefectCriteria = Convert.ToInt32(splitstr[9]);
            AlarmStatisticNum = Convert.ToInt32(splitstr[10]);
            AlarmBadPanelCnt = Convert.ToInt32(splitstr[11]);
            AlarmDefectPointCnt = Convert.ToInt32(splitstr[12]);
        }
        catch
        {
            // The failure is reported only through a modal message box, which blocks the calling
            // thread until dismissed; nothing is returned to the caller.
            MessageBox.Show("Parse criteria message fail", "Parse Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

       
    }

    /// <summary>
    /// Parsing happens inside the OpenTestResult constructor, so malformed open text throws out of
    /// here and out of ParseTestResult.
    /// </summary>
    private static OpenTestResult ParseOpenTestResult()
    {
        OpenTestResult openTestResult = new OpenTestResult(CellTestOpenInfo);     
        return openTestResult;
    }

    /// <summary>
    /// Same as the open path, using CellTestShortInfo and the short-result format.
    /// </summary>
    private static ShortTestResult ParseShortTestResult()
    {
        ShortTestResult shortTestResult = new ShortTestResult(CellTestShortInfo);
        return shortTestResult;
    }

    /// <summary>
    /// First call for a panel (empty list): a defect-free result is logged at once and moves to
    /// SendTestReport, while any defect moves to Recontact without logging. Later calls judge the
    /// first two tests together, filter the outcome against history, log it and move to
    /// SendTestReport. Example: a first test with 2 open defects sets Recontact; the next call adds
    /// the recontact result as index 1 and takes the else branch.
    /// </summary>
    public static void ParseTestResult()
    {
        if(CellTestReusltList.Count == 0)
        {
            // Both result strings are parsed on every call, so the caller must have stored the
            // current test's texts before calling.
            CellTestResult resultTest1 = new CellTestResult();
            resultTest1.OpenResult = ParseOpenTestResult();
            resultTest1.ShortResult = ParseShortTestResult();
            CellTestReusltList.Add(resultTest1);
            // First test no defect
            if(CellTestReusltList[0].TotalDefectCount == 0)
            {
                // No history filter is applied on this path, since there are no defect points to
                // remove.
                FinalTestResult = CellTestReusltList[0];
                // The log entry points at the same defect lists as FinalTestResult, since List is
                // a reference type. LogTime uses the sortable "s" pattern, and PanelID must be
                // non-null here because Trim is called on it.
                CellTestDefectLog cellTestDefectLog = new CellTestDefectLog()
                {
                    OPDefectCount   = FinalTestResult.OpenResult.DefectCount,
                    OPDefectPointList = FinalTestResult.OpenResult.DefectPointList,
                    SHDefectCount   = FinalTestResult.ShortResult.DefectCount,
                    SHDefectPointList = FinalTestResult.ShortResult.DefectPointList,
                    LogTime         = DateTime.Now.ToString("s"),
                    PanelID         = PanelID.Trim()
                };
                // Loading is required before Add, because CellTestDefectLogList is null until the
                // first load and otherwise would not reflect the file.
                LoadDefectLog();
                CellTestDefectLogList.Add(cellTestDefectLog);
                // Normally removes at most one entry: a full log of 100 plus this panel is 101, so
                // index 0 is dropped to get back to 100.
                while(CellTestDefectLogList.Count > MAX_LOG_BUFFER_LEN)
                {
                    CellTestDefectLogList.RemoveAt(0);
                }
                // The whole list is rewritten to the file, replacing its earlier contents.
                WriteDefectLog();
                CurrentState = State.SendTestReport;
            }
            // Defect detected in the first test, start recontact test
            else
            {
                // Nothing is logged and FinalTestResult is untouched, so a report built before the
                // second test carries the previous panel's result.
                CurrentState = State.Recontact;
            }
        }
        else
        {
            // Reached for every call after the first, including a third one; the comparison still
            // uses only indexes 0 and 1.
            CellTestResult resultTest2 = new CellTestResult();
            resultTest2.OpenResult = ParseOpenTestResult();
            resultTest2.ShortResult = ParseShortTestResult();
            CellTestReusltList.Add(resultTest2);
            // Keeps only defects found at the same coordinates in both tests, which removes points
            // that vanished after recontact.
            FinalTestResult = JudgeResultBetweenTwoTests();
            // This call reloads the log from disk and filters against history that does not yet
            // include this panel, which is why no separate LoadDefectLog is needed before the Add
            // below.
            JudgeFakeDefectByEarlyResults(FinalTestResult);
            CellTestDefectLog cellTestDefectLog = new CellTestDefectLog()
            {
                OPDefectCount   = FinalTestResult.OpenResult.DefectCount,
                OPDefectPointList = FinalTestResult.OpenResult.DefectPointList,
                SHDefectCount   = FinalTestResult.ShortResult.DefectCount,
                SHDefectPointList = FinalTestResult.ShortResult.DefectPointList,
                LogTime         = DateTime.Now.ToString("s"),
                PanelID         = PanelID.Trim()
            };
            // The panel is added after filtering, so its own points cannot count toward its own
            // filter.
            CellTestDefectLogList.Add(cellTestDefectLog);
            while(CellTestDefectLogList.Count > MAX_LOG_BUFFER_LEN)
            {
                CellTestDefectLogList.RemoveAt(0);
            }
            WriteDefectLog();
            // SendTestReport is set after the file write, so an exception while writing leaves the
            // earlier state in place.
            CurrentState = State.SendTestReport;
        }
    }
    
    /// <summary>
    /// A missing file yields an empty list, and content that deserializes to null, such as the JSON
    /// literal null, also becomes an empty list. Malformed JSON throws from Json.NET and leaves the
    /// previous list in place.
    /// </summary>
    private static void LoadDefectLog()
    {
        if(!File.Exists(DEFECT_LOG_FILE_NAME))
            CellTestDefectLogList = new List<CellTestDefectLog>();
        else
        {
            using(StreamReader sr = new StreamReader(DEFECT_LOG_FILE_NAME))
            {
                string defectLogStr = sr.ReadToEnd();
                CellTestDefectLogList = JsonConvert.DeserializeObject<List<CellTestDefectLog>>(defectLogStr);
            }
            if(CellTestDefectLogList == null)
                CellTestDefectLogList = new List<CellTestDefectLog>();
        }
    }
    
    /// <summary>
    /// The StreamWriter truncates or creates the file and writes the list as one JSON array; the
    /// using block flushes and closes it before returning.
    /// </summary>
    private static void WriteDefectLog()
    {
        using(StreamWriter sw = new StreamWriter(DEFECT_LOG_FILE_NAME))
        {
            string defectLogStr = JsonConvert.SerializeObject(CellTestDefectLogList);
            sw.Write(defectLogStr);
        }
    }

    /// <summary>
    /// Counts, for each current open point, how many times the same coordinates appear in the
    /// recent log window, and removes points reaching FiltFakeDefectCriteria. Example: window 4
    /// covers the newest 5 entries, and threshold 3 removes a point found in 3 of them. A threshold
    /// of 0 or less removes every point, and a point listed twice in one entry counts twice.
    /// </summary>
    private static void JudgeOpenTestFakeDefectByEarlyResults(OpenTestResult openTestResult)
    {
        if(openTestResult.DefectCount == 0)
            return;
        
        // The counter array is sized from DefectCount but indexed along DefectPointList, so
        // DefectCount must equal the list length; the two-test judgement guarantees this through
        // UpdateDefectCount.
        int[] cnt = new int[openTestResult.DefectCount];
        for(int i = 0; i < cnt.Length; ++i)
            cnt[i] = 0;

        for(int i = 0; i < openTestResult.DefectPointList.Count; ++i)
        {
            int x = openTestResult.DefectPointList[i].X;
            int y = openTestResult.DefectPointList[i].Y;
            // Entries are walked from newest to oldest, and the offset from the newest entry
            // decides whether an entry is inside the window.
            for(int j = CellTestDefectLogList.Count - 1; j >= 0; --j)
            {
                // Offset = Count - 1 - j. With FiltStatisticNum 4, offsets 0 to 4 are searched and
                // offset 5 and older are skipped; a negative FiltStatisticNum skips every entry,
                // leaving all counts at 0.
                if(CellTestDefectLogList.Count - 1 - j > FiltStatisticNum)
                    continue;
                for(int k = 0; k < CellTestDefectLogList[j].OPDefectPointList.Count; ++k)
                {
                    int hx = CellTestDefectLogList[j].OPDefectPointList[k].X;
                    int hy = CellTestDefectLogList[j].OPDefectPointList[k].Y;
                    if(x == hx && y == hy)
                        cnt[i] += 1;
                }
            }
        }

        // Removal runs from the highest index down, so removing an item does not shift the indexes
        // still to be visited.
        for(int i = cnt.Length - 1; i >= 0; --i)
        {
            if(cnt[i] >= FiltFakeDefectCriteria)
                openTestResult.DefectPointList.RemoveAt(i);
        }
    }

    /// <summary>
    /// Same filter as the open version, matched against the SHDefectPointList of each log entry.
    /// </summary>
    private static void JudgeShortTestFakeDefectByEarlyResults(ShortTestResult shortTestResult)
    {
        if(shortTestResult.DefectCount == 0)
            return;
        
        int[] cnt = new int[shortTestResult.DefectCount];
        for(int i = 0; i < cnt.Length; ++i)
            cnt[i] = 0;

        for(int i = 0; i < shortTestResult.DefectPointList.Count; ++i)
        {
            int x = shortTestResult.DefectPointList[i].X;
            int y = shortTestResult.DefectPointList[i].Y;
            for(int j = CellTestDefectLogList.Count - 1; j >= 0; --j)
            {
                // Uses the same window rule as the open filter: the newest FiltStatisticNum + 1
                // entries.
                if(CellTestDefectLogList.Count - 1 - j > FiltStatisticNum)
                    continue;
                for(int k = 0; k < CellTestDefectLogList[j].SHDefectPointList.Count; ++k)
                {
                    int hx = CellTestDefectLogList[j].SHDefectPointList[k].X;
                    int hy = CellTestDefectLogList[j].SHDefectPointList[k].Y;
                    if(x == hx && y == hy)
                        cnt[i] += 1;
                }
            }
        }

        // Reverse order again keeps the remaining indexes valid while items are removed.
        for(int i = cnt.Length - 1; i >= 0; --i)
        {
            if(cnt[i] >= FiltFakeDefectCriteria)
                shortTestResult.DefectPointList.RemoveAt(i);
        }
    }

    /// <summary>
    /// Reloads history from disk and then filters the open and short points in place, changing the
    /// object passed in, which is FinalTestResult.
    /// </summary>
    private static void JudgeFakeDefectByEarlyResults(CellTestResult cellTestResult)
    {
        // From Defect Log file
        LoadDefectLog();

        // Open Test
        JudgeOpenTestFakeDefectByEarlyResults(cellTestResult.OpenResult);
        // DefectCount has to be recomputed after removal, because TotalDefectCount, the defect log
        // and the report loops all read DefectCount, not the list length.
        cellTestResult.OpenResult.UpdateDefectCount();
        JudgeShortTestFakeDefectByEarlyResults(cellTestResult.ShortResult);
        cellTestResult.ShortResult.UpdateDefectCount();
    }

    /// <summary>
    /// Intersection of the two tests' open points, kept in the order of test 2. A test-2 point is
    /// kept once for each time it occurs, whether it appears in test 1 once or many times.
    /// </summary>
    private static OpenTestResult JudgeResultBetweenTwoOpenTests()
    {
        // Built with the parameterless constructor, so Input stays null and this result must not
        // be re-parsed.
        OpenTestResult openTestResult = new OpenTestResult();
        
        foreach(Point pointTest2 in CellTestReusltList[1].OpenResult.DefectPointList)
        {
            bool found = false;
            foreach(Point pointTest1 in CellTestReusltList[0].OpenResult.DefectPointList)
            {
                if(pointTest2.X == pointTest1.X && pointTest2.Y == pointTest1.Y)
                    found = true;
            }
            if(found)
            {
                Point pt = new Point(pointTest2.X, pointTest2.Y);
                openTestResult.DefectPointList.Add(pt);
            }
        }
        // Needed because the parameterless constructor leaves DefectCount at 0 after points are
        // added.
        openTestResult.UpdateDefectCount();

        return openTestResult;
    }

    /// <summary>
    /// Same intersection for short points, using index 0 and index 1 of the result list.
    /// </summary>
    private static ShortTestResult JudgeResultBetweenTwoShortTests()
    {
        ShortTestResult shortTestResult = new ShortTestResult();
       
        foreach(Point pointTest2 in CellTestReusltList[1].ShortResult.DefectPointList)
        {
            bool found = false;
            foreach(Point pointTest1 in CellTestReusltList[0].ShortResult.DefectPointList)
            {
                if(pointTest2.X == pointTest1.X && pointTest2.Y == pointTest1.Y)
                    found = true;
            }
            if(found)
            {
                Point pt = new Point(pointTest2.X, pointTest2.Y);
                shortTestResult.DefectPointList.Add(pt);
            }
        }
        // Keeps DefectCount equal to the number of points kept.
        shortTestResult.UpdateDefectCount();

        return shortTestResult;
    }

    /// <summary>
    /// Both intersections need two entries in CellTestReusltList, so this runs only once a second
    /// test has been added.
    /// </summary>
    private static CellTestResult JudgeResultBetweenTwoTests()
    {
        CellTestResult cellTestResult = new CellTestResult();
        cellTestResult.OpenResult = JudgeResultBetweenTwoOpenTests();
        cellTestResult.ShortResult = JudgeResultBetweenTwoShortTests();

        return cellTestResult;
    }

    /// <summary>
    /// Resets the counter on a new day. Example: a stored log for yesterday with count 7 becomes
    /// today's date with count 0. The compared date uses the culture-dependent short date "d"
    /// pattern, so a change of culture also looks like a new day.
    /// </summary>
    private static void LoadAlarmCountLog()
    {
        if(!File.Exists(ALARM_COUNT_LOG_FILE_NAME))
            AlarmCountLog = new CellTestAlarmLog();
        else
        {
            using(StreamReader sr = new StreamReader(ALARM_COUNT_LOG_FILE_NAME))
            {
                string defectLogStr = sr.ReadToEnd();
                // Malformed JSON throws here and is not caught, so GetCellTestAlarmData fails
                // before the counter is raised.
                AlarmCountLog = JsonConvert.DeserializeObject<CellTestAlarmLog>(defectLogStr);
            }
            if(AlarmCountLog == null)
                AlarmCountLog = new CellTestAlarmLog();
            if(String.Compare(AlarmCountLog.LogDate, DateTime.Now.ToString("d")) != 0)
                AlarmCountLog = new CellTestAlarmLog();
        }
    }

    /// <summary>
    /// Overwrites AlarmLog.json with the single current record.
    /// </summary>
    private static void WriteAlarmCountLog()
    {
        using(StreamWriter sw = new StreamWriter(ALARM_COUNT_LOG_FILE_NAME))
        {
            string defectLogStr = JsonConvert.SerializeObject(AlarmCountLog);
            sw.Write(defectLogStr);
        }
    }

    /// <summary>
    /// Counts bad panels in the newest AlarmStatisticNum + 1 log entries, using the counts stored
    /// after filtering. Example: AlarmStatisticNum 9, AlarmDefectPointCnt 5 and AlarmBadPanelCnt 3
    /// return true when 3 of the last 10 panels had 6 or more points. With AlarmBadPanelCnt at 0 it
    /// returns true even on an empty log.
    /// </summary>
    public static bool JudgeIfNeedAlarm()
    {
        LoadDefectLog();
        int cnt = 0;
        for(int i = CellTestDefectLogList.Count - 1; i >= 0; --i)
        {
            // The window uses the same offset rule as the fake-defect filter, counting from the
            // newest entry.
            if(CellTestDefectLogList.Count - 1 - i > AlarmStatisticNum)
                continue;
            // The comparison is strict, so a panel exactly at AlarmDefectPointCnt is not counted
            // as bad.
            if((CellTestDefectLogList[i].OPDefectCount + CellTestDefectLogList[i].SHDefectCount) > AlarmDefectPointCnt)
                cnt += 1;
        }

        if(cnt >= AlarmBadPanelCnt)
            return true;
        
        return false;
    }
    
    /// <summary>
    /// Ranges are tested in order and the first match wins; any count that fits none of the P, S, R
    /// or Q ranges, including gaps between them, becomes L. Example: P up to 0, S 1-5, R 6-20, Q
    /// 21-50 gives 3 as S and 60 as L.
    /// </summary>
    private static string GetGradeByDefectCount(int cnt)
    {
        string ixridexGrade = string.Empty;
        if(cnt <= GradePHighLimit)
            ixridexGrade = "P";
        else if((cnt >= GradeSLowLimit) && (cnt <= GradeSHighLimit))
            ixridexGrade = "S";
        else if((cnt >= GradeRLowLimit) && (cnt <= GradeRHighLimit))
            ixridexGrade = "R";
        else if((cnt >= GradeQLowLimit) && (cnt <= GradeQHighLimit))
            ixridexGrade = "Q";
        else
            ixridexGrade = "L";

        return ixridexGrade;
    }

    #endregion
    #region CellTestSocketDataHandling
    /// <summary>
    /// Builds the result report from FinalTestResult and the stored identity fields, so
    /// ParseTestResult must have produced a final result first. Up to 10 defect entries are
    /// written, open points first and then short points, numbered from 1. Example: 3 open and 12
    /// short defects give entries 1-3 coded OP03, entries 4-10 coded SH12, and a count field of 15.
    /// </summary>
    public static byte[] GetCellTestResult()
    {
        ICTestResultEventReportCommand icTestResultEventReportCommand = new ICTestResultEventReportCommand();
        icTestResultEventReportCommand.EQPType = "E";
        icTestResultEventReportCommand.Command = "21";
        icTestResultEventReportCommand.Type = "05";
        icTestResultEventReportCommand.ICUnit = ICUnit;
        icTestResultEventReportCommand.PanelID = PanelID;
        icTestResultEventReportCommand.CSTSEQ = CSTSEQ;
        icTestResultEventReportCommand.Slot = Slot;
        // The grade uses the total after the two-test intersection and the history filter, not the
        // raw first-test count.
        icTestResultEventReportCommand.Grade = GetGradeByDefectCount(FinalTestResult.TotalDefectCount);
        icTestResultEventReportCommand.Judge = "G";
        // The count field is three characters wide, so the total is capped at 999.
        int tmpCnt = (FinalTestResult.TotalDefectCount > 999 ) ? 999 : FinalTestResult.TotalDefectCount;
        icTestResultEventReportCommand.Count = tmpCnt.ToString();
        int defectNo = 0;

        // Every open entry carries the same code: OP followed by the open defect total capped at
        // 99 and printed with two digits, for example OP03.
        int defectOPCode = (FinalTestResult.OpenResult.DefectCount > 99) ? 99 : FinalTestResult.OpenResult.DefectCount;

        // defectNo is shared with the short loop below, so open points take entry slots first and
        // the shorts fill only what is left of the 10.
        for(int i = 0; i < FinalTestResult.OpenResult.DefectCount && defectNo < 10; ++i, ++defectNo)
        {
            DefectReport defectReport = new DefectReport();
            defectReport.DefectNo = (defectNo + 1).ToString();
            defectReport.DefectCode = "OP" + defectOPCode.ToString("D2");
            defectReport.AddressX = FinalTestResult.OpenResult.DefectPointList[i].X.ToString();
            defectReport.AddressY = FinalTestResult.OpenResult.DefectPointList[i].Y.ToString();
            icTestResultEventReportCommand.DefectPoint.Add(defectReport);
        }

        // Same coding for short points: SH followed by the short total capped at 99.
        int defectSHCode = (FinalTestResult.ShortResult.DefectCount > 99) ? 99 : FinalTestResult.ShortResult.DefectCount;

        for(int i = 0; i < FinalTestResult.ShortResult.DefectCount && defectNo < 10; ++i, ++defectNo)
        {
            DefectReport defectReport = new DefectReport();
            defectReport.DefectNo = (defectNo + 1).ToString();
            defectReport.DefectCode = "SH" + defectSHCode.ToString("D2");
            defectReport.AddressX = FinalTestResult.ShortResult.DefectPointList[i].X.ToString();
            defectReport.AddressY = FinalTestResult.ShortResult.DefectPointList[i].Y.ToString();
            icTestResultEventReportCommand.DefectPoint.Add(defectReport);
        }

        // Serialization writes only min(Count, 10) of the entries added here, and at least that
        // many entries must be in DefectPoint.
        byte[] cmd = icTestResultEventReportCommand.GetCommandInByteArray();
        return cmd;
    }

    /// <summary>
    /// Builds the recontact request from the stored identity fields, with Type "19", which is also
    /// the constructor's default for this class.
    /// </summary>
    public static byte[] GetCellTestRecontactData()
    {
        APPanelRecontactSetCommand aPPanelRecontactSetCommand = new APPanelRecontactSetCommand();
        aPPanelRecontactSetCommand.EQPType = "E";
        aPPanelRecontactSetCommand.Command = "21";
        aPPanelRecontactSetCommand.Type = "19";
        aPPanelRecontactSetCommand.ICUnit = ICUnit;
        aPPanelRecontactSetCommand.PanelID = PanelID;
        aPPanelRecontactSetCommand.CSTSEQ = CSTSEQ;
        aPPanelRecontactSetCommand.Slot = Slot;
        byte[] cmd = aPPanelRecontactSetCommand.GetCommandInByteArray();
        return cmd;
    }

    /// <summary>
    /// Builds the unloading request with Type "15" and the same identity fields as the recontact
    /// request.
    /// </summary>
    public static byte[] GetCellTestUnloadingData()
    {
        APPanelUnloadingSetCommand aPPanelUnloadingSetCommand = new APPanelUnloadingSetCommand();
        aPPanelUnloadingSetCommand.EQPType = "E";
        aPPanelUnloadingSetCommand.Command = "21";
        aPPanelUnloadingSetCommand.Type = "15";
        aPPanelUnloadingSetCommand.ICUnit = ICUnit;
        aPPanelUnloadingSetCommand.PanelID = PanelID;
        aPPanelUnloadingSetCommand.CSTSEQ = CSTSEQ;
        aPPanelUnloadingSetCommand.Slot = Slot;
        byte[] cmd = aPPanelUnloadingSetCommand.GetCommandInByteArray();
        return cmd;
    }

    /// <summary>
    /// The daily counter is raised and saved before the frame is built, so each call counts once,
    /// whether or not the frame is sent. The count field is 2 characters wide; a count of 100 or
    /// more is written in full and makes the frame one character longer.
    /// </summary>
    public static byte[] GetCellTestAlarmData()
    {
        LoadAlarmCountLog();
        AlarmCountLog.AlramCount += 1;
        WriteAlarmCountLog();

        // Property, Alst and Unitid are left empty, so they go out as spaces.
        ICAlarmEventReportCommand icAlarmEventReportCommand = new ICAlarmEventReportCommand();
        icAlarmEventReportCommand.EQPType = "E";
        icAlarmEventReportCommand.Command = "21";
        icAlarmEventReportCommand.Type = "11";
        icAlarmEventReportCommand.Alcd = "40";
        icAlarmEventReportCommand.Alid = "10";
        icAlarmEventReportCommand.Altx = "OPEN SHORT DEFECT COUNT ALARM";
        icAlarmEventReportCommand.Count = AlarmCountLog.AlramCount.ToString();
        icAlarmEventReportCommand.EPanelid = PanelID;
        byte[] cmd = icAlarmEventReportCommand.GetCommandInByteArray();
        return cmd;
    }

    /// <summary>
    /// After clearing, the next ParseTestResult call is treated as a panel's first test.
    /// </summary>
    public static void ClearCellTestResultList()
    {
        CellTestReusltList.Clear();
    }

	#endregion
    
    #endregion

	#region TestResultStructure

	/// <summary>
	/// Holds the open-test defect points parsed from a result string, with a separately stored
	/// count that must be kept in step with the list.
	/// </summary>
	public class OpenTestResult
	{

		#region Field
      /// <summary>
      /// Public and mutable; code that changes it must call UpdateDefectCount afterwards.
      /// </summary>
      public List<Point> DefectPointList; 
		#endregion

		#region  Property

        /// <summary>
        /// GetCellTestResult loops up to this value while indexing DefectPointList, so a value
        /// larger than the list length would index past its end.
        /// </summary>
        public int DefectCount { get; set; }

        /// <summary>
        /// Raw text given to the parsing constructor; it is null on objects built with the
        /// parameterless constructor.
        /// </summary>
        public string Input { get; private set; }

        
		#endregion

		#region Constructor

	    /// <summary>
	    /// Used for computed results; DefectCount keeps its default of 0 until UpdateDefectCount
	    /// runs.
	    /// </summary>
	    public OpenTestResult()
	    {
	        DefectPointList = new List<Point>();
	    }

        /// <summary>
        /// Parsing runs inside the constructor, so a malformed string throws out of the
        /// constructor.
        /// </summary>
        public OpenTestResult(string input)
		{
            Input = input;
            DefectCount = 0;
            DefectPointList = new List<Point>();
	        ParseResult();
		}

		#endregion
        #region Function
        /// <summary>
        /// PASS anywhere, in any case, or an empty string means no defects. Otherwise the text
        /// after the second colon is split on commas, brackets are stripped and each pair is split
        /// on a semicolon, with the first number taken as Y and the second as X. Example:
        /// "a:b:[3;7],[4;9]" gives points (7,3) and (9,4). Points are appended, so a second call
        /// doubles the list, and a null Input throws at ToUpper.
        /// </summary>
        public bool ParseResult()
        {
            if(Input.ToUpper().Contains("PASS") || (String.Compare(Input,"") == 0))
            {
                DefectCount = 0;
            }
            else
            {
                // Fewer than two colons leave no index 2, and the resulting exception is not
                // caught here.
                string[] inputSplit = Input.Split(':');
                string[] positionSplit = inputSplit[2].Split(',');
                for(int i = 0; i < positionSplit.Length; ++i)
                {
                    string tmp1 = positionSplit[i].Replace("[", "");
                    tmp1 = tmp1.Replace("]","");
                    tmp1 = tmp1.Trim();
                    int x,y;
                    string[] positionXY = tmp1.Split(';');
                    // Open coordinates are stored swapped, second value as X, which is why open
                    // and short strings are not parsed the same way.
                    x = Convert.ToInt32(positionXY[1]);
                    y = Convert.ToInt32(positionXY[0]);
                    Point pt = new Point(x,y);
                    DefectPointList.Add(pt);
                }
                DefectCount = DefectPointList.Count;
            }

            return true;
        }

        /// <summary>
        /// Call after any direct change to DefectPointList so DefectCount matches again.
        /// </summary>
        public void UpdateDefectCount()
        {
            DefectCount = DefectPointList.Count;
        }     
		#endregion
	}
    
    /// <summary>
    /// One record of the defect log file per judged panel, holding the coordinates and the counts
    /// after filtering.
    /// </summary>
    public class CellTestDefectLog
    {
		#region Field
        public List<Point> OPDefectPointList;
        public List<Point> SHDefectPointList;
		#endregion

		#region  Property
        public int OPDefectCount {get; set;}
        public int SHDefectCount {get; set;}
        public string LogTime { get; set; }
        public string PanelID { get; set; }
			
		#endregion

		#region Constructor
		/// <summary>
		/// The counts start at 0 here; ParseTestResult overwrites both lists and counts in its
		/// object initializer, which runs after this constructor.
		/// </summary>
		public CellTestDefectLog()
		{
            OPDefectPointList = new List<Point>();
            SHDefectPointList = new List<Point>();
            OPDefectCount = OPDefectPointList.Count;
            SHDefectCount = SHDefectPointList.Count;
		}
		#endregion

        #region Function           
		#endregion
	}

    /// <summary>
    /// Single-record content of the alarm log file, with the date it was started and the number of
    /// alarms raised that day.
    /// </summary>
    public class CellTestAlarmLog
    {
		#region Field
		#endregion

		#region  Property
        public string LogDate {get; set;}
        public int AlramCount { get; set; }
			
		#endregion

		#region Constructor
		/// <summary>
		/// Stamps today's short date, so a freshly created record is treated as current by
		/// LoadAlarmCountLog's date check.
		/// </summary>
		public CellTestAlarmLog()
		{
            LogDate = DateTime.Now.ToString("d");
            AlramCount = 0;
		}
		#endregion

        #region Function           
		#endregion
	}
    
	/// <summary>
	/// Holds the short-test defect points; the layout matches OpenTestResult, but the string format
	/// it parses is different.
	/// </summary>
	public class ShortTestResult
	{

		#region Field
        public List<Point> DefectPointList;
		#endregion

		#region  Property

        public int DefectCount { get; set; }

        public string Input { get; private set; }
		#endregion

		#region Constructor

        /// <summary>
        /// For computed results; Input stays null and DefectCount 0 until UpdateDefectCount.
        /// </summary>
        public ShortTestResult()
		{
            DefectPointList = new List<Point>();
		}
        /// <summary>
        /// Parses during construction, so malformed short text throws from the constructor.
        /// </summary>
        public ShortTestResult(string input)
		{
            Input = input;
            DefectCount = 0;
            DefectPointList = new List<Point>();
		    ParseResult();
		}

		#endregion
        #region Function
        /// <summary>
        /// The same PASS and empty rules as the open result. Otherwise the text after the first
        /// colon is split on commas. Each closing bracket becomes a semicolon, and the first two
        /// numbers give X and Y in that order. Example: "a:[3;7],[4;9]" gives "3;7;", then (3,7),
        /// and then (4,9). The trailing empty piece after the last semicolon is never read.
        /// </summary>
        public bool ParseResult()
        {
            if(Input.ToUpper().Contains("PASS") || (String.Compare(Input,"") == 0))
            {
                DefectCount = 0;
            }
            else
            {
                string[] inputSplit = Input.Split(':');
                // Anything after a second colon is ignored, because only the piece at index 1 is
                // split.
                string[] positionSplit = inputSplit[1].Split(',');
                for(int i = 0; i < positionSplit.Length; ++i)
                {
                    string tmp1 = positionSplit[i].Replace("[", "");
                    // Turning the closing bracket into a separator leaves a harmless trailing
                    // empty field, since only indexes 0 and 1 are converted.
                    tmp1 = tmp1.Replace("]", ";");
                    tmp1 = tmp1.Trim();
                    int x,y;
                    string[] positionXY = tmp1.Split(';');
                    x = Convert.ToInt32(positionXY[0]);
                    y = Convert.ToInt32(positionXY[1]);
                    Point pt = new Point(x,y);
                    DefectPointList.Add(pt);
                }
                DefectCount = DefectPointList.Count;
            }

            return true;
        }

        /// <summary>
        /// Must be called after points are removed by the history filter, so TotalDefectCount and
        /// the report loops see the new length.
        /// </summary>
        public void UpdateDefectCount()
        {
            DefectCount = DefectPointList.Count;
        }
		#endregion
	}

    /// <summary>
    /// Pairs one open and one short result; both must be assigned before TotalDefectCount is read.
    /// </summary>
    public class CellTestResult
    {
		#region Field
		#endregion

        #region  Property

        /// <summary>
        /// Sums the stored DefectCount values, not the list lengths, so it depends on
        /// UpdateDefectCount having been called after any list change.
        /// </summary>
        public int TotalDefectCount
        {
            get
            {
                return OpenResult.DefectCount + ShortResult.DefectCount;
            }
        }

        public OpenTestResult OpenResult { get; set; }
        public ShortTestResult ShortResult { get; set; }

			
		#endregion

		#region Constructor
		public CellTestResult()
		{
		}
		#endregion

        #region Function           
		#endregion
        
    }
    
	#endregion
	
	#region ICCellTestCommandStructure
	/// <summary>
	/// Common base for every frame: fixed-width text fields padded with spaces, encoded as UTF-8,
	/// between an STX byte (0x02) and an ETX byte (0x03).
	/// </summary>
	public abstract class ICCellTestCommand
    {
        /// <summary>
        /// A zero or negative count appends nothing, so a value at or above its field width is
        /// written without padding.
        /// </summary>
        public static void FillCapacityWithChar(StringBuilder sb, int count, Char a)
        {
            for (int i = 0; i < count; ++i)
            {
                sb.Append(a);
            }
        }

        /// <summary>
        /// Example: a 12-byte payload becomes 14 bytes, with STX at index 0, the payload copied to
        /// indexes 1-12 and ETX at index 13.
        /// </summary>
        protected byte[] GetCommandWithStxAndEtx(byte[] cmd)
        { 
            byte[] commandByteArry = null;
            commandByteArry = new byte[cmd.Length+2];
            commandByteArry[0] = 0x02;
            commandByteArry[commandByteArry.Length-1] = 0x03;
            Array.Copy(cmd, 0, commandByteArry, 1, cmd.Length);
            return commandByteArry;    
        }

        /// <summary>
        /// Subclasses pad short values to their field widths but do not cut long ones, so an
        /// oversized value shifts every later field.
        /// </summary>
        public abstract byte[] GetCommandInByteArray();

        /// <summary>
        /// Implementations read fixed offsets starting after the STX byte, return false when the
        /// array is too short, and keep any fields already read.
        /// </summary>
        public abstract bool AnalyzeDataByByteArray(byte[] data);
        
        /// <summary>
        /// dataLength is the framed length including STX and ETX; subclasses require the payload,
        /// dataLength - 2, to equal their field total exactly.
        /// </summary>
        public abstract bool CheckSize(byte[] data, int dataLength);
    }
	#endregion
	
	#region ICPowerOnOffSet
	/// <summary>
	/// Power on/off set frame: a 12-character payload of type, command, type code, IC unit, power
	/// status and a 5-character lightness field.
	/// </summary>
	public class ICPowerOnOffSetCommand: ICCellTestCommand	
	{
		#region Field
        private const int EQPTYPE_LEN = 1;
        private const int COMMAND_LEN = 2;
        private const int TYPE_LEN = 2;
        private const int ICUNIT_LEN = 1;
        private const int IC_POWER_STATUS_LEN = 1;
        private const int LIGHTNESS_LEN = 5;     
		#endregion

		#region  Property
	    public string EQPType  { get; set; }
        public string Command { get; set; }        
        public string Type { get; set; }       
        public string ICUnit { get; set; }
        public string ICPowerStatus { get; set; }
        public string Lightness { get; set; }
		#endregion

		#region Constructor
		/// <summary>
		/// Defaults to command 21, type 01, with empty text fields that serialize as spaces.
		/// </summary>
		public ICPowerOnOffSetCommand()
		{
            EQPType = string.Empty;
            Command = "21";
            Type = "01";
            ICUnit = string.Empty;
            ICPowerStatus = string.Empty;
            Lightness = string.Empty;
		}
		#endregion
		
		#region Function
        /// <summary>
        /// Widths are counted in characters, while the frame is UTF-8 bytes, so a non-ASCII
        /// character makes the frame longer than the sum of the widths.
        /// </summary>
        public override byte[] GetCommandInByteArray()
        {
            byte[] retByteArray = null;
            byte[] commandByteArry = null;
            StringBuilder sb = new StringBuilder();

            sb.Append(EQPType);
            if(EQPType.Length < EQPTYPE_LEN)
                ICCellTestCommand.FillCapacityWithChar(sb, EQPTYPE_LEN - EQPType.Length, ' ');
            sb.Append(Command);
            if(Command.Length < COMMAND_LEN)
                ICCellTestCommand.FillCapacityWithChar(sb, COMMAND_LEN - Command.Length, ' ');
            sb.Append(Type);
            if(Type.Length < TYPE_LEN)
                ICCellTestCommand.FillCapacityWithChar(sb, TYPE_LEN - Type.Length, ' ');
            sb.Append(ICUnit);
            if(ICUnit.Length < ICUNIT_LEN)
                ICCellTestCommand.FillCapacityWithChar(sb, ICUNIT_LEN - ICUnit.Length, ' ');
            sb.Append(ICPowerStatus);
            if(ICPowerStatus.Length < IC_POWER_STATUS_LEN)
                ICCellTestCommand.FillCapacityWithChar(sb, IC_POWER_STATUS_LEN - ICPowerStatus.Length, ' ');
            sb.Append(Lightness);
            if(Lightness.Length < LIGHTNESS_LEN)
                ICCellTestCommand.FillCapacityWithChar(sb, LIGHTNESS_LEN - Lightness.Length, ' ');

            commandByteArry = Encoding.UTF8.GetBytes(sb.ToString());
            retByteArray = GetCommandWithStxAndEtx(commandByteArry);
            return retByteArray;
        }

        /// <summary>
        /// Reads fields at fixed offsets after STX; a frame shorter than 13 bytes makes GetString
        /// throw, which is caught and returned as false.
        /// </summary>
        public override bool AnalyzeDataByByteArray(byte[] data)
        {
            try
            {
                int startIndex = 1; // Skip STX
                EQPType = Encoding.UTF8.GetString(data, startIndex, EQPTYPE_LEN);
                startIndex += EQPTYPE_LEN;
                Command = Encoding.UTF8.GetString(data, startIndex, COMMAND_LEN);
                startIndex += COMMAND_LEN;   
                Type = Encoding.UTF8.GetString(data, startIndex, TYPE_LEN);
                startIndex += TYPE_LEN;
                ICUnit = Encoding.UTF8.GetString(data, startIndex, ICUNIT_LEN);
                startIndex += ICUNIT_LEN;
                ICPowerStatus = Encoding.UTF8.GetString(data, startIndex, IC_POWER_STATUS_LEN);
                startIndex += IC_POWER_STATUS_LEN;
                Lightness = Encoding.UTF8.GetString(data, startIndex, LIGHTNESS_LEN);
                startIndex += LIGHTNESS_LEN;

                return true;
            }
            catch
            {
                return false;
            }
        }
        /// <summary>
        /// Passes only when the payload is exactly 1 + 2 + 2 + 1 + 1 + 5 = 12 bytes, that is, a
        /// framed length of 14.
        /// </summary>
        public override bool CheckSize(byte[] data, int dataLength)
        {
            bool ret = false;
            if((dataLength - 2) == ((EQPTYPE_LEN + COMMAND_LEN + TYPE_LEN + ICUNIT_LEN + IC_POWER_STATUS_LEN + LIGHTNESS_LEN)))
                ret = true;

            return ret;
        }
        
		#endregion
	}
	#endregion
	
	#region ICPowerOnOffSetAck
	/// <summary>
	/// Acknowledgement of the power set frame: 7 payload characters, with the one-character ack
	/// placed before the IC unit.
	/// </summary>
	public class ICPowerOnOffSetCommandAck: ICCellTestCommand	
	{
		#region Field
        private const int EQPTYPE_LEN = 1;
        private const int COMMAND_LEN = 2;
        private const int TYPE_LEN = 2;
        private const int ACK_LEN = 1;
        private const int ICUNIT_LEN = 1;
		#endregion

		#region  Property
	    public string EQPType  { get; set; }
        public string Command { get; set; }        
        public string Type { get; set; }       
        public string Ack { get; set; }
        public string ICUnit { get; set; }
		#endregion

		#region Constructor
		/// <summary>
		/// Ack defaults to "0", so an ack built without setting it reports success.
		/// </summary>
		public ICPowerOnOffSetCommandAck()
		{
            EQPType = string.Empty;
            Command = "21";
            Type = "02";
            Ack = "0";
            ICUnit = string.Empty;
		}
		#endregion

		#region Function
        /// <summary>
        /// Field order is type, command, type code, ack and IC unit, each padded with spaces to its
        /// width.
        /// </summary>
        public override byte[] GetCommandInByteArray()
        {
            byte[] retByteArray = null;
            byte[] commandByteArry = null;
            StringBuilder sb = new StringBuilder();

            sb.Append(EQPType);
            if(EQPType.Length < EQPTYPE_LEN)
                ICCellTestCommand.FillCapacityWithChar(sb, EQPTYPE_LEN - EQPType.Length, ' ');
            sb.Append(Command);
            if(Command.Length < COMMAND_LEN)
                ICCellTestCommand.FillCapacityWithChar(sb, COMMAND_LEN - Command.Length, ' ');
            sb.Append(Type);
            if(Type.Length < TYPE_LEN)
                ICCellTestCommand.FillCapacityWithChar(sb, TYPE_LEN - Type.Length, ' ');
            sb.Append(Ack);
            if(Ack.Length < ACK_LEN)
                ICCellTestCommand.FillCapacityWithChar(sb, ACK_LEN - Ack.Length, ' ');
            sb.Append(ICUnit);
            if(ICUnit.Length < ICUNIT_LEN)
                ICCellTestCommand.FillCapacityWithChar(sb, ICUNIT_LEN - ICUnit.Length, ' ');

            commandByteArry = Encoding.UTF8.GetBytes(sb.ToString());
            retByteArray = GetCommandWithStxAndEtx(commandByteArry);
            return retByteArray;
        }
        /// <summary>
        /// Reads the same order back; a frame shorter than 8 bytes returns false.
        /// </summary>
        public override bool AnalyzeDataByByteArray(byte[] data)
        {
            try
            {
                int startIndex = 1; // Skip STX
                EQPType = Encoding.UTF8.GetString(data, startIndex, EQPTYPE_LEN);
                startIndex += EQPTYPE_LEN;
                Command = Encoding.UTF8.GetString(data, startIndex, COMMAND_LEN);
                startIndex += COMMAND_LEN;   
                Type = Encoding.UTF8.GetString(data, startIndex, TYPE_LEN);
                startIndex += TYPE_LEN;       
                Ack = Encoding.UTF8.GetString(data, startIndex, ACK_LEN);
                startIndex += ACK_LEN;      
                ICUnit = Encoding.UTF8.GetString(data, startIndex, ICUNIT_LEN);
                startIndex += ICUNIT_LEN;
                return true;
            }
            catch
            {
                return false;
            }
        }
        /// <summary>
        /// Requires exactly 1 + 2 + 2 + 1 + 1 = 7 payload bytes.
        /// </summary>
        public override bool CheckSize(byte[] data, int dataLength)
        {
            bool ret = false;
            if((dataLength - 2) == ((EQPTYPE_LEN + COMMAND_LEN + TYPE_LEN + ACK_LEN + ICUNIT_LEN)))
                ret = true;

            return ret;
        }
        
		#endregion
	}
	#endregion
	
	#region ICCellDataReport
    /// <summary>
    /// Cell data report: type, command, type code, IC unit, a 20-character panel ID, a 5-character
    /// CSTSEQ and a 5-character slot, 36 characters in all.
    /// </summary>
    public class ICCellDataReportCommand: ICCellTestCommand	
	{
		#region Field
        private const int EQPTYPE_LEN = 1;
        private const int COMMAND_LEN = 2;
        private const int TYPE_LEN = 2;
        private const int ICUNIT_LEN = 1;
        private const int PANELID_LEN = 20;
        private const int CSTSEQ_LEN = 5;
        private const int SLOT_LEN = 5;
		#endregion

		#region  Property
	    public string EQPType  { get; set; }
        public string Command { get; set; }        
        public string Type { get; set; }       
        public string ICUnit { get; set; }
        public string PanelID { get; set; }       
        public string CSTSEQ { get; set; }  
        public string Slot { get; set; } 
		#endregion
		
		#region Constructor
		/// <summary>
		/// Constructor defaults are command 21 and type 03.
		/// </summary>
		public ICCellDataReportCommand()
		{
            EQPType = string.Empty;
            Command = "21";
            Type = "03";
            ICUnit = string.Empty;
            PanelID = string.Empty;
            CSTSEQ = string.Empty;
            Slot = string.Empty;
		}
		#endregion

		#region Function
        /// <summary>
        /// Identity fields shorter than their widths are padded on the right, so a panel ID "ABC"
        /// occupies 3 characters plus 17 spaces.
        /// </summary>
        public override byte[] GetCommandInByteArray()
        {
            byte[] retByteArray = null;
            byte[] commandByteArry = null;
            StringBuilder sb = new StringBuilder();

            sb.Append(EQPType);
            if(EQPType.Length < EQPTYPE_LEN)
                ICCellTestCommand.FillCapacityWithChar(sb, EQPTYPE_LEN - EQPType.Length, ' ');
            sb.Append(Command);
            if(Command.Length < COMMAND_LEN)
                ICCellTestCommand.FillCapacityWithChar(sb, COMMAND_LEN - Command.Length, ' ');
            sb.Append(Type);
            if(Type.Length < TYPE_LEN)
                ICCellTestCommand.FillCapacityWithChar(sb, TYPE_LEN - Type.Length, ' ');
            sb.Append(ICUnit);
            if(ICUnit.Length < ICUNIT_LEN)
                ICCellTestCommand.FillCapacityWithChar(sb, ICUNIT_LEN - ICUnit.Length, ' ');
            sb.Append(PanelID);
            if(PanelID.Length < PANELID_LEN)
                ICCellTestCommand.FillCapacityWithChar(sb, PANELID_LEN - PanelID.Length, ' ');
            sb.Append(CSTSEQ);
            if(CSTSEQ.Length < CSTSEQ_LEN)
                ICCellTestCommand.FillCapacityWithChar(sb, CSTSEQ_LEN - CSTSEQ.Length, ' ');
            sb.Append(Slot);
            if(Slot.Length < SLOT_LEN)
                ICCellTestCommand.FillCapacityWithChar(sb, SLOT_LEN - Slot.Length, ' ');
            commandByteArry = Encoding.UTF8.GetBytes(sb.ToString());
            retByteArray = GetCommandWithStxAndEtx(commandByteArry);
            return retByteArray;
        }
        /// <summary>
        /// Values are kept with their padding; GetAckInByteArray stores them as read, and only the
        /// defect log trims PanelID.
        /// </summary>
        public override bool AnalyzeDataByByteArray(byte[] data)
        {
            try
            {
                int startIndex = 1; // Skip STX
                EQPType = Encoding.UTF8.GetString(data, startIndex, EQPTYPE_LEN);
                startIndex += EQPTYPE_LEN;
                Command = Encoding.UTF8.GetString(data, startIndex, COMMAND_LEN);
                startIndex += COMMAND_LEN;   
                Type = Encoding.UTF8.GetString(data, startIndex, TYPE_LEN);
                startIndex += TYPE_LEN;
                ICUnit = Encoding.UTF8.GetString(data, startIndex, ICUNIT_LEN);
                startIndex += ICUNIT_LEN;
                PanelID = Encoding.UTF8.GetString(data, startIndex, PANELID_LEN);
                startIndex += PANELID_LEN;
                CSTSEQ = Encoding.UTF8.GetString(data, startIndex, CSTSEQ_LEN);
                startIndex += CSTSEQ_LEN;
                Slot = Encoding.UTF8.GetString(data, startIndex, SLOT_LEN);
                startIndex += SLOT_LEN;
                return true;
            }
            catch
            {
                return false;
            }
        }
        /// <summary>
        /// Requires a 36-byte payload: 1 + 2 + 2 + 1 + 20 + 5 + 5.
        /// </summary>
        public override bool CheckSize(byte[] data, int dataLength)
        {
            bool ret = false;
            if((dataLength - 2) == ((EQPTYPE_LEN + COMMAND_LEN + TYPE_LEN + ICUNIT_LEN + PANELID_LEN + CSTSEQ_LEN + SLOT_LEN)))
                ret = true;

            return ret;
        }

		#endregion
	}
	#endregion
	
	#region ICCellDataReportAck
	/// <summary>
	/// Acknowledgement of the cell data report: type, command, type code, ack and panel ID, 26
	/// characters.
	/// </summary>
	public class ICCellDataReportCommandAck: ICCellTestCommand	
	{
		#region Field
        private const int EQPTYPE_LEN = 1;
        private const int COMMAND_LEN = 2;
        private const int TYPE_LEN = 2;
        private const int ACK_LEN = 1;
        private const int PANELID_LEN = 20;
		#endregion

		#region  Property
	    public string EQPType  { get; set; }
        public string Command { get; set; }        
        public string Type { get; set; }       
        public string Ack { get; set; }
        public string PanelID { get; set; }   
		#endregion

		#region Constructor
		/// <summary>
		/// The constructor's Type is "03", while GetAckInByteArray sets "04" before serializing.
		/// </summary>
		public ICCellDataReportCommandAck()
		{
            EQPType = string.Empty;
            Command = "21";
            Type = "03";
            Ack = string.Empty;
            PanelID = string.Empty;
		}
		#endregion
		
		#region Function
        /// <summary>
        /// Ack is written before PanelID, so the panel ID starts at payload offset 6.
        /// </summary>
        public override byte[] GetCommandInByteArray()
        {
            byte[] retByteArray = null;
            byte[] commandByteArry = null;
            StringBuilder sb = new StringBuilder();

            sb.Append(EQPType);
            if(EQPType.Length < EQPTYPE_LEN)
                ICCellTestCommand.FillCapacityWithChar(sb, EQPTYPE_LEN - EQPType.Length, ' ');
            sb.Append(Command);
            if(Command.Length < COMMAND_LEN)
                ICCellTestCommand.FillCapacityWithChar(sb, COMMAND_LEN - Command.Length, ' ');
            sb.Append(Type);
            if(Type.Length < TYPE_LEN)
                ICCellTestCommand.FillCapacityWithChar(sb, TYPE_LEN - Type.Length, ' ');
            sb.Append(Ack);
            if(Ack.Length < ACK_LEN)
                ICCellTestCommand.FillCapacityWithChar(sb, ACK_LEN - Ack.Length, ' ');
            sb.Append(PanelID);
            if(PanelID.Length < PANELID_LEN)
                ICCellTestCommand.FillCapacityWithChar(sb, PANELID_LEN - PanelID.Length, ' ');
            commandByteArry = Encoding.UTF8.GetBytes(sb.ToString());
            retByteArray = GetCommandWithStxAndEtx(commandByteArry);
            return retByteArray;
        }
        /// <summary>
        /// A frame shorter than 27 bytes returns false.
        /// </summary>
        public override bool AnalyzeDataByByteArray(byte[] data)
        {
            try
            {
                int startIndex = 1; // Skip STX
                EQPType = Encoding.UTF8.GetString(data, startIndex, EQPTYPE_LEN);
                startIndex += EQPTYPE_LEN;
                Command = Encoding.UTF8.GetString(data, startIndex, COMMAND_LEN);
                startIndex += COMMAND_LEN;   
                Type = Encoding.UTF8.GetString(data, startIndex, TYPE_LEN);
                startIndex += TYPE_LEN;       
                Ack = Encoding.UTF8.GetString(data, startIndex, ACK_LEN);
                startIndex += ACK_LEN;      
                PanelID = Encoding.UTF8.GetString(data, startIndex, PANELID_LEN);
                startIndex += PANELID_LEN;
                return true;
            }
            catch
            {
                return false;
            }
        }
        /// <summary>
        /// Requires 1 + 2 + 2 + 1 + 20 = 26 payload bytes.
        /// </summary>
        public override bool CheckSize(byte[] data, int dataLength)
        {
            bool ret = false;
            if((dataLength - 2) == ((EQPTYPE_LEN + COMMAND_LEN + TYPE_LEN + ACK_LEN + PANELID_LEN)))
                ret = true;

            return ret;
        }
        
		#endregion
	}
	#endregion

    #region APPanelUnloadingSet
	/// <summary>
	/// Unloading set frame with the same seven fields and 36-character width as the cell data
	/// report.
	/// </summary>
	public class APPanelUnloadingSetCommand: ICCellTestCommand	
	{
		#region Field
        private const int EQPTYPE_LEN = 1;
        private const int COMMAND_LEN = 2;
        private const int TYPE_LEN = 2;
        private const int ICUNIT_LEN = 1;
        private const int PANELID_LEN = 20;
        private const int CSTSEQ_LEN = 5;
        private const int SLOT_LEN = 5;
		#endregion

		#region  Property
	    public string EQPType  { get; set; }
        public string Command { get; set; }        
        public string Type { get; set; }       
        public string ICUnit { get; set; }
        public string PanelID { get; set; }       
        public string CSTSEQ { get; set; }  
        public string Slot { get; set; } 
		#endregion
		
		#region Constructor
		/// <summary>
		/// Defaults to command 21 and type 15, matching what GetCellTestUnloadingData sets.
		/// </summary>
		public APPanelUnloadingSetCommand()
		{
            EQPType = string.Empty;
            Command = "21";
            Type = "15";
            ICUnit = string.Empty;
            PanelID = string.Empty;
            CSTSEQ = string.Empty;
            Slot = string.Empty;
		}
		#endregion

		#region Function
        /// <summary>
        /// Serializes the identity fields in the same order and widths used when they were read in,
        /// so echoed values keep their positions.
        /// </summary>
        public override byte[] GetCommandInByteArray()
        {
            byte[] retByteArray = null;
            byte[] commandByteArry = null;
            StringBuilder sb = new StringBuilder();

            sb.Append(EQPType);
            if(EQPType.Length < EQPTYPE_LEN)
                ICCellTestCommand.FillCapacityWithChar(sb, EQPTYPE_LEN - EQPType.Length, ' ');
            sb.Append(Command);
            if(Command.Length < COMMAND_LEN)
                ICCellTestCommand.FillCapacityWithChar(sb, COMMAND_LEN - Command.Length, ' ');
            sb.Append(Type);
            if(Type.Length < TYPE_LEN)
                ICCellTestCommand.FillCapacityWithChar(sb, TYPE_LEN - Type.Length, ' ');
            sb.Append(ICUnit);
            if(ICUnit.Length < ICUNIT_LEN)
                ICCellTestCommand.FillCapacityWithChar(sb, ICUNIT_LEN - ICUnit.Length, ' ');
            sb.Append(PanelID);
            if(PanelID.Length < PANELID_LEN)
                ICCellTestCommand.FillCapacityWithChar(sb, PANELID_LEN - PanelID.Length, ' ');
            sb.Append(CSTSEQ);
            if(CSTSEQ.Length < CSTSEQ_LEN)
                ICCellTestCommand.FillCapacityWithChar(sb, CSTSEQ_LEN - CSTSEQ.Length, ' ');
            sb.Append(Slot);
            if(Slot.Length < SLOT_LEN)
                ICCellTestCommand.FillCapacityWithChar(sb, SLOT_LEN - Slot.Length, ' ');
            commandByteArry = Encoding.UTF8.GetBytes(sb.ToString());
            retByteArray = GetCommandWithStxAndEtx(commandByteArry);
            return retByteArray;
        }
        /// <summary>
        /// Reads the 36 payload characters after STX; a frame shorter than 37 bytes returns false.
        /// </summary>
        public override bool AnalyzeDataByByteArray(byte[] data)
        {
            try
            {
                int startIndex = 1; // Skip STX
                EQPType = Encoding.UTF8.GetString(data, startIndex, EQPTYPE_LEN);
                startIndex += EQPTYPE_LEN;
                Command = Encoding.UTF8.GetString(data, startIndex, COMMAND_LEN);
                startIndex += COMMAND_LEN;   
                Type = Encoding.UTF8.GetString(data, startIndex, TYPE_LEN);
                startIndex += TYPE_LEN;
                ICUnit = Encoding.UTF8.GetString(data, startIndex, ICUNIT_LEN);
                startIndex += ICUNIT_LEN;
                PanelID = Encoding.UTF8.GetString(data, startIndex, PANELID_LEN);
                startIndex += PANELID_LEN;
                CSTSEQ = Encoding.UTF8.GetString(data, startIndex, CSTSEQ_LEN);
                startIndex += CSTSEQ_LEN;
                Slot = Encoding.UTF8.GetString(data, startIndex, SLOT_LEN);
                startIndex += SLOT_LEN;
                return true;
            }
            catch
            {
                return false;
            }
        }
        /// <summary>
        /// Requires exactly 36 payload bytes.
        /// </summary>
        public override bool CheckSize(byte[] data, int dataLength)
        {
            bool ret = false;
            if((dataLength - 2) == ((EQPTYPE_LEN + COMMAND_LEN + TYPE_LEN + ICUNIT_LEN + PANELID_LEN + CSTSEQ_LEN + SLOT_LEN)))
                ret = true;

            return ret;
        }

		#endregion
	}
	#endregion
	
	#region APPanelUnloadingSetAck
	/// <summary>
	/// Acknowledgement for unloading: type, command, type code and ack, 6 characters.
	/// </summary>
	public class APPanelUnloadingSetCommandAck: ICCellTestCommand	
	{
		#region Field
        private const int EQPTYPE_LEN = 1;
        private const int COMMAND_LEN = 2;
        private const int TYPE_LEN = 2;
        private const int ACK_LEN = 1; 
		#endregion

		#region  Property
	    public string EQPType  { get; set; }
        public string Command { get; set; }        
        public string Type { get; set; }       
        public string Ack { get; set; }
		#endregion

		#region Constructor
		/// <summary>
		/// Constructor type is 16 and Ack starts empty, which is written as a single space.
		/// </summary>
		public APPanelUnloadingSetCommandAck()
		{
            EQPType = string.Empty;
            Command = "21";
            Type = "16";
            Ack = string.Empty;
		}
		#endregion
		
		#region Function
        /// <summary>
        /// No panel or unit fields are written, only the 6-character header and ack.
        /// </summary>
        public override byte[] GetCommandInByteArray()
        {
            byte[] retByteArray = null;
            byte[] commandByteArry = null;
            StringBuilder sb = new StringBuilder();

            sb.Append(EQPType);
            if(EQPType.Length < EQPTYPE_LEN)
                ICCellTestCommand.FillCapacityWithChar(sb, EQPTYPE_LEN - EQPType.Length, ' ');
            sb.Append(Command);
            if(Command.Length < COMMAND_LEN)
                ICCellTestCommand.FillCapacityWithChar(sb, COMMAND_LEN - Command.Length, ' ');
            sb.Append(Type);
            if(Type.Length < TYPE_LEN)
                ICCellTestCommand.FillCapacityWithChar(sb, TYPE_LEN - Type.Length, ' ');
            sb.Append(Ack);
            if(Ack.Length < ACK_LEN)
                ICCellTestCommand.FillCapacityWithChar(sb, ACK_LEN - Ack.Length, ' ');
            commandByteArry = Encoding.UTF8.GetBytes(sb.ToString());
            retByteArray = GetCommandWithStxAndEtx(commandByteArry);
            return retByteArray;
        }
        /// <summary>
        /// A frame shorter than 7 bytes returns false.
        /// </summary>
        public override bool AnalyzeDataByByteArray(byte[] data)
        {
            try
            {
                int startIndex = 1; // Skip STX
                EQPType = Encoding.UTF8.GetString(data, startIndex, EQPTYPE_LEN);
                startIndex += EQPTYPE_LEN;
                Command = Encoding.UTF8.GetString(data, startIndex, COMMAND_LEN);
                startIndex += COMMAND_LEN;   
                Type = Encoding.UTF8.GetString(data, startIndex, TYPE_LEN);
                startIndex += TYPE_LEN;       
                Ack = Encoding.UTF8.GetString(data, startIndex, ACK_LEN);
                startIndex += ACK_LEN; 
                return true;
            }
            catch
            {
                return false;
            }
        }
        /// <summary>
        /// Requires exactly 1 + 2 + 2 + 1 = 6 payload bytes.
        /// </summary>
        public override bool CheckSize(byte[] data, int dataLength)
        {
            bool ret = false;
            if((dataLength - 2) == ((EQPTYPE_LEN + COMMAND_LEN + TYPE_LEN + ACK_LEN)))
                ret = true;

            return ret;
        }
        
		#endregion
	}
	#endregion

    #region APPanelRecontactSet
	/// <summary>
	/// Recontact set frame: the same 36-character layout as the unloading and data report frames.
	/// </summary>
	public class APPanelRecontactSetCommand: ICCellTestCommand	
	{
		#region Field
        private const int EQPTYPE_LEN = 1;
        private const int COMMAND_LEN = 2;
        private const int TYPE_LEN = 2;
        private const int ICUNIT_LEN = 1;
        private const int PANELID_LEN = 20;
        private const int CSTSEQ_LEN = 5;
        private const int SLOT_LEN = 5;
		#endregion

		#region  Property
	    public string EQPType  { get; set; }
        public string Command { get; set; }        
        public string Type { get; set; }       
        public string ICUnit { get; set; }
        public string PanelID { get; set; }       
        public string CSTSEQ { get; set; }  
        public string Slot { get; set; } 
		#endregion

		#region Constructor
		/// <summary>
		/// Defaults to command 21 and type 19.
		/// </summary>
		public APPanelRecontactSetCommand()
		{
            EQPType = string.Empty;
            Command = "21";
            Type = "19";
            ICUnit = string.Empty;
            PanelID = string.Empty;
            CSTSEQ = string.Empty;
            Slot = string.Empty;
		}
		#endregion
		
		#region Function
        /// <summary>
        /// Empty identity fields serialize as all spaces, so a request built before any data report
        /// carries a blank panel ID.
        /// </summary>
        public override byte[] GetCommandInByteArray()
        {
            byte[] retByteArray = null;
            byte[] commandByteArry = null;
            StringBuilder sb = new StringBuilder();

            sb.Append(EQPType);
            if(EQPType.Length < EQPTYPE_LEN)
                ICCellTestCommand.FillCapacityWithChar(sb, EQPTYPE_LEN - EQPType.Length, ' ');
            sb.Append(Command);
            if(Command.Length < COMMAND_LEN)
                ICCellTestCommand.FillCapacityWithChar(sb, COMMAND_LEN - Command.Length, ' ');
            sb.Append(Type);
            if(Type.Length < TYPE_LEN)
                ICCellTestCommand.FillCapacityWithChar(sb, TYPE_LEN - Type.Length, ' ');
            sb.Append(ICUnit);
            if(ICUnit.Length < ICUNIT_LEN)
                ICCellTestCommand.FillCapacityWithChar(sb, ICUNIT_LEN - ICUnit.Length, ' ');
            sb.Append(PanelID);
            if(PanelID.Length < PANELID_LEN)
                ICCellTestCommand.FillCapacityWithChar(sb, PANELID_LEN - PanelID.Length, ' ');
            sb.Append(CSTSEQ);
            if(CSTSEQ.Length < CSTSEQ_LEN)
                ICCellTestCommand.FillCapacityWithChar(sb, CSTSEQ_LEN - CSTSEQ.Length, ' ');
            sb.Append(Slot);
            if(Slot.Length < SLOT_LEN)
                ICCellTestCommand.FillCapacityWithChar(sb, SLOT_LEN - Slot.Length, ' ');
            commandByteArry = Encoding.UTF8.GetBytes(sb.ToString());
            retByteArray = GetCommandWithStxAndEtx(commandByteArry);
            return retByteArray;
        }
        /// <summary>
        /// A frame shorter than 37 bytes returns false.
        /// </summary>
        public override bool AnalyzeDataByByteArray(byte[] data)
        {
            try
            {
                int startIndex = 1; // Skip STX
                EQPType = Encoding.UTF8.GetString(data, startIndex, EQPTYPE_LEN);
                startIndex += EQPTYPE_LEN;
                Command = Encoding.UTF8.GetString(data, startIndex, COMMAND_LEN);
                startIndex += COMMAND_LEN;   
                Type = Encoding.UTF8.GetString(data, startIndex, TYPE_LEN);
                startIndex += TYPE_LEN;
                ICUnit = Encoding.UTF8.GetString(data, startIndex, ICUNIT_LEN);
                startIndex += ICUNIT_LEN;
                PanelID = Encoding.UTF8.GetString(data, startIndex, PANELID_LEN);
                startIndex += PANELID_LEN;
                CSTSEQ = Encoding.UTF8.GetString(data, startIndex, CSTSEQ_LEN);
                startIndex += CSTSEQ_LEN;
                Slot = Encoding.UTF8.GetString(data, startIndex, SLOT_LEN);
                startIndex += SLOT_LEN;
                return true;
            }
            catch
            {
                return false;
            }
        }
        /// <summary>
        /// Requires exactly 36 payload bytes, so the same check accepts any of the 36-character
        /// frames.
        /// </summary>
        public override bool CheckSize(byte[] data, int dataLength)
        {
            bool ret = false;
            if((dataLength - 2) == ((EQPTYPE_LEN + COMMAND_LEN + TYPE_LEN + ICUNIT_LEN + PANELID_LEN + CSTSEQ_LEN + SLOT_LEN)))
                ret = true;

            return ret;
        }

		#endregion
	}
	#endregion
	
	#region APPanelRecontactSetAck
	/// <summary>
	/// Acknowledgement for recontact: 6 characters.
	/// </summary>
	public class APPanelRecontactSetCommandAck: ICCellTestCommand	
	{
		#region Field
        private const int EQPTYPE_LEN = 1;
        private const int COMMAND_LEN = 2;
        private const int TYPE_LEN = 2;
        private const int ACK_LEN = 1; 
		#endregion

		#region  Property
	    public string EQPType  { get; set; }
        public string Command { get; set; }        
        public string Type { get; set; }       
        public string Ack { get; set; }
		#endregion

		#region Constructor
		/// <summary>
		/// Constructor type is 20, which is also the value GetAckInByteArray sets.
		/// </summary>
		public APPanelRecontactSetCommandAck()
		{
            EQPType = string.Empty;
            Command = "21";
            Type = "20";
            Ack = string.Empty;
		}
		#endregion
		
		#region Function
        /// <summary>
        /// Serializes type, command, type code and ack only.
        /// </summary>
        public override byte[] GetCommandInByteArray()
        {
            byte[] retByteArray = null;
            byte[] commandByteArry = null;
            StringBuilder sb = new StringBuilder();

            sb.Append(EQPType);
            if(EQPType.Length < EQPTYPE_LEN)
                ICCellTestCommand.FillCapacityWithChar(sb, EQPTYPE_LEN - EQPType.Length, ' ');
            sb.Append(Command);
            if(Command.Length < COMMAND_LEN)
                ICCellTestCommand.FillCapacityWithChar(sb, COMMAND_LEN - Command.Length, ' ');
            sb.Append(Type);
            if(Type.Length < TYPE_LEN)
                ICCellTestCommand.FillCapacityWithChar(sb, TYPE_LEN - Type.Length, ' ');
            sb.Append(Ack);
            if(Ack.Length < ACK_LEN)
                ICCellTestCommand.FillCapacityWithChar(sb, ACK_LEN - Ack.Length, ' ');
            commandByteArry = Encoding.UTF8.GetBytes(sb.ToString());
            retByteArray = GetCommandWithStxAndEtx(commandByteArry);
            return retByteArray;
        }
        /// <summary>
        /// A frame shorter than 7 bytes returns false.
        /// </summary>
        public override bool AnalyzeDataByByteArray(byte[] data)
        {
            try
            {
                int startIndex = 1; // Skip STX
                EQPType = Encoding.UTF8.GetString(data, startIndex, EQPTYPE_LEN);
                startIndex += EQPTYPE_LEN;
                Command = Encoding.UTF8.GetString(data, startIndex, COMMAND_LEN);
                startIndex += COMMAND_LEN;   
                Type = Encoding.UTF8.GetString(data, startIndex, TYPE_LEN);
                startIndex += TYPE_LEN;       
                Ack = Encoding.UTF8.GetString(data, startIndex, ACK_LEN);
                startIndex += ACK_LEN; 
                return true;
            }
            catch
            {
                return false;
            }
        }
        /// <summary>
        /// Requires exactly 6 payload bytes.
        /// </summary>
        public override bool CheckSize(byte[] data, int dataLength)
        {
            bool ret = false;
            if((dataLength - 2) == ((EQPTYPE_LEN + COMMAND_LEN + TYPE_LEN + ACK_LEN)))
                ret = true;

            return ret;
        }
        
		#endregion
	}
	#endregion

    #region DefectReport
    /// <summary>
    /// One defect entry inside a result report, 55 characters wide: number 5, code 10, X 5, Y 5,
    /// and three 10-character fields. It has no STX or ETX of its own.
    /// </summary>
    public class DefectReport
    {
		#region Field
        private const int DEFECTNO_LEN = 5;
        private const int DEFECTCODE_LEN = 10;
        private const int ADDRESSX_LEN = 5;
        private const int ADDRESSY_LEN = 5;
        private const int SIZEL_LEN = 10;
        private const int SIZEW_LEN = 10;
        private const int PTRRERN_LEN = 10;  
		#endregion

		#region  Property
        public string DefectNo { get; set; }
        public string DefectCode { get; set; }
        public string AddressX { get; set; }
        public string AddressY { get; set; }
        public string SizeL { get; set; }
        public string SizeW { get; set; }
        public string Ptrrern { get; set; }  
		#endregion

		#region Constructor
		/// <summary>
		/// Fields start empty, and GetCellTestResult fills only number, code and coordinates, so
		/// the three 10-character fields go out as spaces.
		/// </summary>
		public DefectReport()
		{
            DefectNo   = string.Empty;
            DefectCode = string.Empty;
            AddressX = string.Empty;
            AddressY = string.Empty;
            SizeL = string.Empty;
            SizeW = string.Empty;
            Ptrrern = string.Empty;
		}
		#endregion
		
		#region Function
        /// <summary>
        /// Same layout as GetContentInString, returned as UTF-8 bytes instead of a string.
        /// </summary>
        public byte[] GetContentInByteArray()
        {
            byte[] retByteArray = null;
            StringBuilder sb = new StringBuilder();

            sb.Append(DefectNo);
            if(DefectNo.Length < DEFECTNO_LEN)
                ICCellTestCommand.FillCapacityWithChar(sb, DEFECTNO_LEN - DefectNo.Length, ' ');
            sb.Append(DefectCode);
            if(DefectCode.Length < DEFECTCODE_LEN)
                ICCellTestCommand.FillCapacityWithChar(sb, DEFECTCODE_LEN - DefectCode.Length, ' ');
            sb.Append(AddressX);
            if(AddressX.Length < ADDRESSX_LEN)
                ICCellTestCommand.FillCapacityWithChar(sb, ADDRESSX_LEN - AddressX.Length, ' ');
            sb.Append(AddressY);
            if(AddressY.Length < ADDRESSY_LEN)
                ICCellTestCommand.FillCapacityWithChar(sb, ADDRESSY_LEN - AddressY.Length, ' ');
            sb.Append(SizeL);
            if(SizeL.Length < SIZEL_LEN)
                ICCellTestCommand.FillCapacityWithChar(sb, SIZEL_LEN - SizeL.Length, ' ');
            sb.Append(SizeW);
            if(SizeW.Length < SIZEW_LEN)
                ICCellTestCommand.FillCapacityWithChar(sb, SIZEW_LEN - SizeW.Length, ' ');
            sb.Append(Ptrrern);
            if(Ptrrern.Length < PTRRERN_LEN)
                ICCellTestCommand.FillCapacityWithChar(sb, PTRRERN_LEN - Ptrrern.Length, ' ');

            retByteArray = Encoding.UTF8.GetBytes(sb.ToString());
            return retByteArray;
        }

        /// <summary>
        /// Used by the result report to append entries; example: number "1", code "OP03", X "7", Y
        /// "3" give "1    OP03      7    3    " followed by 30 spaces.
        /// </summary>
        public string GetContentInString()
        {
            StringBuilder sb = new StringBuilder();

            sb.Append(DefectNo);
            if(DefectNo.Length < DEFECTNO_LEN)
                ICCellTestCommand.FillCapacityWithChar(sb, DEFECTNO_LEN - DefectNo.Length, ' ');
            sb.Append(DefectCode);
            if(DefectCode.Length < DEFECTCODE_LEN)
                ICCellTestCommand.FillCapacityWithChar(sb, DEFECTCODE_LEN - DefectCode.Length, ' ');
            sb.Append(AddressX);
            if(AddressX.Length < ADDRESSX_LEN)
                ICCellTestCommand.FillCapacityWithChar(sb, ADDRESSX_LEN - AddressX.Length, ' ');
            sb.Append(AddressY);
            if(AddressY.Length < ADDRESSY_LEN)
                ICCellTestCommand.FillCapacityWithChar(sb, ADDRESSY_LEN - AddressY.Length, ' ');
            sb.Append(SizeL);
            if(SizeL.Length < SIZEL_LEN)
                ICCellTestCommand.FillCapacityWithChar(sb, SIZEL_LEN - SizeL.Length, ' ');
            sb.Append(SizeW);
            if(SizeW.Length < SIZEW_LEN)
                ICCellTestCommand.FillCapacityWithChar(sb, SIZEW_LEN - SizeW.Length, ' ');
            sb.Append(Ptrrern);
            if(Ptrrern.Length < PTRRERN_LEN)
                ICCellTestCommand.FillCapacityWithChar(sb, PTRRERN_LEN - Ptrrern.Length, ' ');

            return sb.ToString();
        }
        /// <summary>
        /// Reads from offset 0, so the caller must pass exactly the entry's own bytes; fewer than
        /// 55 bytes return false.
        /// </summary>
        public bool AnalyzeDataByByteArray(byte[] data)
        {
            try
            {
                int startIndex = 0;
                DefectNo = Encoding.UTF8.GetString(data, startIndex, DEFECTNO_LEN);
                startIndex += DEFECTNO_LEN;
                DefectCode = Encoding.UTF8.GetString(data, startIndex, DEFECTCODE_LEN);
                startIndex += DEFECTCODE_LEN;   
                AddressX = Encoding.UTF8.GetString(data, startIndex, ADDRESSX_LEN);
                startIndex += ADDRESSX_LEN;       
                AddressY = Encoding.UTF8.GetString(data, startIndex, ADDRESSY_LEN);
                startIndex += ADDRESSY_LEN;      
                SizeL = Encoding.UTF8.GetString(data, startIndex, SIZEL_LEN);
                startIndex += SIZEL_LEN;
                SizeW = Encoding.UTF8.GetString(data, startIndex, SIZEW_LEN);
                startIndex += SIZEW_LEN;
                Ptrrern = Encoding.UTF8.GetString(data, startIndex, PTRRERN_LEN);
                startIndex += PTRRERN_LEN;
    
                return true;
            }
            catch
            {
                return false;
            }
        }
        /// <summary>
        /// Fixed entry width of 55, used both to split received reports and in CheckSize.
        /// </summary>
        public static int GetDefectReportLength()
        {
            return (DEFECTNO_LEN+DEFECTCODE_LEN+ADDRESSX_LEN+ADDRESSY_LEN+SIZEL_LEN+SIZEW_LEN+PTRRERN_LEN);
        }
		#endregion
	}
	#endregion

	#region ICTestResultEventReport
    /// <summary>
    /// Test result report: a 43-character header (identity, grade, judge and a 3-character count)
    /// followed by 55-character defect entries.
    /// </summary>
    public class ICTestResultEventReportCommand: ICCellTestCommand	
	{
		#region Field
        private const int EQPTYPE_LEN = 1;
        private const int COMMAND_LEN = 2;
        private const int TYPE_LEN = 2;
        private const int ICUNIT_LEN = 1;
        private const int PANELID_LEN = 20;
        private const int CSTSEQ_LEN = 5;
        private const int SLOT_LEN = 5;
        private const int GRADE_LEN = 2;
        private const int JUDGE_LEN = 2;
        private const int COUNT_LEN = 3; 
		#endregion

		#region  Property
	    public string EQPType  { get; set; }
        public string Command { get; set; }        
        public string Type { get; set; }       
        public string ICUnit { get; set; }
        public string PanelID { get; set; }       
        public string CSTSEQ { get; set; }  
        public string Slot { get; set; }
        public string Grade { get; set; }
        public string Judge { get; set; }
        public string Count { get; set; }
        /// <summary>
        /// GetCommandInByteArray indexes this list up to the Count value capped at 10, so it must
        /// hold at least that many entries.
        /// </summary>
        public List<DefectReport> DefectPoint;
		#endregion
		
		#region Constructor
		/// <summary>
		/// Defaults to command 21 and type 05; Count starts empty.
		/// </summary>
		public ICTestResultEventReportCommand()
		{
            EQPType = string.Empty;
            Command = "21";
            Type = "05";
            ICUnit = string.Empty;
            PanelID = string.Empty;
            CSTSEQ = string.Empty;
            Slot = string.Empty;
            Grade = string.Empty;
            Judge = string.Empty;
            Count = string.Empty;
            DefectPoint = new List<DefectReport>();
		}
		#endregion

        #region Function
        /// <summary>
        /// Grade and Judge are padded on the left, so "S" becomes " S" and "G" becomes " G". Count
        /// is written trimmed and padded by its untrimmed length, so "15" becomes "15 ". Example:
        /// 10 entries give 43 + 550 = 593 payload characters.
        /// </summary>
        public override byte[] GetCommandInByteArray()
        {
            byte[] retByteArray = null;
            byte[] commandByteArry = null;
            StringBuilder sb = new StringBuilder();

            sb.Append(EQPType);
            if(EQPType.Length < EQPTYPE_LEN)
                ICCellTestCommand.FillCapacityWithChar(sb, EQPTYPE_LEN - EQPType.Length, ' ');
            sb.Append(Command);
            if(Command.Length < COMMAND_LEN)
                ICCellTestCommand.FillCapacityWithChar(sb, COMMAND_LEN - Command.Length, ' ');
            sb.Append(Type);
            if(Type.Length < TYPE_LEN)
                ICCellTestCommand.FillCapacityWithChar(sb, TYPE_LEN - Type.Length, ' ');
            sb.Append(ICUnit);
            if(ICUnit.Length < ICUNIT_LEN)
                ICCellTestCommand.FillCapacityWithChar(sb, ICUNIT_LEN - ICUnit.Length, ' ');
            sb.Append(PanelID);
            if(PanelID.Length < PANELID_LEN)
                ICCellTestCommand.FillCapacityWithChar(sb, PANELID_LEN - PanelID.Length, ' ');
            sb.Append(CSTSEQ);
            if(CSTSEQ.Length < CSTSEQ_LEN)
                ICCellTestCommand.FillCapacityWithChar(sb, CSTSEQ_LEN - CSTSEQ.Length, ' ');
            sb.Append(Slot);
            if(Slot.Length < SLOT_LEN)
                ICCellTestCommand.FillCapacityWithChar(sb, SLOT_LEN - Slot.Length, ' ');
            if(Grade.Length < GRADE_LEN)
                ICCellTestCommand.FillCapacityWithChar(sb, GRADE_LEN - Grade.Length, ' ');
            sb.Append(Grade);
            if(Judge.Length < JUDGE_LEN)
                ICCellTestCommand.FillCapacityWithChar(sb, JUDGE_LEN - Judge.Length, ' ');
            sb.Append(Judge);
            sb.Append(Count.Trim());
            if(Count.Length < COUNT_LEN)
                ICCellTestCommand.FillCapacityWithChar(sb, COUNT_LEN - Count.Length, ' ');
            // Convert.ToInt32 accepts surrounding spaces but throws on an empty Count, so Count
            // must be set before serializing.
            int pointCount = Convert.ToInt32(Count);
            if(pointCount > 0)
            {
                // At most 10 entries are written, whatever the count field says.
                pointCount = (pointCount > 10) ? 10 : pointCount;
                for(int i = 0; i < pointCount; ++i)
                {
                    sb.Append(DefectPoint[i].GetContentInString());
                }
            }
            commandByteArry = Encoding.UTF8.GetBytes(sb.ToString());
            retByteArray = GetCommandWithStxAndEtx(commandByteArry);
            return retByteArray;
        }

        /// <summary>
        /// After the 43-character header, reads min(count, 10) entries of 55 bytes each. A blank
        /// count or a frame too short for the stated entries throws inside the try block and
        /// returns false.
        /// </summary>
        public override bool AnalyzeDataByByteArray(byte[] data)
        {
            try
            {
                int startIndex = 1; // Skip STX
                EQPType = Encoding.UTF8.GetString(data, startIndex, EQPTYPE_LEN);
                startIndex += EQPTYPE_LEN;
                Command = Encoding.UTF8.GetString(data, startIndex, COMMAND_LEN);
                startIndex += COMMAND_LEN;   
                Type = Encoding.UTF8.GetString(data, startIndex, TYPE_LEN);
                startIndex += TYPE_LEN;
                ICUnit = Encoding.UTF8.GetString(data, startIndex, ICUNIT_LEN);
                startIndex += ICUNIT_LEN;
                PanelID = Encoding.UTF8.GetString(data, startIndex, PANELID_LEN);
                startIndex += PANELID_LEN;
                CSTSEQ = Encoding.UTF8.GetString(data, startIndex, CSTSEQ_LEN);
                startIndex += CSTSEQ_LEN;
                Slot = Encoding.UTF8.GetString(data, startIndex, SLOT_LEN);
                startIndex += SLOT_LEN;
                Grade = Encoding.UTF8.GetString(data, startIndex, GRADE_LEN);
                startIndex += GRADE_LEN;
                Judge = Encoding.UTF8.GetString(data, startIndex, JUDGE_LEN);
                startIndex += JUDGE_LEN;
                Count = Encoding.UTF8.GetString(data, startIndex, COUNT_LEN);
                startIndex += COUNT_LEN;
                int pointCount = Convert.ToInt32(Count.Trim());
                pointCount = (pointCount > 10) ? 10 : pointCount;
                DefectPoint = new List<DefectReport>();
                for(int i = 0; i < pointCount; ++i)
                {
                    DefectReport tmpReport = new DefectReport();
                    byte[] tmpReportByteArray = new byte[DefectReport.GetDefectReportLength()];
                    // Each entry is copied into its own buffer, because DefectReport parses from
                    // offset 0.
                    Array.Copy(data, startIndex, tmpReportByteArray, 0, tmpReportByteArray.Length);   
                    tmpReport.AnalyzeDataByByteArray(tmpReportByteArray);               
                    DefectPoint.Add(tmpReport);
                    startIndex += DefectReport.GetDefectReportLength();
                }
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Reads the count field at offset 41 (STX plus the 40 characters before it) and requires a
        /// payload of 43 + count × 55 bytes. The count is not capped here. Example: count "2" needs
        /// 153 payload bytes.
        /// </summary>
        public override bool CheckSize(byte[] data, int dataLength)
        {
            bool ret = false;
            int countPos = 1 + EQPTYPE_LEN + COMMAND_LEN + TYPE_LEN + ICUNIT_LEN + PANELID_LEN + CSTSEQ_LEN + SLOT_LEN + GRADE_LEN + JUDGE_LEN;
            int headerSize = Convert.ToInt32(Encoding.UTF8.GetString(data, countPos, COUNT_LEN)) * DefectReport.GetDefectReportLength();
            if((dataLength - 2) == ((EQPTYPE_LEN + COMMAND_LEN + TYPE_LEN + ICUNIT_LEN + PANELID_LEN + CSTSEQ_LEN + SLOT_LEN + GRADE_LEN + JUDGE_LEN + COUNT_LEN) + headerSize))
                ret = true;
// A non-numeric count makes Convert.ToInt32 throw before this point, since the method has no try
// block.
return ret;
}
        
		#endregion
	}
	#endregion
	
	#region ICTestResultEventReportAck
	/// <summary>
	/// Acknowledgement for the result report: type, command, type code, ack and panel ID, 26
	/// characters.
	/// </summary>
	public class ICTestResultEventReportCommandAck: ICCellTestCommand	
	{
		#region Field
        private const int EQPTYPE_LEN = 1;
        private const int COMMAND_LEN = 2;
        private const int TYPE_LEN = 2;
        private const int ACK_LEN = 1; 
        private const int PANELID_LEN = 20;
		#endregion

		#region  Property
	    public string EQPType  { get; set; }
        public string Command { get; set; }        
        public string Type { get; set; }       
        public string Ack { get; set; }
        public string PanelID { get; set; }
		#endregion

		#region Constructor
		/// <summary>
		/// Constructor type is 06, which is also the value GetAckInByteArray sets.
		/// </summary>
		public ICTestResultEventReportCommandAck()
		{
            EQPType = string.Empty;
            Command = "21";
            Type = "06";
            Ack = string.Empty;
            PanelID = string.Empty;
		}
		#endregion
		
		#region Function
        /// <summary>
        /// Serializes with Ack before PanelID, the same order as the cell data report
        /// acknowledgement.
        /// </summary>
        public override byte[] GetCommandInByteArray()
        {
            byte[] retByteArray = null;
            byte[] commandByteArry = null;
            StringBuilder sb = new StringBuilder();

            sb.Append(EQPType);
            if(EQPType.Length < EQPTYPE_LEN)
                ICCellTestCommand.FillCapacityWithChar(sb, EQPTYPE_LEN - EQPType.Length, ' ');
            sb.Append(Command);
            if(Command.Length < COMMAND_LEN)
                ICCellTestCommand.FillCapacityWithChar(sb, COMMAND_LEN - Command.Length, ' ');
            sb.Append(Type);
            if(Type.Length < TYPE_LEN)
                ICCellTestCommand.FillCapacityWithChar(sb, TYPE_LEN - Type.Length, ' ');
            sb.Append(Ack);
            if(Ack.Length < ACK_LEN)
                ICCellTestCommand.FillCapacityWithChar(sb, ACK_LEN - Ack.Length, ' ');
            sb.Append(PanelID);
            if(PanelID.Length < PANELID_LEN)
                ICCellTestCommand.FillCapacityWithChar(sb, PANELID_LEN - PanelID.Length, ' ');
            commandByteArry = Encoding.UTF8.GetBytes(sb.ToString());
            retByteArray = GetCommandWithStxAndEtx(commandByteArry);
            return retByteArray;
        }
        /// <summary>
        /// A frame shorter than 27 bytes returns false.
        /// </summary>
        public override bool AnalyzeDataByByteArray(byte[] data)
        {
            try
            {
                int startIndex = 1; // Skip STX
                EQPType = Encoding.UTF8.GetString(data, startIndex, EQPTYPE_LEN);
                startIndex += EQPTYPE_LEN;
                Command = Encoding.UTF8.GetString(data, startIndex, COMMAND_LEN);
                startIndex += COMMAND_LEN;   
                Type = Encoding.UTF8.GetString(data, startIndex, TYPE_LEN);
                startIndex += TYPE_LEN;       
                Ack = Encoding.UTF8.GetString(data, startIndex, ACK_LEN);
                startIndex += ACK_LEN; 
                PanelID = Encoding.UTF8.GetString(data, startIndex, PANELID_LEN);
                startIndex += PANELID_LEN;
                return true;
            }
            catch
            {
                return false;
            }
        }
        /// <summary>
        /// Requires exactly 26 payload bytes.
        /// </summary>
        public override bool CheckSize(byte[] data, int dataLength)
        {
            bool ret = false;
            if((dataLength - 2) == ((EQPTYPE_LEN + COMMAND_LEN + TYPE_LEN + ACK_LEN + PANELID_LEN)))
                ret = true;

            return ret;
        }
        
		#endregion
	}
	#endregion

	#region ICAlarmEventReport
    /// <summary>
    /// Alarm event frame of 141 characters. After the 5-character header come property 1, state 1,
    /// code 2, ID 10, text 80, unit ID 20, count 2 and a 20-character panel ID.
    /// </summary>
    public class ICAlarmEventReportCommand: ICCellTestCommand	
	{
		#region Field
        private const int EQPTYPE_LEN = 1;
        private const int COMMAND_LEN = 2;
        private const int TYPE_LEN = 2;
        private const int PROPERTY_LEN = 1;
        private const int ALST_LEN = 1;
        private const int ALCD_LEN = 2;
        private const int ALID_LEN = 10;
        private const int ALTX_LEN = 80;
        private const int UNITID_LEN = 20;
        private const int COUNT_LEN = 2;
        private const int EPANELID_LEN = 20;
		#endregion

		#region  Property
	    public string EQPType  { get; set; }
        public string Command { get; set; }        
        public string Type { get; set; }
        public string Property { get; set; }        
        public string Alst { get; set; }  
        public string Alcd { get; set; } 
        public string Alid { get; set; }
        public string Altx { get; set; }
        public string Unitid { get; set; }        
        public string Count { get; set; } 
        public string EPanelid { get; set; }
		#endregion
		
		#region Constructor
        /// <summary>
        /// Defaults to command 21 and type 11; every other field starts empty and is sent as spaces
        /// unless set.
        /// </summary>
        public ICAlarmEventReportCommand()
		{
            EQPType = string.Empty;
            Command = "21";
            Type = "11";
            Property = string.Empty;
            Alst = string.Empty;
            Alcd = string.Empty;
            Alid = string.Empty;
            Altx = string.Empty;
            Unitid = string.Empty;
            Count = string.Empty;
            EPanelid = string.Empty;
        }
		#endregion

		#region Function
        /// <summary>
        /// An alarm text longer than 80 characters is not cut and shifts the later fields. Count is
        /// written trimmed and padded by its untrimmed length, so "7" becomes "7 ".
        /// </summary>
        public override byte[] GetCommandInByteArray()
        {
            byte[] retByteArray = null;
            byte[] commandByteArry = null;
            StringBuilder sb = new StringBuilder();

            sb.Append(EQPType);
            if(EQPType.Length < EQPTYPE_LEN)
                ICCellTestCommand.FillCapacityWithChar(sb, EQPTYPE_LEN - EQPType.Length, ' ');
            sb.Append(Command);
            if(Command.Length < COMMAND_LEN)
                ICCellTestCommand.FillCapacityWithChar(sb, COMMAND_LEN - Command.Length, ' ');
            sb.Append(Type);
            if(Type.Length < TYPE_LEN)
                ICCellTestCommand.FillCapacityWithChar(sb, TYPE_LEN - Type.Length, ' ');
            sb.Append(Property);
            if(Property.Length < PROPERTY_LEN)
                ICCellTestCommand.FillCapacityWithChar(sb, PROPERTY_LEN - Property.Length, ' ');
            sb.Append(Alst);
            if(Alst.Length < ALST_LEN)
                ICCellTestCommand.FillCapacityWithChar(sb, ALST_LEN - Alst.Length, ' ');
            sb.Append(Alcd);
            if(Alcd.Length < ALCD_LEN)
                ICCellTestCommand.FillCapacityWithChar(sb, ALCD_LEN - Alcd.Length, ' ');
            sb.Append(Alid);
            if(Alid.Length < ALID_LEN)
                ICCellTestCommand.FillCapacityWithChar(sb, ALID_LEN - Alid.Length, ' ');
            sb.Append(Altx);
            if(Altx.Length < ALTX_LEN)
                ICCellTestCommand.FillCapacityWithChar(sb, ALTX_LEN - Altx.Length, ' ');
            sb.Append(Unitid);
            if(Unitid.Length < UNITID_LEN)
                ICCellTestCommand.FillCapacityWithChar(sb, UNITID_LEN - Unitid.Length, ' ');
            sb.Append(Count.Trim());
            if(Count.Length < COUNT_LEN)
                ICCellTestCommand.FillCapacityWithChar(sb, COUNT_LEN - Count.Length, ' ');
            sb.Append(EPanelid);
            if(EPanelid.Length < EPANELID_LEN)
                ICCellTestCommand.FillCapacityWithChar(sb, EPANELID_LEN - EPanelid.Length, ' ');
            commandByteArry = Encoding.UTF8.GetBytes(sb.ToString());
            retByteArray = GetCommandWithStxAndEtx(commandByteArry);
            return retByteArray;
        }
        /// <summary>
        /// Reads all eleven fields at fixed offsets; a frame shorter than 142 bytes returns false.
        /// </summary>
        public override bool AnalyzeDataByByteArray(byte[] data)
        {
            try
            {
                int startIndex = 1; // Skip STX
                EQPType = Encoding.UTF8.GetString(data, startIndex, EQPTYPE_LEN);
                startIndex += EQPTYPE_LEN;
                Command = Encoding.UTF8.GetString(data, startIndex, COMMAND_LEN);
                startIndex += COMMAND_LEN;   
                Type = Encoding.UTF8.GetString(data, startIndex, TYPE_LEN);
                startIndex += TYPE_LEN;
                Property = Encoding.UTF8.GetString(data, startIndex, PROPERTY_LEN);
                startIndex += PROPERTY_LEN;
                Alst = Encoding.UTF8.GetString(data, startIndex, ALST_LEN);
                startIndex += ALST_LEN;
                Alcd = Encoding.UTF8.GetString(data, startIndex, ALCD_LEN);
                startIndex += ALCD_LEN;
                Alid = Encoding.UTF8.GetString(data, startIndex, ALID_LEN);
                startIndex += ALID_LEN;
                Altx = Encoding.UTF8.GetString(data, startIndex, ALTX_LEN);
                startIndex += ALTX_LEN;
                Unitid = Encoding.UTF8.GetString(data, startIndex, UNITID_LEN);
                startIndex += UNITID_LEN;
                Count = Encoding.UTF8.GetString(data, startIndex, COUNT_LEN);
                startIndex += COUNT_LEN;
                EPanelid = Encoding.UTF8.GetString(data, startIndex, EPANELID_LEN);
                startIndex += EPANELID_LEN;
    
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Reads the count at offset 121 and requires 121 + count × 20 payload bytes. Example:
        /// count "01" needs 141 bytes, the length this class writes, and count "02" needs 161.
        /// </summary>
        public override bool CheckSize(byte[] data, int dataLength)
        {
            bool ret = false;
            int countPos = 1 + EQPTYPE_LEN + COMMAND_LEN + TYPE_LEN + PROPERTY_LEN + ALST_LEN + ALCD_LEN + ALID_LEN + ALTX_LEN + UNITID_LEN;
            int headerSize = Convert.ToInt32(Encoding.UTF8.GetString(data, countPos, COUNT_LEN)) * 20;
            if((dataLength - 2) == ((EQPTYPE_LEN + COMMAND_LEN + TYPE_LEN + PROPERTY_LEN + ALST_LEN + ALCD_LEN + ALID_LEN + ALTX_LEN + UNITID_LEN + COUNT_LEN) + headerSize))
                ret = true;
// As in the result report, a non-numeric count throws out of this method instead of returning
// false.
return ret;
        }

		#endregion
	}
	#endregion
	
	#region ICAlarmEventReportAck
	/// <summary>
	/// Acknowledgement for the alarm frame: type, command, type code and ack, 6 characters.
	/// </summary>
	public class ICAlarmEventReportCommandAck: ICCellTestCommand	
	{
		#region Field
        private const int EQPTYPE_LEN = 1;
        private const int COMMAND_LEN = 2;
        private const int TYPE_LEN = 2;
        private const int ACK_LEN = 1; 
		#endregion

		#region  Property
	    public string EQPType  { get; set; }
        public string Command { get; set; }        
        public string Type { get; set; }       
        public string Ack { get; set; }
		#endregion

		#region Constructor
		/// <summary>
		/// Defaults to command 21 and type 12, with an empty Ack written as a space.
		/// </summary>
		public ICAlarmEventReportCommandAck()
		{
            EQPType = string.Empty;
            Command = "21";
            Type = "12";
            Ack = string.Empty;
		}
		#endregion
		
		#region Function
        /// <summary>
        /// Serializes the four header and ack fields only.
        /// </summary>
        public override byte[] GetCommandInByteArray()
        {
            byte[] retByteArray = null;
            byte[] commandByteArry = null;
            StringBuilder sb = new StringBuilder();

            sb.Append(EQPType);
            if(EQPType.Length < EQPTYPE_LEN)
                ICCellTestCommand.FillCapacityWithChar(sb, EQPTYPE_LEN - EQPType.Length, ' ');
            sb.Append(Command);
            if(Command.Length < COMMAND_LEN)
                ICCellTestCommand.FillCapacityWithChar(sb, COMMAND_LEN - Command.Length, ' ');
            sb.Append(Type);
            if(Type.Length < TYPE_LEN)
                ICCellTestCommand.FillCapacityWithChar(sb, TYPE_LEN - Type.Length, ' ');
            sb.Append(Ack);
            if(Ack.Length < ACK_LEN)
                ICCellTestCommand.FillCapacityWithChar(sb, ACK_LEN - Ack.Length, ' ');
            commandByteArry = Encoding.UTF8.GetBytes(sb.ToString());
            retByteArray = GetCommandWithStxAndEtx(commandByteArry);
            return retByteArray;
        }
        /// <summary>
        /// A frame shorter than 7 bytes returns false.
        /// </summary>
        public override bool AnalyzeDataByByteArray(byte[] data)
        {
            try
            {
                int startIndex = 1; // Skip STX
                EQPType = Encoding.UTF8.GetString(data, startIndex, EQPTYPE_LEN);
                startIndex += EQPTYPE_LEN;
                Command = Encoding.UTF8.GetString(data, startIndex, COMMAND_LEN);
                startIndex += COMMAND_LEN;   
                Type = Encoding.UTF8.GetString(data, startIndex, TYPE_LEN);
                startIndex += TYPE_LEN;       
                Ack = Encoding.UTF8.GetString(data, startIndex, ACK_LEN);
                startIndex += ACK_LEN; 
                return true;
            }
            catch
            {
                return false;
            }
        }
        /// <summary>
        /// Requires exactly 6 payload bytes.
        /// </summary>
        public override bool CheckSize(byte[] data, int dataLength)
        {
            bool ret = false;
            if((dataLength - 2) == ((EQPTYPE_LEN + COMMAND_LEN + TYPE_LEN + ACK_LEN)))
                ret = true;

            return ret;
        }
        
		#endregion
	}
	#endregion

	#region ICCellDataSyncReport
    /// <summary>
    /// Synchronized cell data report: the same 36-character identity layout as the cell data
    /// report, with type 07.
    /// </summary>
    public class ICCellDataSyncReportCommand: ICCellTestCommand	
	{
		#region Field
        private const int EQPTYPE_LEN = 1;
        private const int COMMAND_LEN = 2;
        private const int TYPE_LEN = 2;
        private const int ICUNIT_LEN = 1;
        private const int PANELID_LEN = 20;
        private const int CSTSEQ_LEN = 5;
        private const int SLOT_LEN = 5;
		#endregion

		#region  Property
	    public string EQPType  { get; set; }
        public string Command { get; set; }        
        public string Type { get; set; }       
        public string ICUnit { get; set; }
        public string PanelID { get; set; }       
        public string CSTSEQ { get; set; }  
        public string Slot { get; set; } 
		#endregion
		
		#region Constructor
		/// <summary>
		/// Defaults to command 21 and type 07.
		/// </summary>
		public ICCellDataSyncReportCommand()
		{
            EQPType = string.Empty;
            Command = "21";
            Type = "07";
            ICUnit = string.Empty;
            PanelID = string.Empty;
            CSTSEQ = string.Empty;
            Slot = string.Empty;
		}
		#endregion

		#region Function
        /// <summary>
        /// Serializes with the same widths used when GetAckInByteArray reads this report.
        /// </summary>
        public override byte[] GetCommandInByteArray()
        {
            byte[] retByteArray = null;
            byte[] commandByteArry = null;
            StringBuilder sb = new StringBuilder();

            sb.Append(EQPType);
            if(EQPType.Length < EQPTYPE_LEN)
                ICCellTestCommand.FillCapacityWithChar(sb, EQPTYPE_LEN - EQPType.Length, ' ');
            sb.Append(Command);
            if(Command.Length < COMMAND_LEN)
                ICCellTestCommand.FillCapacityWithChar(sb, COMMAND_LEN - Command.Length, ' ');
            sb.Append(Type);
            if(Type.Length < TYPE_LEN)
                ICCellTestCommand.FillCapacityWithChar(sb, TYPE_LEN - Type.Length, ' ');
            sb.Append(ICUnit);
            if(ICUnit.Length < ICUNIT_LEN)
                ICCellTestCommand.FillCapacityWithChar(sb, ICUNIT_LEN - ICUnit.Length, ' ');
            sb.Append(PanelID);
            if(PanelID.Length < PANELID_LEN)
                ICCellTestCommand.FillCapacityWithChar(sb, PANELID_LEN - PanelID.Length, ' ');
            sb.Append(CSTSEQ);
            if(CSTSEQ.Length < CSTSEQ_LEN)
                ICCellTestCommand.FillCapacityWithChar(sb, CSTSEQ_LEN - CSTSEQ.Length, ' ');
            sb.Append(Slot);
            if(Slot.Length < SLOT_LEN)
                ICCellTestCommand.FillCapacityWithChar(sb, SLOT_LEN - Slot.Length, ' ');
            commandByteArry = Encoding.UTF8.GetBytes(sb.ToString());
            retByteArray = GetCommandWithStxAndEtx(commandByteArry);
            return retByteArray;
        }
        /// <summary>
        /// A frame shorter than 37 bytes returns false, with the fields read so far kept.
        /// </summary>
        public override bool AnalyzeDataByByteArray(byte[] data)
        {
            try
            {
                int startIndex = 1; // Skip STX
                EQPType = Encoding.UTF8.GetString(data, startIndex, EQPTYPE_LEN);
                startIndex += EQPTYPE_LEN;
                Command = Encoding.UTF8.GetString(data, startIndex, COMMAND_LEN);
                startIndex += COMMAND_LEN;   
                Type = Encoding.UTF8.GetString(data, startIndex, TYPE_LEN);
                startIndex += TYPE_LEN;
                ICUnit = Encoding.UTF8.GetString(data, startIndex, ICUNIT_LEN);
                startIndex += ICUNIT_LEN;
                PanelID = Encoding.UTF8.GetString(data, startIndex, PANELID_LEN);
                startIndex += PANELID_LEN;
                CSTSEQ = Encoding.UTF8.GetString(data, startIndex, CSTSEQ_LEN);
                startIndex += CSTSEQ_LEN;
                Slot = Encoding.UTF8.GetString(data, startIndex, SLOT_LEN);
                startIndex += SLOT_LEN;
                return true;
            }
            catch
            {
                return false;
            }
        }
        /// <summary>
        /// Requires exactly 36 payload bytes.
        /// </summary>
        public override bool CheckSize(byte[] data, int dataLength)
        {
            bool ret = false;
            if((dataLength - 2) == ((EQPTYPE_LEN + COMMAND_LEN + TYPE_LEN + ICUNIT_LEN + PANELID_LEN + CSTSEQ_LEN + SLOT_LEN)))
                ret = true;

            return ret;
        }

		#endregion
	}
	#endregion
	
	#region ICCellDataSyncReportAck
	/// <summary>
	/// Acknowledgement for the synchronized report: 26 characters, including the panel ID.
	/// </summary>
	public class ICCellDataSyncReportCommandAck: ICCellTestCommand	
	{
		#region Field
        private const int EQPTYPE_LEN = 1;
        private const int COMMAND_LEN = 2;
        private const int TYPE_LEN = 2;
        private const int ACK_LEN = 1;
        private const int PANELID_LEN = 20;
		#endregion

		#region  Property
	    public string EQPType  { get; set; }
        public string Command { get; set; }        
        public string Type { get; set; }       
        public string Ack { get; set; }
        public string PanelID { get; set; }   
		#endregion

		#region Constructor
		/// <summary>
		/// Constructor type is 08, which is also the value GetAckInByteArray sets.
		/// </summary>
		public ICCellDataSyncReportCommandAck()
		{
            EQPType = string.Empty;
            Command = "21";
            Type = "08";
            Ack = string.Empty;
            PanelID = string.Empty;
		}
		#endregion
		
		#region Function
        /// <summary>
        /// Serializes type, command, type code, ack and panel ID in that order.
        /// </summary>
        public override byte[] GetCommandInByteArray()
        {
            byte[] retByteArray = null;
            byte[] commandByteArry = null;
            StringBuilder sb = new StringBuilder();

            sb.Append(EQPType);
            if(EQPType.Length < EQPTYPE_LEN)
                ICCellTestCommand.FillCapacityWithChar(sb, EQPTYPE_LEN - EQPType.Length, ' ');
            sb.Append(Command);
            if(Command.Length < COMMAND_LEN)
                ICCellTestCommand.FillCapacityWithChar(sb, COMMAND_LEN - Command.Length, ' ');
            sb.Append(Type);
            if(Type.Length < TYPE_LEN)
                ICCellTestCommand.FillCapacityWithChar(sb, TYPE_LEN - Type.Length, ' ');
            sb.Append(Ack);
            if(Ack.Length < ACK_LEN)
                ICCellTestCommand.FillCapacityWithChar(sb, ACK_LEN - Ack.Length, ' ');
            sb.Append(PanelID);
            if(PanelID.Length < PANELID_LEN)
                ICCellTestCommand.FillCapacityWithChar(sb, PANELID_LEN - PanelID.Length, ' ');
            commandByteArry = Encoding.UTF8.GetBytes(sb.ToString());
            retByteArray = GetCommandWithStxAndEtx(commandByteArry);
            return retByteArray;
        }
        /// <summary>
        /// A frame shorter than 27 bytes returns false.
        /// </summary>
        public override bool AnalyzeDataByByteArray(byte[] data)
        {
            try
            {
                int startIndex = 1; // Skip STX
                EQPType = Encoding.UTF8.GetString(data, startIndex, EQPTYPE_LEN);
                startIndex += EQPTYPE_LEN;
                Command = Encoding.UTF8.GetString(data, startIndex, COMMAND_LEN);
                startIndex += COMMAND_LEN;   
                Type = Encoding.UTF8.GetString(data, startIndex, TYPE_LEN);
                startIndex += TYPE_LEN;       
                Ack = Encoding.UTF8.GetString(data, startIndex, ACK_LEN);
                startIndex += ACK_LEN; 
                PanelID = Encoding.UTF8.GetString(data, startIndex, PANELID_LEN);
                startIndex += PANELID_LEN;
                return true;
            }
            catch
            {
                return false;
            }
        }
        /// <summary>
        /// Requires exactly 1 + 2 + 2 + 1 + 20 = 26 payload bytes.
        /// </summary>
        public override bool CheckSize(byte[] data, int dataLength)
        {
            bool ret = false;
            if((dataLength - 2) == ((EQPTYPE_LEN + COMMAND_LEN + TYPE_LEN + ACK_LEN + PANELID_LEN)))
                ret = true;

            return ret;
        }
        
		#endregion
	}
	#endregion
}
