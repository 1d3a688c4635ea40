using System;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using Tests.Part007;
using Xunit;

namespace Tests.Part010
{
    /// <summary>The barcode, dump image and show image strips in a run on the simulated device.</summary>
    public class StripTests : StationFolder
    {
        /// <summary>Presses Run and types code into the barcode prompt when it shows.</summary>
        static void RunWithBarcode(Form form, string code)
        {
            Timer timer = new Timer { Interval = 50 };
            timer.Tick += (s, e) =>
            {
                foreach (Form open in Application.OpenForms)
                    if (open.Text == "Barcode")
                    {
                        timer.Stop();
                        open.Controls["tbBarcode"].Text = code;
                        ((Button)open.AcceptButton).PerformClick();
                        return;
                    }
            };
            timer.Start();
            ThirdPartyTests.Run(form);
            timer.Dispose();
        }

        [Fact]
        public void BarcodeNamesThePanelAndItsFramesAreDumpedAndShown()
        {
            File.WriteAllText(ini, "[Parameters]\r\nBarcodeTI=1\r\nBC_InputChars=6\r\nBC_CharLimit=1\r\nDumpImageData=1\r\nDumpFrames=2\r\nShowImage=1\r\n[Path]\r\nLogPath=" + Path.Combine(dir, "log.txt") + "\r\n");
            using (Form form = MainWindowTests.Open())
            {
                ThirdPartyTests.OnlyStationSteps(form);
                RunWithBarcode(form, "PAN01");
                Assert.Equal("Barcode Error", MainWindowTests.Get<string>(form, "StatusText"));
                Assert.False(File.Exists(Path.Combine(dir, "PAN01_RawImage_1.txt")));

                RunWithBarcode(form, "PAN001");
                Assert.Equal("PAN001", MainWindowTests.Get<string>(form, "SerialNumber"));
                string frame = File.ReadAllText(Path.Combine(dir, "PAN001_RawImage_2.txt"));
                Assert.Contains("@@ Raw Image 2\r\n", frame);
                Assert.Contains("@@ Raw Image 1\r\n", frame);
                Assert.Matches(@"\r\n(\d+(\.\d+)?,){2,}", frame);

                // The show image strip: the raw image in a window of its own, on top.
                Form view = MainWindowTests.Get<Form>(form, "ImageView");
                Assert.True(view.Visible && view.TopMost);
                Image image = ((PictureBox)view.Controls[0]).Image;
                Assert.Equal(frame.Split('\n')[5].Split(',').Length - 1, image.Width);
                view.Close();
            }
        }
    }
}
