/*
 * Shows a borderless, draggable window that flashes one of two embedded firmware packages and
 * reports the outcome. Each update button writes its zip resource to a temp file, extracts it into
 * a fresh temp folder, launches the packaged tool, then polls the PASS and FAIL folders beside the
 * tool for result files. The update path then kills the tool, deletes the temp files and switches
 * to a success or failure page. Six dictionaries, filled once at load, map each button and the
 * close picture box to their normal, hover and pressed images, which the shared mouse handlers
 * look up by sender. Everything runs on the UI thread, and most methods swallow their exceptions.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.IO.Compression;
using System.Threading;
using System.Windows.Forms;

namespace ID2456FirmwareUpdateTool
{
    public partial class Main : Form
    {
        #region Member valuables and constant
        /// <summary>
        /// Both folder names start and end with a backslash. The start joins them to the bare temp
        /// folder path; the end lets the tool name follow, and CheckSuccessOrFail relies on it when
        /// it appends PASS and FAIL.
        /// </summary>
        private const string OLD_FW_FOLDER_NAME = "\\Syvomex_ID2456_TD2456_23.8inch_MP_20220414A\\";
        private const string NEW_FW_FOLDER_NAME = "\\Syvomex_ID2456_TD2456_23.8inch_forpen_2022414A\\";

        /// <summary>
        /// Kept without an extension, as Process.GetProcessesByName expects in KillProcess;
        /// EXE_APP_NAME is the file name that gets launched.
        /// </summary>
        private const string APP_NAME = "WDT_MP_Tool";
        private const string EXE_APP_NAME = APP_NAME + ".exe";

        private const string DESCRITPION_TEXT_MAIN = "ID2456 Firmware Update Tool for ACP501";
        private const string DESCRITPION_TEXT_UPDATED_SUCCESS = "Success!";
        private const string DESCRITPION_TEXT_UPDATED_FAILED = "Error!";

        private const string DETAIL_TEXT_UPDATED_SUCCESS = "Thank you for updating firmware";
        private const string DETAIL_TEXT_UPDATED_FAILED = "Please check connection";

        /// <summary>
        /// Values are in milliseconds: a fixed 10 s wait after launching the tool, then
        /// FLASH_CHECK_TIME / 1000 = 20 one-second result checks in Update_OldFW.
        /// </summary>
        private const int FLASH_DELAY_TIME = 1000 * 10;
        private const int FLASH_CHECK_TIME = 1000 * 20;

        /// <summary>
        /// Used as the form's TransparencyKey, so pixels painted in exactly this color show
        /// through. It differs from pure white (255,255,255), so white areas stay opaque.
        /// </summary>
        private Color MAIN_TRANSPARENT_COLOR = Color.FromArgb(255, 254, 255, 254);

        /// <summary>
        /// Solid gray painted behind labels and buttons, and used for the flat-button hover and
        /// press colors, replacing the designer's Transparent.
        /// </summary>
        private Color MAIN_BACKGROUND_COLOR = Color.FromArgb(255, 228, 228, 228);

        /// <summary>
        /// Filled once by InitPictureBoxImages. The mouse handlers index these by sender; a control
        /// with no entry throws KeyNotFoundException, which the handler's catch swallows, so the
        /// image stays as it was.
        /// </summary>
        private Dictionary<Button, Image> DICT_BTNIMG_NORMAL = new Dictionary<Button, Image>();
        private Dictionary<Button, Image> DICT_BTNIMG_HOVER = new Dictionary<Button, Image>();
        private Dictionary<Button, Image> DICT_BTNIMG_PRESSED = new Dictionary<Button, Image>();

        private Dictionary<PictureBox, Image> DICT_PICBOXIMG_NORMAL = new Dictionary<PictureBox, Image>();
        private Dictionary<PictureBox, Image> DICT_PICBOXIMG_HOVER = new Dictionary<PictureBox, Image>();
        private Dictionary<PictureBox, Image> DICT_PICBOXIMG_PRESSED = new Dictionary<PictureBox, Image>();

        /// <summary>
        /// Set on the first MouseDown over the background or a description label, and cleared on
        /// MouseUp. It keeps a second MouseDown from resetting the grab offset mid-drag.
        /// </summary>
        private volatile bool m_bSatrtMoving;
        /// <summary>
        /// Offset added to the screen cursor position to get the form's new Location.
        /// </summary>
        private Point m_ptStartMove;
        #endregion


        #region Interface implementation

        public Main()
        {
            InitializeComponent();
        }

        private void Main_Load(object sender, EventArgs e)
        {
            // With BackColor equal to the key, the form's own background is see-through and only
            // what its controls paint is visible.
            TransparencyKey = MAIN_TRANSPARENT_COLOR;
            BackColor = MAIN_TRANSPARENT_COLOR;

            pictureBox_Close.BackColor = Color.White;
            // A control with a Transparent BackColor paints the form's background, which is the
            // key color and would show through as a hole. Labels and buttons therefore get solid
            // gray instead.
            label_Prompt.BackColor =
            label_Detail.BackColor =

            label_Description.BackColor =
            button_Exit.BackColor =
            button_UpdateNewFW.BackColor =
            button_UpdateOldFW.BackColor =

            button_Exit.FlatAppearance.MouseOverBackColor =
            button_UpdateNewFW.FlatAppearance.MouseOverBackColor =
            button_UpdateOldFW.FlatAppearance.MouseOverBackColor = MAIN_BACKGROUND_COLOR;

            // Gray is also used for the pressed state, so a flat button's back color matches the
            // labels around it whatever the mouse does.
            button_Exit.FlatAppearance.MouseDownBackColor =
            button_UpdateNewFW.FlatAppearance.MouseDownBackColor =
            button_UpdateOldFW.FlatAppearance.MouseDownBackColor = MAIN_BACKGROUND_COLOR;

            // Shows the start page: both update buttons and the prompt, with no Exit button or
            // detail line.
            UpdateInitPage();

            InitPictureBoxImages();
        }

        private void Main_FormClosing(object sender, FormClosingEventArgs e)
        {
        }

        private void InitPictureBoxImages()
        {
            try
            {
                // Guards against duplicate keys. Dictionary.Add throws on a key already present,
                // so a second call adds nothing.
                if (DICT_BTNIMG_NORMAL.Count == 0)
                {
                    DICT_BTNIMG_NORMAL.Add(button_UpdateNewFW, Properties.Resources.Main_Button_Normal);
                    DICT_BTNIMG_NORMAL.Add(button_UpdateOldFW, Properties.Resources.Main_Button_Normal);
                    DICT_BTNIMG_NORMAL.Add(button_Exit, Properties.Resources.Exit_Normal);

                    DICT_BTNIMG_HOVER.Add(button_UpdateNewFW, Properties.Resources.Main_Button_Hover);
                    DICT_BTNIMG_HOVER.Add(button_UpdateOldFW, Properties.Resources.Main_Button_Hover);
                    DICT_BTNIMG_HOVER.Add(button_Exit, Properties.Resources.Exit_Hover);

                    DICT_BTNIMG_PRESSED.Add(button_UpdateNewFW, Properties.Resources.Main_Button_Pressed);
                    DICT_BTNIMG_PRESSED.Add(button_UpdateOldFW, Properties.Resources.Main_Button_Pressed);
                    DICT_BTNIMG_PRESSED.Add(button_Exit, Properties.Resources.Exit_Pressed);

                    DICT_PICBOXIMG_NORMAL.Add(pictureBox_Close, Properties.Resources.Main_Close_Normal);
                    DICT_PICBOXIMG_HOVER.Add(pictureBox_Close, Properties.Resources.Main_Close_Hover);
                    DICT_PICBOXIMG_PRESSED.Add(pictureBox_Close, Properties.Resources.Main_Close_Pressed);
                }
            }
            catch (Exception)
            {
                ;
            }
        }

        /// <summary>
        /// Returns true once the tool has left a verdict, with bSuccess set. Returns false, leaving
        /// bSuccess untouched, while no result file exists.
        /// </summary>
        private bool CheckSuccessOrFail(string strAppFolder, ref bool bSuccess)
        {
            bool bRet = false;
            try
            {
                // strAppFolder ends with a backslash, so these are subfolders of the extracted
                // tool folder.
                string strPassDir = strAppFolder + "PASS";
                string strFailDir = strAppFolder + "FAIL";

                // Both folders must exist. GetFiles throws on a missing directory, the catch
                // swallows it, and the method returns false even if PASS already holds files.
                int iPassFileCount = Directory.GetFiles(strPassDir, "*", SearchOption.AllDirectories).Length;
                int iFailFileCount = Directory.GetFiles(strFailDir, "*", SearchOption.AllDirectories).Length;

                // Files in either folder count as a finished run. FAIL is checked last, so it
                // wins: 2 pass files and 1 fail file give bSuccess false.
                if (iPassFileCount > 0)
                {
                    bSuccess = true;
                    bRet = true;
                }

                if (iFailFileCount > 0)
                {
                    bSuccess = false;
                    bRet = true;
                }
            }
            catch (Exception)
            {
                ;
            }

            return bRet;
        }

        /// <summary>
        /// Kills and waits for every running process with this name, so the files it holds can be
        /// deleted. An exception stops the loop and leaves later matches running.
        /// </summary>
        private void KillProcess(string strProcName)
        {
            try
            {
                foreach (Process process in Process.GetProcessesByName(strProcName))
                {
                    process.Kill();
                    process.WaitForExit();
                }
            }
            catch (Exception)
            {
                ;
            }
        }

        /// <summary>
        /// Path.GetTempFileName creates an empty file with a unique name on each call. The first
        /// file is deleted at once and only its name is reused for the folder; the second file is
        /// kept as the target for the zip. For a first name tmpA1.tmp, the folder is the temp
        /// directory plus tmpA1.
        /// </summary>
        private void GetTempPathAndFilename(ref string strPath, ref string strFilename)
        {
            try
            {
                string strTempPath = Path.GetTempFileName();
                File.Delete(strTempPath);
                string strUniqueName = Path.GetTempFileName();
                // GetTempPath ends with a backslash, so plain concatenation gives a valid path.
                strTempPath = Path.GetTempPath() + Path.GetFileNameWithoutExtension(strTempPath);
                // A leftover folder of that name is removed so extraction starts in an empty
                // directory; ExtractToDirectory throws if a file it would write already exists.
                if (Directory.Exists(strTempPath))
                {
                    Directory.Delete(strTempPath, true);
                }
                Directory.CreateDirectory(strTempPath);

                // Set only on success. If any step throws, the caller's strings stay empty, and
                // the next FileStream on an empty path throws into the caller's catch.
                strPath = strTempPath;
                strFilename = strUniqueName;
            }
            catch (Exception)
            {
                ;
            }
        }

        private void UpdateInitPage()
        {
            try
            {
                button_UpdateNewFW.Visible = true;
                button_UpdateOldFW.Visible = true;
                button_Exit.Visible = false;
                label_Prompt.Visible = true;
                label_Detail.Visible = false;

                label_Description.Text = DESCRITPION_TEXT_MAIN;

                pictureBox_Main.Image = Properties.Resources.Main_background;
            }
            catch (Exception)
            {
                ;
            }
        }

        /// <summary>
        /// Used for the result pages: both update buttons and the prompt hide, while Exit and the
        /// detail line appear.
        /// </summary>
        private void UpdateToOkPage()
        {
            try
            {
                button_UpdateNewFW.Visible = false;
                button_UpdateOldFW.Visible = false;
                button_Exit.Visible = true;
                label_Prompt.Visible = false;
                label_Detail.Visible = true;

                label_Description.Text = DESCRITPION_TEXT_UPDATED_SUCCESS;
                label_Detail.Text = DETAIL_TEXT_UPDATED_SUCCESS;
                pictureBox_Main.Image = Properties.Resources.Main_background_UpdateOk;
            }
            catch (Exception)
            {
                ;
            }
        }

        private void UpdateToFailPage()
        {
            try
            {
                button_UpdateNewFW.Visible = false;
                button_UpdateOldFW.Visible = false;
                button_Exit.Visible = true;
                label_Prompt.Visible = false;
                label_Detail.Visible = true;

                label_Description.Text = DESCRITPION_TEXT_UPDATED_FAILED;
                label_Detail.Text = DETAIL_TEXT_UPDATED_FAILED;
                pictureBox_Main.Image = Properties.Resources.Main_background_UpdateFailed;
            }
            catch (Exception)
            {
                ;
            }
        }

        /// <summary>
        /// Runs entirely on the UI thread, so the form doesn't repaint or respond during the waits,
        /// which last up to about 30 seconds here.
        /// </summary>
        private void Update_OldFW()
        {
            try
            {
                // Saved so it can be restored after the result page is shown. An exception skips
                // both the page change and the restore.
                Cursor cur = Cursor.Current;
                Cursor.Current = Cursors.WaitCursor;

                string strUpdateToolFolder = "";
                string strZipFilename = "";
                GetTempPathAndFilename(ref strUpdateToolFolder, ref strZipFilename);

                // BinaryWriter.Write(byte[]) writes the raw bytes with no length prefix, so the
                // file holds exactly the zip resource.
                using (FileStream fs = new FileStream(strZipFilename, FileMode.Create, FileAccess.Write))
                {
                    using (BinaryWriter bw = new BinaryWriter(fs))
                    {
                        bw.Write(Properties.Resources.Syvomex_ID2456_TD2456_23_8inch_MP_20220414A);
                    }
                }
                // The code expects the archive to unpack into the folder named by
                // OLD_FW_FOLDER_NAME, where the tool is looked for next.
                ExtractExec.ExctractZip(strZipFilename, strUpdateToolFolder);

                string strUpdAppFolder = strUpdateToolFolder + OLD_FW_FOLDER_NAME;
                // Process.Start returns without waiting for the tool. The result is read only from
                // the PASS and FAIL folders.
                ExtractExec.ExecApp(strUpdAppFolder + EXE_APP_NAME, "AutoRun Hide AutoExit");
                Thread.Sleep(FLASH_DELAY_TIME);

                bool bIsSucuess = false;
                // Makes up to FLASH_CHECK_TIME / 1000 = 20 checks, one second apart, and stops at
                // the first verdict. If none comes, bIsSucuess stays false and the failure page is
                // shown.
                for (int iLoop = 0; iLoop < FLASH_CHECK_TIME/1000; iLoop++)
                {
                    if (CheckSuccessOrFail(strUpdAppFolder, ref bIsSucuess))
                    {
                        break;
                    }

                    Thread.Sleep(1000);
                }
                
                // Cleanup has its own catch, so a locked or missing file can't stop the result
                // page. The tool is killed first because the files of a running executable can't
                // be deleted.
                try
                {
                    KillProcess(APP_NAME);
                    Directory.Delete(strUpdateToolFolder, true);
                    File.Delete(strZipFilename);
                }
                catch
                {
                }
                

                if (bIsSucuess)
                {
                    UpdateToOkPage();
                }
                else
                {
                    UpdateToFailPage();
                }

                Cursor.Current = cur;
            }
            catch (Exception)
            {
                ;
            }
        }

        /// <summary>
        /// Same steps as Update_OldFW, with the other package and folder name.
        /// </summary>
        private void Update_NewFW()
        {
            try
            {
                Cursor cur = Cursor.Current;
                Cursor.Current = Cursors.WaitCursor;

                string strUpdateToolFolder = "";
                string strZipFilename = "";
                GetTempPathAndFilename(ref strUpdateToolFolder, ref strZipFilename);

                using (FileStream fs = new FileStream(strZipFilename, FileMode.Create, FileAccess.Write))
                {
                    using (BinaryWriter bw = new BinaryWriter(fs))
                    {
                        bw.Write(Properties.Resources.Syvomex_ID2456_TD2456_23_8inch_forpen_2022414A);
                    }
                }
                ExtractExec.ExctractZip(strZipFilename, strUpdateToolFolder);

                string strUpdAppFolder = strUpdateToolFolder + NEW_FW_FOLDER_NAME;
                ExtractExec.ExecApp(strUpdAppFolder + EXE_APP_NAME, "AutoRun Hide AutoExit");
                Thread.Sleep(FLASH_DELAY_TIME);

                bool bIsSucuess = false;
                // A fixed 10 checks, so this path waits at most about 20 seconds in all, against
                // about 30 in Update_OldFW.
                for (int iLoop = 0; iLoop < 10; iLoop++)
                {
                    if (CheckSuccessOrFail(strUpdAppFolder, ref bIsSucuess))
                    {
                        break;
                    }

                    Thread.Sleep(1000);
                }

                try
                {
                    KillProcess(APP_NAME);
                    Directory.Delete(strUpdateToolFolder, true);
                    File.Delete(strZipFilename);
                }
                catch
                {
                }


                if (bIsSucuess)
                {
                    UpdateToOkPage();
                }
                else
                {
                    UpdateToFailPage();
                }

                Cursor.Current = cur;
            }
            catch (Exception)
            {
                ;
            }
        }

        /// <summary>
        /// Shared by the buttons and the close picture box. Picture boxes swap Image and buttons
        /// swap BackgroundImage, each looked up by the sender in the matching dictionary.
        /// </summary>
        private void pictureBoxs_Buttons_MouseHover(object sender, EventArgs e)
        {
            try
            {
                if (sender is PictureBox)
                {
                    PictureBox pictureBox = sender as PictureBox;
                    pictureBox.Image = DICT_PICBOXIMG_HOVER[pictureBox];
                }
                else if (sender is Button)
                {
                    Button button = sender as Button;
                    button.BackgroundImage = DICT_BTNIMG_HOVER[button];
                }
            }
            catch (Exception)
            {
                ;
            }
        }

        private void pictureBoxs_Buttons_MouseLeave(object sender, EventArgs e)
        {
            try
            {
                if (sender is PictureBox)
                {
                    PictureBox pictureBox = sender as PictureBox;
                    pictureBox.Image = DICT_PICBOXIMG_NORMAL[pictureBox];
                }
                else if (sender is Button)
                {
                    Button button = sender as Button;
                    button.BackgroundImage = DICT_BTNIMG_NORMAL[button];
                }
            }
            catch (Exception)
            {
                ;
            }
        }

        private void pictureBoxs_Buttons_MouseDown(object sender, MouseEventArgs e)
        {
            try
            {
                if (sender is PictureBox)
                {
                    PictureBox pictureBox = sender as PictureBox;
                    pictureBox.Image = DICT_PICBOXIMG_PRESSED[pictureBox];
                }
                else if (sender is Button)
                {
                    Button button = sender as Button;
                    button.BackgroundImage = DICT_BTNIMG_PRESSED[button];
                }
            }
            catch (Exception)
            {
                ;
            }
        }

        private void pictureBox_Buttons_MouseUp(object sender, MouseEventArgs e)
        {
            try
            {
                if (sender is PictureBox)
                {
                    PictureBox pictureBox = sender as PictureBox;
                    pictureBox.Image = DICT_PICBOXIMG_NORMAL[pictureBox];
                }
                else if (sender is Button)
                {
                    Button button = sender as Button;
                    button.BackgroundImage = DICT_BTNIMG_NORMAL[button];
                }
            }
            catch (Exception)
            {
                ;
            }
        }

        /// <summary>
        /// Handles both the close picture box and the Exit button. Closing this form ends
        /// Application.Run in Program.Main.
        /// </summary>
        private void pictureBox_Button_Close_Click(object sender, EventArgs e)
        {
            Close();
            Dispose();
        }

        /// <summary>
        /// Also wired to the description and detail labels, so dragging them moves the window too.
        /// </summary>
        private void pictureBox_Main_MouseDown(object sender, MouseEventArgs e)
        {
            try
            {
                if (!m_bSatrtMoving)
                {
                    Control control = sender as Control;
                    m_bSatrtMoving = true;
                    // The offset is minus the click's position within the form: e's position
                    // inside the control, plus the control's position, plus the system frame
                    // border. Clicking at (10,5) in label_Description at (40,61) with a (4,4)
                    // border gives (-54,-70).
                    m_ptStartMove = new Point(-e.X - control.Left - SystemInformation.FrameBorderSize.Width,
                                              -e.Y - control.Top - SystemInformation.FrameBorderSize.Height);
                }
            }
            catch (Exception)
            { 
                ;
            }
        }

        private void pictureBox_Main_MouseMove(object sender, MouseEventArgs e)
        {
            try
            {
                if (m_bSatrtMoving && e.Button == MouseButtons.Left)
                {
                    // Adding the stored offset to the screen cursor places the form so the grabbed
                    // point follows the cursor. Continuing the example, a cursor at (500,300)
                    // moves the form to (446,230).
                    Point ptMousePos = Control.MousePosition;
                    ptMousePos.Offset(m_ptStartMove.X, m_ptStartMove.Y);
                    Location = ptMousePos;
                }
            }
            catch (Exception)
            {
                ;
            }
        }
        private void pictureBox_Main_MouseUp(object sender, MouseEventArgs e)
        {
            // Ending the drag lets the next MouseDown record a new offset.
            m_bSatrtMoving = false;
        }

        #endregion

        /// <summary>
        /// Runs the whole update before returning, so this click handler blocks until the result
        /// page is shown.
        /// </summary>
        private void button_UpdateNewFW_Click(object sender, EventArgs e)
        {
            Update_NewFW();
        }

        private void button_UpdateOldFW_Click(object sender, EventArgs e)
        {
            Update_OldFW();
        }
    }
}
