/*
 * Holds every test setting for one run, creates each with defaults, keeps them in the csp, csq and
 * csr collections, and saves or loads them under a WT0031 element of an XML document. The
 * constructor and the clone both set the thirteen setting objects through the private setters and
 * then call RebuildTestLists. That call must come last, because the collections keep references to
 * whichever objects existed when it ran. Saving writes a header and then has each setting write
 * itself. Loading checks the header and sends each child element to the matching setting by its
 * name.
 */
using App.Merging;
using App.ParameterLinks;
using B;
using C;
using Calibration.SinglePoint;
using Firmware2;
using Inspection.Tests;
using PenSync;
using System;
using System.Collections.Generic;


namespace Axis.Config
{
    /// <summary>
    /// Outside code reaches each setting only through a getter method and can never swap the
    /// object. Swapping it would leave csp, csq and csr pointing at the old one.
    /// </summary>
    internal class TestConfig : ConfigBase
    {
        private CdOpenTest cdOpenTest;
        private CsOpenTest csOpenTest;
        private CdShortTest cdShortTest;
        private CsShortTest csShortTest;
        private CdCsShortTest cdCsShortTest;
        private FrameImageDataCheck frameImageDataCheck;
        private E2EDataCheck e2eDataCheckCs;
        private LineSettings ltlDataCheckCd;
        private LineSettings ltlDataCheckCs;
        private SinglePointTest penScanTest;
        private DiscoveryTest discoveryTest;
        private ThresholdMapLoader syncTest;
        private SmallAreaSettings singlePointTest;

        public CdOpenTest CdOpenTest()
        {
            return cdOpenTest;
        }
        private void SetCdOpenTest(CdOpenTest n)
        {
            cdOpenTest = n;
        }
        public CsOpenTest CsOpenTest()
        {
            return csOpenTest;
        }
        private void SetCsOpenTest(CsOpenTest n)
        {
            csOpenTest = n;
        }
        public CdShortTest CdShortTest()
        {
            return cdShortTest;
        }
        private void SetCdShortTest(CdShortTest n)
        {
            cdShortTest = n;
        }
        public CsShortTest CsShortTest()
        {
            return csShortTest;
        }
        private void SetCsShortTest(CsShortTest n)
        {
            csShortTest = n;
        }
        public CdCsShortTest CdCsShortTest()
        {
            return cdCsShortTest;
        }
        private void SetCdCsShortTest(CdCsShortTest n)
        {
            cdCsShortTest = n;
        }
        public FrameImageDataCheck FrameImageDataCheck()
        {
            return frameImageDataCheck;
        }
        private void SetFrameImageDataCheck(FrameImageDataCheck n)
        {
            frameImageDataCheck = n;
        }
        public E2EDataCheck E2EDataCheckCs()
        {
            return e2eDataCheckCs;
        }
        private void SetE2EDataCheckCs(E2EDataCheck n)
        {
            e2eDataCheckCs = n;
        }
        public LineSettings LtlDataCheckCd()
        {
            return ltlDataCheckCd;
        }
        private void SetLtlDataCheckCd(LineSettings n)
        {
            ltlDataCheckCd = n;
        }
        public LineSettings LtlDataCheckCs()
        {
            return ltlDataCheckCs;
        }
        private void SetLtlDataCheckCs(LineSettings n)
        {
            ltlDataCheckCs = n;
        }
        public SinglePointTest PenScanTest()
        {
            return penScanTest;
        }
        private void SetPenScanTest(SinglePointTest n)
        {
            penScanTest = n;
        }
        public DiscoveryTest DiscoveryTest()
        {
            return discoveryTest;
        }
        private void SetDiscoveryTest(DiscoveryTest n)
        {
            discoveryTest = n;
        }
        public ThresholdMapLoader SyncTest()
        {
            return syncTest;
        }
        private void SetSyncTest(ThresholdMapLoader n)
        {
            syncTest = n;
        }
        public SmallAreaSettings SinglePointTest()
        {
            return singlePointTest;
        }
        private void SetSinglePointTest(SmallAreaSettings n)
        {
            singlePointTest = n;
        }

        /// <summary>
        /// Written into the header and restored on load. The default is a path relative to the
        /// process working directory.
        /// </summary>
        public string LogPathNamePattern;
        /// <summary>
        /// Always 1 here, and written to the header as FormatRevision.
        /// </summary>
        private int formatRevision = 1;

        public TestConfig()
        {
            LogPathNamePattern = @".\log.txt";

            SetCdOpenTest(new CdOpenTest());
            SetCsOpenTest(new CsOpenTest());
            SetCdShortTest(new CdShortTest());
            SetCsShortTest(new CsShortTest());
            SetCdCsShortTest(new CdCsShortTest());
            SetFrameImageDataCheck(new FrameImageDataCheck());
            // The clone in a(DeviceLink) passes these same numeric arguments, so both paths build
            // these settings alike. If one changes, the other must change with it.
            SetE2EDataCheckCs(new E2EDataCheck(0));
            SetLtlDataCheckCd(new LineSettings(1));
            SetLtlDataCheckCs(new LineSettings(0));
            SetPenScanTest(new SinglePointTest());
            SetDiscoveryTest(new DiscoveryTest("DiscoveryTest", false));
            SetSyncTest(new ThresholdMapLoader("SyncTest", false));
            SetSinglePointTest(new SmallAreaSettings());
            // Runs after every setter, so the collections refer to these new objects.
            RebuildTestLists();
        }

        /// <summary>
        /// Clears csp and refills it with every setting in a fixed order. It then splits csp so
        /// that settings whose b() returns true go to csr and the rest go to csq, which puts each
        /// one in exactly one of the two. Because it clears first, it can run again after settings
        /// are replaced without leaving duplicates or references to the old objects.
        /// </summary>
        private void RebuildTestLists()
        {
            csp.Clear();
            csp.Add(CdCsShortTest());
            csp.Add(CdShortTest());
            csp.Add(CsShortTest());
            csp.Add(CdOpenTest());
            csp.Add(CsOpenTest());
            csp.Add(FrameImageDataCheck());
            csp.Add(E2EDataCheckCs());
            csp.Add(LtlDataCheckCd());
            csp.Add(LtlDataCheckCs());
            csp.Add(PenScanTest());
            csp.Add(DiscoveryTest());
            csp.Add(SyncTest());
            csp.Add(SinglePointTest());

            csq.Clear();
            csr.Clear();

            foreach (CipherSettings test in csp)
            {
                if (test.b())
                    csr.Add(test);
                else
                    csq.Add(test);
            }
        }

        private ConfigBase CreateNew()
        {
            return new TestConfig();
        }

        /// <summary>
        /// Ignores the device and returns a config that holds only defaults.
        /// </summary>
        public override ConfigBase A(DeviceLink n)
        {
            return CreateNew();
        }

        /// <summary>
        /// Builds a copy whose header strings and setting objects are new instances made from this
        /// config's current ones. Editing the copy's settings therefore never changes this config's
        /// setting objects.
        /// </summary>
        public override ConfigBase a(DeviceLink n)
        {
            TestConfig ret = base.a(n) as TestConfig;

            // string.Copy throws on null, so LogPathNamePattern and csn must be non-null before
            // cloning.
            ret.LogPathNamePattern = string.Copy(LogPathNamePattern);
            ret.csn = string.Copy(csn);

            ret.SetCdOpenTest(new CdOpenTest(CdOpenTest()));
            ret.SetCsOpenTest(new CsOpenTest(CsOpenTest()));
            ret.SetCdShortTest(new CdShortTest(CdShortTest()));
            ret.SetCsShortTest(new CsShortTest(CsShortTest()));
            ret.SetCdCsShortTest(new CdCsShortTest(CdCsShortTest()));
            ret.SetFrameImageDataCheck(new FrameImageDataCheck(FrameImageDataCheck() as UniformityTestBase));
            ret.SetE2EDataCheckCs(new E2EDataCheck(E2EDataCheckCs(), 0));
            ret.SetLtlDataCheckCd(new LineSettings(LtlDataCheckCd(), 1));
            ret.SetLtlDataCheckCs(new LineSettings(LtlDataCheckCs(), 0));
            ret.SetPenScanTest(new SinglePointTest(PenScanTest()));
            ret.SetDiscoveryTest(new DiscoveryTest(DiscoveryTest()));
            ret.SetSyncTest(new ThresholdMapLoader(SyncTest()));
            ret.SetSinglePointTest(new SmallAreaSettings(SinglePointTest()));

            // Without this step the copy's collections would still refer to the setting objects it
            // held before the replacements above.
            ret.RebuildTestLists();

            return ret;
        }

        /// <summary>
        /// Adds a Header child with the fixed Content and Controller values that the loader checks.
        /// It also writes the revision, the log path, and csn stored as TpModel.
        /// </summary>
        private void WriteHeader(System.Xml.XmlElement n)
        {
            System.Xml.XmlDocument doc = n.OwnerDocument;
            System.Xml.XmlElement ele;

            System.Xml.XmlElement head = doc.CreateElement("Header");

            n.AppendChild(head);

            ele = doc.CreateElement("Content");
            ele.InnerText = "MpTestConfig";
            head.AppendChild(ele);

            ele = doc.CreateElement("FormatRevision");
            ele.InnerText = formatRevision.ToString();
            head.AppendChild(ele);

            ele = doc.CreateElement("Controller");
            ele.InnerText = "WT0031";
            head.AppendChild(ele);

            ele = doc.CreateElement("LogPathNamePattern");
            ele.InnerText = LogPathNamePattern;
            head.AppendChild(ele);

            ele = doc.CreateElement("TpModel");
            ele.InnerText = csn;
            head.AppendChild(ele);

        }

        /// <summary>
        /// The header goes first, and then each setting writes its own element into the same
        /// parent. This order is the element order in the file, but loading does not rely on it
        /// because it matches elements by name.
        /// </summary>
        private void WriteAll(System.Xml.XmlElement n)
        {
            WriteHeader(n);

            CdOpenTest().A(n);
            CsOpenTest().A(n);
            CdShortTest().A(n);
            CsShortTest().A(n);
            CdCsShortTest().A(n);
            FrameImageDataCheck().A(n);
            E2EDataCheckCs().A(n);
            LtlDataCheckCd().A(n);
            LtlDataCheckCs().A(n);
            PenScanTest().A(n);
            SinglePointTest().A(n);
            ((CipherSettings)DiscoveryTest()).A(n);
            SyncTest().A(n);
        }

        /// <summary>
        /// Removes any existing WT0031 element under the root before adding a fresh one, so saving
        /// into a document that already holds a config leaves exactly one. The document must
        /// already have a root element.
        /// </summary>
        public override void a(System.Xml.XmlDocument n)
        {
            System.Xml.XmlElement eRoot = n.DocumentElement;
            System.Xml.XmlNode nRoot = eRoot.SelectSingleNode("WT0031");

            if (nRoot != null)
            {
                eRoot.RemoveChild(nRoot);
            }

            System.Xml.XmlElement nWT0031 = n.CreateElement("WT0031");

            eRoot.AppendChild(nWT0031);

            WriteAll(nWT0031);
        }

        /// <summary>
        /// Loads into the existing setting objects in place, so the collections stay valid without
        /// a rebuild. If there is no WT0031 element it returns and every value stays as it was. Any
        /// exception inside, including a Header whose Content or Controller does not match, is
        /// replaced by a single "Invalid config file" exception.
        /// </summary>
        public override void A(System.Xml.XmlDocument n)
        {
            try
            {
                System.Xml.XmlElement eRoot = n.DocumentElement;
                System.Xml.XmlNode nel;

                int iReviseNo = 0;

                System.Xml.XmlNode nWT0031 = eRoot.SelectSingleNode("WT0031");

                if (nWT0031 == null)
                {
                    return;
                }

                foreach (System.Xml.XmlNode nMpTestConfig in nWT0031.ChildNodes)
                {
                    // Names are compared after trimming. Elements with no case here are skipped,
                    // and settings missing from the file keep their current values.
                    switch (nMpTestConfig.Name.Trim())
                    {

                        case "Header":

                            System.Xml.XmlNode nType = nMpTestConfig.SelectSingleNode("Content");
                            if (nType == null || nType.InnerText.Trim() != "MpTestConfig")
                            {
                                throw new Exception("Not a WT0031 test config file");
                            }

                            System.Xml.XmlNode nCtrl = nMpTestConfig.SelectSingleNode("Controller");
                            if (nCtrl == null || nCtrl.InnerText.Trim() != "WT0031")
                            {
                                throw new Exception("Not a WT0031 test config file");
                            }

                            // LogPathNamePattern, TpModel and FormatRevision are optional, and a
                            // missing one leaves its field unchanged. A revision that will not
                            // parse leaves iReviseNo at 0.
                            nel = nMpTestConfig.SelectSingleNode("LogPathNamePattern");

                            if (nel != null)
                            {
                                LogPathNamePattern = nel.InnerText.Trim();
                            }

                            nel = nMpTestConfig.SelectSingleNode("TpModel");

                            if (nel != null)
                            {
                                csn = nel.InnerText.Trim();
                            }

                            nel = nMpTestConfig.SelectSingleNode("FormatRevision");
                            if (nel != null)
                            {
                                int.TryParse(nel.InnerText.Trim(), out iReviseNo);
                            }

                            break;

                        case "CdOpenTest":
                            CdOpenTest().A(nMpTestConfig);
                            break;
                        case "CsOpenTest":
                            CsOpenTest().A(nMpTestConfig);
                            break;
                        case "CdShortTest":
                            CdShortTest().A(nMpTestConfig);
                            break;
                        case "CsShortTest":
                            CsShortTest().A(nMpTestConfig);
                            break;
                        case "CdCsShortTest":
                            CdCsShortTest().A(nMpTestConfig);
                            break;
                        case "FrameImageDataCheck":
                            FrameImageDataCheck().A(nMpTestConfig);
                            break;
                        case "E2EDataCheckCS":
                            E2EDataCheckCs().A(nMpTestConfig);
                            break;
                        case "LTLDataCheckCD":
                            LtlDataCheckCd().A(nMpTestConfig);
                            break;
                        case "LTLDataCheckCS":
                            LtlDataCheckCs().A(nMpTestConfig);
                            break;
                        case "DiscoveryTest":
                            ((CipherSettings)DiscoveryTest()).A(nMpTestConfig);
                            break;
                        case "SyncTest":
                            SyncTest().A(nMpTestConfig);
                            break;
                        // The SinglePointTest element is the one PenScanTest writes; the small
                        // area settings are read from SmallAreaUniformChk.
                        case "SinglePointTest":
                            PenScanTest().A(nMpTestConfig);
                            break;
                        case "SmallAreaUniformChk":
                            SinglePointTest().A(nMpTestConfig);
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
        /// Returns an empty list when no setting in csr has B() true. Otherwise the list starts
        /// with a ReportHeader and gets one entry for each csr setting that is a SyncTestBase with
        /// B() true and a non-null A(). Nothing from csq is ever included.
        /// </summary>
        public override List<ReportEntry> A()
        {
            List<ReportEntry> ret = new List<ReportEntry>();

            PenMode eAT = PenMode.a;
            int iTest = 0;
            foreach (CipherSettings vt in csr)
            {
                if (vt.B())
                    iTest++;
            }

            if (iTest != 0)
            {
                ret.Add(new ReportHeader());

                foreach (CipherSettings vt in csr)
                {
                    if (vt is SyncTestBase && vt.B())
                    {
                        if ((vt as SyncTestBase).Info() != PenMode.b && (vt as SyncTestBase).Info() != eAT)
                        {
                            eAT = (vt as SyncTestBase).Info();
                        }

                        IMapView iAT = vt.A();
                        if (iAT != null)
                            ret.Add((ReportEntry)iAT);
                    }
                }
            }

            return ret;
        }
    }

}
