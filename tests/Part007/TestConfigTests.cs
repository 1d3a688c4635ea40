using System;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using System.Xml;
using Xunit;

namespace Tests.Part007
{
    /// <summary>The XML test config beside the station INI, saved with "Save ini" and read with "Load ini".</summary>
    public class TestConfigTests : StationFolder
    {
        readonly string xml;

        public TestConfigTests() { xml = Path.Combine(dir, "station.xml"); }

        static object Strip(Form form, string name) => MainWindowTests.Get<object>(form, name);
        static object Call(object o, string method, params object[] args) => o.GetType().GetMethod(method).Invoke(o, args);

        /// <summary>The WT0031 element with its header, and a line-to-line strip's settings, come back.</summary>
        [Fact]
        public void SavedSequenceLoadsBack()
        {
            using (Form form = MainWindowTests.Open())
            {
                object cd = Strip(form, "HighLimit");
                Call(cd, "SetL2LTestState", true);
                Call(cd, "SetDataDiffThreshold", 77);
                Call(cd, "SetIgnoreStart", 3);
                MainWindowTests.Call(form, "OnSaveIniClick");
            }
            XmlDocument doc = new XmlDocument();
            doc.Load(xml);
            Assert.Equal("MpTestConfig", doc.SelectSingleNode("//WT0031/Header/Content").InnerText);
            Assert.Equal("WT0031", doc.SelectSingleNode("//WT0031/Header/Controller").InnerText);
            Assert.Equal("77", doc.SelectSingleNode("//WT0031/LTLDataCheckCD/Diff").InnerText);

            using (Form form = MainWindowTests.Open())
            {
                object cd = Strip(form, "HighLimit");
                Assert.True((bool)Call(cd, "GetL2LTestState"));
                Assert.Equal(77, (int)Call(cd, "GetDataDiffThreshold"));
                Assert.Equal(3, (int)Call(cd, "GetIgnoreStart"));
                Assert.Equal(40, (int)Call(Strip(form, "LowLimit"), "GetDataDiffThreshold"));
            }
        }

        /// <summary>A file for another controller is refused: Run stops with the message until a good file is loaded.</summary>
        [Fact]
        public void OtherControllersFileIsRefused()
        {
            using (Form form = MainWindowTests.Open())
            {
                MainWindowTests.Call(form, "OnSaveIniClick");
                string good = File.ReadAllText(xml);
                File.WriteAllText(xml, good.Replace("<Controller>WT0031</Controller>", "<Controller>WT0032</Controller>"));
                MainWindowTests.Call(form, "OnLoadIniClick");
                Assert.Equal("Invalid config file", MainWindowTests.Get<string>(form, "StatusText"));
                Assert.False(MainWindowTests.Get<Button>(form, "RunButton").Enabled);

                File.WriteAllText(xml, good);
                MainWindowTests.Call(form, "OnLoadIniClick");
                Assert.Equal("Ready", MainWindowTests.Get<string>(form, "StatusText"));
                Assert.True(MainWindowTests.Get<Button>(form, "RunButton").Enabled);
            }
        }

        /// <summary>A limit box that its designer gives no range (Maximum and Minimum 0) takes the value typed into it.</summary>
        [Fact]
        public void TypedLimitReachesItsSetting()
        {
            using (Form form = MainWindowTests.Open())
            {
                object strip = Strip(form, "AddressMap");
                MainWindowTests.Get<TextBox>(strip, "ntbSPTestExpan").Text = "5";
                Assert.Equal(5, (int)strip.GetType().GetProperty("Expan").GetValue(strip));
            }
        }
    }
}
