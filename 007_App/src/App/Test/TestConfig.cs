using System;
using System.Collections.Generic;
using System.Xml;
using C;
using App.Merging;
using App.ParameterLinks;
using App.Sweep;
using Checks;
using Catalog;
using Inspection;

namespace App.Test
{
    /// <summary>
    /// Holds this controller's sub-test settings, stores them under a "ZALNOZA8913" element of a
    /// shared XML document, and builds the ordered step list that the test control runs.
    /// </summary>
    internal class TestConfig : ConfigBase
    {
        public string LogPath; //歷史存檔路徑

        public ProgramFlashTest2 ProgramFlash { get; private set; }
        public CdOpenTest CdOpen { get; private set; }
        public CsOpenTest CsOpen { get; private set; }
        public CdShortTest CdShort { get; private set; }
        public CsShortTest CsShort { get; private set; }
        public CdCsShortTest CdCsShort { get; private set; }
        public FrameImageDataCheck FrameImageData { get; private set; }

        public LtlDataCheck LtlDataCheckCd { get; private set; }
        public LtlDataCheck LtlDataCheckCs { get; private set; }
        public PowerOnReferenceCalibration PowerOnReference { get; private set; }
        public DumpImageStep DumpImage { get; private set; }

        public DrawingTest1 DrawingTest1 { get; private set; }
        public DrawingTest2 DrawingTest2 { get; private set; }

        private int FormatRevision = 1;

        public TestConfig()
            : base()
        {
            LogPath = @".\log.txt";

            ProgramFlash = new ProgramFlashTest2();
            CdOpen = new CdOpenTest();
            CsOpen = new CsOpenTest();
            CdShort = new CdShortTest();
            CsShort = new CsShortTest();
            CdCsShort = new CdCsShortTest();
            FrameImageData = new FrameImageDataCheck();
            // The argument passed here must match the one passed to the copy constructor in Clone,
            // or a cloned config treats the two LTL checks differently from the original.
            LtlDataCheckCd = new LtlDataCheck(1);
            LtlDataCheckCs = new LtlDataCheck(0);
            PowerOnReference = new PowerOnReferenceCalibration();
            DumpImage = new DumpImageStep(false);
            DrawingTest1 = new DrawingTest1();
            DrawingTest2 = new DrawingTest2();

            // The execute and skip lists show Selected only as it was when RefreshList last ran;
            // later changes to Selected need another refresh.
            RefreshList();
        }

        /// <summary>
        /// The order in allTestList is the run order, because BuildSequence walks executeTestList,
        /// which is filled in this order. The combined short test runs before the single shorts,
        /// and opens come after shorts. This order differs from the save order, which does not
        /// matter on load.
        /// </summary>
        void RefreshList()
        {
            allTestList.Clear();
            allTestList.Add(ProgramFlash);
            allTestList.Add(CdCsShort);
            allTestList.Add(CdShort);
            allTestList.Add(CsShort);
            allTestList.Add(CdOpen);
            allTestList.Add(CsOpen);
            allTestList.Add(FrameImageData);
            allTestList.Add(LtlDataCheckCd);
            allTestList.Add(LtlDataCheckCs);
            allTestList.Add(PowerOnReference);
            allTestList.Add(DumpImage);
            allTestList.Add(DrawingTest1);
            allTestList.Add(DrawingTest2);

            // Each test lands in exactly one of the two lists, decided by Selected alone. Enable
            // is checked later in BuildSequence.
            skipTestList.Clear();
            executeTestList.Clear();
            foreach (CipherSettings test in allTestList)
            {
                if (test.Selected == true)
                {
                    executeTestList.Add(test);
                }
                else
                {
                    skipTestList.Add(test);
                }
            }
        }

        /// <summary>
        /// Returns fresh defaults, not a copy of this instance.
        /// </summary>
        private TestConfig CloneThis()
        {
            return new TestConfig();
        }

        public override ConfigBase CreateEmpty(DeviceLink link)
        {
            return CloneThis();
        }

        public override ConfigBase Clone(DeviceLink link)
        {
            // base.Clone must return a TestConfig, or the as-cast gives null and the next line
            // throws.
            TestConfig clone = base.Clone(link) as TestConfig;
            // string.Copy throws on null, so LogPath and tpModel must be non-null before cloning.
            clone.LogPath = string.Copy(LogPath);
            clone.tpModel = string.Copy(tpModel);
            clone.ProgramFlash = new ProgramFlashTest2(ProgramFlash);
            clone.CdOpen = new CdOpenTest(CdOpen);
            clone.CsOpen = new CsOpenTest(CsOpen);
            clone.CdShort = new CdShortTest(CdShort);
            clone.CsShort = new CsShortTest(CsShort);
            clone.CdCsShort = new CdCsShortTest(CdCsShort);
            // The cast selects the constructor overload that takes a FrameCheckBase.
            clone.FrameImageData = new FrameImageDataCheck((FrameCheckBase)FrameImageData);
            clone.LtlDataCheckCd = new LtlDataCheck(LtlDataCheckCd, 1);
            clone.LtlDataCheckCs = new LtlDataCheck(LtlDataCheckCs, 0);
            clone.PowerOnReference = new PowerOnReferenceCalibration(PowerOnReference);
            clone.DumpImage = new DumpImageStep(DumpImage);
            clone.DrawingTest1 = new DrawingTest1(DrawingTest1);
            clone.DrawingTest2 = new DrawingTest2(DrawingTest2);

            // Rebuild after replacing the sub-tests, so the clone's lists hold its own objects and
            // not the source's.
            clone.RefreshList();
            return clone;
        }

        /// <summary>
        /// Content and Controller must carry exactly the values that LoadFrom checks, or the saved
        /// file cannot be loaded back.
        /// </summary>
        private void AttachMyInfo(XmlElement rootNode)
        {
            XmlDocument xmlDoc = rootNode.OwnerDocument;
            XmlElement thisRevNode;

            XmlElement headerNode = xmlDoc.CreateElement(@"Header");
            rootNode.AppendChild(headerNode);
            thisRevNode = xmlDoc.CreateElement(@"Content");
            thisRevNode.InnerText = "MpTestConfig"; //this config file name type
            headerNode.AppendChild(thisRevNode);

            thisRevNode = xmlDoc.CreateElement(@"FormatRevision");
            thisRevNode.InnerText = FormatRevision.ToString();
            headerNode.AppendChild(thisRevNode);

            thisRevNode = xmlDoc.CreateElement(@"Controller");
            thisRevNode.InnerText = "ZALNOZA8913";
            headerNode.AppendChild(thisRevNode);

            thisRevNode = xmlDoc.CreateElement(@"LogPathNamePattern");
            thisRevNode.InnerText = LogPath;
            headerNode.AppendChild(thisRevNode);

            thisRevNode = xmlDoc.CreateElement(@"TpModel");
            thisRevNode.InnerText = tpModel;
            headerNode.AppendChild(thisRevNode);

        }
        private void AttachSubTestParams(XmlElement rootNode)
        {
            AttachMyInfo(rootNode);

            ProgramFlash.WriteConfig(rootNode);

            CdOpen.WriteConfig(rootNode);

            CsOpen.WriteConfig(rootNode);

            CdShort.WriteConfig(rootNode);

            CsShort.WriteConfig(rootNode);

            CdCsShort.WriteConfig(rootNode);

            FrameImageData.WriteConfig(rootNode);

            LtlDataCheckCd.WriteConfig(rootNode);

            LtlDataCheckCs.WriteConfig(rootNode);

            PowerOnReference.WriteConfig(rootNode);

            DumpImage.WriteConfig(rootNode);

            DrawingTest1.WriteConfig(rootNode);

            DrawingTest2.WriteConfig(rootNode);
        }

        public override void SaveTo(XmlDocument xml)
        {
            XmlElement xmlFreqTestNode = xml.DocumentElement;

            // Remove any earlier section first, so saving again replaces it instead of adding a
            // second one. Sections for other controllers in the same document are left alone.
            XmlNode ctlrTestNode = xmlFreqTestNode.SelectSingleNode("ZALNOZA8913");
            if (ctlrTestNode != null)
            {
                xmlFreqTestNode.RemoveChild(ctlrTestNode);
            }

            XmlElement thisCfgNode = xml.CreateElement("ZALNOZA8913");
            xmlFreqTestNode.AppendChild(thisCfgNode);

            AttachSubTestParams(thisCfgNode);
        }

        /// <summary>
        /// If the section is missing, this returns and keeps the current values. Any failure,
        /// including a header mismatch, is rethrown as "Invalid config file", so callers never see
        /// the inner message.
        /// </summary>
        public override void LoadFrom(XmlDocument xml)
        {
            try
            {
                XmlElement xmlFreqTestNode = xml.DocumentElement;

                XmlNode thisCfgNode = xmlFreqTestNode.SelectSingleNode("ZALNOZA8913");
                int iRevision = 0;

                if (thisCfgNode == null)
                {
                    return;
                }

                // Children are handled in document order, and unknown names are ignored. The
                // header check runs only if a Header element exists. Sections placed before it are
                // read before the check.
                foreach (XmlNode node in thisCfgNode.ChildNodes)
                {
                    switch (node.Name.Trim())
                    {
                        case @"Header": //Contains file common info
                            XmlNode tempNode = node.SelectSingleNode("Content");
                            if (tempNode == null || tempNode.InnerText.Trim() != @"MpTestConfig")
                            {
                                throw new Exception("Not a ZALNOZA8913 test config file");
                            }
                            tempNode = node.SelectSingleNode("Controller");
                            if (tempNode == null || tempNode.InnerText.Trim() != @"ZALNOZA8913")
                            {
                                throw new Exception("Not a ZALNOZA8913 test config file");
                            }
                            if ((tempNode = node.SelectSingleNode("LogPathNamePattern")) != null)
                            {
                                LogPath = tempNode.InnerText.Trim();
                            }
                            if ((tempNode = node.SelectSingleNode("TpModel")) != null)
                            {
                                tpModel = tempNode.InnerText.Trim();
                            }
                            if ((tempNode = node.SelectSingleNode("FormatRevision")) != null)
                            {
                                int.TryParse(tempNode.InnerText.Trim(), out iRevision);
                            }
                            break;
                        case @"ProgramFlashTest":
                            ProgramFlash.ReadConfig(node);
                            break;
                        case @"CdOpenTest":
                            CdOpen.ReadConfig(node);
                            break;
                        case @"CsOpenTest":
                            CsOpen.ReadConfig(node);
                            break;
                        case @"CdShortTest":
                            CdShort.ReadConfig(node);
                            break;
                        case @"CsShortTest":
                            CsShort.ReadConfig(node);
                            break;
                        case @"CdCsShortTest":
                            CdCsShort.ReadConfig(node);
                            break;
                        case @"FrameImageDataCheck":
                            FrameImageData.ReadConfig(node);
                            break;
                        case @"LTLDataCheckCD":
                            LtlDataCheckCd.ReadConfig(node);
                            break;
                        case @"LTLDataCheckCS":
                            LtlDataCheckCs.ReadConfig(node);
                            break;
                        case @"PowerOnReferenceCalibration":
                            PowerOnReference.ReadConfig(node);
                            break;
                        case @"DumpImage":
                            DumpImage.ReadConfig(node);
                            break;
                        case @"DrawingTest1":
                            DrawingTest1.ReadConfig(node);
                            break;
                        case @"DrawingTest2":
                            DrawingTest2.ReadConfig(node);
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
        /// Return current execute list for test control
        /// </summary>
        /// <returns></returns>
        public override List<ReportEntry> BuildSequence()
        {
            List<ReportEntry> execute = new List<ReportEntry>();
            MeasureFlag setting = MeasureFlag.Default;


            if (ProgramFlash.Enable == true)
            {
                IMapView it = ProgramFlash.GetExeTestItemPointer();
                if (it != null)
                {
                    execute.Add((ReportEntry)it);
                }
            }

            // This counts every enabled test in the list, including ones that are not
            // TestConfigBase, although the loop below skips those.
            int nExeNum = 0;
            foreach (CipherSettings test in executeTestList)
            {
                if (!(test is ProgramFlashTest2) && test.Enable == true)
                {
                    ++nExeNum;
                }
            }

            if (nExeNum != 0)
            {
                execute.Add(new MpInitTest());
                execute.Add(new MpConfigTest(setting));
                execute.Add(new AfeTconDumpTest());
                foreach (CipherSettings test in executeTestList)
                {
                    if (test is ProgramFlashTest2)
                    {
                        continue;
                    }

                    TestConfigBase configTest = test as TestConfigBase;
                    if (configTest != null && test.Enable == true)
                    {
                        // A new config step is added only when a test needs a different, non-None
                        // setting. None runs with the setting already in effect. Example: tests
                        // with settings A, A, None, B give Config(Default), Config(A), t1, t2, t3,
                        // Config(B), t4.
                        if (configTest.Settings != MeasureFlag.None && configTest.Settings != setting)
                        {
                            setting = configTest.Settings;
                            execute.Add(new MpConfigTest(setting));
                        }
                        // A non-null result must be a ReportEntry, or the cast throws.
                        IMapView it = test.GetExeTestItemPointer();
                        if (it != null)
                        {
                            execute.Add((ReportEntry)it);
                        }
                    }
                }
            }

            return execute;
        }
    }
}
