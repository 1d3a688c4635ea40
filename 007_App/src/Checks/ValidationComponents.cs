/*
 * Runs channel validation tests on a panel and turns the device's replies into per-channel pass
 * flags. Each Execute reads the channel range from the PanelLink, marks which C.Sensor entries are
 * tested, and starts the test through MpCommands. Only when that start succeeds does it read the
 * reply with ReadResult, skip the first two bytes and judge each channel. Open tests compare bytes
 * to a min and max window, short tests read fault bits from a mask, raw short tests compare bytes
 * to per-channel thresholds, and the frame check measures a captured image.
 */
using System;
using System.Text;
using App.Merging;
using App.ParameterLinks;
using App.Sweep;
using ConfigFiles;

namespace Checks
{
    /// <summary>
    /// customized process class.
    /// </summary>
    internal class CdOpenTest : IMapView
    {
        /// <summary>
        /// Supplies the start arguments and the min and max window; the result builds its own
        /// settings object from it.
        /// </summary>
        private Catalog.CdOpenTest config;

        public CdOpenTest(Catalog.CdOpenTest config) : base("CD open test")
        {
            this.config = config;
        }

        /// <summary>
        /// Builds one C.Sensor per CD channel, asks the device to run the open test, and judges
        /// each channel by its returned byte. If StartCdOpenTest returns false, the result still
        /// carries the tested flags and an all-zero data array, with a failed overall state and no
        /// image.
        /// </summary>
        public override IMapView.TestResult Execute(DeviceLink link, IControlHost host)
        {
            PanelLink panel = link as PanelLink;

            int startChannel = panel.CdStart();
            int endChannel = panel.CdEnd();
            int channelCount = panel.CdCount();

            // Indexed by absolute channel number from CdStart to CdEnd. The result's Describe and
            // GetFailures loops and the data array use the same positions.
            C.Sensor[] channels = new C.Sensor[channelCount];
            byte[] data;

            // Tested is set before the device is contacted, so even the failure path reports which
            // channels were meant to be tested.
            for (int i = startChannel; i <= endChannel; i++)
            {
                channels[i].Tested = true;
            }

            // Zero-filled, so on the failure path every listed byte reads 0.
            data = new byte[channelCount];

            // The configured min and max go to the device with the start command and are used
            // again below to judge each byte locally.
            if (panel.MpCommands().StartCdOpenTest(this.config.Settings(), this.config.Min(), this.config.Max()))
            {
                bool result;

                // ReadResult is asked for two header bytes plus one byte per channel; the header
                // is skipped and the rest is copied into data. With 16 channels it reads 18 bytes
                // and copies bytes 2 to 17 into data 0 to 15. The out value result becomes the
                // overall pass state, separate from the per-channel flags.
                System.Buffer.BlockCopy(
                    src:        panel.MpCommands().ReadResult(out result, 2 + channelCount),
                    srcOffset:  2,
                    dst:        data,
                    dstOffset:  0,
                    count:      channelCount);

                for (int i = startChannel; i <= endChannel; i++)
                {
                    // Both bounds are inclusive: with a window of 20 to 200, bytes 20 and 200 pass
                    // while 19 and 201 fail.
                    channels[i].Passed = data[i] >= this.config.Min() && data[i] <= this.config.Max();
                }

                C.FrameImage image = null;

                // The image spans the full CS by CD area, whichever axis is under test, and gets
                // the panel's three scale factors. With DumpImage off, the result carries null.
                if (this.config.DumpImage())
                {
                    image = panel.ImageFactory().Create(
                        panel.CsStart(),
                        panel.CsEnd(),
                        panel.CdStart(),
                        panel.CdEnd());

                    image.SetScale(
                        panel.ScaleX(),
                        panel.ScaleY(),
                        panel.ScaleZ());
                }

                return new CdOpenTestResult(panel, this, result, channels, data, image);
            }

            return new CdOpenTestResult(panel, this, false, channels, data, null);
        }

        public class CdOpenTestResult : IMapView.TestResult, C.ImageOrigin
        {
            /// <summary>
            /// Built as a new Catalog.CdOpenTest from the step's config instead of holding the
            /// step's own object. GetFailures and IsImageEnabled read from it.
            /// </summary>
            public Catalog.CdOpenTest settings;

            public C.Sensor[] channels;

            public byte[] data;

            #region ImageOrigin Members

            private C.FrameImage image;

            /// <summary>
            /// Reflects the configured DumpImage flag, not whether an image exists. The failure
            /// path stores a null image even when this returns true, which is why Describe also
            /// checks GetImage for null.
            /// </summary>
            [System.Runtime.CompilerServices.SpecialName]
            public bool IsImageEnabled()
            {
                return settings.DumpImage();
            }

            /// <summary>Buffer for image filter.</summary>
            [System.Runtime.CompilerServices.SpecialName]
            public C.FrameImage GetImage()
            {
                return this.image;
            }
            /// <summary>Buffer for image filter.</summary>
            [System.Runtime.CompilerServices.SpecialName]
            protected void SetImage(C.FrameImage n)
            {
                this.image = n;
            }
            #endregion

            /// <summary>
            /// Forwards the step name, the link and the overall pass flag to the base, with
            /// ResultKind.Value and an empty info string.
            /// </summary>
            public CdOpenTestResult(
                PanelLink link,
                CdOpenTest parent,
                bool bResult,
                C.Sensor[] channels,
                byte[] data,
                C.FrameImage image) : base(
                            parent.Name(),
                            link,
                            bResult,
                            C.ResultKind.Value,
                            false,
                            "")
            {
                settings = new Catalog.CdOpenTest(parent.config);

                this.channels = channels;

                this.data = data;

                this.SetImage(image);
            }

            /// <summary>
            /// v sets the level of detail. At 0 it gives the title and Pass or Fail; at 1 or more
            /// it adds one byte per CD channel as a comma list; at 2 or more it adds the image text
            /// when an image exists. A blank line ends the block in every case.
            /// </summary>
            public override string Describe(int v)
            {
                StringBuilder sb = new StringBuilder();
                sb.AppendLine("# " + this.Title());

                sb.AppendLine(
                    value: this.IsPassed() ?
                           "Pass" :
                           "Fail");

                if (v >= 1)
                {
                    sb.AppendLine("## average");

                    for (int j = this.Device().CdStart(); j <= this.Device().CdEnd(); j++)
                    {
                        sb.Append(this.data[j].ToString() + ", ");
                    }

                    sb.AppendLine();
                }

                if (v >= 2 && this.GetImage() != null)
                {
                    sb.AppendLine("## image");
                    sb.Append(this.GetImage().ToText());
                }

                sb.AppendLine();

                return sb.ToString();
            }

            /// <summary>
            /// Lists only channels whose Passed flag is false, one line each with the value and the
            /// bound it crossed. A reading of 250 on channel 3 against a max of 200 gives CD[3] =
            /// 250 (&gt;200). The bounds come from the stored settings.
            /// </summary>
            public override string GetFailures()
            {
                StringBuilder sb = new StringBuilder();
                int startChannel = this.Device().CdStart();
                int endChannel = this.Device().CdEnd();

                for (int i = startChannel; i <= endChannel; i++)
                {
                    if (!this.channels[i].Passed)
                    {
                        if (this.data[i] > this.settings.Max())
                        {
                            sb.AppendFormat(
                                "CD[{0}] = {1} (>{2})",
                                i,
                                this.data[i],
                                this.settings.Max());

                            sb.AppendLine();
                        }
                        if (this.data[i] < this.settings.Min())
                        {
                            sb.AppendFormat(
                                "CD[{0}] = {1} (<{2})",
                                i,
                                this.data[i],
                                this.settings.Min());

                            sb.AppendLine();
                        }
                    }
                }
                return sb.ToString();
            }
        }
    }


    /// <summary>
    /// customized process class.
    /// </summary>
    internal class CsOpenTest : IMapView
    {
        private Catalog.CsOpenTest config;

        public CsOpenTest(Catalog.CsOpenTest config) : base("CS open test")
        {
            this.config = config;
        }

        /// <summary>
        /// Same flow as the CD open test, but over CsStart to CsEnd with StartCsOpenTest. The
        /// optional image still spans the full CS by CD area.
        /// </summary>
        public override IMapView.TestResult Execute(DeviceLink link, IControlHost host)
        {
            PanelLink panel = link as PanelLink;

            int startChannel = panel.CsStart();
            int endChannel = panel.CsEnd();
            int channelCount = panel.CsCount();

            C.Sensor[] channels = new C.Sensor[channelCount];
            byte[] data;

            for (int i = startChannel; i <= endChannel; i++)
            {
                channels[i].Tested = true;
            }

            data = new byte[channelCount];

            if (panel.MpCommands().StartCsOpenTest(this.config.Settings(), this.config.Min(), this.config.Max()))
            {
                bool result;

                // Reads two header bytes plus CsCount bytes. With 12 CS channels, 14 bytes come
                // back and bytes 2 to 13 land in data 0 to 11.
                System.Buffer.BlockCopy(
                    src:        panel.MpCommands().ReadResult(out result, 2 + channelCount),
                    srcOffset:  2,
                    dst:        data,
                    dstOffset:  0,
                    count:      channelCount);

                for (int i = startChannel; i <= endChannel; i++)
                {
                    // The window is inclusive, as in the CD test: a byte equal to Min or Max
                    // passes.
                    channels[i].Passed = data[i] >= this.config.Min() && data[i] <= this.config.Max();
                }

                C.FrameImage image = null;

                if (this.config.DumpImage())
                {
                    image = panel.ImageFactory().Create(
                        panel.CsStart(),
                        panel.CsEnd(),
                        panel.CdStart(),
                        panel.CdEnd());

                    image.SetScale(
                        panel.ScaleX(),
                        panel.ScaleY(),
                        panel.ScaleZ());
                }

                return new CsOpenTestResult(panel, this, result, channels, data, image);
            }

            return new CsOpenTestResult(panel, this, false, channels, data, null);
        }

        public class CsOpenTestResult : IMapView.TestResult, C.ImageOrigin
        {
            public Catalog.CsOpenTest settings;

            public C.Sensor[] channels;

            public byte[] data;

            #region ImageOrigin Members

            private C.FrameImage image;

            [System.Runtime.CompilerServices.SpecialName]
            public bool IsImageEnabled()
            {
                return settings.DumpImage();
            }

            /// <summary>Buffer for image filter.</summary>
            [System.Runtime.CompilerServices.SpecialName]
            public C.FrameImage GetImage()
            {
                return this.image;
            }
            /// <summary>Buffer for image filter.</summary>
            [System.Runtime.CompilerServices.SpecialName]
            protected void SetImage(C.FrameImage n)
            {
                this.image = n;
            }
            #endregion

            public CsOpenTestResult(
                PanelLink link,
                CsOpenTest parent,
                bool bResult,
                C.Sensor[] channels,
                byte[] data,
                C.FrameImage image) : base(
                            parent.Name(),
                            link,
                            bResult,
                            C.ResultKind.Value,
                            false,
                            "")
            {
                // Keeps parent.config as given, whereas the CD open result builds a new settings
                // object.
                settings = parent.config;

                this.channels = channels;

                this.data = data;

                this.SetImage(image);
            }

            /// <summary>
            /// Same layout as the CD version, but lists CsStart to CsEnd under the average heading
            /// when v is 1 or more.
            /// </summary>
            public override string Describe(int v)
            {
                StringBuilder sb = new StringBuilder();
                sb.AppendLine("# " + this.Title());

                sb.AppendLine(
                    value: this.IsPassed() ?
                           "Pass" :
                           "Fail");

                if (v >= 1)
                {
                    sb.AppendLine("## average");

                    for (int j = this.Device().CsStart(); j <= this.Device().CsEnd(); j++)
                    {
                        sb.Append(this.data[j].ToString() + ", ");
                    }

                    sb.AppendLine();
                }

                if (v >= 2 && this.GetImage() != null)
                {
                    sb.AppendLine("## image");
                    sb.Append(this.GetImage().ToText());
                }

                sb.AppendLine();

                return sb.ToString();
            }

            /// <summary>
            /// Failure lines use the CS prefix; a byte of 3 on channel 5 against a min of 10 gives
            /// CS[5] = 3 (&lt;10).
            /// </summary>
            public override string GetFailures()
            {
                StringBuilder sb = new StringBuilder();
                int startChannel = this.Device().CsStart();
                int endChannel = this.Device().CsEnd();

                for (int i = startChannel; i <= endChannel; i++)
                {
                    if (!this.channels[i].Passed)
                    {
                        if (this.data[i] > this.settings.Max())
                        {
                            sb.AppendFormat(
                                "CS[{0}] = {1} (>{2})",
                                i,
                                this.data[i],
                                this.settings.Max());

                            sb.AppendLine();
                        }
                        if (this.data[i] < this.settings.Min())
                        {
                            sb.AppendFormat(
                                "CS[{0}] = {1} (<{2})",
                                i,
                                this.data[i],
                                this.settings.Min());

                            sb.AppendLine();
                        }
                    }
                }
                return sb.ToString();
            }
        }
    }

    /// <summary>
    /// customized process class.
    /// </summary>
    internal class CdShortTest : IMapView
    {
        /// <summary>
        /// Supplies Threshold and Channel for the start command; Channel also decides which
        /// channels count as tested.
        /// </summary>
        private Catalog.CdShortTest config;

        public CdShortTest(Catalog.CdShortTest config) : base("CD short test")
        {
            this.config = config;
        }

        public override IMapView.TestResult Execute(DeviceLink link, IControlHost host)
        {
            PanelLink panel = link as PanelLink;

            int startChannel = panel.CdStart();
            int endChannel = panel.CdEnd();
            int channelCount = panel.CdCount();
            // The reply holds a fixed 8-byte bit mask, which gives 64 bit positions whatever
            // CdCount is.
            int length = 8;

            C.Sensor[] channels = new C.Sensor[channelCount];
            // Loaded from the panel's capture source. Its ValidLines table maps each CD channel
            // number to the bit position that reports it.
            CdCaptureConfig capture = CdCaptureConfig.Load(panel.CaptureSource());
            byte[] data;

            // When Channel lies outside CdStart to CdEnd, every channel in range is marked tested;
            // otherwise only that one channel is. For a range of 0 to 15, Channel 20 marks all
            // sixteen, while Channel 3 marks channel 3 alone.
            for (int i = startChannel; i <= endChannel; i++)
            {
                if (this.config.Channel > endChannel || this.config.Channel < startChannel)
                {
                    channels[i].Tested = true;
                }
                else if (i == this.config.Channel)
                {
                    channels[i].Tested = true;
                }
            }

            // Zero-filled until the device answers; on the failure path the result keeps this
            // empty mask.
            data = new byte[length];

            if (panel.MpCommands().StartCdShortTest(this.config.Threshold, this.config.Channel))
            {
                bool result;

                // Reads two header bytes plus the eight mask bytes and keeps only the mask.
                System.Buffer.BlockCopy(
                    src:        panel.MpCommands().ReadResult(out result, 2 + length),
                    srcOffset:  2,
                    dst:        data,
                    dstOffset:  0,
                    count:      length);

                for (int i = startChannel; i <= endChannel; i++)
                {
                    int line = capture.ValidLines[i];
                    int index = line / 8;
                    int bit = line % 8;

                    if (((data[index] & (1 << bit)) >> bit) == 0)
                    {
                        channels[i].Passed = true;
                    }
                    else
                    {
                        channels[i].Passed = false;
                    }
                }

                return new CdShortTestResult(panel, this, result, channels, data);
            }

            return new CdShortTestResult(panel, this, false, channels, data);
        }

        /// <summary>
        /// Built with ResultKind.Status instead of Value.
        /// </summary>
        public class CdShortTestResult : IMapView.TestResult
        {
            public Catalog.CdShortTest settings;

            public C.Sensor[] channels;

            /// <summary>
            /// The 8-byte mask as read, kept so the result holds the raw reply alongside the
            /// decoded flags.
            /// </summary>
            public byte[] data;

            public CdShortTestResult(
                PanelLink link,
                CdShortTest parent,
                bool bResult,
                C.Sensor[] channels,
                byte[] data) : base(
                            parent.Name(),
                            link,
                            bResult,
                            C.ResultKind.Status,
                            false,
                            "")
            {
                settings = parent.config;

                this.channels = channels;

                this.data = data;
            }

            /// <summary>
            /// Ignores v and writes one status word per CD channel: Pass or Fail for tested
            /// channels, Not Test Channel for the rest.
            /// </summary>
            public override string Describe(int v)
            {
                StringBuilder sb = new StringBuilder();
                sb.AppendLine("# " + this.Title());

                sb.AppendLine(
                    value: this.IsPassed() ?
                           "Pass" :
                           "Fail");

                sb.AppendLine("## Status");

                for (int j = this.Device().CdStart(); j <= this.Device().CdEnd(); j++)
                {
                    if (this.channels[j].Tested && this.channels[j].Passed)
                    {
                        sb.Append("Pass, ");
                    }
                    else if (this.channels[j].Tested && !this.channels[j].Passed)
                    {
                        sb.Append("Fail, ");
                    }
                    else
                    {
                        sb.Append("Not Test Channel, ");
                    }
                }

                sb.AppendLine();

                sb.AppendLine();

                return sb.ToString();
            }

            /// <summary>
            /// The failure text is the whole status report, since Describe does not depend on v.
            /// </summary>
            public override string GetFailures()
            {
                return this.Describe(2);
            }
        }
    }

    /// <summary>
    /// customized process class.
    /// </summary>
    internal class CsShortTest : IMapView
    {
        private Catalog.CsShortTest config;

        public CsShortTest(Catalog.CsShortTest config) : base("CS short test")
        {
            this.config = config;
        }

        public override IMapView.TestResult Execute(DeviceLink link, IControlHost host)
        {
            PanelLink panel = link as PanelLink;

            int startChannel = panel.CsStart();
            int endChannel = panel.CsEnd();
            int channelCount = panel.CsCount();
            // The CS reply holds a 4-byte mask, which gives 32 bit positions.
            int length = 4;

            C.Sensor[] channels = new C.Sensor[channelCount];
            // The CS bit positions come from the BackupParams table of this capture config, not
            // from ValidLines.
            CdCaptureConfig capture = CdCaptureConfig.Load(panel.CaptureSource());
            byte[] data;

            // Applies the same tested rule as the CD short test over CsStart to CsEnd.
            for (int i = startChannel; i <= endChannel; i++)
            {
                if (this.config.Channel > endChannel || this.config.Channel < startChannel)
                {
                    channels[i].Tested = true;
                }
                else if (i == this.config.Channel)
                {
                    channels[i].Tested = true;
                }
            }

            data = new byte[length];

            if (panel.MpCommands().StartCsShortTest(this.config.Threshold, this.config.Channel))
            {
                bool result;

                System.Buffer.BlockCopy(
                    src:        panel.MpCommands().ReadResult(out result, 2 + length),
                    srcOffset:  2,
                    dst:        data,
                    dstOffset:  0,
                    count:      length);

                for (int i = startChannel; i <= endChannel; i++)
                {
                    int line = capture.BackupParams[i];
                    int index = line / 8;
                    int bit = line % 8;

                    if (((data[index] & (1 << bit)) >> bit) == 0)
                    {
                        channels[i].Passed = true;
                    }
                    else
                    {
                        channels[i].Passed = false;
                    }
                }

                return new CsShortTestResult(panel, this, result, channels, data);
            }

            return new CsShortTestResult(panel, this, false, channels, data);
        }

        public class CsShortTestResult : IMapView.TestResult
        {
            public Catalog.CsShortTest settings;

            public C.Sensor[] channels;

            public byte[] data;

            public CsShortTestResult(
                PanelLink link,
                CsShortTest parent,
                bool bResult,
                C.Sensor[] channels,
                byte[] data) : base(
                            parent.Name(),
                            link,
                            bResult,
                            C.ResultKind.Status,
                            false,
                            "")
            {
                settings = parent.config;

                this.channels = channels;

                this.data = data;
            }

            /// <summary>
            /// Writes the same three status words as the CD short result, over the CS range and
            /// whatever v is.
            /// </summary>
            public override string Describe(int v)
            {
                StringBuilder sb = new StringBuilder();
                sb.AppendLine("# " + this.Title());

                sb.AppendLine(
                    value: this.IsPassed() ?
                           "Pass" :
                           "Fail");

                sb.AppendLine("## Status");

                for (int j = this.Device().CsStart(); j <= this.Device().CsEnd(); j++)
                {
                    if (this.channels[j].Tested && this.channels[j].Passed)
                    {
                        sb.Append("Pass, ");
                    }
                    else if (this.channels[j].Tested && !this.channels[j].Passed)
                    {
                        sb.Append("Fail, ");
                    }
                    else
                    {
                        sb.Append("Not Test Channel, ");
                    }
                }

                sb.AppendLine();

                sb.AppendLine();

                return sb.ToString();
            }

            public override string GetFailures()
            {
                return this.Describe(2);
            }
        }
    }

    /// <summary>
    /// customized process class.
    /// </summary>
    internal class CdCsShortTest : IMapView
    {
        private Catalog.CdCsShortTest config;

        public CdCsShortTest(Catalog.CdCsShortTest config) : base("CD CS short test")
        {
            this.config = config;
        }

        public override IMapView.TestResult Execute(DeviceLink link, IControlHost host)
        {
            PanelLink panel = link as PanelLink;

            int csStartChannel = panel.CsStart();
            int csEndChannel = panel.CsEnd();
            int cdStartChannel = panel.CdStart();
            int cdEndChannel = panel.CdEnd();
            int cdChannelCount = panel.CdCount();
            int csChannelCount = panel.CsCount();
            // One 12-byte mask holds both directions. CS bits are read at line / 8, and CD bits
            // are read four bytes further on.
            int length = 12;

            C.Sensor[] cdChannels = new C.Sensor[cdChannelCount];
            C.Sensor[] csChannels = new C.Sensor[csChannelCount];
            CdCaptureConfig capture = CdCaptureConfig.Load(panel.CaptureSource());
            byte[] data;

            // CS channels follow the usual rule: all channels in range when Channel is outside
            // CsStart to CsEnd, otherwise only Channel. CD channels below are all marked tested.
            for (int i = csStartChannel; i <= csEndChannel; i++)
            {
                if (this.config.Channel > csEndChannel || this.config.Channel < csStartChannel)
                {
                    csChannels[i].Tested = true;
                }
                else if (i == this.config.Channel)
                {
                    csChannels[i].Tested = true;
                }
            }

            for (int i = cdStartChannel; i <= cdEndChannel; i++)
            {
                cdChannels[i].Tested = true;
            }

            data = new byte[length];

            if (panel.MpCommands().StartCdCsShortTest(this.config.Threshold, this.config.Channel))
            {
                bool result;

                System.Buffer.BlockCopy(
                    src:        panel.MpCommands().ReadResult(out result, 2 + length),
                    srcOffset:  2,
                    dst:        data,
                    dstOffset:  0,
                    count:      length);

                int index, bit;

                for (int i = csStartChannel; i <= csEndChannel; i++)
                {
                    int line = capture.BackupParams[i];
                    index = line / 8;
                    bit = line % 8;

                    if (((data[index] & (1 << bit)) >> bit) == 0)
                    {
                        csChannels[i].Passed = true;
                    }
                    else
                    {
                        csChannels[i].Passed = false;
                    }
                }

                for (int i = cdStartChannel; i <= cdEndChannel; i++)
                {
                    int line = capture.ValidLines[i];
                    index = line / 8 + 4;
                    bit = line % 8;

                    if (((data[index] & (1 << bit)) >> bit) == 0)
                    {
                        cdChannels[i].Passed = true;
                    }
                    else
                    {
                        cdChannels[i].Passed = false;
                    }
                }

                return new CdCsShortTestResult(panel, this, result, cdChannels, csChannels, data);
            }

            return new CdCsShortTestResult(panel, this, false, cdChannels, csChannels, data);
        }

        /// <summary>
        /// Holds separate CD and CS flag arrays plus the whole 12-byte mask, as a Status result.
        /// </summary>
        public class CdCsShortTestResult : IMapView.TestResult
        {
            public Catalog.CdCsShortTest settings;

            public C.Sensor[] cdChannels;

            public C.Sensor[] csChannels;

            public byte[] data;

            public CdCsShortTestResult(
                PanelLink link,
                CdCsShortTest parent,
                bool bResult,
                C.Sensor[] cdChannels,
                C.Sensor[] csChannels,
                byte[] data) : base(
                            parent.Name(),
                            link,
                            bResult,
                            C.ResultKind.Status,
                            false,
                            "")
            {
                settings = parent.config;

                this.cdChannels = cdChannels;

                this.csChannels = csChannels;

                this.data = data;
            }

            /// <summary>
            /// Ignores v and writes two sections, CS flags first and then CD flags. The CD section
            /// has no Not Test Channel branch, so an untested CD channel adds no word; Execute
            /// marks every CD channel in range as tested.
            /// </summary>
            public override string Describe(int v)
            {
                StringBuilder sb = new StringBuilder();
                sb.AppendLine("# " + this.Title());

                sb.AppendLine(
                    value: this.IsPassed() ?
                           "Pass" :
                           "Fail");

                sb.AppendLine("## Status");
                sb.AppendLine("## Cs To Cd Short");

                for (int j = this.Device().CsStart(); j <= this.Device().CsEnd(); j++)
                {
                    if (this.csChannels[j].Tested && this.csChannels[j].Passed)
                    {
                        sb.Append("Pass, ");
                    }
                    else if (this.csChannels[j].Tested && !this.csChannels[j].Passed)
                    {
                        sb.Append("Fail, ");
                    }
                    else
                    {
                        sb.Append("Not Test Channel, ");
                    }
                }

                sb.AppendLine();
                sb.AppendLine("## Cd To Cs Short");

                for (int j = this.Device().CdStart(); j <= this.Device().CdEnd(); j++)
                {
                    if (this.cdChannels[j].Tested && this.cdChannels[j].Passed)
                    {
                        sb.Append("Pass, ");
                    }
                    else if (this.cdChannels[j].Tested && !this.cdChannels[j].Passed)
                    {
                        sb.Append("Fail, ");
                    }
                }

                sb.AppendLine();

                sb.AppendLine();

                return sb.ToString();
            }

            /// <summary>
            /// Returns the full two-section report.
            /// </summary>
            public override string GetFailures()
            {
                return this.Describe(2);
            }
        }
    }

    /// <summary>
    /// customized process class.
    /// </summary>
    internal class CdShortRawTest : IMapView
    {
        private Catalog.CdShortRawTest config;

        public CdShortRawTest(Catalog.CdShortRawTest config) : base("CD short raw")
        {
            this.config = config;
        }

        public override IMapView.TestResult Execute(DeviceLink link, IControlHost host)
        {
            PanelLink panel = link as PanelLink;

            int startChannel = panel.CdStart();
            int endChannel = panel.CdEnd();
            int channelCount = panel.CdCount();
            // The reply length comes from the config's channelCount, while the flag array is sized
            // by the panel's CdCount.
            int length = this.config.channelCount;

            C.Sensor[] channels = new C.Sensor[channelCount];
            byte[] data;

            for (int i = startChannel; i <= endChannel; i++)
            {
                channels[i].Tested = true;
            }

            // Zero-filled, so on the failure path the listed raw bytes all read 0.
            data = new byte[length];

            // Sends the channel mask and the per-channel thresholds; the same thresholds judge
            // each byte below.
            if (panel.MpCommands().StartCdShortRawTest(this.config.channelMask, this.config.channelThresholds))
            {
                bool result;

                System.Buffer.BlockCopy(
                    src:        panel.MpCommands().ReadResult(out result, 2 + length),
                    srcOffset:  2,
                    dst:        data,
                    dstOffset:  0,
                    count:      length);

                for (int i = startChannel; i <= endChannel; i++)
                {
                    // A channel passes only if its byte is strictly below its own threshold. With
                    // a threshold of 50, a byte of 49 passes and 50 fails. Both data and
                    // channelThresholds are indexed by absolute channel number.
                    channels[i].Passed = data[i] < this.config.channelThresholds[i];
                }

                C.FrameImage image = null;

                if (this.config.dumpImage)
                {
                    image = panel.ImageFactory().Create(
                        panel.CsStart(),
                        panel.CsEnd(),
                        panel.CdStart(),
                        panel.CdEnd());

                    image.SetScale(
                        panel.ScaleX(),
                        panel.ScaleY(),
                        panel.ScaleZ());
                }

                return new CdShortRawTestResult(panel, this, result, channels, data, image);
            }

            return new CdShortRawTestResult(panel, this, false, channels, data, null);
        }

        public class CdShortRawTestResult : IMapView.TestResult, C.ImageOrigin
        {
            public Catalog.CdShortRawTest settings;

            public C.Sensor[] channels;

            public byte[] data;

            #region ImageOrigin Members

            private C.FrameImage image;

            [System.Runtime.CompilerServices.SpecialName]
            public bool IsImageEnabled()
            {
                // Reads the dumpImage field of the stored config; Describe in this class prints no
                // image section at any v.
                return settings.dumpImage;
            }

            /// <summary>Buffer for image filter.</summary>
            [System.Runtime.CompilerServices.SpecialName]
            public C.FrameImage GetImage()
            {
                return this.image;
            }
            /// <summary>Buffer for image filter.</summary>
            [System.Runtime.CompilerServices.SpecialName]
            protected void SetImage(C.FrameImage n)
            {
                this.image = n;
            }
            #endregion

            public CdShortRawTestResult(
                PanelLink link,
                CdShortRawTest parent,
                bool bResult,
                C.Sensor[] channels,
                byte[] data,
                C.FrameImage image) : base(
                            parent.Name(),
                            link,
                            bResult,
                            C.ResultKind.Value,
                            false,
                            "")
            {
                settings = parent.config;

                this.channels = channels;

                this.data = data;

                this.SetImage(image);
            }

            /// <summary>
            /// When v is 1 or more, lists one raw byte per CD channel under a data heading. Unlike
            /// the open results, it adds no image section.
            /// </summary>
            public override string Describe(int v)
            {
                StringBuilder sb = new StringBuilder();
                sb.AppendLine("# " + this.Title());

                sb.AppendLine(
                    value: this.IsPassed() ?
                           "Pass" :
                           "Fail");

                if (v >= 1)
                {
                    sb.AppendLine("## data");

                    for (int j = this.Device().CdStart(); j <= this.Device().CdEnd(); j++)
                    {
                        sb.Append(this.data[j].ToString() + ", ");
                    }

                    sb.AppendLine();
                }

                sb.AppendLine();

                return sb.ToString();
            }

            /// <summary>
            /// Returns the report at v of 2, which here means the title, the verdict and the raw
            /// byte list.
            /// </summary>
            public override string GetFailures()
            {
                return this.Describe(2);
            }
        }
    }

    /// <summary>
    /// customized process class.
    /// </summary>
    internal class CsShortRawTest : IMapView
    {
        private Catalog.CsShortRawTest config;

        public CsShortRawTest(Catalog.CsShortRawTest config) : base("CS short raw")
        {
            this.config = config;
        }

        public override IMapView.TestResult Execute(DeviceLink link, IControlHost host)
        {
            PanelLink panel = link as PanelLink;

            int startChannel = panel.CsStart();
            int endChannel = panel.CsEnd();
            int channelCount = panel.CsCount();
            // Mirrors the CD raw test over the CS range; the reply length again comes from
            // config.channelCount.
            int length = this.config.channelCount;

            C.Sensor[] channels = new C.Sensor[channelCount];
            byte[] data;

            for (int i = startChannel; i <= endChannel; i++)
            {
                channels[i].Tested = true;
            }

            data = new byte[length];

            if (panel.MpCommands().StartCsShortRawTest(this.config.channelMask, this.config.channelThresholds))
            {
                bool result;

                System.Buffer.BlockCopy(
                    src:        panel.MpCommands().ReadResult(out result, 2 + length),
                    srcOffset:  2,
                    dst:        data,
                    dstOffset:  0,
                    count:      length);

                for (int i = startChannel; i <= endChannel; i++)
                {
                    // Uses the same strict comparison per channel, so a byte equal to its
                    // threshold fails.
                    channels[i].Passed = data[i] < this.config.channelThresholds[i];
                }

                C.FrameImage image = null;

                if (this.config.dumpImage)
                {
                    image = panel.ImageFactory().Create(
                        panel.CsStart(),
                        panel.CsEnd(),
                        panel.CdStart(),
                        panel.CdEnd());

                    image.SetScale(
                        panel.ScaleX(),
                        panel.ScaleY(),
                        panel.ScaleZ());
                }

                return new CsShortRawTestResult(panel, this, result, channels, data, image);
            }

            return new CsShortRawTestResult(panel, this, false, channels, data, null);
        }

        public class CsShortRawTestResult : IMapView.TestResult, C.ImageOrigin
        {
            public Catalog.CsShortRawTest settings;

            public C.Sensor[] channels;

            public byte[] data;

            #region ImageOrigin Members

            private C.FrameImage image;

            [System.Runtime.CompilerServices.SpecialName]
            public bool IsImageEnabled()
            {
                return settings.dumpImage;
            }

            /// <summary>Buffer for image filter.</summary>
            [System.Runtime.CompilerServices.SpecialName]
            public C.FrameImage GetImage()
            {
                return this.image;
            }
            /// <summary>Buffer for image filter.</summary>
            [System.Runtime.CompilerServices.SpecialName]
            protected void SetImage(C.FrameImage n)
            {
                this.image = n;
            }
            #endregion

            public CsShortRawTestResult(
                PanelLink link,
                CsShortRawTest parent,
                bool bResult,
                C.Sensor[] channels,
                byte[] data,
                C.FrameImage image) : base(
                            parent.Name(),
                            link,
                            bResult,
                            C.ResultKind.Value,
                            false,
                            "")
            {
                settings = parent.config;

                this.channels = channels;

                this.data = data;

                this.SetImage(image);
            }

            /// <summary>
            /// Lists the raw bytes from CsStart to CsEnd when v is 1 or more, with no image
            /// section.
            /// </summary>
            public override string Describe(int v)
            {
                StringBuilder sb = new StringBuilder();
                sb.AppendLine("# " + this.Title());

                sb.AppendLine(
                    value: this.IsPassed() ?
                           "Pass" :
                           "Fail");

                if (v >= 1)
                {
                    sb.AppendLine("## data");

                    for (int j = this.Device().CsStart(); j <= this.Device().CsEnd(); j++)
                    {
                        sb.Append(this.data[j].ToString() + ", ");
                    }

                    sb.AppendLine();
                }

                sb.AppendLine();

                return sb.ToString();
            }

            public override string GetFailures()
            {
                return this.Describe(2);
            }
        }
    }


    /// <summary>
    /// customized process class.
    /// </summary>
    internal class FrameImageDataCheck : IMapView
    {
        private Catalog.FrameImageDataCheck config;

        public FrameImageDataCheck(Catalog.FrameImageDataCheck config) : base("Frame image data check")
        {
            this.config = config;
        }

        /// <summary>
        /// Captures NumFrames frames, builds a CS by CD image and judges it by its statistics. If
        /// CaptureFrames returns false, the result has no image and carries the info text Image
        /// Acquired FAIL.
        /// </summary>
        public override IMapView.TestResult Execute(DeviceLink link, IControlHost host)
        {
            PanelLink panel = link as PanelLink;

            C.FrameImage image = null;

            if (panel.MpCommands().CaptureFrames(this.config.NumFrames))
            {
                image = panel.ImageFactory().Create(
                    panel.CsStart(),
                    panel.CsEnd(),
                    panel.CdStart(),
                    panel.CdEnd());

                image.SetScale(
                    panel.ScaleX(),
                    panel.ScaleY(),
                    panel.ScaleZ());

                // The Min and Max of these statistics feed both the range check and the uniformity
                // check.
                C.FrameImage.FrameStatistics statistics = image.Statistics();

                // Starts as a pass. The range check may set it either way, while the uniformity
                // and selection checks after it can only clear it.
                bool bResult = true;

                string info = "";

                if (this.config.RangeCheck)
                {
                    // Info records the value span. The separator is added only when a uniformity
                    // part will follow, which gives text such as Value: 10 ~ 90, Uniformity:
                    // 11.1%.
                    info = info + "Value: " + statistics.Min().ToString() + " ~ " + statistics.Max().ToString() + (this.config.UniformityCheck ? ", " : "");

                    // Inclusive at both ends: the image passes when its maximum is at most Max and
                    // its minimum is at least Min.
                    bResult = statistics.Max() <= this.config.Max &&
                        statistics.Min() >= this.config.Min;
                }

                if (this.config.UniformityCheck)
                {
                    // A zero maximum would divide by zero in the ratio, so it is reported as an
                    // error and fails the check.
                    if (statistics.Max() == 0f)
                    {
                        info = info + "Uniformity Max Value Error";
                        bResult = false;
                    }
                    else
                    {
                        // Uniformity is the minimum as a percentage of the maximum. A min of 80
                        // and a max of 100 give 80.0%, which fails when UniformityCriteria is 85.
                        float uniformity = 100f * statistics.Min() / statistics.Max();

                        info = info + "Uniformity: " + uniformity.ToString("F1") + "%";

                        if (uniformity < this.config.UniformityCriteria)
                        {
                            bResult = false;
                        }
                    }
                }

                // With none of the three options selected, info is replaced by Selection Error and
                // the check fails. With only DumpImage selected, the check passes on the capture
                // alone.
                if (!this.config.RangeCheck && !this.config.UniformityCheck && !this.config.DumpImage)
                {
                    info = "Selection Error";
                    bResult = false;
                }

                return new FrameImageDataCheckResult(panel, this, bResult, image, info);
            }

            return new FrameImageDataCheckResult(panel, this, false, null, "Image Acquired FAIL");
        }

        public class FrameImageDataCheckResult : IMapView.TestResult, C.ImageOrigin
        {
            /// <summary>
            /// Typed as FrameCheckBase and given the step's config. Its Min, Max and DumpImage
            /// drive GetFailures and IsImageEnabled, and through IsImageEnabled, Describe.
            /// </summary>
            public FrameCheckBase settings;

            #region ImageOrigin Members

            private C.FrameImage image;

            [System.Runtime.CompilerServices.SpecialName]
            public bool IsImageEnabled()
            {
                return settings.DumpImage;
            }

            /// <summary>Buffer for image filter.</summary>
            [System.Runtime.CompilerServices.SpecialName]
            public C.FrameImage GetImage()
            {
                return this.image;
            }
            /// <summary>Buffer for image filter.</summary>
            [System.Runtime.CompilerServices.SpecialName]
            protected void SetImage(C.FrameImage n)
            {
                this.image = n;
            }

            #endregion

            public FrameImageDataCheckResult(
                PanelLink link,
                FrameImageDataCheck parent,
                bool bResult,
                C.FrameImage image,
                string info) : base(
                            parent.Name(),
                            link,
                            bResult,
                            C.ResultKind.Value,
                            false,
                            info)
            {
                // The link is passed to the base constructor and is also set again through
                // SetDevice.
                this.SetDevice(link);
                settings = parent.config;
                this.SetImage(image);
            }

            /// <summary>
            /// Ignores v. The verdict line carries the info text in brackets, and the image text is
            /// added only when DumpImage is set and an image was captured.
            /// </summary>
            public override string Describe(int v)
            {
                StringBuilder sb = new StringBuilder();
                sb.AppendLine("# " + this.Title());

                sb.AppendLine(
                    (this.IsPassed() ?
                    "Pass" :
                    "Fail") + " (" + this.Info() + ")");

                if (this.IsImageEnabled() && this.GetImage() != null)
                {
                    sb.AppendLine("## image");
                    sb.Append(this.GetImage().ToText());
                }

                sb.AppendLine();

                return sb.ToString();
            }

            /// <summary>
            /// Walks the image row by row and lists every pixel outside Min to Max, whether or not
            /// RangeCheck was selected. With no image it returns an empty string.
            /// </summary>
            public override string GetFailures()
            {
                StringBuilder failReport = new StringBuilder();

                if (this.GetImage() == null)
                {
                    return failReport.ToString();
                }

                for (int y = 0; y < this.GetImage().Height(); y++)
                {
                    for (int x = 0; x < this.GetImage().Width(); x++)
                    {
                        float value = this.GetImage().GetValue(x, y);

                        if (value > this.settings.Max)
                        {
                            string report = null;
                            // The row comes first, then the column: a value of 120 at x 4, y 2
                            // against a Max of 100 gives Pixel[2, 4] = 120(100).
                            report = "Pixel[" + y.ToString() + ", " + x.ToString() + "] = " + value.ToString() + "(" + this.settings.Max.ToString() + ")";

                            failReport.AppendLine(report);
                        }
                        if (value < this.settings.Min)
                        {
                            string report = null;
                            report = "Pixel[" + y.ToString() + ", " + x.ToString() + "] = " + value.ToString() + "(" + this.settings.Min.ToString() + ")";

                            failReport.AppendLine(report);
                        }
                    }
                }

                return failReport.ToString();
            }
        }

    }
}
