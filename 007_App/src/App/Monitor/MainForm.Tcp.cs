using System;
using System.IO;
using System.Windows.Forms;
using General.CSharp;
using SocketClient;

namespace App.Monitor
{
	/// <summary>
	/// TCP remote control: "TCP Connect" shows the line host's socket client (006) with this window
	/// as its host. The client tells the window the line's commands as WM_COPYDATA texts
	/// ("SYVOTIX_Trans=...", "Syvotix_CellTest=RunTest"); the window answers with the test result.
	/// </summary>
	partial class MainForm
	{
		/// <summary>The client's own close tells the window "TcpUnChecked"; that must not close it again.</summary>
		private bool tcpClosing;

		/// <summary>
		/// Shows the socket client, made once with the station's TCP settings, or closes it (which
		/// disconnects and only hides it).
		/// </summary>
		private void SetTcpClient(bool on)
		{
			if (!on)
			{
				if (this.Client != null && this.Client.Visible && !this.tcpClosing)
				{
					this.tcpClosing = true;
					this.Client.Close();
					this.tcpClosing = false;
				}
				return;
			}
			if (this.Client == null)
			{
				this.Client = new FormSocketClient();
				DeltaTest.Controls.TestConfig s = this.Station;
				if (s != null)
				{
					if (!string.IsNullOrEmpty(s.ServerIp))
						this.Client.tbIp.Text = s.ServerIp;
					if (!string.IsNullOrEmpty(s.ServerPort))
						this.Client.txtBoxPort.Text = s.ServerPort;
					this.Client.cbLog.Checked = s.TcpLogEnable;
					this.Client.cbAutoConnect.Checked = s.TcpAutoConnectEnable;
					this.Client.cmbTcpProtVer.SelectedIndex = s.TcpProtocolVer;
					this.Client.cbFtpInis.Checked = s.TcpFtpInis;
					this.Client.tbInisFtpAddr.Text = s.TcpFtpInisIp;
					this.Client.tbInisFtpPort.Text = s.TcpFtpInisPort;
					this.Client.tbInisFtpPath.Text = s.TcpFtpInisPath;
					this.Client.tbInisFtpUsrName.Text = s.TcpFtpInisUser;
					this.Client.tbInisFtpPassWd.Text = s.TcpFtpInisPass;
					this.Client.cbFtpLog.Checked = s.TcpFtpLog;
					this.Client.tbLogFtpAddr.Text = s.TcpFtpLogIp;
					this.Client.tbLogFtpPort.Text = s.TcpFtpLogPort;
					this.Client.tbLogFtpPath.Text = s.TcpFtpLogPath;
					this.Client.tbLogFtpUsrName.Text = s.TcpFtpLogUser;
					this.Client.tbLogFtpPassWd.Text = s.TcpFtpLogPass;
				}
			}
			this.Client.MainFormWnd = this.Handle;
			this.Client.MainFormRdy = !this.IsRunning;
			this.Client.Show();
		}

		/// <summary>A WM_COPYDATA text from the socket client: the line host's command.</summary>
		private void OnCopyData(ref Message m)
		{
			string text = ((WmMsg.COPYDATASTRUCT)m.GetLParam(typeof(WmMsg.COPYDATASTRUCT))).lpData;
			if (text == "Syvotix_CellTest=" + SYVOTIX_CellTest.State.RunTest)
			{
				this.OnRunClick(this, EventArgs.Empty);
				return;
			}
			SYVOTIX_Trans.cmdTp cmd;
			if (text == null || !text.StartsWith("SYVOTIX_Trans=") || !Enum.TryParse(text.Substring(14), out cmd))
				return;
			switch (cmd)
			{
				case SYVOTIX_Trans.cmdTp.IdNum:
					this.SerialNumber = this.Client.tbId1.Text;
					break;
				case SYVOTIX_Trans.cmdTp.FgCode:
					// The client has fetched the FG code's station settings by FTP; the test sequence
					// stays the station's own.
					this.SerialNumber = this.Client.tbId1.Text;
					this.LoadSettings(Path.Combine(Path.GetTempPath(), "MP_Tool_FTP.inis"));
					this.LoadTestConfig(Path.ChangeExtension(SelsaTiaGui.Program.StationIniPath, ".xml"));
					break;
				case SYVOTIX_Trans.cmdTp.Reset:
					this.OnResetDeviceClick(this, EventArgs.Empty);
					break;
				case SYVOTIX_Trans.cmdTp.Run:
					// IXLATIX sends no IdNum notice: the QR code the client holds names the panel.
					if (this.Client.cmbTcpProtVer.SelectedIndex == 2)
						this.SerialNumber = this.Client.tbId1.Text;
					this.OnRunClick(this, EventArgs.Empty);
					break;
				case SYVOTIX_Trans.cmdTp.Close:
					this.Close();
					break;
				case SYVOTIX_Trans.cmdTp.TcpUnChecked:
					this.tcpClosing = true;
					this.DebugOption.Checked = false;
					this.tcpClosing = false;
					break;
				case SYVOTIX_Trans.cmdTp.TcpIpSave:
					this.SaveTcpSettings();
					break;
			}
		}

		/// <summary>The client's connection and FTP settings go to the station INI.</summary>
		private void SaveTcpSettings()
		{
			DeltaTest.Controls.TestConfig s = this.Station ?? new DeltaTest.Controls.TestConfig(SelsaTiaGui.Program.StationIniPath, Application.StartupPath);
			s.TcpEnable = this.DebugOption.Checked;
			s.ServerIp = this.Client.tbIp.Text;
			s.ServerPort = this.Client.txtBoxPort.Text;
			s.TcpLogEnable = this.Client.cbLog.Checked;
			s.TcpAutoConnectEnable = this.Client.cbAutoConnect.Checked;
			s.TcpProtocolVer = this.Client.cmbTcpProtVer.SelectedIndex;
			s.TcpFtpInis = this.Client.cbFtpInis.Checked;
			s.TcpFtpInisIp = this.Client.tbInisFtpAddr.Text;
			s.TcpFtpInisPort = this.Client.tbInisFtpPort.Text;
			s.TcpFtpInisPath = this.Client.tbInisFtpPath.Text;
			s.TcpFtpInisUser = this.Client.tbInisFtpUsrName.Text;
			s.TcpFtpInisPass = this.Client.tbInisFtpPassWd.Text;
			s.TcpFtpLog = this.Client.cbFtpLog.Checked;
			s.TcpFtpLogIp = this.Client.tbLogFtpAddr.Text;
			s.TcpFtpLogPort = this.Client.tbLogFtpPort.Text;
			s.TcpFtpLogPath = this.Client.tbLogFtpPath.Text;
			s.TcpFtpLogUser = this.Client.tbLogFtpUsrName.Text;
			s.TcpFtpLogPass = this.Client.tbLogFtpPassWd.Text;
			s.SaveTcpSettings();
			this.Station = s;
		}

		/// <summary>
		/// The end of a run: with TCP on, the result goes back to the line host in the client's
		/// protocol (a text ICTPRTR report or the IXLATIX status) and the window is ready for the
		/// next command.
		/// </summary>
		internal void OnRunFinished(bool passed)
		{
			if (this.Client == null || !this.DebugOption.Checked)
				return;
			switch (this.Client.cmbTcpProtVer.SelectedIndex)
			{
				case 2:
					this.Client.status = passed ? "PASS" : "FAIL";
					break;
				case 3:
					// CellTest: the result needs the grading criteria and the open / short defect
					// points, which this window does not hold (see the README).
					break;
				default:
					this.Client.rtbTxMsg.Text = "ICTPRTR,C,,," + this.Client.tbName1.Text + "," + this.Client.tbName2.Text + "," + (passed ? "0" : "1");
					this.Client.ThdTcpSndMsg();
					break;
			}
			this.Client.MainFormRdy = true;
		}
	}
}
