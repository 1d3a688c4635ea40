using System;
using System.Collections.Generic;
using System.Xml;
using App.Sync;
using Capture;
using Control;
using Inspection;

namespace Acquisition
{
    /// <summary>
    /// Holds one instance of each check in the suite and saves or loads them under a single
    /// "WT0031" element of the document root.
    /// </summary>
    class PenTestConfig : PenTestBase
    {
        public string LogPathPattern;

        public DataChecks.CdOpenTestCase CdOpenTest { get; private set; }
        public DataChecks.CsOpenTestCase CsOpenTest { get; private set; }
        public Checks3.CdShortTest CdShortTest { get; private set; }
        public Checks3.CsShortTest CsShortTest { get; private set; }
        public DataChecks.CdCsShortTestCase CdCsShortTest { get; private set; }
        public DataChecks.FrameImageDataCheck FrameImageDataCheck { get; private set; }
        public DataChecks.E2EDataCheck E2eDataCheckCs { get; private set; }
        public DataChecks.LTLDataCheck LtlDataCheckCd { get; private set; }
        public DataChecks.LTLDataCheck LtlDataCheckCs { get; private set; }
        public DataChecks.SinglePointTest PenSensingTest { get; private set; }
        public ElectrodeChecks.DiscoveryThresholdTest DiscoveryTest { get; private set; }
        public ElectrodeChecks.ThresholdMapLoader SyncTest { get; private set; }
        public DataChecks.SmallAreaTest SmallAreaTest { get; private set; }

        /// <summary>
        /// Written to the header as FormatRevision on every save.
        /// </summary>
        private int formatRevision = 1;

        /// <summary>
        /// Constructor
        /// </summary>
        public PenTestConfig()
        {
            // A relative default, so it resolves against the process's current working directory
            // rather than the executable's folder.
            LogPathPattern = ".\\log.txt";

            CdOpenTest = new DataChecks.CdOpenTestCase();
            CsOpenTest = new DataChecks.CsOpenTestCase();
            CdShortTest = new Checks3.CdShortTest();
            CsShortTest = new Checks3.CsShortTest();
            CdCsShortTest = new DataChecks.CdCsShortTestCase();
            FrameImageDataCheck = new DataChecks.FrameImageDataCheck();
            // The constructor arguments 0 and 1 set the Cs and Cd variants; Clone passes the same
            // values, so the two places must be changed together.
            E2eDataCheckCs = new DataChecks.E2EDataCheck(0);
            LtlDataCheckCd = new DataChecks.LTLDataCheck(1);
            LtlDataCheckCs = new DataChecks.LTLDataCheck(0);
            PenSensingTest = new DataChecks.SinglePointTest();
            DiscoveryTest = new ElectrodeChecks.DiscoveryThresholdTest("DiscoveryTest", false);
            SyncTest = new ElectrodeChecks.ThresholdMapLoader("SyncTest", false);
            SmallAreaTest = new DataChecks.SmallAreaTest();

            // Must run after every check above exists, because it reads IsEnabled from each one.
            UpdateNodeList();
        }

        /// <summary>
        /// Rebuilds AllItems in a fixed order and sorts each item into exactly one of EnabledItems
        /// or DisabledItems. IsEnabled is read only at call time, so later toggles are not seen
        /// until this runs again. The order here is the order GetReportItems emits sequence heads.
        /// </summary>
        private void UpdateNodeList()
        {
            // Clearing first lets this be called repeatedly without duplicating entries.
            this.AllItems.Clear();
            this.AllItems.Add(this.CdCsShortTest);
            this.AllItems.Add(this.CdShortTest);
            this.AllItems.Add(this.CsShortTest);
            this.AllItems.Add(this.CdOpenTest);
            this.AllItems.Add(this.CsOpenTest);
            this.AllItems.Add(this.FrameImageDataCheck);
            this.AllItems.Add(this.E2eDataCheckCs);
            this.AllItems.Add(this.LtlDataCheckCd);
            this.AllItems.Add(this.LtlDataCheckCs);
            this.AllItems.Add(this.PenSensingTest);
            this.AllItems.Add(this.DiscoveryTest);
            this.AllItems.Add(this.SyncTest);
            this.AllItems.Add(SmallAreaTest);
            // Both lists are rebuilt from scratch so that an item whose IsEnabled changed cannot
            // stay in the old list.
            this.DisabledItems.Clear();
            this.EnabledItems.Clear();
            foreach (var item in this.AllItems)
            {
                if (item.IsEnabled)
                {
                    this.EnabledItems.Add(item);
                }
                else
                {
                    this.DisabledItems.Add(item);
                }
            }
        }

        /// <summary>
        /// The result always has default settings; nothing from this instance is carried over.
        /// </summary>
        private PenTestBase CreateController()
        {
            var controller = new PenTestConfig();

            return controller;
        }

        /// <summary>
        /// Creates a new configuration with default settings.
        /// </summary>
        /// <param name="connection">The connection.</param>
        /// <returns></returns>
        public override PenTestBase CreateInstance(DeviceConnection connection)
        {
            // The connection is not used; every call returns a fresh default configuration.
            return CreateController();
        }

        /// <summary>
        /// Clones this configuration for the specified connection.
        /// </summary>
        /// <param name="connection">The connection.</param>
        /// <returns></returns>
        public override PenTestBase Clone(DeviceConnection connection)
        {
            // Each check is then replaced with a new object built from this one's, so the clone
            // holds its own check instances.
            var controller = base.Clone(connection) as PenTestConfig;
            // string.Copy throws on null, so LogPathPattern and TpModel must be non-null before
            // cloning.
            controller.LogPathPattern = string.Copy(LogPathPattern);
            controller.TpModel = string.Copy(TpModel);
            controller.CdOpenTest = new DataChecks.CdOpenTestCase(CdOpenTest);
            controller.CsOpenTest = new DataChecks.CsOpenTestCase(CsOpenTest);
            controller.CdShortTest = new Checks3.CdShortTest(CdShortTest);
            controller.CsShortTest = new Checks3.CsShortTest(CsShortTest);
            controller.CdCsShortTest = new DataChecks.CdCsShortTestCase(CdCsShortTest);
            controller.FrameImageDataCheck = new DataChecks.FrameImageDataCheck((ElectrodeChecks.UniformityTestBase)FrameImageDataCheck);
            controller.E2eDataCheckCs = new DataChecks.E2EDataCheck(E2eDataCheckCs, 0);
            controller.LtlDataCheckCd = new DataChecks.LTLDataCheck(LtlDataCheckCd, 1);
            controller.LtlDataCheckCs = new DataChecks.LTLDataCheck(LtlDataCheckCs, 0);
            controller.PenSensingTest = new DataChecks.SinglePointTest(PenSensingTest);
            controller.DiscoveryTest = new ElectrodeChecks.DiscoveryThresholdTest(DiscoveryTest);
            controller.SyncTest = new ElectrodeChecks.ThresholdMapLoader(SyncTest);
            controller.SmallAreaTest = new DataChecks.SmallAreaTest(SmallAreaTest);

            // Rebuilds the lists so they point at the new check objects assigned just above.
            controller.UpdateNodeList();

            return controller;
        }

        /// <summary>
        /// Load rejects the file unless Content is exactly "MpTestConfig" and Controller is exactly
        /// "WT0031" (after trimming). Changing either literal makes previously saved files
        /// unreadable.
        /// </summary>
        private void WriteHeader(XmlElement xmlElement)
        {
            XmlDocument xmlDocument = xmlElement.OwnerDocument;
            XmlElement xmlNode;

            XmlElement xmlElementHeader = xmlDocument.CreateElement("Header");
            xmlElement.AppendChild(xmlElementHeader);
            xmlNode = xmlDocument.CreateElement("Content");
            xmlNode.InnerText = "MpTestConfig";
            xmlElementHeader.AppendChild(xmlNode);
            xmlNode = xmlDocument.CreateElement("FormatRevision");
            xmlNode.InnerText = formatRevision.ToString();
            xmlElementHeader.AppendChild(xmlNode);
            xmlNode = xmlDocument.CreateElement("Controller");
            xmlNode.InnerText = "WT0031";
            xmlElementHeader.AppendChild(xmlNode);
            xmlNode = xmlDocument.CreateElement("LogPathNamePattern");
            xmlNode.InnerText = LogPathPattern;
            xmlElementHeader.AppendChild(xmlNode);
            xmlNode = xmlDocument.CreateElement("TpModel");
            xmlNode.InnerText = TpModel;
            xmlElementHeader.AppendChild(xmlNode);
        }

        /// <summary>
        /// The header is written first, but Load dispatches on element names, so the order of the
        /// check elements does not matter when reading.
        /// </summary>
        private void WriteTests(XmlElement xmlElement)
        {
            WriteHeader(xmlElement);

            CdOpenTest.WriteXml(xmlElement);
            CsOpenTest.WriteXml(xmlElement);
            CdShortTest.WriteXml(xmlElement);
            CsShortTest.WriteXml(xmlElement);
            CdCsShortTest.WriteXml(xmlElement);
            FrameImageDataCheck.WriteXml(xmlElement);
            E2eDataCheckCs.WriteXml(xmlElement);
            LtlDataCheckCd.WriteXml(xmlElement);
            LtlDataCheckCs.WriteXml(xmlElement);
            PenSensingTest.WriteXml(xmlElement);
            SmallAreaTest.WriteXml(xmlElement);
            ((CryptoKeys)DiscoveryTest).WriteXml(xmlElement);
            SyncTest.ReadXmlElement(xmlElement);
        }

        /// <summary>
        /// Writes the WT0031 test configuration.
        /// </summary>
        /// <param name="xmlDocument">The XML document.</param>
        public override void Save(XmlDocument xmlDocument)
        {
            // Requires a document that already has a root element. Only the first existing
            // "WT0031" child is replaced; all other children of the root are kept.
            XmlElement root = xmlDocument.DocumentElement;
            XmlNode MpTestConfigNode = root.SelectSingleNode("WT0031");

            if (MpTestConfigNode != null)
            {
                root.RemoveChild(MpTestConfigNode);
            }

            XmlElement xmlElement = xmlDocument.CreateElement("WT0031");
            root.AppendChild(xmlElement);

            WriteTests(xmlElement);
        }

        /// <summary>
        /// Reads the WT0031 test configuration.
        /// </summary>
        /// <param name="xmlDocument">The XML document.</param>
        /// <exception cref="System.Exception"></exception>
        public override void Load(XmlDocument xmlDocument)
        {
            // Every failure inside, including the header checks, is rethrown as the same "Invalid
            // config file" message, and the original message is lost.
            try
            {
                XmlElement root = xmlDocument.DocumentElement;
                XmlNode childEnumItem, query;
                int tmp = 0;

                XmlNode xmlNodeMpTstConfig = root.SelectSingleNode("WT0031");

                // A document without a "WT0031" section leaves all current settings untouched.
                if (xmlNodeMpTstConfig == null)
                {
                    return;
                }

                // Names are matched case-sensitively after trimming. Unknown elements are skipped.
                // A repeated element is read again, so the last one wins.
                foreach (XmlNode itemNode in xmlNodeMpTstConfig.ChildNodes)
                {
                    switch (itemNode.Name.Trim())
                    {
                        // The header is validated only if a Header element is present; a section
                        // that has no Header is read without these checks.
                        case "Header":

                            query = itemNode.SelectSingleNode("Content");
                            childEnumItem = query;
                            if ((query == null) || (childEnumItem.InnerText.Trim() != "MpTestConfig"))
                            {
                                throw new Exception("Not a WT0031 test config file");
                            }

                            query = itemNode.SelectSingleNode("Controller");
                            childEnumItem = query;
                            if ((query == null) || (childEnumItem.InnerText.Trim() != "WT0031"))
                            {
                                throw new Exception("Not a WT0031 test config file");
                            }

                            // Optional fields: when one is absent, the value already held is kept.
                            if ((childEnumItem = itemNode.SelectSingleNode("LogPathNamePattern")) != null)
                            {
                                LogPathPattern = childEnumItem.InnerText.Trim();
                            }

                            if ((childEnumItem = itemNode.SelectSingleNode("TpModel")) != null)
                            {
                                TpModel = childEnumItem.InnerText.Trim();
                            }

                            if ((childEnumItem = itemNode.SelectSingleNode("FormatRevision")) != null)
                            {
                                int.TryParse(childEnumItem.InnerText.Trim(), out tmp);
                            }

                            break;

                        // Each case name must match the element name that the corresponding check
                        // writes, or that check silently keeps its current settings.
                        case "CdOpenTest":
                            CdOpenTest.ReadXml(itemNode);
                            break;

                        case "CsOpenTest":
                            CsOpenTest.ReadXml(itemNode);
                            break;

                        case "CdShortTest":
                            CdShortTest.ReadXml(itemNode);
                            break;

                        case "CsShortTest":
                            CsShortTest.ReadXml(itemNode);
                            break;

                        case "CdCsShortTest":
                            CdCsShortTest.ReadXml(itemNode);
                            break;

                        case "FrameImageDataCheck":
                            FrameImageDataCheck.ReadXml(itemNode);
                            break;

                        case "E2EDataCheckCS":
                            E2eDataCheckCs.ReadXml(itemNode);
                            break;

                        case "LTLDataCheckCD":
                            LtlDataCheckCd.ReadXml(itemNode);
                            break;

                        case "LTLDataCheckCS":
                            LtlDataCheckCs.ReadXml(itemNode);
                            break;

                        case "DiscoveryTest":
                            ((CryptoKeys)DiscoveryTest).ReadXml(itemNode);
                            break;

                        case "SyncTest":
                            SyncTest.ReadXmlNode(itemNode);
                            break;

                        case "SinglePointTest":
                            PenSensingTest.ReadXml(itemNode);
                            break;

                        case "SmallAreaUniformChk":
                            SmallAreaTest.ReadXml(itemNode);
                            break;

                        default:
                            break;
                    }
                }
            }
            catch
            {
                throw new Exception("Invalid config file");
            }
        }

        /// <summary>
        /// Returns an empty list when no enabled item is a utility. Otherwise the list starts with
        /// an initialization command, followed by each enabled utility's sequence head in
        /// EnabledItems order; heads that are null are skipped.
        /// </summary>
        public override List<IReportItem> GetReportItems()
        {
            var ret = new List<IReportItem>();
            var current_report_type = ReportLevel.eReportType_MPTest;
            var  dut_num = 0;
            foreach (var item in this.EnabledItems)
            {
                if (item.IsUtility)
                {
                    dut_num++;
                }
            }

            if (dut_num != 0)
            {
                ret.Add(new MpInitializationCommand());

                foreach (var itemNode in EnabledItems)
                {
                    if (itemNode is CheckBase && itemNode.IsUtility)
                    {
                        if ((itemNode as CheckBase).Settings() != ReportLevel.eReportType_None
                            && (itemNode as CheckBase).Settings() != current_report_type)
                        {
                            current_report_type = (itemNode as CheckBase).Settings();
                        }

                        var head = itemNode.GetTestSequenceHead();
                        if (head != null)
                        {
                            ret.Add(head);
                        }
                    }
                }
            }

            return ret;
        }
    }
}
