/*
 * Holds every limit and check setting of the production test in one object and stores it in an XML
 * config document under a WT0031 element. The constructor and Clone build the setting objects and
 * then call BuildSettingLists, which fills Settings and splits it into test and parameter lists,
 * so anything that replaces a setting object must call it again. Save rewrites the WT0031 element
 * with a header followed by each setting's own XML, and Load checks that header and hands each
 * child element to the matching setting by name. BuildReport turns the enabled tests into report
 * entries.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using App.Core;
using C;
using App.Merging;
using App.ParameterLinks;
using Firmware2;
using ImageChecks.Short;
using Inspection.Core;
using Inspection.Tests;

namespace App.Monitor
{
    /// <summary>
    /// Holds all test settings of the production test and stores them under the WT0031 node of a config document.
    /// </summary>
    internal class TestConfig : ConfigBase
    {
        /// <summary>
        /// Written to and read from the header's LogPathNamePattern element; the default .\log.txt
        /// is relative to the working directory.
        /// </summary>
        public string LogPathPattern;
        /// <summary>
        /// Written into every saved header as FormatRevision.
        /// </summary>
        private int formatRevision = 1;

        public CdOpenLimits CdOpenTest { get; private set; }
        public CsOpenLimits CsOpenTest { get; private set; }
        public ShortLimits ShortTest { get; private set; }
        public CdShortSettings CdShortTest { get; private set; }
        public CsShortSettings CsShortTest { get; private set; }
        public CdCsShortTestConfig CdCsShortTest { get; private set; }
        public FrameImageDataCheckConfig FrameImageDataCheck { get; private set; }
        public E2EDataCheckCsConfig E2EDataCheckCs { get; private set; }
        public LineCheckSpecification LtlDataCheckCd { get; private set; }
        public LineCheckSpecification LtlDataCheckCs { get; private set; }
        public SinglePointTest2 PenStatusTest { get; private set; }
        public DiscoveryTest DiscoveryTest { get; private set; }
        public ThresholdMapLoader SyncTest { get; private set; }
        public SmallAreaUniformChk SinglePointTest { get; private set; }
        public DeltaImageCheck2 SmallAreaUniformChk { get; private set; }

        /// <summary>
        /// Builds default settings for every test and then the setting lists; CreateNew returns
        /// exactly this state.
        /// </summary>
        public TestConfig()
        {
            LogPathPattern = ".\\log.txt";
            this.CdOpenTest = new CdOpenLimits();
            this.CsOpenTest = new CsOpenLimits();
            this.ShortTest = new ShortLimits();
            this.CdShortTest = new CdShortSettings();
            this.CsShortTest = new CsShortSettings();
            this.CdCsShortTest = new CdCsShortTestConfig();
            this.FrameImageDataCheck = new FrameImageDataCheckConfig();
            this.E2EDataCheckCs = new E2EDataCheckCsConfig(0);
            this.LtlDataCheckCd = new LineCheckSpecification(1);
            this.LtlDataCheckCs = new LineCheckSpecification(0);
            this.PenStatusTest = new SinglePointTest2();
            this.DiscoveryTest = new DiscoveryTest("DiscoveryTest", false);
            this.SyncTest = new ThresholdMapLoader("SyncTest", false);
            this.SinglePointTest = new SmallAreaUniformChk();
            this.SmallAreaUniformChk = new DeltaImageCheck2(0);
            this.BuildSettingLists();
        }

        /// <summary>
        /// Settings, TestSettings and ParameterSettings are base-class lists, and clearing them
        /// first makes the call repeatable, which Clone needs after it swaps in new objects. Each
        /// setting lands in exactly one sublist, chosen by IsTest, in Settings order.
        /// </summary>
        private void BuildSettingLists()
        {
            Settings.Clear();
            Settings.Add(this.ShortTest);
            Settings.Add(this.CdCsShortTest);
            Settings.Add(this.CdShortTest);
            Settings.Add(this.CsShortTest);
            Settings.Add(this.CdOpenTest);
            Settings.Add(this.CsOpenTest);
            Settings.Add(this.FrameImageDataCheck);
            Settings.Add(this.E2EDataCheckCs);
            Settings.Add(this.LtlDataCheckCd);
            Settings.Add(this.LtlDataCheckCs);
            Settings.Add(this.PenStatusTest);
            Settings.Add(this.SmallAreaUniformChk);
            Settings.Add(this.DiscoveryTest);
            Settings.Add(this.SyncTest);
            Settings.Add(this.SinglePointTest);

            ParameterSettings.Clear();
            TestSettings.Clear();
            foreach (CipherSettings setting in Settings)
            {
                if (setting.IsTest())
                    TestSettings.Add(setting);
                else
                    ParameterSettings.Add(setting);
            }
        }

        private ConfigBase CreateDefault()
        {
            return new TestConfig();
        }

        /// <summary>
        /// Returns a fresh default config; the link argument is not used.
        /// </summary>
        public override ConfigBase CreateNew(DeviceLink link)
        {
            return this.CreateDefault();
        }

        /// <summary>
        /// Starts from the base clone, then gives the copy its own strings and new setting objects
        /// built from this config's, and rebuilds the copy's lists so they hold those new objects.
        /// </summary>
        public override ConfigBase Clone(DeviceLink link)
        {
            TestConfig copy = base.Clone(link) as TestConfig;
            copy.LogPathPattern = string.Copy(LogPathPattern);
            copy.TpModel = string.Copy(TpModel);
            copy.CdOpenTest = new CdOpenLimits(this.CdOpenTest);
            copy.CsOpenTest = new CsOpenLimits(this.CsOpenTest);
            copy.ShortTest = new ShortLimits(this.ShortTest);
            copy.CdShortTest = new CdShortSettings(this.CdShortTest);
            copy.CsShortTest = new CsShortSettings(this.CsShortTest);
            copy.CdCsShortTest = new CdCsShortTestConfig(this.CdCsShortTest);
            // The cast selects the constructor overload that takes a FrameSettings.
            copy.FrameImageDataCheck = new FrameImageDataCheckConfig(FrameImageDataCheck);
            copy.E2EDataCheckCs = new E2EDataCheckCsConfig(this.E2EDataCheckCs, 0);
            copy.LtlDataCheckCd = new LineCheckSpecification(this.LtlDataCheckCd, 1);
            copy.LtlDataCheckCs = new LineCheckSpecification(this.LtlDataCheckCs, 0);
            copy.PenStatusTest = new SinglePointTest2(this.PenStatusTest);
            copy.SmallAreaUniformChk = new DeltaImageCheck2(0, this.SmallAreaUniformChk);
            copy.DiscoveryTest = new DiscoveryTest(this.DiscoveryTest);
            copy.SyncTest = new ThresholdMapLoader(this.SyncTest);
            copy.SinglePointTest = new SmallAreaUniformChk(this.SinglePointTest);
            copy.BuildSettingLists();
            return copy;
        }

        /// <summary>
        /// Load requires the Content and Controller values written here to be exactly MpTestConfig
        /// and WT0031; the other header fields are optional on load.
        /// </summary>
        private void WriteHeader(XmlElement root)
        {
            XmlDocument doc = root.OwnerDocument;
            XmlElement element;
            XmlElement header = doc.CreateElement("Header");
            root.AppendChild(header);

            element = doc.CreateElement("Content");
            element.InnerText = "MpTestConfig";
            header.AppendChild(element);

            element = doc.CreateElement("FormatRevision");
            element.InnerText = formatRevision.ToString();
            header.AppendChild(element);

            element = doc.CreateElement("Controller");
            element.InnerText = "WT0031";
            header.AppendChild(element);

            element = doc.CreateElement("LogPathNamePattern");
            element.InnerText = LogPathPattern;
            header.AppendChild(element);

            element = doc.CreateElement("TpModel");
            element.InnerText = TpModel;
            header.AppendChild(element);
        }

        /// <summary>
        /// Each setting appends its own element under root, and Load matches elements by name, so
        /// the element name a SaveXml writes must match a case label in Load for that setting to
        /// load back.
        /// </summary>
        private void WriteSettings(XmlElement root)
        {
            this.WriteHeader(root);
            this.CdOpenTest.SaveXml(root);
            this.CsOpenTest.SaveXml(root);
            this.ShortTest.SaveXml(root);
            this.CdShortTest.SaveXml(root);
            this.CsShortTest.SaveXml(root);
            this.CdCsShortTest.SaveXml(root);
            this.FrameImageDataCheck.SaveXml(root);
            this.E2EDataCheckCs.SaveXml(root);
            this.LtlDataCheckCd.SaveXml(root);
            this.LtlDataCheckCs.SaveXml(root);
            this.PenStatusTest.SaveXml(root);
            this.SinglePointTest.SaveXml(root);
            DiscoveryTest.SaveXml(root);
            this.SyncTest.SaveXml(root);
        }

        /// <summary>
        /// The document must already have a root element. Any existing WT0031 child is removed and
        /// a fresh one appended, so saving twice leaves one WT0031 element and the other root
        /// children stay as they were.
        /// </summary>
        public override void Save(XmlDocument doc)
        {
            XmlElement root = doc.DocumentElement;
            XmlNode oldNode = root.SelectSingleNode("WT0031");
            if (oldNode != null)
                root.RemoveChild(oldNode);

            XmlElement configElement = doc.CreateElement("WT0031");
            root.AppendChild(configElement);
            this.WriteSettings(configElement);
        }

        /// <summary>
        /// A missing WT0031 element is not an error: Load returns and every setting keeps its
        /// current values.
        /// </summary>
        public override void Load(XmlDocument doc)
        {
            try
            {
                XmlElement root = doc.DocumentElement;
                XmlNode node;
                XmlNode configNode = root.SelectSingleNode("WT0031");
                if (configNode == null)
                    return;

                // Children are applied in document order and unknown names are skipped. A setting
                // with no element keeps its value, and if a later element fails, the settings
                // loaded before it stay changed.
                foreach (XmlNode child in configNode.ChildNodes)
                {
                    switch (child.Name.Trim())
                    {
                        // Content and Controller must be present with the exact trimmed text,
                        // otherwise the load fails.
                        case "Header":
                            node = child.SelectSingleNode("Content");
                            if (node == null || node.InnerText.Trim() != "MpTestConfig")
                                throw new Exception("Not a WT0031 test config file");

                            node = child.SelectSingleNode("Controller");
                            if (node == null || node.InnerText.Trim() != "WT0031")
                                throw new Exception("Not a WT0031 test config file");

                            // LogPathNamePattern and TpModel are optional; when either is absent,
                            // its current value stays.
                            if ((node = child.SelectSingleNode("LogPathNamePattern")) != null)
                                LogPathPattern = node.InnerText.Trim();

                            if ((node = child.SelectSingleNode("TpModel")) != null)
                                TpModel = node.InnerText.Trim();
                            break;
                        case "CdOpenTest":
                            this.CdOpenTest.LoadXml(child);
                            break;
                        case "CsOpenTest":
                            this.CsOpenTest.LoadXml(child);
                            break;
                        case "ShortTest":
                            this.ShortTest.LoadXml(child);
                            break;
                        case "CdShortTest":
                            this.CdShortTest.LoadXml(child);
                            break;
                        case "CsShortTest":
                            this.CsShortTest.LoadXml(child);
                            break;
                        case "CdCsShortTest":
                            this.CdCsShortTest.LoadXml(child);
                            break;
                        case "FrameImageDataCheck":
                            this.FrameImageDataCheck.LoadXml(child);
                            break;
                        case "E2EDataCheckCS":
                            this.E2EDataCheckCs.LoadXml(child);
                            break;
                        case "LTLDataCheckCD":
                            this.LtlDataCheckCd.LoadXml(child);
                            break;
                        case "LTLDataCheckCS":
                            this.LtlDataCheckCs.LoadXml(child);
                            break;
                        case "DiscoveryTest":
                            DiscoveryTest.LoadXml(child);
                            break;
                        case "SyncTest":
                            this.SyncTest.LoadXml(child);
                            break;
                        case "SinglePointTest":
                            this.PenStatusTest.LoadXml(child);
                            break;
                        case "SmallAreaUniformChk":
                            this.SinglePointTest.LoadXml(child);
                            break;
                    }
                }
            }
            catch
            {
                // Every failure, including the header checks and any LoadXml error, ends up as
                // this one exception; the original message is not kept.
                throw new Exception("Invalid config file");
            }
        }

        /// <summary>
        /// Returns an empty list when no test setting is enabled. Otherwise it returns a
        /// ReportHeader first, then an entry for each enabled TestBase setting whose CreateReport
        /// gives a view, in TestSettings order. For example, two enabled tests where one returns
        /// null give the header plus one entry.
        /// </summary>
        public override List<ReportEntry> BuildReport()
        {
            List<ReportEntry> report = new List<ReportEntry>();

            // Counting first means a config with every test disabled gets no header.
            int enabledCount = 0;
            foreach (CipherSettings setting in TestSettings)
            {
                if (setting.IsEnabled())
                    enabledCount++;
            }

            if (enabledCount != 0)
            {
                report.Add(new ReportHeader());
                foreach (CipherSettings setting in TestSettings)
                {
                    if (setting is TestBase && setting.IsEnabled())
                    {
                        IMapView view = setting.CreateReport();
                        // The view is cast straight to ReportEntry, so any other type throws
                        // InvalidCastException here.
                        if (view != null)
                            report.Add(view);
                    }
                }
            }
            return report;
        }
    }
}
