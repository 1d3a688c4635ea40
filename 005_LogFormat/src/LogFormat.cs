/*
 * Turns tester result text into caret-delimited panel log records and picks one overall result for
 * a panel. ContentToPnl runs once per result line. It appends column names to the running info
 * string, values to the data string and numbered rows to the defect string, and passes the defect
 * count forward through its in/out parameters. LogTitle takes those accumulated strings and the
 * count, then prepends header lines and the panel-summary fields. ResultOfPNL holds one status per
 * check category, all starting at Normal, and maps them by fixed priority to a single result
 * string, appending each judgement to a text log.
 */
using System;
using System.Net;

namespace LogFormat
{
    public static class LogPnl
    {
        /// <summary>
        /// Returns the first address of the local host name whose text has no colon, so IPv6 forms
        /// are skipped and a dotted IPv4 string comes back; returns an empty string when no such
        /// address exists.
        /// </summary>
        private static string GetIp() // return localhost ip
        {
            string hostName = Dns.GetHostName();
            IPAddress[] ipAdress = Dns.GetHostAddresses(hostName);
            foreach (IPAddress address in ipAdress)
            {
                string ip = address.ToString();
                if (ip.Contains(":"))
                    continue;
                return ip;
            }
            return "";
        }

        //! Log파일 제목 만들기
        public static void LogTitle(string filename, string content, string pnlId, string fwId, string xmlId, int x1, int xn, int y1, int yn,
            int dftCnt, string iInf, string iData, string iDft, out string oInf, out string oData, out string oDft, string pnlResult = "NG")
        {

            oInf = iInf;
            oData = iData;
            oDft = iDft;

            // This marker sets TEST_COMPLETED to NO; any other content gives YES.
            bool isNoItem = content.Contains("No items are tested. <<");

            // An empty panel id becomes "***", the same placeholder ContentToPnl writes for
            // missing values, so the field is never blank.
            if (pnlId == "") pnlId = "***";
            string ip = GetIp();

            // Lot dat 생성
            oInf = "PNL_INF^FIELD_COUNT^IP_ADDR^PANEL_ID^DATE_TIME^TEST_RESULT^TEST_COMPLETED^FW_ID^XMLS_ID^CS_RANGE^CD_RANGE^DEFECT_QTY" + oInf + "\r\n"; // add Header line
            // Counts the carets, which is the number of fields after the leading tag; the fixed
            // header alone has 11, and iInf "^A^B" makes it 13.
            int cnt = oInf.Split('^').Length - 1; // set count
            // The last 13 characters of the file name fill DATE_TIME; shorter names are used
            // whole.
            string fileN = filename.Length > 13 ? filename.Substring(filename.Length - 13) : filename;

            // Fields follow the header order: CS_RANGE is written as x1_xn and CD_RANGE as y1_yn,
            // so x1=0 and xn=31 give "0_31".
            string pnlInfo = (string.Format("PNL_DAT^{0}^{1}^{2}^{3}^{4}", cnt, ip, pnlId, fileN, pnlResult))
                + "^" + (isNoItem ? "NO" : "YES")
                + "^" + (fwId.Replace(" ", "_").ToUpper())
                + string.Format("^{0}^{1}_{2}^{3}_{4}^{5}", xmlId.ToUpper(), x1, xn, y1, yn, dftCnt);

            oData = pnlInfo + oData + "\r\n"; // add Header line
            oData = oData.Trim().Replace("[", "").Replace("]", "").Replace(".", "_").ToUpper();
            oData = oData.Trim().Replace(";", "_").Replace("~", "_").Replace("%", "PC").ToUpper();
            oData = oData + "\r\n";

            // The defect rows in iDft are already numbered by ContentToPnl; only the header line
            // is added here.
            oDft = "DFT_INF^FIELD_COUNT^DEFECT_NO^DEFECT_NAME^DEFECT_DATA\r\n" + oDft;  // add Header line
        }

        /// <summary>
        /// Parses one result line after "&gt;&gt; ". Example: "&gt;&gt; Raw Data (Min:10; Max:200),
        /// PASS" appends "^RAW_DATA^RAW_DATA_MIN^RAW_DATA_MAX" to oInf and "^PASS^10^200" to oData.
        /// The name comes before its section keys and the result before the section values, so
        /// columns and values stay aligned.
        /// </summary>
        public static void ContentToPnl(string content, int iDftCnt, string iInf, string iData, string iDft, out int oDftCnt, out string oInf, out string oData, out string oDft)
        {
            oInf = iInf;
            oData = iData;
            oDft = iDft;

            oDftCnt = iDftCnt;
            // Content without ">> " leaves every output equal to its input.
            int i1 = content.IndexOf(">> ");
            if (i1 >= 0)
            {
                i1 += 3;
                int i2 = content.IndexOf("Update Wif", i1);
                // The name ends at "Update Wif" when present, otherwise at the first "(" after the
                // name start.
                int i3 = i2 < 0 ? content.IndexOf("(", i1) : i2;
                // The result comma is searched from the start of the name, from the "(" or from 12
                // characters past "Update Wif" (the length of "Update Wif, "), clamped to the
                // content length.
                int i4 = content.IndexOf(",", i3 < 0 ? i1 : i2 < 0 ? i3 : Math.Min(i2 + "Update Wif, ".Length, content.Length), StringComparison.OrdinalIgnoreCase);
                // Uses the name end if it lies after the start, else the comma; if neither does,
                // the name is empty and the method returns without adding anything.
                string name = content.Substring(i1, (i3 > i1 ? i3 : i4 > i1 ? i4 : i1) - i1).Trim();
                name = name.Replace(".", "").Replace(",", "").Replace(" ", "_").ToUpper();

                name = name.Trim().Replace("[", "").Replace("]", "").ToUpper();
                name = name.Trim().Replace(";", "_").Replace("~", "_").Replace("%", "PC").ToUpper();

                if (name != "")
                {
                    oInf = oInf + "^" + name;

                    // A result value is appended to oData only when a comma follows the name.
                    if (i4 > i1)
                    {
                        i4++;
                        string result = content.Substring(i4).Trim();
                        // BYPASS is tested before PASS because the text "BYPASS" also contains
                        // "PASS".
                        if (result.ToUpper().Contains("BYPASS"))
                            oData = oData + "^" + "BYPASS";
                        else if (result.ToUpper().Contains("PASS"))
                            oData = oData + "^" + "PASS";
                        else
                        {
                            oData = oData + "^" + "FAIL";

                            // For a failure, the defect list is the text after the first colon
                            // past the comma, up to the next "(" or the end.
                            int i5 = content.IndexOf(":", i4);
                            if (i5 > i4)
                            {
                                i5++;
                                int i6 = content.IndexOf("(", i5);
                                string str2 = i6 > i5 ? content.Substring(i5, i6 - i5) : content.Substring(i5);
                                if (str2.Contains("[CS;CD]:"))
                                    str2 = str2.Replace("[CS;CD]:", "");
                                string[] array2 = str2.Split(',');

                                foreach(string sdata in array2)
                                {
                                    oDftCnt++;
                                    // Each comma-separated item becomes one numbered defect row; "
                                    // 1 ~ 2" becomes "1_2", and "4 5" becomes "4***5".
                                    string data1 = sdata.Trim().Replace(" ~ ", "~").Replace(" ", "***").ToUpper();
                                    
                                    //[ ] 특수문자 제거
                                    string indata = data1.Trim().Replace(";", "_").Replace("~", "_").Replace("%", "PC").ToUpper();
                                    indata = indata.Trim().Replace("[", "").Replace("]", "").ToUpper();
                                    oDft += string.Format("DFT_DAT^4^{0}^{1}^{2}\r\n", oDftCnt, name, indata);
                                }
                            }
                            else
                            {
                                // A failure with no colon still counts as one defect, with "***"
                                // as its data.
                                oDftCnt++;
                                oDft += string.Format("DFT_DAT^4^{0}^{1}^***\r\n", oDftCnt, name);
                            }
                        }
                    }
                }
                else
                    return;

                // Sections are read only when the name ended at a marker (the "(" or "Update
                // Wif"), starting one character past it and running up to the next ")".
                if (i3 > i1)   //v_Sec
                {
                    i3++;
                    int i2b = content.IndexOf(")", i3);
                    if (i2b > i3)
                    {
                        // Sections are split on ';' and each "key:value" pair adds a NAME_KEY
                        // column.
                        string[] array1 = content.Substring(i3, i2b - i3).Split(';');
                        foreach(string data in array1)
                        {
                            string[] array2 = data.Split(':');
                            string dat1 = array2[0].Trim().Replace(" ~ ", "~").Replace(".", "").Replace(" ", "_").ToUpper();
                            oInf = oInf + "^" + name + "_" + dat1;
                            // A section with no colon writes "***" so that oInf and oData keep the
                            // same number of fields.
                            oData = oData + (array2.Length > 1 ? "^" + array2[1].Trim().Replace(" ~ ", "~").Replace(" ", "_").ToUpper() : "^***");
                        }
                    }
                }
            }
        }
    }

    //! 3100 변환
    public class ResultOfPNL
    {
        public Open ResultOfOpen { get; set; }
        public Short ResultOfShort { get; set; }
        public CheckFailure ResultOfCheckFailure { get; set; }
        public ConnectionFailure ResultOfConnectionFailure { get; set; }
        public FWCheck ResultOfFWCheck { get; set; }
        public AdcCheck ResultOfAdcCheck { get; set; }
        public ClnImgCheck ResultOfClnImgCheck { get; set; }
        public PanelIDCheck ResultOfPanelIDCheck { get; set; }
        public L2LCheck ResultOfL2LCheck { get; set; }
        public BaselineCheck ResultOfBaselineCheck { get; set; }
        public DrawCheck ResultOfDrawCheck { get; set; }
        public MaskCheck ResultOfMaskCheck { get; set; }
        public enum Open
        {
            Normal, //정상
            ManyOpen, //과검
            OneOpen, //미검
        }
        public enum Short
        {
            Normal, //정상
            Short, //Short검출
        }
        public enum CheckFailure
        {
            Normal,  //정상
            Abnormal, //CheckResult Fail	    
        }
        public enum ConnectionFailure
        {
            Normal,  //정상
            Abnormal,    //CheckResult Fail
            INTAbnormal, //검사진행시 INT 에러발생	    
        }
        public enum FWCheck
        {
            Normal, //정상
            Abnormal, //FW_FAIL
        }
        public enum AdcCheck
        {
            Normal, //정상
            Abnormal, //adc값 불량
            Zero, //nominal 0
        }

        public enum ClnImgCheck
        {
            Normal, //정상
            Abnormal,//Cln Img Set, 잔사 검출 불량
            Exist,// Cln Img Exist Check 불량
        }
        public enum PanelIDCheck
        {
            Normal,
            Abnormal,
        }
        public enum L2LCheck
        {
            Normal,
            CDAbormal,
            CSAbormal,
            DIFFAbnormal
        }

        public enum BaselineCheck
        {
            Normal,
            BLAbnormal,
            AQAbnormal,
            CLN_ERASE,
            CLN_EMPTY
        }
        
        public enum DrawCheck
        {
            Normal,
            DrawAbnormal,
            TwoFingerAbnormal,
            EVAbnormal,
            TouchAbnormal,
        }
        public enum MaskCheck
        {
            Normal,
            Set,
            LocalMin,
            Remove
        }
        /// <summary>
        /// Every category starts at Normal, so a new instance judges "GOOD" until a check sets a
        /// failure.
        /// </summary>
        public ResultOfPNL()
        {
            ResultOfOpen = Open.Normal;
            ResultOfShort = Short.Normal;
            ResultOfCheckFailure = CheckFailure.Normal;
            ResultOfConnectionFailure = ConnectionFailure.Normal;
            ResultOfFWCheck = FWCheck.Normal;
            ResultOfAdcCheck = AdcCheck.Normal;
            ResultOfClnImgCheck = ClnImgCheck.Normal;
            ResultOfPanelIDCheck = PanelIDCheck.Normal;
            ResultOfL2LCheck = L2LCheck.Normal;
            ResultOfBaselineCheck = BaselineCheck.Normal;
            ResultOfDrawCheck = DrawCheck.Normal;
            ResultOfMaskCheck = MaskCheck.Normal;
        }

        /// <summary>
        /// Logs the full status set, picks one result by fixed priority (firmware, open/short, ADC,
        /// clean image, baseline, panel ID, L2L, mask, draw, connection, check failure), then logs
        /// the panel id with the chosen result.
        /// </summary>
        public string JudgeTestResultOfPNL(string panel_id)
        {
            // Stays in place only if a property holds a value outside its enum's declared members,
            // because every declared non-Normal value has a branch below.
            string resultPnl = "CHECK FAILURE";//0

            // Statuses are logged in property order, comma-separated, after a time of day.
            string mesg = DateTime.Now.ToString("HH:mm:ss.ff") + " " +  ResultOfOpen.ToString() + "," +
                        ResultOfShort.ToString() + "," + 
                        ResultOfCheckFailure.ToString() + "," +
                        ResultOfConnectionFailure.ToString() + "," +
                        ResultOfFWCheck.ToString() + "," +
                        ResultOfAdcCheck.ToString() + "," +
                        ResultOfClnImgCheck.ToString() + "," +
                        ResultOfPanelIDCheck.ToString() + "," +
                        ResultOfL2LCheck.ToString() + "," +
                        ResultOfBaselineCheck.ToString() + "," +
                        ResultOfDrawCheck.ToString() + "," +
                        ResultOfMaskCheck.ToString();

             PnlLogFunction(mesg, "LogPNL.txt");

            if ((ResultOfOpen == Open.Normal) && (ResultOfShort == Short.Normal) && (ResultOfCheckFailure == CheckFailure.Normal) && (ResultOfConnectionFailure == ConnectionFailure.Normal) && (ResultOfFWCheck == FWCheck.Normal) && (ResultOfAdcCheck == AdcCheck.Normal) && (ResultOfClnImgCheck == ClnImgCheck.Normal) && (ResultOfPanelIDCheck == PanelIDCheck.Normal) && (ResultOfL2LCheck == L2LCheck.Normal) && (ResultOfBaselineCheck == BaselineCheck.Normal) && (ResultOfDrawCheck == DrawCheck.Normal) && (ResultOfMaskCheck == MaskCheck.Normal))
            {
                resultPnl = "GOOD";//1000 : 정상
            }
            else if (ResultOfFWCheck != FWCheck.Normal)
            {
                // A firmware failure outranks every other category, so an open or short on the
                // same panel is not reported.
                resultPnl = "FW_FAIL";//2
            }
            else if (ResultOfShort != Short.Normal || ResultOfOpen != Open.Normal)
            {
                // Short together with either open kind gives OPEN_SHORT; an open alone is split by
                // its kind.
                if ((ResultOfShort == Short.Short) && (ResultOfOpen != Open.Normal))
                    resultPnl = "OPEN_SHORT";//9
                else if ((ResultOfShort == Short.Short) && (ResultOfOpen == Open.Normal))
                    resultPnl = "SHORT";//3
                else if ((ResultOfOpen == Open.OneOpen) && (ResultOfShort == Short.Normal))
                    resultPnl = "ONE_OPEN";//1
                else if ((ResultOfOpen == Open.ManyOpen) && (ResultOfShort == Short.Normal))
                    resultPnl = "OPEN";//4
            }
            else if (ResultOfAdcCheck != AdcCheck.Normal)
            {
                if (ResultOfAdcCheck == AdcCheck.Abnormal) //ADC 값 불량
                    resultPnl = "ADC_FAIL";//5
                else if (ResultOfAdcCheck == AdcCheck.Zero) //ADC 0
                    resultPnl = "ADC_ZERO";//28
            }
            else if (ResultOfClnImgCheck != ClnImgCheck.Normal)
            {
                if (ResultOfClnImgCheck == ClnImgCheck.Abnormal)   // CLN FAIL
                    resultPnl = "CLN_FAIL";//6
                else if (ResultOfClnImgCheck == ClnImgCheck.Exist) // CLN 이미지 잔존
                    resultPnl = "CLN_EXIST";//16
            }
            else if (ResultOfBaselineCheck != BaselineCheck.Normal)
            {
                if (ResultOfBaselineCheck == BaselineCheck.BLAbnormal)    //BSLN FAIL
                    resultPnl = "BSLN_FAIL";//7
                else if (ResultOfBaselineCheck == BaselineCheck.AQAbnormal) // AQ MODE 권고 본딩
                    resultPnl = "AQ_FAIL";//17
                else if (ResultOfBaselineCheck == BaselineCheck.CLN_ERASE) // 잔사 제거
                    resultPnl = "CLN_ERS";//18
                else if (ResultOfBaselineCheck == BaselineCheck.CLN_EMPTY) // 잔사 없음
                    resultPnl = "NO_CLN";//19
            }
            else if (ResultOfPanelIDCheck == PanelIDCheck.Abnormal)       //ID FAIL
                resultPnl = "ID_FAIL";//8
            else if (ResultOfL2LCheck != L2LCheck.Normal)
            {
                if (ResultOfL2LCheck == L2LCheck.CDAbormal)
                    resultPnl = "CDL2L";//10
                else if (ResultOfL2LCheck == L2LCheck.CSAbormal)
                    resultPnl = "CSL2L";//11
                else if (ResultOfL2LCheck == L2LCheck.DIFFAbnormal)
                    resultPnl = "DIFF_FAIL";//12
            }
            else if (ResultOfMaskCheck != MaskCheck.Normal)
            {
                if(ResultOfMaskCheck == MaskCheck.Set)
                    resultPnl = "SET_FAIL";//13
                else if(ResultOfMaskCheck == MaskCheck.LocalMin)
                    resultPnl = "LOCAL_MIN";//14
                else if(ResultOfMaskCheck == MaskCheck.Remove)
                    resultPnl = "RM_FAIL";//15
            }
            else if (ResultOfDrawCheck != DrawCheck.Normal)
            {
                if (ResultOfDrawCheck == DrawCheck.DrawAbnormal)
                    resultPnl = "DRAW_FAIL";//23
                else if (ResultOfDrawCheck == DrawCheck.TwoFingerAbnormal)
                    resultPnl = "2FGR_FAIL";//24
                else if (ResultOfDrawCheck == DrawCheck.EVAbnormal)
                    resultPnl = "EVM_FAIL";//25
                else if (ResultOfDrawCheck == DrawCheck.TouchAbnormal)
                    resultPnl = "TCH_FAIL";//26
            }
            else if (ResultOfConnectionFailure != ConnectionFailure.Normal)
            {
                // These are two separate checks rather than an else-if chain, but only one can
                // match because the property holds a single value.
                if (ResultOfConnectionFailure == ConnectionFailure.Abnormal)        //Connection FAIL
                    resultPnl = "CONNECTION_FAILURE";//20
                if (ResultOfConnectionFailure == ConnectionFailure.INTAbnormal)     //INT FAIL
                    resultPnl = "PIN_FAIL";//29
            }
            else if (ResultOfCheckFailure != CheckFailure.Normal)
            {
                if (ResultOfCheckFailure == CheckFailure.Abnormal)
                    resultPnl = "CHECK_FAILURE";//21
            }

            // The second log line ties the chosen result to the panel id passed in.
            mesg = DateTime.Now.ToString("HH:mm:ss.ff") + " p : " + panel_id + " r : " + resultPnl;
            PnlLogFunction(mesg, "LogPNL.txt");

            return resultPnl;
        }

        /// <summary>
        /// Appends one line to the file, resolved against the current directory; any exception is
        /// swallowed, so a logging failure never changes the returned result.
        /// </summary>
        private static void PnlLogFunction(string contents, string filename = "LogPNL.txt")
        {
            try
            {
                using (System.IO.StreamWriter file = System.IO.File.AppendText(filename))
                {
                    file.Write(contents + "\r\n");
                }
            }
            catch
            { }
        }
    }
}
