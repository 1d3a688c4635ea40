/*
 * Holds the settings of fifteen test objects for the WT0032 controller and saves and loads them as
 * XML under a WT0032 element of the document root. The tests are created with defaults in the
 * constructor, copied one by one in Clone, written in a fixed order by WriteTests and read back by
 * element name in Load. RebuildTestLists sorts the same objects into the inherited lists csp, csr
 * and csq, which BuildReport walks to produce report entries for enabled tests. The lists hold
 * references, so they must be rebuilt whenever a test object is replaced.
 */
namespace ConfigFiles
{
    using App.Merging;
    using App.ParameterLinks;
    using C;
    using Diagnostics;
    using Firmware2;
    using Inspection.Tests;
    using N;
    using System;
    using System.Collections.Generic;
    using System.Xml;

    internal class TestConfig : ConfigBase
    {
        /// <summary>
        /// Written to and read from the LogPathNamePattern header element; the default is a
        /// relative path, so it resolves against the working directory.
        /// </summary>
        public string logPathNamePattern;
        private CdOpenConfig cdOpenTest;
        private CsOpenConfig csOpenTest;
        private ShortConfig shortTest;
        private CdShortConfig cdShortTest;
        private CsShortConfig csShortTest;
        private CdCsShortConfig cdCsShortTest;
        private FrameImageConfig frameImageDataCheck;
        private E2EDataCheckConfig e2eDataCheckCS;
        /// <summary>
        /// Two instances of the same type, told apart by the 1 or 0 passed to their constructors
        /// and copy constructors.
        /// </summary>
        private LtlCheckConfig ltlDataCheckCD;
        private LtlCheckConfig ltlDataCheckCS;
        /// <summary>
        /// Kept apart from singlePointTest: this one is a SinglePointTest, that one a
        /// SinglePointConfig.
        /// </summary>
        private SinglePointTest reservedTest;
        private DiscoveryConfig discoveryTest;
        private PenSyncThresholdTest syncTest;
        private SinglePointConfig singlePointTest;
        private DeltaImageCheck smallAreaUniformChk;
        /// <summary>
        /// Written into the header as FormatRevision.
        /// </summary>
        private int formatRevision = 1;

        public CdOpenConfig GetCdOpenTest()
        {
            return this.cdOpenTest;
        }

        /// <summary>
        /// Setters are private, so only this class replaces test objects, and the constructor and
        /// Clone follow their setter calls with RebuildTestLists.
        /// </summary>
        private void SetCdOpenTest(CdOpenConfig value)
        {
            this.cdOpenTest = value;
        }

        public CsOpenConfig GetCsOpenTest()
        {
            return this.csOpenTest;
        }

        private void SetCsOpenTest(CsOpenConfig value)
        {
            this.csOpenTest = value;
        }

        public ShortConfig GetShortTest()
        {
            return this.shortTest;
        }

        private void SetShortTest(ShortConfig value)
        {
            this.shortTest = value;
        }

        public CdShortConfig GetCdShortTest()
        {
            return this.cdShortTest;
        }

        private void SetCdShortTest(CdShortConfig value)
        {
            this.cdShortTest = value;
        }

        public CsShortConfig GetCsShortTest()
        {
            return this.csShortTest;
        }

        private void SetCsShortTest(CsShortConfig value)
        {
            this.csShortTest = value;
        }

        public CdCsShortConfig GetCdCsShortTest()
        {
            return this.cdCsShortTest;
        }

        private void SetCdCsShortTest(CdCsShortConfig value)
        {
            this.cdCsShortTest = value;
        }

        public FrameImageConfig GetFrameImageDataCheck()
        {
            return this.frameImageDataCheck;
        }

        private void SetFrameImageDataCheck(FrameImageConfig value)
        {
            this.frameImageDataCheck = value;
        }

        public E2EDataCheckConfig GetE2EDataCheckCS()
        {
            return this.e2eDataCheckCS;
        }

        private void SetE2EDataCheckCS(E2EDataCheckConfig value)
        {
            this.e2eDataCheckCS = value;
        }

        public LtlCheckConfig GetLtlDataCheckCD()
        {
            return this.ltlDataCheckCD;
        }

        private void SetLtlDataCheckCD(LtlCheckConfig value)
        {
            this.ltlDataCheckCD = value;
        }

        public LtlCheckConfig GetLtlDataCheckCS()
        {
            return this.ltlDataCheckCS;
        }

        private void SetLtlDataCheckCS(LtlCheckConfig value)
        {
            this.ltlDataCheckCS = value;
        }

        public SinglePointTest GetReservedTest()
        {
            return this.reservedTest;
        }

        private void SetReservedTest(SinglePointTest value)
        {
            this.reservedTest = value;
        }

        public DiscoveryConfig GetDiscoveryTest()
        {
            return this.discoveryTest;
        }

        private void SetDiscoveryTest(DiscoveryConfig value)
        {
            this.discoveryTest = value;
        }

        public PenSyncThresholdTest GetSyncTest()
        {
            return this.syncTest;
        }

        private void SetSyncTest(PenSyncThresholdTest value)
        {
            this.syncTest = value;
        }

        public SinglePointConfig GetSinglePointTest()
        {
            return this.singlePointTest;
        }

        private void SetSinglePointTest(SinglePointConfig value)
        {
            this.singlePointTest = value;
        }

        public DeltaImageCheck GetSmallAreaUniformChk()
        {
            return this.smallAreaUniformChk;
        }

        private void SetSmallAreaUniformChk(DeltaImageCheck value)
        {
            this.smallAreaUniformChk = value;
        }

        /// <summary>
        /// Every test is created before RebuildTestLists runs, since the lists copy the references
        /// present at that moment.
        /// </summary>
        public TestConfig()
        {
            this.logPathNamePattern = ".\\log.txt";
            this.SetShortTest(new ShortConfig());
            this.SetCdOpenTest(new CdOpenConfig());
            this.SetCsOpenTest(new CsOpenConfig());
            this.SetCdShortTest(new CdShortConfig());
            this.SetCsShortTest(new CsShortConfig());
            this.SetCdCsShortTest(new CdCsShortConfig());
            this.SetFrameImageDataCheck(new FrameImageConfig());
            this.SetE2EDataCheckCS(new E2EDataCheckConfig(0));
            this.SetLtlDataCheckCD(new LtlCheckConfig(1));
            this.SetLtlDataCheckCS(new LtlCheckConfig(0));
            this.SetReservedTest(new SinglePointTest());
            this.SetSmallAreaUniformChk(new DeltaImageCheck(0));
            this.SetDiscoveryTest(new DiscoveryConfig("DiscoveryTest", false));
            this.SetSyncTest(new PenSyncThresholdTest("SyncTest", false));
            this.SetSinglePointTest(new SinglePointConfig());
            this.RebuildTestLists();
        }

        /// <summary>
        /// csp gets all fifteen tests in this fixed order; each then goes to csr when its b() is
        /// true and to csq otherwise, so every test lands in exactly one of those two. Clearing
        /// first keeps repeated calls from adding duplicates.
        /// </summary>
        private void RebuildTestLists()
        {
            csp.Clear();
            csp.Add(this.GetShortTest());
            csp.Add(this.GetCdCsShortTest());
            csp.Add(this.GetCdShortTest());
            csp.Add(this.GetCsShortTest());
            csp.Add(this.GetCdOpenTest());
            csp.Add(this.GetCsOpenTest());
            csp.Add(this.GetFrameImageDataCheck());
            csp.Add(this.GetE2EDataCheckCS());
            csp.Add(this.GetLtlDataCheckCD());
            csp.Add(this.GetLtlDataCheckCS());
            csp.Add(this.GetReservedTest());
            csp.Add(this.GetSmallAreaUniformChk());
            csp.Add(this.GetDiscoveryTest());
            csp.Add(this.GetSyncTest());
            csp.Add(this.GetSinglePointTest());
            csq.Clear();
            csr.Clear();
            foreach (CipherSettings test in csp)
            {
                if (test.b())
                {
                    csr.Add(test);
                }
                else
                {
                    csq.Add(test);
                }
            }
        }

        private ConfigBase CreateNew()
        {
            return new TestConfig();
        }

        /// <summary>
        /// Ignores device and returns a TestConfig with default tests, as the constructor builds
        /// them.
        /// </summary>
        public override ConfigBase CreateEmpty(DeviceLink device)
        {
            return this.CreateNew();
        }

        public override ConfigBase Clone(DeviceLink device)
        {
            // Relies on base.Clone returning a TestConfig; otherwise the as cast yields null and
            // the next line throws a NullReferenceException.
            TestConfig copy = base.Clone(device) as TestConfig;
            copy.logPathNamePattern = string.Copy(this.logPathNamePattern);
            copy.csn = string.Copy(csn);
            // Each test gets a new object built from this instance's one, so replacing a test in
            // either config later does not touch the other.
            copy.SetCdOpenTest(new CdOpenConfig(this.GetCdOpenTest()));
            copy.SetCsOpenTest(new CsOpenConfig(this.GetCsOpenTest()));
            copy.SetShortTest(new ShortConfig(this.GetShortTest()));
            copy.SetCdShortTest(new CdShortConfig(this.GetCdShortTest()));
            copy.SetCsShortTest(new CsShortConfig(this.GetCsShortTest()));
            copy.SetCdCsShortTest(new CdCsShortConfig(this.GetCdCsShortTest()));
            copy.SetFrameImageDataCheck(new FrameImageConfig((FrameConfigBase)this.GetFrameImageDataCheck()));
            copy.SetE2EDataCheckCS(new E2EDataCheckConfig(this.GetE2EDataCheckCS(), 0));
            copy.SetLtlDataCheckCD(new LtlCheckConfig(this.GetLtlDataCheckCD(), 1));
            copy.SetLtlDataCheckCS(new LtlCheckConfig(this.GetLtlDataCheckCS(), 0));
            copy.SetReservedTest(new SinglePointTest(this.GetReservedTest()));
            copy.SetSmallAreaUniformChk(new DeltaImageCheck(0, this.GetSmallAreaUniformChk()));
            copy.SetDiscoveryTest(new DiscoveryConfig(this.GetDiscoveryTest()));
            copy.SetSyncTest(new PenSyncThresholdTest(this.GetSyncTest()));
            copy.SetSinglePointTest(new SinglePointConfig(this.GetSinglePointTest()));
            // Points the copy's csp, csr and csq at its own new test objects.
            copy.RebuildTestLists();
            return copy;
        }

        /// <summary>
        /// Header children in order: Content, FormatRevision, Controller, LogPathNamePattern and
        /// TpModel; Load checks Content and Controller against the same fixed strings.
        /// </summary>
        private void WriteHeader(XmlElement parent)
        {
            XmlDocument document = parent.OwnerDocument;
            XmlElement element;
            XmlElement header = document.CreateElement("Header");
            parent.AppendChild(header);
            element = document.CreateElement("Content");
            element.InnerText = "MpTestConfig";
            header.AppendChild(element);
            element = document.CreateElement("FormatRevision");
            element.InnerText = this.formatRevision.ToString();
            header.AppendChild(element);
            element = document.CreateElement("Controller");
            element.InnerText = "WT0032";
            header.AppendChild(element);
            element = document.CreateElement("LogPathNamePattern");
            element.InnerText = this.logPathNamePattern;
            header.AppendChild(element);
            element = document.CreateElement("TpModel");
            element.InnerText = csn;
            header.AppendChild(element);
        }

        /// <summary>
        /// Header first, then each test writes under the same parent in this order, which differs
        /// from the csp order used for reports.
        /// </summary>
        private void WriteTests(XmlElement parent)
        {
            this.WriteHeader(parent);
            this.GetCdOpenTest().A(parent);
            this.GetCsOpenTest().A(parent);
            this.GetShortTest().A(parent);
            this.GetCdShortTest().A(parent);
            this.GetCsShortTest().A(parent);
            this.GetCdCsShortTest().A(parent);
            this.GetFrameImageDataCheck().A(parent);
            this.GetE2EDataCheckCS().A(parent);
            this.GetLtlDataCheckCD().A(parent);
            this.GetLtlDataCheckCS().A(parent);
            this.GetReservedTest().A(parent);
            ((CipherSettings)this.GetDiscoveryTest()).A(parent);
            // SyncTest is written through LoadXmlElement, and discovery was cast to CipherSettings
            // so that type's A overload is called.
            this.GetSyncTest().LoadXmlElement(parent);
            this.GetSinglePointTest().A(parent);
        }

        /// <summary>
        /// Replaces the first WT0032 child of the root, if present, with a newly built one appended
        /// at the end, keeping the root's other children. The document must already have a root
        /// element, or root is null and the lookup throws.
        /// </summary>
        public override void SaveTo(XmlDocument document)
        {
            XmlElement root = document.DocumentElement;
            XmlNode existing = root.SelectSingleNode("WT0032");
            if (existing != null)
            {
                root.RemoveChild(existing);
            }
            XmlElement controllerNode = document.CreateElement("WT0032");
            root.AppendChild(controllerNode);
            this.WriteTests(controllerNode);
        }

        /// <summary>
        /// Reads the WT0032 child of the root; with none it returns and current values stay.
        /// Children are handled in document order, names are trimmed and unknown names skipped.
        /// Each section goes to the existing test object, so no reference changes and the lists
        /// stay valid.
        /// </summary>
        public override void Load(XmlDocument document)
        {
            try
            {
                XmlElement root = document.DocumentElement;
                XmlNode node;
                int revision = 0;
                XmlNode controllerNode = root.SelectSingleNode("WT0032");
                if (controllerNode == null)
                {
                    return;
                }
                foreach (XmlNode child in controllerNode.ChildNodes)
                {
                    switch (child.Name.Trim())
                    {
                        case "Header":
                            node = child.SelectSingleNode("Content");
                            // Content must read MpTestConfig and Controller must read WT0032, each
                            // after trimming.
                            if (node == null || node.InnerText.Trim() != "MpTestConfig")
                            {
                                throw new Exception("Not a WT0032 test config file");
                            }
                            node = child.SelectSingleNode("Controller");
                            if (node == null || node.InnerText.Trim() != "WT0032")
                            {
                                throw new Exception("Not a WT0032 test config file");
                            }
                            if ((node = child.SelectSingleNode("LogPathNamePattern")) != null)
                            {
                                this.logPathNamePattern = node.InnerText.Trim();
                            }
                            if ((node = child.SelectSingleNode("TpModel")) != null)
                            {
                                csn = node.InnerText.Trim();
                            }
                            // A non-numeric value leaves revision at 0, since TryParse returns
                            // false without throwing.
                            if ((node = child.SelectSingleNode("FormatRevision")) != null)
                            {
                                int.TryParse(node.InnerText.Trim(), out revision);
                            }
                            break;
                        case "CdOpenTest":
                            this.GetCdOpenTest().A(child);
                            break;
                        case "CsOpenTest":
                            this.GetCsOpenTest().A(child);
                            break;
                        case "CdShortTest":
                            this.GetCdShortTest().A(child);
                            break;
                        case "ShortTest":
                            this.GetShortTest().A(child);
                            break;
                        case "CsShortTest":
                            this.GetCsShortTest().A(child);
                            break;
                        case "CdCsShortTest":
                            this.GetCdCsShortTest().A(child);
                            break;
                        case "FrameImageDataCheck":
                            this.GetFrameImageDataCheck().A(child);
                            break;
                        case "E2EDataCheckCS":
                            this.GetE2EDataCheckCS().A(child);
                            break;
                        case "LTLDataCheckCD":
                            this.GetLtlDataCheckCD().A(child);
                            break;
                        case "LTLDataCheckCS":
                            this.GetLtlDataCheckCS().A(child);
                            break;
                        case "DiscoveryTest":
                            ((CipherSettings)this.GetDiscoveryTest()).A(child);
                            break;
                        case "SyncTest":
                            this.GetSyncTest().LoadXmlNode(child);
                            break;
                        case "SinglePointTest":
                            this.GetSinglePointTest().A(child);
                            break;
                        case "SmallAreaUniformChk":
                            this.GetSinglePointTest().A(child);
                            break;
                    }
                }
            }
            catch
            {
                // Every failure, including the header exceptions above, is rethrown with this one
                // message, so the original text is lost. Sections handled before the failure have
                // already been applied to this instance.
                throw new Exception("Invalid config file");
            }
        }

        /// <summary>
        /// Counts tests in csr whose B() is true; with none, returns an empty list. Otherwise a
        /// SummaryReport comes first, followed by the view from A() of every enabled csr test that
        /// is a SyncTestBase, in csr order, skipping null views. Each view is cast to ReportEntry,
        /// which throws InvalidCastException if it is not one.
        /// </summary>
        public override List<ReportEntry> BuildReport()
        {
            List<ReportEntry> entries = new List<ReportEntry>();
            DiagnosticTag tag = DiagnosticTag.a;
            int enabledCount = 0;
            foreach (CipherSettings test in csr)
            {
                if (test.B())
                {
                    enabledCount++;
                }
            }
            if (enabledCount != 0)
            {
                entries.Add(new SummaryReport());
                foreach (CipherSettings test in csr)
                {
                    SyncTestBase syncTest = test as SyncTestBase;
                    if (syncTest != null && test.B())
                    {
                        if (syncTest.a() != DiagnosticTag.b && syncTest.a() != tag)
                        {
                            tag = syncTest.a();
                        }
                        IMapView view = test.A();
                        if (view != null)
                        {
                            entries.Add((ReportEntry)view);
                        }
                    }
                }
            }
            return entries;
        }
    }
}
