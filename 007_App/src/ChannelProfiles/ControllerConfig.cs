using System;
using System.Collections.Generic;
using System.Xml;
using Control;
using App.FlashImage;
using Foundation;
using ChannelProfiles;
using ElectrodeChecks;
using DiagnosticTests;
using CheckFramework;
using Capture;
using Checks2;

namespace ChannelProfiles
{
    /// <summary>
    /// Holds one instance of each test item for this controller and keeps them in a fixed run
    /// order; the enabled and disabled lists are rebuilt from that order.
    /// </summary>
    class ControllerConfig : PenTestBase
    {
        private int FormatRevision { get; set; } = 1;

        public string LogPathNamePattern;

        public ProgramFlashTest2 ProgramFlashTest { get; private set; }                          //Program Flash Test
        public CdOpenTestConfig CdOpenTest { get; private set; }                                  //CD Open Test
        public CsOpenTestConfig CsOpenTest { get; private set; }                                  //CS Open Test
        public CdShortTestConfig CdShortTest { get; private set; }                                //CD Short Test
        public CsShortTestConfig CsShortTest { get; private set; }                                //CS Short Test
        public CdCsShortTestConfig CdCsShortTest { get; private set; }                            //CD CS Short Test
        public FrameImageDataCheck FrameImageDataCheck { get; private set; }                      //Frame Data Check
        public LtlDataCheck LtlDataCheckCD { get; private set; }                                  //LTL Data Check (CD)
        public LtlDataCheck LtlDataCheckCS { get; private set; }                                  //LTL Data Check (CS)
        public PowerOnReferenceCalibration PowerOnReferenceCalibration { get; private set; }      //Power On Reference Calibration
        public DumpImageTest2 DumpImage { get; private set; }                                     //Dump Image
        public DrawingTest1 DrawingTest1 { get; private set; }                                    //DrawingTest1
        public DrawingTest2 DrawingTest2 { get; private set; }                                    //DrawingTest2


        public ControllerConfig()
        {
            LogPathNamePattern = ".\\log.txt";

            // Every item is created before the list is built, so the list never holds a null
            // entry.
            ProgramFlashTest = new ProgramFlashTest2();
            CdOpenTest = new CdOpenTestConfig();
            CsOpenTest = new CsOpenTestConfig();
            CdShortTest = new CdShortTestConfig();
            CsShortTest = new CsShortTestConfig();
            CdCsShortTest = new CdCsShortTestConfig();
            FrameImageDataCheck = new FrameImageDataCheck();
            // The CD and CS data checks share one type and differ only by the constructor flag, 1
            // for CD and 0 for CS; the copies in Clone pass the same flags.
            LtlDataCheckCD = new LtlDataCheck(1);
            LtlDataCheckCS = new LtlDataCheck(0);
            PowerOnReferenceCalibration = new PowerOnReferenceCalibration();
            DumpImage = new DumpImageTest2(false);
            DrawingTest1 = new DrawingTest1();
            DrawingTest2 = new DrawingTest2();

            // Must run after all items exist, since the list captures the current references.
            fmSetup_MP_Tst_List();
        }
        /// <summary>
        /// Run order differs from save order: flash first, then the combined CD/CS short, the
        /// single shorts, the opens, the data checks, calibration, the image dump and the drawing
        /// tests.
        /// </summary>
        private void fmSetup_MP_Tst_List()
        {
            // Clearing first makes the call repeatable, as Clone does after it replaces every
            // item.
            mp_tst_list.Clear();
            mp_tst_list.Add(ProgramFlashTest);
            mp_tst_list.Add(CdCsShortTest);
            mp_tst_list.Add(CdShortTest);
            mp_tst_list.Add(CsShortTest);
            mp_tst_list.Add(CdOpenTest);
            mp_tst_list.Add(CsOpenTest);
            mp_tst_list.Add(FrameImageDataCheck);
            mp_tst_list.Add(LtlDataCheckCD);
            mp_tst_list.Add(LtlDataCheckCS);
            mp_tst_list.Add(PowerOnReferenceCalibration);
            mp_tst_list.Add(DumpImage);
            mp_tst_list.Add(DrawingTest1);
            mp_tst_list.Add(DrawingTest2);

            m_mp_tst_enabled_list.Clear();
            m_mp_tst_disabled_list.Clear();
            // Each item goes to exactly one of the two lists, by its Enabled state at the time of
            // this call; a later change to Enabled is not reflected until this runs again.
            foreach (CryptoKeys mp_tst in mp_tst_list)
            {
                if (mp_tst.Enabled)
                {
                    m_mp_tst_enabled_list.Add(mp_tst);
                }
                else
                {
                    m_mp_tst_disabled_list.Add(mp_tst);
                }
            }
        }

        private PenTestBase CreateInstance()
        {
            return new ControllerConfig();
        }
        public override PenTestBase CreateNew(DeviceConnection obj)
        {
            return this.CreateInstance();
        }
        public override PenTestBase Clone(DeviceConnection obj)
        {
            // The base clone still points at this object's items, so each one is copied below and
            // the lists are rebuilt to point at the copies.
            ControllerConfig o = base.Clone(obj) as ControllerConfig;

            o.LogPathNamePattern = string.Copy(LogPathNamePattern);
            o.tp_model_name = string.Copy(tp_model_name);

            o.ProgramFlashTest = new ProgramFlashTest2(ProgramFlashTest);
            o.CdOpenTest = new CdOpenTestConfig(CdOpenTest);
            o.CsOpenTest = new CsOpenTestConfig(CsOpenTest);
            o.CdShortTest = new CdShortTestConfig(CdShortTest);
            o.CsShortTest = new CsShortTestConfig(CsShortTest);
            o.CdCsShortTest = new CdCsShortTestConfig(CdCsShortTest);
            o.FrameImageDataCheck = new FrameImageDataCheck((FrameCheckBase)FrameImageDataCheck);
            o.LtlDataCheckCD = new LtlDataCheck(LtlDataCheckCD, 1);
            o.LtlDataCheckCS = new LtlDataCheck(LtlDataCheckCS, 0);
            o.PowerOnReferenceCalibration = new PowerOnReferenceCalibration(PowerOnReferenceCalibration);
            o.DumpImage = new DumpImageTest2(DumpImage);
            o.DrawingTest1 = new DrawingTest1(DrawingTest1);
            o.DrawingTest2 = new DrawingTest2(DrawingTest2);

            // Without this the clone's lists would keep the source's items, and edits to the clone
            // would run against the source.
            o.fmSetup_MP_Tst_List();

            return o;
        }
        private void fmCreate_Tst_Config_Element(XmlElement mpNode)
        {
            XmlDocument xd = mpNode.OwnerDocument;

            XmlElement ele;
            // Load requires Content to read "MpTestConfig" and Controller to read "ZALNOZA8913",
            // so both values must stay in step with the checks there.
            XmlElement eleHeader = xd.CreateElement("Header");
            mpNode.AppendChild(eleHeader);

            ele = xd.CreateElement("Content");
            ele.InnerText = "MpTestConfig";
            eleHeader.AppendChild(ele);

            ele = xd.CreateElement("FormatRevision");
            ele.InnerText = FormatRevision.ToString();
            eleHeader.AppendChild(ele);

            ele = xd.CreateElement("Controller");
            ele.InnerText = "ZALNOZA8913";
            eleHeader.AppendChild(ele);

            ele = xd.CreateElement("LogPathNamePattern");
            ele.InnerText = LogPathNamePattern;
            eleHeader.AppendChild(ele);

            ele = xd.CreateElement("TpModel");
            ele.InnerText = tp_model_name;
            eleHeader.AppendChild(ele);

       }
        private void fmCreate_Mp_Tst_Config_Element(XmlElement mpNode)
        {
            fmCreate_Tst_Config_Element(mpNode);
            ProgramFlashTest.SaveSettings(mpNode);
            CdOpenTest.SaveSettings(mpNode);
            CsOpenTest.SaveSettings(mpNode);
            CdShortTest.SaveSettings(mpNode);
            CsShortTest.SaveSettings(mpNode);
            CdCsShortTest.SaveSettings(mpNode);
            FrameImageDataCheck.SaveSettings(mpNode);
            LtlDataCheckCD.SaveSettings(mpNode);
            LtlDataCheckCS.SaveSettings(mpNode);
            PowerOnReferenceCalibration.SaveSettings(mpNode);
            DumpImage.SaveSettings(mpNode);
            DrawingTest1.SaveSettings(mpNode);
            DrawingTest2.SaveSettings(mpNode);
        }
        public override void Save(XmlDocument xd)
        {            
            XmlElement root = xd.DocumentElement;
            // Any earlier section for this controller is removed first, so repeated saves leave a
            // single section in a shared document.
            XmlNode qn = root.SelectSingleNode("ZALNOZA8913");
            if (qn != null)
            {
                root.RemoveChild(qn);
            }
            XmlElement mpNode = xd.CreateElement("ZALNOZA8913");
            root.AppendChild(mpNode);

            fmCreate_Mp_Tst_Config_Element(mpNode);
        }

        public override void Load(XmlDocument xd)
        {
            try
            {
                XmlElement xe = xd.DocumentElement;
                XmlNode xn = xe.SelectSingleNode("ZALNOZA8913");
                if (xn == null)
                {
                    return;
                }

                XmlNode qq;
                int u_formatRevision = 0;
                // Children are matched by name, so their order does not matter; unknown names are
                // ignored, and an item with no element keeps its current settings.
                foreach (XmlNode n in xn.ChildNodes)
                {
                    switch (n.Name.Trim())
                    {
                        case "Header":
                            {
                                XmlNode qn = n.SelectSingleNode("Content");
                                qq = qn;
                                if ((qn == null) || (qq.InnerText.Trim() != "MpTestConfig"))
                                {
                                    throw new Exception("Not a ZALNOZA8913 test config file");
                                }

                                XmlNode qc = n.SelectSingleNode("Controller");
                                qq = qc;
                                if ((qc == null) || (qq.InnerText.Trim() != "ZALNOZA8913"))
                                {
                                    throw new Exception("Not a ZALNOZA8913 test config file");
                                }

                                // A missing LogPathNamePattern or TpModel leaves the current value
                                // in place.
                                if ((qq = n.SelectSingleNode("LogPathNamePattern")) != null)
                                {
                                    LogPathNamePattern = qq.InnerText.Trim();
                                }

                                if ((qq = n.SelectSingleNode("TpModel")) != null)
                                {
                                    tp_model_name = qq.InnerText.Trim();
                                }

                                if ((qq = n.SelectSingleNode("FormatRevision")) != null)
                                {
                                    // A failed parse leaves 0; the value is read but not otherwise
                                    // used here.
                                    int.TryParse(qq.InnerText.Trim(), out u_formatRevision);
                                }
                            }
                            break;

                        case "ProgramFlashTest":
                            ProgramFlashTest.LoadSettings(n); 
                            break;
                        case "CdOpenTest":
                            CdOpenTest.LoadSettings(n); 
                            break;
                        case "CsOpenTest":
                            CsOpenTest.LoadSettings(n); 
                            break;
                        case "CdShortTest":
                            CdShortTest.LoadSettings(n); 
                            break;
                        case "CsShortTest":
                            CsShortTest.LoadSettings(n); 
                            break;
                        case "CdCsShortTest":
                            CdCsShortTest.LoadSettings(n); 
                            break;
                       case "FrameImageDataCheck":
                            FrameImageDataCheck.LoadSettings(n); 
                            break;
                        // These names are upper-case "LTL", so each item's SaveSettings must write
                        // that exact element name or the item will not load back.
                        case "LTLDataCheckCD":
                            LtlDataCheckCD.LoadSettings(n); 
                            break;
                        case "LTLDataCheckCS":
                            LtlDataCheckCS.LoadSettings(n); 
                            break;
                        case "PowerOnReferenceCalibration":
                            PowerOnReferenceCalibration.LoadSettings(n); 
                            break;
                        case "DumpImage":
                            DumpImage.LoadSettings(n); 
                            break;
                        case "DrawingTest1":                                              //DrawingTest1
                            DrawingTest1.LoadSettings(n); 
                            break;
                        case "DrawingTest2":                                              //DrawingTest2
                            DrawingTest2.LoadSettings(n); 
                            break;
                    }
                }
            }
            catch
            {
                // Every failure, including a wrong header, is replaced by this one message, and
                // settings read before the failure stay applied.
                throw new Exception("Invalid config file");
            }
        }
        public override List<IReportItem> GetReportItems()
        {
            List<IReportItem> sheet_item_list = new List<IReportItem>();

            // The starting zone must match the first configure command below, so later switches
            // are measured against it.
            SensorError m_curZone = SensorError.Warn;
            // Flash programming is added first and alone, with no initialize or configure commands
            // before it.
            if (ProgramFlashTest.Selected)
            {
                WorkerJob gapChange = ProgramFlashTest.CreateTest();
                if (gapChange != null)
                {
                    sheet_item_list.Add((IReportItem)gapChange);
                }
            }
            // Counts selected non-flash items, so the three setup commands are added only if at
            // least one such test will follow.
            int cnt = 0;
            foreach (CryptoKeys mp_test in m_mp_tst_enabled_list)
            {
                if ((!(mp_test is ProgramFlashTest2)) && (mp_test.Selected))
                {
                    cnt++;
                }
            }
            if (cnt > 0)
            {
                sheet_item_list.Add(new MpInitializeCommand());
                sheet_item_list.Add(new MpConfigureCommand(m_curZone));
                sheet_item_list.Add(new AfeTconDumpCommand());
                foreach (CryptoKeys mp_test in m_mp_tst_enabled_list)
                {
                    if ((!(mp_test is ProgramFlashTest2)) && (mp_test is TestConfigBase) && (mp_test.Selected))
                    {
                        // A Critical item never changes the zone; any other type different from
                        // the current zone adds a configure command before its test. For example,
                        // with types Warn, X, X, Critical, Warn, one command is added before the
                        // first X and another before the last Warn.
                        if (((mp_test as TestConfigBase).GetConfigType() != SensorError.Critical) && ((mp_test as TestConfigBase).GetConfigType() != m_curZone))
                        {
                            m_curZone = ((mp_test as TestConfigBase).GetConfigType());
                            sheet_item_list.Add(new MpConfigureCommand(m_curZone));
                        }
                        // A null from CreateTest is skipped, but the zone command added just
                        // before it stays in the list.
                        WorkerJob mpSheetItem = mp_test.CreateTest();
                        if (mpSheetItem != null)
                        {
                            sheet_item_list.Add((IReportItem)mpSheetItem);
                        }
                    }
                }
            }

            return sheet_item_list;
        }
    }
}
