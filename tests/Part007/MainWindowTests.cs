using System;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

namespace Tests.Part007
{
    using Control = System.Windows.Forms.Control;
    /// <summary>The SelsaTiaGui main window, driven through its own handlers (found by name).</summary>
    public class MainWindowTests : StationFolder
    {
        static readonly Assembly App = Assembly.Load("SelsaTiaGui");
        static readonly Type FormType = App.GetType("App.Monitor.MainForm");
        static readonly Type ProgramType = App.GetType("SelsaTiaGui.Program");
        /// <summary>Where the program keeps its station INI (Program.StationIniPath).</summary>
        internal static void UseStationIni(string path) =>
            ProgramType.GetField("StationIniPath", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, path);

        internal static T Get<T>(object o, string name) =>
            (T)o.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(o);

        internal static void Call(object o, string handler, EventArgs e = null) =>
            o.GetType().GetMethod(handler, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(o, new object[] { o, e ?? EventArgs.Empty });

        /// <summary>A window as the program starts it: created, then loaded from the station INI.</summary>
        internal static Form Open()
        {
            Form form = (Form)Activator.CreateInstance(FormType);
            Call(form, "MainForm_Load");
            return form;
        }

        [Fact]
        public void WindowOpensWithRunAndOptionsPages()
        {
            using (Form form = Open())
            {
                form.Show();
                Application.DoEvents();
                Assert.Equal("ZALNOZA MP Tool", form.Text);
                TabControl tabs = Get<TabControl>(form, "Tabs");
                Assert.Same(Get<TabPage>(form, "GeneralTab"), tabs.SelectedTab);
                Assert.Equal("Run", Get<Button>(form, "RunButton").Text);
                Assert.True(Get<TableLayoutPanel>(form, "DetailLayout").Controls.Count >= 13);
                Assert.Equal("Ready", Get<string>(form, "StatusText"));
                Assert.Contains(Get<TableLayoutPanel>(form, "MainLayout"), Get<TabPage>(form, "AdvancedTab").Controls.Cast());
            }
        }

        /// <summary>Every option of the window goes to the station INI and comes back.</summary>
        [Fact]
        public void StationIniRoundTripsEveryOption()
        {
            using (Form form = Open())
            {
                foreach (string box in new[] { "VerboseOption", "QuietOption", "AutoScrollOption", "AutoConnectBox", "AlertOption", "ReportOption", "ParityOption", "FlowOption", "RetryOption", "DebugOption" })
                    Get<CheckBox>(form, box).Checked = true;
                foreach (string box in new[] { "EnableOption", "LoggingOption", "ExportOption" })
                    Get<CheckBox>(form, box).Checked = false;
                Get<ComboBox>(form, "IntervalBox").SelectedIndex = 2;
                Get<ComboBox>(form, "BaudBox").SelectedIndex = 1;
                Get<ComboBox>(form, "FilterLevelBox").SelectedIndex = 4;
                Get<ComboBox>(form, "FilterModeBox").SelectedIndex = 0;
                Get<TextBox>(form, "IndicatorLeft").Text = "5";
                Get<TextBox>(form, "PortBox").Text = " Line A ";
                Get<TextBox>(form, "TimeoutBox").Text = "TP-77";
                Get<TextBox>(form, "ProfileSource").Text = "logs/run.txt";
                Get<TextBox>(form, "HostBox").Text = "1500";
                Get<TextBox>(form, "IndicatorBottom").Text = "0x3C";
                object noise = Get<object>(form, "Uplink"), sync = Get<object>(form, "SensorA");
                noise.GetType().GetProperty("Frames").SetValue(noise, 64);
                noise.GetType().GetProperty("DeltaLfMin").SetValue(noise, -33);
                sync.GetType().GetProperty("PathText").SetValue(sync, "sync.csvs");
                Call(form, "OnSaveIniClick");
                Get<CheckBox>(form, "VerboseOption").Checked = false;
                Call(form, "OnLoadIniClick");
                Assert.True(Get<CheckBox>(form, "VerboseOption").Checked);

                string text = File.ReadAllText(ini);
                Assert.Contains("PW=\"/CHANGE_ME/\"", text);
                Assert.Contains("RecPrefixName=\" Line A \"", text);
                Assert.Contains("GetGpioBitmap=0x3C", text);

                using (Form again = Open())
                {
                    foreach (string box in new[] { "VerboseOption", "QuietOption", "AutoScrollOption", "AutoConnectBox", "AlertOption", "ReportOption", "ParityOption", "FlowOption", "RetryOption", "DebugOption" })
                        Assert.True(Get<CheckBox>(again, box).Checked, box);
                    foreach (string box in new[] { "EnableOption", "LoggingOption", "ExportOption" })
                        Assert.False(Get<CheckBox>(again, box).Checked, box);
                    Assert.Equal(2, Get<ComboBox>(again, "IntervalBox").SelectedIndex);
                    Assert.Equal(1, Get<ComboBox>(again, "BaudBox").SelectedIndex);
                    Assert.Equal(4, Get<ComboBox>(again, "FilterLevelBox").SelectedIndex);
                    Assert.Equal(0, Get<ComboBox>(again, "FilterModeBox").SelectedIndex);
                    Assert.Equal("5", Get<TextBox>(again, "IndicatorLeft").Text);
                    Assert.Equal(" Line A ", Get<TextBox>(again, "PortBox").Text);
                    Assert.Equal("TP-77", Get<TextBox>(again, "TimeoutBox").Text);
                    Assert.Equal("logs/run.txt", Get<TextBox>(again, "ProfileSource").Text);
                    Assert.Equal("1500", Get<TextBox>(again, "HostBox").Text);
                    Assert.Equal("0x3C", Get<TextBox>(again, "IndicatorBottom").Text);
                    object noise2 = Get<object>(again, "Uplink"), sync2 = Get<object>(again, "SensorA");
                    Assert.Equal(64, noise2.GetType().GetProperty("Frames").GetValue(noise2));
                    Assert.Equal(-33, noise2.GetType().GetProperty("DeltaLfMin").GetValue(noise2));
                    Assert.Equal("sync.csvs", sync2.GetType().GetProperty("PathText").GetValue(sync2));
                }
            }
        }

        /// <summary>
        /// The password is stored between one delimiter at each end and guards the Options page:
        /// the right one opens it, a wrong one leaves the Run page.
        /// </summary>
        [Fact]
        public void WrappedPasswordGuardsOptionsPage()
        {
            File.WriteAllText(ini, "[String_Parameters]\r\nPW=\"#line7#\"\r\n");
            using (Form form = Open())
            {
                form.Show();
                TabControl tabs = Get<TabControl>(form, "Tabs");
                Assert.False(TypePassword(form, "#line7#"));
                Assert.Same(Get<TabPage>(form, "GeneralTab"), tabs.SelectedTab);
                Assert.True(TypePassword(form, "line7"));
                Assert.Same(Get<TabPage>(form, "AdvancedTab"), tabs.SelectedTab);

                Call(form, "OnSaveIniClick");
                Assert.Contains("PW=\"/line7/\"", File.ReadAllText(ini));
            }
        }

        /// <summary>Clicks the Run page's SETTING label and answers the password prompt.</summary>
        static bool TypePassword(Form form, string password)
        {
            bool prompted = false;
            Timer timer = new Timer { Interval = 50 };
            timer.Tick += (s, e) =>
            {
                foreach (Form open in Application.OpenForms)
                {
                    if (open.Text != "Password")
                        continue;
                    timer.Stop();
                    prompted = true;
                    open.Controls["tbPassword"].Text = password;
                    ((Button)open.AcceptButton).PerformClick();
                    return;
                }
            };
            timer.Start();
            Call(form, "OnSettingLabelClick");
            timer.Dispose();
            TabControl tabs = Get<TabControl>(form, "Tabs");
            bool opened = tabs.SelectedTab == Get<TabPage>(form, "AdvancedTab");
            Assert.True(prompted);
            return opened;
        }

        [Fact]
        public void LogOptionsFollowTheirControls()
        {
            using (Form form = Open())
            {
                ComboBox select = Get<ComboBox>(form, "BaudBox");
                TextBox path = Get<TextBox>(form, "ProfileSource");
                select.SelectedIndex = 2;
                Assert.False(path.Enabled);
                select.SelectedIndex = 0;
                Assert.True(path.Enabled);

                path.Text = "";
                Call(form, "OnLogPathValidated");
                Assert.EndsWith("Log_" + DateTime.Now.ToString("yyyyMMdd") + ".txt", path.Text);

                CheckBox prefixOn = Get<CheckBox>(form, "ParityOption");
                TextBox prefix = Get<TextBox>(form, "PortBox");
                prefixOn.Checked = true;
                Assert.True(prefix.Enabled);
                prefix.Text = " ";
                Call(form, "OnPrefixNameValidated");
                Assert.Equal("Model", prefix.Text);

                Get<ComboBox>(form, "FilterTargetBox").SelectedIndex = 5;
                Call(form, "OnSaveIniClick");
                Assert.Contains("FilenameFormat3=5", File.ReadAllText(ini));
                Assert.Contains("RecPrefixNameEnable=1", File.ReadAllText(ini));
            }
        }

        [Fact]
        public void ModelAppNameDelayAndGpioBitmap()
        {
            using (Form form = Open())
            {
                TextBox model = Get<TextBox>(form, "TimeoutBox");
                CheckBox show = Get<CheckBox>(form, "RetryOption");
                ToolStripStatusLabel status = Get<ToolStripStatusLabel>(form, "StatusRate");
                model.Text = "TP-8";
                show.Checked = true;
                Assert.True(model.Enabled);
                Assert.Equal("TP-8", status.Text);
                show.Checked = false;
                Assert.Equal("", status.Text);

                TextBox app = Get<TextBox>(form, "CommandBox");
                app.Text = "Line 3 MP";
                Call(form, "OnAppNameValidated");
                Assert.Equal("Line 3 MP", form.Text);
                app.Text = "";
                Call(form, "OnAppNameValidated");
                Assert.Equal("ZALNOZA MP Tool", form.Text);

                Get<TextBox>(form, "IndicatorRight").Text = "450";
                Assert.Equal(450, (int)ProgramType.GetField("OpenDelay", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null));

                TextBox gpio = Get<TextBox>(form, "IndicatorBottom");
                gpio.Text = "0x1g";
                Assert.Equal(Color.Pink, gpio.BackColor);
                gpio.Text = "0xA";
                Call(form, "OnGpioBitmapValidated");
                Assert.Equal("0x0A", gpio.Text);
                Call(form, "OnSaveIniClick");
                Assert.Contains("GetGpioBitmap=0x0A", File.ReadAllText(ini));
            }
        }

        /// <summary>A grid click shows the fail messages when FailMsgOnly is set, else the full log; the next hides it.</summary>
        [Fact]
        public void GridClickShowsFailOrFullMessages()
        {
            using (Form form = Open())
            {
                form.Show();
                RichTextBox fail = Get<RichTextBox>(form, "DetailText"), full = Get<RichTextBox>(form, "RawText");
                MouseEventArgs click = new MouseEventArgs(MouseButtons.Left, 1, 5, 5, 0);
                Call(form, "OnGridMouseClick", click);
                Assert.True(full.Visible);
                Assert.False(fail.Visible);
                Call(form, "OnGridMouseClick", click);
                Assert.False(full.Visible);
            }
            File.WriteAllText(ini, "[Parameters]\r\nFailMsgOnly=1\r\n");
            using (Form form = Open())
            {
                form.Show();
                Call(form, "OnGridMouseClick", new MouseEventArgs(MouseButtons.Left, 1, 5, 5, 0));
                Assert.True(Get<RichTextBox>(form, "DetailText").Visible);
                Assert.False(Get<RichTextBox>(form, "RawText").Visible);
            }
        }
    }

    public class SettingErrorTests
    {
        /// <summary>
        /// A checked strip with a bad file shows "Setting Error" and stops Run until the file is
        /// mended; the error is counted once.
        /// </summary>
        [Fact]
        public void StripErrorBlocksRunUntilMended()
        {
            string dir = Path.Combine(Path.GetTempPath(), "p7e-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            Type program = Assembly.Load("SelsaTiaGui").GetType("SelsaTiaGui.Program");
            MainWindowTests.UseStationIni(Path.Combine(dir, "s.ini"));
            using (Form form = MainWindowTests.Open())
            {
                program.GetField("MainForm", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, form);
                Control strip = MainWindowTests.Get<Control>(form, "Device");
                Button run = MainWindowTests.Get<Button>(form, "RunButton");
                PropertyInfo check = strip.GetType().GetProperty("ThirdPartyChecked"), exe = strip.GetType().GetProperty("ExeFile");
                check.SetValue(strip, true);
                Assert.Equal("Setting Error", MainWindowTests.Get<string>(form, "StatusText"));
                Assert.False(run.Enabled);
                exe.SetValue(strip, "missing.exe");
                Assert.Equal(1, MainWindowTests.Get<int>(form, "ErrorCount"));

                string tool = Path.Combine(dir, "tool.exe");
                File.WriteAllText(tool, "");
                exe.SetValue(strip, tool);
                Assert.Equal(0, MainWindowTests.Get<int>(form, "ErrorCount"));
                Assert.Equal("Ready", MainWindowTests.Get<string>(form, "StatusText"));
                Assert.True(run.Enabled);
            }
            Directory.Delete(dir, true);
        }
    }

    static class ControlExtensions
    {
        internal static System.Collections.Generic.IEnumerable<Control> Cast(this Control.ControlCollection controls)
        {
            foreach (Control c in controls) yield return c;
        }
    }
}
