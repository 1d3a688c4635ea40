using System;
using System.IO;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;

namespace General.CSharp
{
    internal static class EzFpt
    {
        /// <summary>
        /// IPAddress.Parse throws FormatException for a string that isn't an IP address, so bad
        /// input escapes this method instead of returning false. The reply counts only when its
        /// status is Success.
        /// </summary>
        private static bool ChkByPing(string ipV4Addr, int timeout = 100)
        {
            IPAddress pingAddr = IPAddress.Parse(ipV4Addr);
            Ping pingSender = new Ping();
            PingReply reply = pingSender.Send(pingAddr, timeout);
            pingSender.Dispose();
            return (reply != null && reply.Status == IPStatus.Success);
        }
        /// <summary>
        /// BeginConnect followed by a bounded wait on its handle limits the connect attempt to
        /// timeout milliseconds, which a plain synchronous Connect cannot do.
        /// </summary>
        private static bool ChkByTcpIp(string ipV4Addr, string port, int timeout = 100)
        {
            TcpClient tcpClient = new TcpClient();
            // A port that doesn't parse falls back to 21. For example, "2121" gives 2121 and "abc"
            // gives 21.
            int portNum = int.TryParse(port, out portNum) ? portNum : 21;
            IAsyncResult ar = tcpClient.BeginConnect(ipV4Addr, portNum, null, null);
            // Success means the connect finished within the timeout and EndConnect reported no
            // error, so a refused port returns false.
            bool success = ar.AsyncWaitHandle.WaitOne(TimeSpan.FromMilliseconds(timeout));
            if (success)
            {
                try { tcpClient.EndConnect(ar); }
                catch { success = false; }
            }
            tcpClient.Close();
            return success;
        }
        /// <summary>
        /// Returns true only when the probe passes and the listing request gets a response.
        /// timeoutPing bounds the probe and timeoutReq bounds the FTP request, both in
        /// milliseconds.
        /// </summary>
        internal static bool Query(string username, string password, string ipV4Addr, string port, string path, out string errMsg, int timeoutPing = 100, int timeoutReq = 500)
        {
            //---Test FTP Server
            errMsg = null;
            // If the username or the port is empty, only the host is pinged. If both are given, a
            // TCP connect to the port is tried instead of the ping.
            if (string.IsNullOrEmpty(username) || string.IsNullOrEmpty(port))
            {
                if (!ChkByPing(ipV4Addr, timeoutPing)) { errMsg = "FTP IP Address is Error !"; return false; }
            }
            else if (!ChkByTcpIp(ipV4Addr, port, timeoutPing)) { errMsg = "FTP IP Address with Port is Error !"; return false; }

            //-----FTP Link & Return
            string portStr = (port != "") ? ":" + port : "";
            // Surrounding slashes are stripped and a single leading slash is added back. For
            // example, "/data/in/" becomes "/data/in", while "" and "/" become "".
            string pathM = path.Trim('/').Trim(); if (pathM != "") pathM = "/" + pathM;
            string fullPath = "ftp://" + ipV4Addr + portStr + pathM;
            FtpWebRequest reqFTP = (FtpWebRequest)WebRequest.Create(fullPath);
            reqFTP.KeepAlive = false;
            reqFTP.Timeout = timeoutReq;
            try
            {
                if (!string.IsNullOrEmpty(username)) reqFTP.Credentials = new NetworkCredential(username, password);
                reqFTP.Method = WebRequestMethods.Ftp.ListDirectoryDetails;
                // The listing itself is discarded. Only the fact that a response arrived without
                // an exception decides success.
                WebResponse response = reqFTP.GetResponse(); response.Close();
            }
            catch { errMsg = "FTP Query Error !"; }
            return (errMsg == null);
        }
        /// <summary>
        /// Sends the file with the STOR method through WebClient. Any exception from the transfer
        /// becomes errMsg "FTP Upload Error !".
        /// </summary>
        internal static bool Upload(string username, string password, string localFilePath, string ftpFilePath, out string errMsg)
        {
            //---Upload
            errMsg = null;
            using (WebClient Client = new WebClient())
            {
                if (!string.IsNullOrEmpty(username)) Client.Credentials = new NetworkCredential(username, password);
                try { Client.UploadFile(ftpFilePath, "STOR", localFilePath); }
                catch { errMsg = "FTP Upload Error !"; Client.Dispose(); }
            }
            return (errMsg == null);
        }
        /// <summary>
        /// Reads the whole local file into one array sized to its length, then writes it through
        /// the request stream of a binary, passive-mode upload request.
        /// </summary>
        internal static bool UploadReq(string username, string password, string localFilePath, string ftpFilePath, out string errMsg)
        {
            //---Upload Request
            errMsg = null;
            FtpWebRequest reqFTP = (FtpWebRequest)WebRequest.Create(ftpFilePath);
            try
            {
                reqFTP.Method = WebRequestMethods.Ftp.UploadFile;
                if (!string.IsNullOrEmpty(username)) reqFTP.Credentials = new NetworkCredential(username, password);
                // Requests that share this ConnectionGroupName are placed in the same connection
                // group of their service point.
                reqFTP.ConnectionGroupName = "group";
                reqFTP.UseBinary = true;
                reqFTP.UsePassive = true;
            }
            catch { errMsg = "FTP Upload Request Error !"; return false; }

            try
            {
                using (FileStream file = File.OpenRead(localFilePath))
                {
                    byte[] buff = new byte[file.Length];
                    file.Read(buff, 0, buff.Length);
                    file.Close();
                    // No response is read after writing, so success here means only that opening,
                    // writing and closing the request stream threw nothing.
                    using (Stream strm = reqFTP.GetRequestStream())
                    {
                        strm.Write(buff, 0, buff.Length);
                        strm.Flush(); strm.Close();
                    }
                }
            }
            catch { errMsg = "FTP Upload Not Completed !"; return false; }

            return (errMsg == null);
        }
        /// <summary>
        /// Uses two requests, SIZE and then the download, because an FtpWebRequest can't be reused
        /// once GetResponse has been called on it.
        /// </summary>
        internal static bool DownloadReq(string username, string password, string ftpFilePath, string localFilePath, out string errMsg)
        {
            bool retrun = false;
            errMsg = null;
            FtpWebRequest reqFTP = (FtpWebRequest)WebRequest.Create(ftpFilePath);
            int bytes = 0;
            int tByte;
            try
            {
                reqFTP.Method = "SIZE";
                if (!string.IsNullOrEmpty(username)) reqFTP.Credentials = new NetworkCredential(username, password);
                reqFTP.KeepAlive = false;
                // The SIZE reply's ContentLength is the remote file size. It becomes the target
                // length for the copy loop below.
                using (WebResponse sizeResp = reqFTP.GetResponse()) bytes = (int)sizeResp.ContentLength;

                reqFTP = (FtpWebRequest)WebRequest.Create(ftpFilePath);
                reqFTP.Method = WebRequestMethods.Ftp.DownloadFile;

                if (!string.IsNullOrEmpty(username)) reqFTP.Credentials = new NetworkCredential(username, password);
                reqFTP.UseBinary = true;
                reqFTP.UsePassive = true;
            }
            catch { errMsg = "FTP Download Request Error !"; return false; }

            int allbyte = bytes;

            // Any existing local file is deleted before the transfer. If the delete fails, the
            // method stops before sending the download request.
            FileInfo toDelete = new FileInfo(localFilePath);
            if (toDelete.Exists)
            {
                try { toDelete.Delete(); }
                catch { errMsg = "FTP Download to Local File Error !"; return false; }
            }
            FileStream outputStream = null;
            FtpWebResponse response = null;
            // Only WebException is caught here. Other exceptions, such as file I/O errors from the
            // FileStream, propagate to the caller after the finally block closes the stream.
            try
            {
                outputStream = new FileStream(localFilePath, FileMode.Create);
                response = (FtpWebResponse)reqFTP.GetResponse();
                using (Stream strm = response.GetResponseStream())
                {
                    // Copies in 5-byte chunks until the local file reaches the size reported by
                    // SIZE.
                    byte[] buffer = new byte[5];
                    // If the server closes the stream early, Read returns 0 and this loop stops.
                    while (outputStream.Length < bytes)
                    {
                        tByte = strm.Read(buffer, 0, buffer.Length);
                        if (tByte == 0) break;
                        outputStream.Write(buffer, 0, tByte);
                    }
                    outputStream.Flush();
                    // For example, if SIZE reports 1000 bytes but the stream ends after 800, the
                    // result is false while errMsg stays null.
                    retrun = (outputStream.Length == allbyte) ? true : false;
                    outputStream.Close();
                }
            }
            catch (WebException) { errMsg = "FTP Download Not Completed !"; }
            finally { if (outputStream != null) outputStream.Close(); }
            if (response != null) response.Close(); return retrun;
        }
    }
}
