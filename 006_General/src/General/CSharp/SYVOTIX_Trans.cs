/*
 * Parses and answers comma-separated text commands exchanged between a server role and a client
 * role. ServerResps and ClientResps both pass the line to Response with their role names. Response
 * splits and trims the fields, switches on the first one, and returns the reply to send, or null
 * when no reply is due. On every call it rewrites DispMsg, and depending on the command it also
 * updates the IDs, FgCode, CmdType, the run flags and the NG-ack counter, so one instance keeps
 * state across messages.
 */
using System;
using System.Linq;

namespace General.CSharp
{
    public class SYVOTIX_Trans
    {
        /// <summary>
        /// Command Name : ICTPC = Server Query Client, ICTPNR = Read Client ID, ICTPONOFF = Run Client Test,
        /// ICTPRTR=Client Report Result, ICTPRONOFF=Client Report Run Status, ICTPEVENT = Client Report Event,
        /// ICTPEVENTON = Server Event Reply to Client
        /// </summary>
        public enum cmdTp { None, IdNum, FgCode, IniBin, Reset, Run, TcpUnChecked, TcpIpSave, Close }

        /// <summary>
        /// Name1 and Name2 go out in client replies. Id1, Id2, FgCode and CmdType are filled from
        /// server ICTPNR messages. DispMsg is overwritten on every call.
        /// </summary>
        internal string Name1 = "", Name2 = "", FgCode = "", DispMsg = "", ProtocolVer = "", Id1 = "", Id2 = "";
        internal cmdTp CmdType = cmdTp.None;
        /// <summary>
        /// Reset to "0" at the start of each message. It becomes "1" only when ON is requested
        /// while MainFormRdy is false.
        /// </summary>
        private string Ack = "0";

        //-----SYVOTIX_Trans Flags
        internal bool MainFormRdy = false;
        /// <summary>
        /// MainFormRun and MainFormRst are only ever set to true by ICTPONOFF here; this class
        /// never clears them.
        /// </summary>
        internal bool MainFormRun = false;
        internal bool MainFormRst = false;
        internal bool MainFromClose = false;
        /// <summary>
        /// Counts consecutive ICTPC NG acks. An OK ack resets it to 0.
        /// </summary>
        internal int SyvotixAckNgCnt = 0;

        //-----Internal work method
        private string Response(string inStr, string from, string to)
        {
            // Every field is trimmed, so "ICTPC , S ,," splits into "ICTPC", "S", "" and "".
            string[] sAry = inStr.Split(',').Select(s => s.Trim()).ToArray();
            // At least four fields are required. For example, "ICTPC,S," has only three, so it is
            // rejected with a null reply.
            if (sAry.Length < 4) { DispMsg = "Command Error"; return null; }
            // Rebuilds the line from the trimmed fields so the Contains patterns below match
            // regardless of spaces around the commas.
            string rec = sAry.Aggregate("", (init, s) => init + "," + s).TrimStart(',');
            string cmd = sAry[0]; DispMsg = cmd + " Command"; Ack = "0";
            // Field 6 carries the argument, such as ON/OFF or a result code. It is "" when the
            // line has fewer than seven fields.
            string arg = (sAry.Length > 6) ? sAry[6] : "";
            switch (cmd)
            {
                case "ICTPC": //-----(1-0) Handshake -----
                    // The first letter of the role name picks "S" or "C". An empty third field
                    // marks a query, while "0" or "1" marks an ack. For example,
                    // ServerResps("ICTPC,S,,") sets "Server Queried Client" and replies
                    // "ICTPC,C,0,".
                    if (rec.Contains(cmd + "," + from.Substring(0, 1) + ",,"))
                    {
                        DispMsg = from + " Queried " + to;
                        return cmd + "," + to.Substring(0, 1) + "," + Ack + ",";
                    }
                    else if (rec.Contains(cmd + "," + from.Substring(0, 1) + ",0,"))
                    { DispMsg = from + " Acked OK"; SyvotixAckNgCnt = 0; }
                    else if (rec.Contains(cmd + "," + from.Substring(0, 1) + ",1,")) { DispMsg = from + " Acked NG"; SyvotixAckNgCnt++; }
                    else DispMsg = cmd + " Data Error";
                    return null;
                case "ICTPNR": //-----(1-1) Read ID -----
                    // Unlike ICTPC, this case and the ones after it hard-code "S" and "C", so they
                    // behave the same whichever entry point is called.
                    if (rec.Contains(cmd + ",S,,"))
                    {
                        DispMsg = "Server send ID";
                        Id1 = (sAry.Length > 4) ? sAry[4] : ""; Id2 = (sAry.Length > 5) ? sAry[5] : "";
                        CmdType = cmdTp.IdNum;
                        string outText = "";
                        // If ProtocolVer is empty or contains "B3", the reply carries no names,
                        // e.g. "ICTPNR,C,0,". Otherwise a non-empty field 3 becomes FgCode and the
                        // reply is "ICTPNR,C,0,,FG,Name2".
                        if (ProtocolVer.Trim() != "" && !(ProtocolVer.Contains("B3")))
                        {
                            if (sAry.Length > 3 && sAry[3].Trim() != "")
                            {
                                CmdType = cmdTp.FgCode;
                                FgCode = sAry[3];
                                outText = "," + FgCode + "," + Name2;
                            }
                            else outText = "," + Name1 + "," + Name2;
                        }
                        return cmd + ",C," + Ack + "," + outText;
                    }
                    else if (rec.Contains(cmd + ",C,0,")) DispMsg = "Client Acked OK";
                    else if (rec.Contains(cmd + ",C,1,")) DispMsg = "Client Acked NG";
                    else DispMsg = cmd + " Data Error";
                    return null;
                case "ICTPONOFF": //-----(1-2) Run On/Off -----
                    if (rec.Contains(cmd + ",S,,"))
                    {
                        if (arg == "ON")
                        {
                            DispMsg = "Server REQ ON";
                            // If the form isn't ready, no run is flagged and the reply carries a
                            // refusal, e.g. "ICTPONOFF,C,1,,Name1,Name2".
                            if (MainFormRdy) MainFormRun = true;
                            else Ack = "1";
                        }
                        else if (arg == "OFF") { DispMsg = "Server REQ OFF"; MainFormRst = true; }
                        else { DispMsg = cmd + " Data Error"; return null; }
                        return cmd + ",C," + Ack + ",," + Name1 + "," + Name2;
                    }
                    else if (rec.Contains(cmd + ",C,0,")) DispMsg = "Client Acked OK";
                    else if (rec.Contains(cmd + ",C,1,")) DispMsg = "Client Acked NG";
                    else DispMsg = cmd + " Data Error";
                    return null;
                //-----(2-0) Client Reports ------
                case "ICTPRTR":case "ICTPRONOFF": case "ICTPEVENT": //-----(2-1) Report TestResult or RunStart/End or Sync Start/End
                    // The three client report types share one ack format. An unknown argument
                    // returns null, so no ack is sent.
                    if (rec.Contains(cmd + ",C,,"))
                    {
                        switch(cmd)
                        {
                            case "ICTPRTR":
                                switch (arg)
                                {
                                    case "0":DispMsg = "Test PASS";break;
                                    case "1":DispMsg = "Test FAIL";break;
                                    case "2":DispMsg = "Not Ready";break;
                                    case "3":DispMsg = "No Monitor";break;
                                    case "4":DispMsg = "One Open";break;
                                    default:DispMsg = cmd + " Result Error";return null;
                                }
                                break;
                            case "ICTPRONOFF":
                                switch (arg)
                                {
                                    case "ON":DispMsg = "Run Start";break;
                                    case "OFF":DispMsg = "Run End";break;
                                    default:DispMsg = cmd + " Data Error";return null;
                                }
                                break;
                            case "ICTPEVENT":
                                switch (arg)
                                {
                                    case "0":DispMsg = "Sync Start";break;
                                    case "1":DispMsg = "Sync End";break;
                                    default:DispMsg = cmd + " Data Error";return null;
                                }
                                break;
                            default:DispMsg = cmd + " Command Error";return null;
                        }
                        return cmd + ",S," + Ack + ",";//---Server No Reply Data
                    }
                    else if (rec.Contains(cmd + ",S,0,")) DispMsg = "Server Acked OK";
                    else if (rec.Contains(cmd + ",S,1,")) DispMsg = "Server Acked NG";
                    else DispMsg = cmd + " Data Error";
                    return null;
                case "ICTPEVENTON": //-----(2-2) Server Reply Sync Start/End -----
                    // This pattern needs field 3 empty as well. Unlike the reports above, an
                    // unknown argument still gets an ack reply.
                    if (rec.Contains(cmd + ",S,,,"))
                    {
                        switch (arg)
                        {
                            case "0": DispMsg = "Event Start"; break;
                            case "1": DispMsg = "Event NG"; break;
                            default: DispMsg = cmd + " Data Error"; break;
                        }
                        return cmd + ",C," + Ack + ",";//---Client No Reply Data
                    }
                    else if (rec.Contains(cmd + ",C,0,")) DispMsg = "Client Acked OK";
                    else if (rec.Contains(cmd + ",C,1,")) DispMsg = "Client Acked NG";
                    else DispMsg = cmd + " Data Error";
                    return null;
                default: DispMsg = cmd + " : Command Error"; return null;
            }
        }

        private string ResponseChk(string inStr, string from, string to)
        {
            string outText = Response(inStr, from, to);
            return outText;
        }

        //-----External API
        internal string ServerResps(string inStr) { return ResponseChk(inStr, "Server", "Client"); }
        /// <summary>
        /// The role names supply both the first letter used in the ICTPC patterns and the words
        /// shown in DispMsg.
        /// </summary>
        internal string ClientResps(string inStr) { return ResponseChk(inStr, "Client", "Server"); }
    }
}
