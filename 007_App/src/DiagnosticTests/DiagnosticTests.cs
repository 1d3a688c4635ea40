/*
 * Holds device diagnostics that run over a DeviceHandle: a parameter dump step, open and short
 * tests over the CD and CS channel ranges, and a frame image check. Each test's CreateRun first
 * marks which channels it covers. It then asks MpCommands to run the measurement, reads the reply
 * with ReadResult and drops the reply's two leading bytes. Finally it judges each channel and
 * wraps the data in a nested result type. The result types keep the config as Limits, along with
 * the per-channel states and raw bytes. They render these through Report, where the level sets the
 * detail, and through Details.
 */
using System;
using System.Linq;
using System.Text;
using App.FlashImage;
using Capture;
using ChannelProfiles;
using CheckFramework;
using Checks2;
using Control;

namespace DiagnosticTests {
  /// <summary>
  /// An init step that produces readable text rather than a pass/fail verdict.
  /// </summary>
  class AfeTconDumpCommand : InitStep {
    public AfeTconDumpCommand()
      : base("AFE/TCON parameter dump") {
    }

    /// <summary>
    /// Builds one text block: a line with the VCD flag and value from GetVcd, then one line per
    /// value returned by ReadTconParameters(0, 50). Each value is printed as eight uppercase hex
    /// digits, so 0x1A2B becomes 00001A2B. The connection must be a DeviceHandle; any other type
    /// leaves device null, and the first call on it throws.
    /// </summary>
    public override IReportItem.IResultInfo CreateResult(DeviceConnection connection) {
      DeviceHandle device = connection as DeviceHandle;
      StringBuilder text = new StringBuilder();

      bool vcdEnabled;
      byte vcdValue;
      device.MpCommands().GetVcd(out vcdEnabled, out vcdValue);
      text.AppendLine("MP VCD : " + (vcdEnabled ? "enabled, " : "disabled, ") + vcdValue);

      UInt32[] parameters = device.MpCommands().ReadTconParameters(0, 50);
      // A null reply leaves only the VCD line in the dump, and no error is recorded.
      if (parameters != null) {
        for (int index = 0; index < parameters.Length; index++) {
          text.AppendLine("TCON parameter " + index + " = " + parameters[index].ToString("X8"));
        }
      }

      return new AfeTconDumpResult(device, this, text.ToString());
    }

    /// <summary>
    /// Carries the dump text for reporting. The text is fixed at construction and read back through
    /// DumpText.
    /// </summary>
    public class AfeTconDumpResult : IReportItem.IResultInfo {
      string dumpText;

      public string DumpText() {
        return dumpText;
      }

      void SetDumpText(String text) {
        dumpText = text;
      }

      public AfeTconDumpResult(DeviceConnection connection, AfeTconDumpCommand command, string text)
        : base(command.Name(), connection) {
        this.SetDumpText(text); 
      }
    }
  }

  /// <summary>
  /// Checks that each CD channel reading lies inside the config's inclusive minimum and maximum.
  /// </summary>
  class CdOpenTest : WorkerJob {
    CdOpenTestConfig config;

    public CdOpenTest(CdOpenTestConfig config) 
      : base("CD open test") {
      this.config = config;
    }

    /// <summary>
    /// Sizes the arrays by CdCount but walks CdStart to CdEnd, so that range must lie within 0 to
    /// CdCount - 1 or indexing throws. The pass flag given to the result is ReadResult's ok flag.
    /// The per-channel limit checks go only into the channel states, which Details reads.
    /// </summary>
    public override TestOutcome CreateRun(DeviceConnection connection, IDeviceBridge bridge) {
      DeviceHandle device = connection as DeviceHandle;
      int first = device.CdStart(); int last = device.CdEnd(); int count = device.CdCount();
      ChannelState[] states = new ChannelState[count];
      byte[] values;

      // Every channel in range is marked tested before the measurement runs. So a failed RunCdOpen
      // still reports them as tested, with Passed never set.
      for (int channel = first; channel <= last; channel++) states[channel].Tested = true;

      values = new byte[count];
      // The same minimum and maximum are sent to the device and used again below for the local
      // check.
      if (device.MpCommands().RunCdOpen(config.GetConfigType(), config.GetMinValue(), config.GetMaxValue())) {
        bool ok;
        // Reads 2 + count bytes, skips the first two and keeps one byte per channel index. Example
        // with count 20: reply bytes 2 to 21 land in values[0] to values[19].
        Buffer.BlockCopy(device.MpCommands().ReadResult(out ok, 2 + count), 2, values, 0, count);

        // Inclusive check: with limits 10 and 200, a value of 200 passes and 201 fails.
        for (int channel = first; channel <= last; channel++) states[channel].Passed = values[channel] >= config.GetMinValue() && values[channel] <= config.GetMaxValue();

        ImageData image = null;
        // The image covers the full CS by CD area and is reoriented with the device's flip and
        // rotate settings. It is read only when the config asks for it; otherwise the result
        // carries null.
        if (config.GetDumpImage()) {
          image = device.ImageReader().Read(device.CsStart(), device.CsEnd(), device.CdStart(), device.CdEnd());
          image.ApplyOrientation(device.FlipHorizontal(), device.FlipVertical(), device.Rotate());
        }
        return new CdOpenTestResult(device, this, ok, states, values, image);
      }
      else {
        // The measurement did not start: the result fails and carries the zero-filled values and
        // no image.
        return new CdOpenTestResult(device, this, false, states, values, null);
      }
    }

    /// <summary>
    /// Samples is indexed by channel number, like Channels, so both line up in Report and Details.
    /// </summary>
    public class CdOpenTestResult : TestOutcome, IChannelResult {
      public CdOpenTestConfig Limits;
      public ChannelState[] Channels;
      public byte[] Samples;
      ImageData imageData;

      /// <summary>
      /// Returns the config's dump-image flag.
      /// </summary>
      public bool IsLimitEnabled() {
        return Limits.GetDumpImage();
      }

      public ImageData Image() {
        return imageData;
      }

      protected void SetImage(ImageData image) {
        imageData = image;
      }

      /// <summary>
      /// Limits is a new CdOpenTestConfig built from the test's config, not the test's config
      /// object itself.
      /// </summary>
      public CdOpenTestResult(DeviceHandle device, CdOpenTest test, bool passed, ChannelState[] channels, byte[] samples, ImageData image) 
        : base(test.Name(), device, passed, TestCategory.Measurement, false, "") {  
        Limits = new CdOpenTestConfig(test.config);
        Channels = channels;
        Samples = samples;
        SetImage(image);
      }
      /// <summary>
      /// Level 0 gives the title and verdict. Level 1 or more adds the per-channel values as one
      /// comma-separated line. Level 2 or more also adds the image text when an image was captured.
      /// </summary>
      public override string Report(int level) {
        StringBuilder text = new StringBuilder();
        text.AppendLine("# " + Title());
        text.AppendLine(Passed() ? "Pass" : "Fail");
        if (level >= 1) {
          text.AppendLine("## average");
          for (int channel = Device().CdStart(); channel <= Device().CdEnd(); channel++) {
            text.Append(Samples[channel] + ", ");
          }
          text.AppendLine();
        }
        if (level >= 2 && Image() != null) {
          text.AppendLine("## image");
          text.Append(Image().ToText());
        }
        text.AppendLine();
        return text.ToString();
      }
      /// <summary>
      /// Lists only channels marked failed, each with the limit it broke. For example, a value of
      /// 205 against a maximum of 200 prints CD[3] = 205 (&gt;200).
      /// </summary>
      public override string Details() {
        StringBuilder text = new StringBuilder();
        for (int channel = Device().CdStart(), last = Device().CdEnd(); channel <= last; channel++) {
          if (!Channels[channel].Passed) {
            if (Samples[channel] > Limits.GetMaxValue()) {
              text.AppendFormat("CD[{0}] = {1} (>{2})", channel, Samples[channel], Limits.GetMaxValue());
              text.AppendLine();
            }
            if (Samples[channel] < Limits.GetMinValue()) {
              text.AppendFormat("CD[{0}] = {1} (<{2})", channel, Samples[channel], Limits.GetMinValue());
              text.AppendLine();
            }
          }
        } 
        return text.ToString();
      }
    } 
  }

  /// <summary>
  /// Runs the same procedure as CdOpenTest over the CS range, using RunCsOpen and CsCount.
  /// </summary>
  class CsOpenTest : WorkerJob {
    CsOpenTestConfig config;

    public CsOpenTest(CsOpenTestConfig config) 
      : base("CS open test") {
      this.config = config;
    }

    /// <summary>
    /// Follows CdOpenTest step by step, so CsStart to CsEnd must lie within 0 to CsCount - 1.
    /// </summary>
    public override TestOutcome CreateRun(DeviceConnection connection, IDeviceBridge bridge) {
      DeviceHandle device = connection as DeviceHandle;
      int first = device.CsStart(); int last = device.CsEnd(); int count = device.CsCount();
      ChannelState[] states = new ChannelState[count];
      byte[] values;

      // Marks the whole CS range tested up front, whether or not the measurement starts.
      for (int channel = first; channel <= last; channel++) states[channel].Tested = true;

      values = new byte[count];
      if (device.MpCommands().RunCsOpen(config.GetConfigType(), config.GetMinValue(), config.GetMaxValue())) {
        bool ok;
        Buffer.BlockCopy(device.MpCommands().ReadResult(out ok, 2 + count), 2, values, 0, count);

        // Inclusive range check per CS channel, as in the CD version.
        for (int channel = first; channel <= last; channel++) states[channel].Passed = values[channel] >= config.GetMinValue() && values[channel] <= config.GetMaxValue();

        ImageData image = null;
        if (config.GetDumpImage()) {
          image = device.ImageReader().Read(device.CsStart(), device.CsEnd(), device.CdStart(), device.CdEnd());
          image.ApplyOrientation(device.FlipHorizontal(), device.FlipVertical(), device.Rotate());
        }
        return new CsOpenTestResult(device, this, ok, states, values, image);
      }
      else {
        return new CsOpenTestResult(device, this, false, states, values, null);
      }
    }

    /// <summary>
    /// Holds the CS open test outcome; Report and Details match the CD version but carry CS labels.
    /// </summary>
    public class CsOpenTestResult : TestOutcome, IChannelResult {
      public CsOpenTestConfig Limits;
      public ChannelState[] Channels;
      public byte[] Samples;
      ImageData imageData;

      public bool IsLimitEnabled() {
        return Limits.GetDumpImage();
      }

      public ImageData Image() {
        return imageData;
      }

      protected void SetImage(ImageData image) {
        imageData = image;
      }

      public CsOpenTestResult(DeviceHandle device, CsOpenTest test, bool passed, ChannelState[] channels, byte[] samples, ImageData image) 
        : base(test.Name(), device, passed, TestCategory.Measurement, false, "") {  
        // Unlike the CD version, Limits is assigned the test's config directly.
        Limits = test.config;
        Channels = channels;
        Samples = samples;
        SetImage(image);
      }
      public override string Report(int level) {
        StringBuilder text = new StringBuilder();
        text.AppendLine("# " + Title());
        text.AppendLine(Passed() ? "Pass" : "Fail");
        if (level >= 1) {
          text.AppendLine("## average");
          for (int channel = Device().CsStart(); channel <= Device().CsEnd(); channel++) {
            text.Append(Samples[channel] + ", ");
          }
          text.AppendLine();
        }
        if (level >= 2 && Image() != null) {
          text.AppendLine("## image");
          text.Append(Image().ToText());
        }
        text.AppendLine();
        return text.ToString();
      }
      /// <summary>
      /// Prints one line per out-of-limit channel, for example CS[7] = 4 (&lt;10).
      /// </summary>
      public override string Details() {
        StringBuilder text = new StringBuilder();
        for (int channel = Device().CsStart(), last = Device().CsEnd(); channel <= last; channel++) {
          if (!Channels[channel].Passed) {
            if (Samples[channel] > Limits.GetMaxValue()) {
              text.AppendFormat("CS[{0}] = {1} (>{2})", channel, Samples[channel], Limits.GetMaxValue());
              text.AppendLine();
            }
            if (Samples[channel] < Limits.GetMinValue()) {
              text.AppendFormat("CS[{0}] = {1} (<{2})", channel, Samples[channel], Limits.GetMinValue());
              text.AppendLine();
            }
          }
        } 
        return text.ToString();
      }
    }
  }

  /// <summary>
  /// Checks CD channels for shorts by reading a bitmap from the device, where a set bit fails a
  /// channel.
  /// </summary>
  class CdShortTest : WorkerJob {
    CdShortTestConfig config;

    public CdShortTest(CdShortTestConfig config)
      : base("CD short test") {
      this.config = config;
    }

    /// <summary>
    /// The reply carries an 8-byte bitmap (64 bits) after the two skipped leading bytes. A
    /// FlashConfig loaded from the device's flash data maps each channel number to its bit position
    /// through ActiveChannels.
    /// </summary>
    public override TestOutcome CreateRun(DeviceConnection connection, IDeviceBridge bridge) {
      DeviceHandle device = connection as DeviceHandle;

      int first = device.CdStart(); int last = device.CdEnd();

      int count = device.CdCount();
      int length = 8;
      ChannelState[] states = new ChannelState[count];
      FlashConfig flash = FlashConfig.Load(device.FlashData());
      byte[] data; 


      // When config.channel lies outside CdStart to CdEnd, every channel is marked tested;
      // otherwise only that channel is. Example with range 0 to 19: channel 25 marks all twenty,
      // channel 5 marks only channel 5.
      for (int channel = first; channel <= last; channel++) {
        if (config.channel > last || config.channel < first) {
          states[channel].Tested = true;
        }
        else if (channel == config.channel) {
          states[channel].Tested = true;
        }
      }

      data = new byte[length];

      // The threshold and the selected channel go to the device. The result's pass flag is
      // ReadResult's ok flag, not the bit checks.
      if (device.MpCommands().RunCdShort(config.threshold, config.channel)) {
        bool ok;
        Buffer.BlockCopy(device.MpCommands().ReadResult(out ok, 2 + length), 2, data, 0, length);

        // Passed is set for every channel in range, tested or not. Report shows untested channels
        // as Not Test Channel whatever their bit.
        for (int channel = first; channel <= last; channel++) {
          // Splits the bit position into a byte and a bit: position 13 reads data[1], bit 5, and
          // the channel passes only if that bit is 0. Positions must be under 64 to stay inside
          // the 8-byte buffer.
          int bitIndex = flash.ActiveChannels[channel];
          int byteIndex = bitIndex / 8;
          int bit = bitIndex % 8;

          if (((data[byteIndex] & (1 << bit)) >> bit) == 0) {
            states[channel].Passed = true;
          }
          else {
            states[channel].Passed = false;
          }
        }

        return new CdShortTestResult(device, this, ok, states, data);
      }
      // The measurement did not start: the result fails and holds the zeroed bitmap, and Passed
      // was never set for any channel.
      return new CdShortTestResult(device, this, false, states, data);
    }
    /// <summary>
    /// Samples holds the raw bitmap, so it is indexed by byte, not by channel.
    /// </summary>
    public class CdShortTestResult : TestOutcome {
      public CdShortTestConfig Limits;
      public ChannelState[] Channels;
      public byte[] Samples;

      public CdShortTestResult(DeviceHandle device, CdShortTest test, bool passed, ChannelState[] channels, byte[] samples)
        : base(test.Name(), device, passed, TestCategory.Short, false, "") {
        Limits = test.config;
        Channels = channels;
        Samples = samples;
      }

      /// <summary>
      /// Ignores level and always prints the title, the verdict and one Pass, Fail or Not Test
      /// Channel entry per CD channel, in order.
      /// </summary>
      public override string Report(int level) {
        StringBuilder text = new StringBuilder();

        text.AppendLine("# " + Title());
        text.AppendLine(Passed() ? "Pass" : "Fail");
        text.AppendLine("## Status");

        for (int channel = Device().CdStart(); channel <= Device().CdEnd(); channel++) {
          if (Channels[channel].Tested && Channels[channel].Passed) text.Append("Pass, ");
          else if (Channels[channel].Tested && !Channels[channel].Passed) text.Append("Fail, ");
          else
            text.Append("Not Test Channel, ");
        }
        text.AppendLine();
        text.AppendLine();

        return text.ToString();
      }
      /// <summary>
      /// Returns the same text as Report.
      /// </summary>
      public override string Details() {
        return this.Report(2);
      }
    }
  }

  /// <summary>
  /// CS counterpart of CdShortTest. It reads a 4-byte bitmap and takes bit positions from the flash
  /// SecondaryTable.
  /// </summary>
  class CsShortTest : WorkerJob {
    CsShortTestConfig config;

    public CsShortTest(CsShortTestConfig config)
      : base("CS short test") {
      this.config = config;
    }

    public override TestOutcome CreateRun(DeviceConnection connection, IDeviceBridge bridge) {
      DeviceHandle device = connection as DeviceHandle;

      int first = device.CsStart(); int last = device.CsEnd();

      int count = device.CsCount();
      int length = 4;
      ChannelState[] states = new ChannelState[count];
      FlashConfig flash = FlashConfig.Load(device.FlashData());
      byte[] data;

      

      // Uses the same selection rule as the CD version: a config.channel outside the CS range
      // marks every channel tested.
      for (int channel = first; channel <= last; channel++) {
        if (config.channel > last || config.channel < first) {
          states[channel].Tested = true;
        }
        else if (channel == config.channel) {
          states[channel].Tested = true;
        }
      }

      data = new byte[length];

      if (device.MpCommands().RunCsShort(config.threshold, config.channel)) {
        bool ok;
        Buffer.BlockCopy(device.MpCommands().ReadResult(out ok, 2 + length), 2, data, 0, length);

        // Bit positions must be under 32 to stay inside the 4-byte buffer. For example, position 9
        // reads data[1], bit 1.
        for (int channel = first; channel <= last; channel++) {
          int bitIndex = flash.SecondaryTable[channel];
          int byteIndex = bitIndex / 8;
          int bit = bitIndex % 8;

          if (((data[byteIndex] & (1 << bit)) >> bit) == 0) {
            states[channel].Passed = true;
          }
          else {
            states[channel].Passed = false;
          }
        }

        return new CsShortTestResult(device, this, ok, states, data);
      }
      return new CsShortTestResult(device, this, false, states, data);
    }
    public class CsShortTestResult : TestOutcome {
      public CsShortTestConfig Limits;
      public ChannelState[] Channels;
      public byte[] Samples;

      public CsShortTestResult(DeviceHandle device, CsShortTest test, bool passed, ChannelState[] channels, byte[] samples)
        : base(test.Name(), device, passed, TestCategory.Short, false, "") {
        Limits = test.config;
        Channels = channels;
        Samples = samples;
      }

      public override string Report(int level) {
        StringBuilder text = new StringBuilder();

        text.AppendLine("# " + Title());
        text.AppendLine(Passed() ? "Pass" : "Fail");
        text.AppendLine("## Status");

        for (int channel = Device().CsStart(); channel <= Device().CsEnd(); channel++) {
          if (Channels[channel].Tested && Channels[channel].Passed) text.Append("Pass, ");
          else if (Channels[channel].Tested && !Channels[channel].Passed) text.Append("Fail, ");
          else
            text.Append("Not Test Channel, ");
        }
        text.AppendLine();
        text.AppendLine();

        return text.ToString();
      }
      /// <summary>
      /// Returns the same text as Report.
      /// </summary>
      public override string Details() {
        return this.Report(2);
      }
    }
  }

  /// <summary>
  /// Checks both channel sets in one run. config.channel picks which CS channels count as tested,
  /// while every CD channel is always marked tested.
  /// </summary>
  class CdCsShortTest : WorkerJob {
    CdCsShortTestConfig config;

    public CdCsShortTest(CdCsShortTestConfig config)
      : base("CD CS short test") {
      this.config = config;
    }

    public override TestOutcome CreateRun(DeviceConnection connection, IDeviceBridge bridge) {
      DeviceHandle device = connection as DeviceHandle;

      int csFirst = device.CsStart(); int csLast = device.CsEnd();

      int cdFirst = device.CdStart(); int cdLast = device.CdEnd();

      int cdCount = device.CdCount();
      int csCount = device.CsCount();
      // A 12-byte bitmap: CS bits start at byte 0 and CD bits start at byte 4. CS positions under
      // 32 stay in bytes 0 to 3, and CD positions under 64 map to bytes 4 to 11.
      int length = 12;
      ChannelState[] cdStates = new ChannelState[cdCount];
      ChannelState[] csStates = new ChannelState[csCount];

      FlashConfig flash = FlashConfig.Load(device.FlashData());
      byte[] data;

     

      for (int channel = csFirst; channel <= csLast; channel++) {
        if (config.channel > csLast || config.channel < csFirst) {
          csStates[channel].Tested = true;
        }
        else if (channel == config.channel) {
          csStates[channel].Tested = true;
        }
      }

      // Every CD channel is marked tested regardless of config.channel.
      for (int channel = cdFirst; channel <= cdLast; channel++) {

        cdStates[channel].Tested = true;
      }

      data = new byte[length];

      if (device.MpCommands().RunCdCsShort(config.threshold, config.channel)) {
        bool ok;
        Buffer.BlockCopy(device.MpCommands().ReadResult(out ok, 2 + length), 2, data, 0, length);
        int byteIndex, bit;
        // CS bits are read from the start of the bitmap using SecondaryTable positions, as in
        // CsShortTest.
        for (int channel = csFirst; channel <= csLast; channel++) {
          int bitIndex = flash.SecondaryTable[channel];
            byteIndex = bitIndex / 8;
            bit = bitIndex % 8;

          if (((data[byteIndex] & (1 << bit)) >> bit) == 0) {
            csStates[channel].Passed = true;
          }
          else {
            csStates[channel].Passed = false;
          }
        }

        for (int channel = cdFirst; channel <= cdLast; channel++) {
          int bitIndex = flash.ActiveChannels[channel];
            // The + 4 skips the CS part of the bitmap, so CD position 10 reads data[5], bit 2.
            byteIndex = (bitIndex / 8)+4;
            bit = bitIndex % 8;

          if (((data[byteIndex] & (1 << bit)) >> bit) == 0) {
            cdStates[channel].Passed = true;
          }
          else {
            cdStates[channel].Passed = false;
          }
        }

        // As in the other short tests, the result's pass flag is ReadResult's ok flag, not the bit
        // checks.
        return new CdCsShortTestResult(device, this, ok, cdStates, csStates, data);
      }
      return new CdCsShortTestResult(device, this, false, cdStates, csStates, data);
    }
    public class CdCsShortTestResult : TestOutcome {
      public CdCsShortTestConfig Limits;
      public ChannelState[] CdChannels;
      public ChannelState[] CsChannels;
      public byte[] Samples;

      public CdCsShortTestResult(DeviceHandle device, CdCsShortTest test, bool passed, ChannelState[] cdChannels, ChannelState[] csChannels, byte[] samples)
        : base(test.Name(), device, passed, TestCategory.Short, false, "") {
        Limits = test.config;
        CdChannels = cdChannels;
        this.CsChannels = csChannels;
        Samples = samples;
      }
      /// <summary>
      /// Prints the CS section first, then the CD section. The CD loop has no branch for an
      /// untested channel, because CreateRun marks every CD channel tested.
      /// </summary>
      public override string Report(int level) {
        StringBuilder text = new StringBuilder();

        text.AppendLine("# " + Title());
        text.AppendLine(Passed() ? "Pass" : "Fail");
        text.AppendLine("## Status");

        text.AppendLine("## Cs To Cd Short");

        for (int channel = Device().CsStart(); channel <= Device().CsEnd(); channel++) {
          if (CsChannels[channel].Tested && CsChannels[channel].Passed) text.Append("Pass, ");
          else if (CsChannels[channel].Tested && !CsChannels[channel].Passed) text.Append("Fail, ");
          else
            text.Append("Not Test Channel, ");
        }
        text.AppendLine();

        text.AppendLine("## Cd To Cs Short");

        for (int channel = Device().CdStart(); channel <= Device().CdEnd(); channel++) {
          if (CdChannels[channel].Tested && CdChannels[channel].Passed) text.Append("Pass, ");
          else if (CdChannels[channel].Tested && !CdChannels[channel].Passed) text.Append("Fail, ");

        }
        text.AppendLine();
        text.AppendLine();

        return text.ToString();
      }
      public override string Details() {
        return this.Report(2);
      }
    }
  }

  /// <summary>
  /// Reads one raw byte per CD channel and passes a channel when its byte is strictly below that
  /// channel's own threshold.
  /// </summary>
  class CdShortRaw : WorkerJob {
    CdShortRawTestConfig config;

    public CdShortRaw(CdShortRawTestConfig config)
      : base("CD short raw") {
      this.config = config;
    }

    /// <summary>
    /// The reply length comes from config.channelCount rather than CdCount. Because values is
    /// indexed by channel number, channelCount must exceed CdEnd, and channelThresholds needs an
    /// entry for every channel up to CdEnd.
    /// </summary>
    public override TestOutcome CreateRun(DeviceConnection connection, IDeviceBridge bridge) {
      DeviceHandle device = connection as DeviceHandle;

      int first = device.CdStart(); int last = device.CdEnd();

      int count = device.CdCount();
      int length = config.channelCount;
      ChannelState[] states = new ChannelState[count];

      byte[] values;

      for (int channel = first; channel <= last; channel++) {

        states[channel].Tested = true;
      }

      values = new byte[length];

      // evenChannelMask and the per-channel thresholds are sent to the device, and the same
      // thresholds are applied locally below.
      if (device.MpCommands().RunCdShortRaw(config.evenChannelMask, config.channelThresholds)) {
        bool ok;
        Buffer.BlockCopy(device.MpCommands().ReadResult(out ok, 2 + length), 2, values, 0, length);

        for (int channel = first; channel <= last; channel++) {
          // Strict check: with a threshold of 50, a value of 49 passes and 50 fails.
          states[channel].Passed = values[channel] < config.channelThresholds[channel];
        }
        ImageData image = null;
        // The image is captured and reoriented only when dumpImage is set.
        if (config.dumpImage) {
          image = device.ImageReader().Read(device.CsStart(), device.CsEnd(), device.CdStart(), device.CdEnd());
          image.ApplyOrientation(device.FlipHorizontal(), device.FlipVertical(), device.Rotate());
        }
        return new CdShortRawResult(device, this, ok, states, values, image);
      }
      return new CdShortRawResult(device, this, false, states, values, null);
    }
    public class CdShortRawResult : TestOutcome, IChannelResult {
      public CdShortRawTestConfig Limits;
      public ChannelState[] Channels;
      public byte[] Samples;
      ImageData imageData;

      public bool IsLimitEnabled() {
        return Limits.dumpImage;
      }

      public ImageData Image() {
        return imageData;
      }

      protected void SetImage(ImageData image) {
        imageData = image;
      }

      public CdShortRawResult(DeviceHandle device, CdShortRaw test, bool passed, ChannelState[] channels, byte[] samples, ImageData image)
        : base(test.Name(), device, passed, TestCategory.Measurement, false, "") {
        Limits = test.config;
        Channels = channels;
        Samples = samples;
        SetImage(image);
      }
      /// <summary>
      /// Prints the values at level 1 or more but never the image, even at level 2; the image stays
      /// reachable through Image.
      /// </summary>
      public override string Report(int level) {
        StringBuilder text = new StringBuilder();
        text.AppendLine("# " + Title());
        text.AppendLine(Passed() ? "Pass" : "Fail");
        if (level >= 1) {
          text.AppendLine("## data");
          for (int channel = Device().CdStart(); channel <= Device().CdEnd(); channel++) {
            text.Append(Samples[channel] + ", ");
          }
          text.AppendLine();
        }

        text.AppendLine();
        return text.ToString();
      }
      /// <summary>
      /// Same as Report(2), which for this result gives the same text as Report(1).
      /// </summary>
      public override string Details() {
        return this.Report(2);

      }
    }
  }

  /// <summary>
  /// CS counterpart of CdShortRaw, using RunCsShortRaw. channelCount must likewise exceed CsEnd.
  /// </summary>
  class CsShortRaw : WorkerJob {
    CsShortRawTestConfig config;

    public CsShortRaw(CsShortRawTestConfig config)
      : base("CS short raw") {
      this.config = config;
    }

    public override TestOutcome CreateRun(DeviceConnection connection, IDeviceBridge bridge) {
      DeviceHandle device = connection as DeviceHandle;

      int first = device.CsStart(); int last = device.CsEnd();

      int count = device.CsCount();
      int length = config.channelCount;
      ChannelState[] states = new ChannelState[count];

      byte[] values;

      for (int channel = first; channel <= last; channel++) {

        states[channel].Tested = true;
      }

      values = new byte[length];
        
      if (device.MpCommands().RunCsShortRaw(config.evenChannelMask, config.channelThresholds)) {
        bool ok;
        Buffer.BlockCopy(device.MpCommands().ReadResult(out ok, 2 + length), 2, values, 0, length);

        for (int channel = first; channel <= last; channel++) {
          // Strict per-channel threshold check, as in the CD version.
          states[channel].Passed = values[channel] < config.channelThresholds[channel];
        }
        ImageData image = null;
        if (config.dumpImage) {
          image = device.ImageReader().Read(device.CsStart(), device.CsEnd(), device.CdStart(), device.CdEnd());
          image.ApplyOrientation(device.FlipHorizontal(), device.FlipVertical(), device.Rotate());
        }
        return new CsShortRawResult(device, this, ok, states, values, image);
      }
      return new CsShortRawResult(device, this, false, states, values, null);
    }
    public class CsShortRawResult : TestOutcome, IChannelResult {
      public CsShortRawTestConfig Limits;
      public ChannelState[] Channels;
      public byte[] Samples;
      ImageData imageData;

      public bool IsLimitEnabled() {
        return Limits.dumpImage;
      }

      public ImageData Image() {
        return imageData;
      }

      protected void SetImage(ImageData image) {
        imageData = image;
      }

      public CsShortRawResult(DeviceHandle device, CsShortRaw test, bool passed, ChannelState[] channels, byte[] samples, ImageData image)
        : base(test.Name(), device, passed, TestCategory.Measurement, false, "") {
        Limits = test.config;
        Channels = channels;
        Samples = samples;
        SetImage(image);
      }
      /// <summary>
      /// Prints the CS values at level 1 or more and never prints the image.
      /// </summary>
      public override string Report(int level) {
        StringBuilder text = new StringBuilder();
        text.AppendLine("# " + Title());
        text.AppendLine(Passed() ? "Pass" : "Fail");
        if (level >= 1) {
          text.AppendLine("## data");
          for (int channel = Device().CsStart(); channel <= Device().CsEnd(); channel++) {
            text.Append(Samples[channel] + ", ");
          }
          text.AppendLine();
        }

        text.AppendLine();
        return text.ToString();
      }
      public override string Details() {
        return this.Report(2);

      }
    }
  }

  /// <summary>
  /// Captures frames, reads the resulting image and judges it by value range, by uniformity, or
  /// both, as the config selects.
  /// </summary>
  class FrameImageCheck : WorkerJob {
    FrameImageDataCheck config;

    public FrameImageCheck(FrameImageDataCheck config) 
      : base("Frame image data check") {
      this.config = config;
    }

    /// <summary>
    /// AcquireFrames runs with config.NumFrames. If it fails, no image is read and the result fails
    /// with the message Image Acquired FAIL.
    /// </summary>
    public override TestOutcome CreateRun(DeviceConnection connection, IDeviceBridge bridge) {
      DeviceHandle device = connection as DeviceHandle;

        ImageData image = null;

        if (device.MpCommands().AcquireFrames(config.NumFrames)) {
          image = device.ImageReader().Read(device.CsStart(), device.CsEnd(), device.CdStart(), device.CdEnd());
          image.ApplyOrientation(device.FlipHorizontal(), device.FlipVertical(), device.Rotate());

          // Min and Max from these statistics drive both checks below.
          ImageData.ImageStatistics statistics = image.Statistics();

          bool passed = true;
          string message = "";

          // The range check assigns passed outright, so it must run before the uniformity check,
          // which can only clear passed. A comma is added only when uniformity text will follow,
          // for example Value: 120 ~ 230, Uniformity: 52.2%.
          if (config.RangeCheck) {
            message += "Value: " + statistics.Min() + " ~ " + statistics.Max() + (config.UniformityCheck ? ", " : "");
            passed = statistics.Max() <= config.Max && statistics.Min() >= config.Min;
          }

          if (config.UniformityCheck) {
            // A maximum of 0 would make the division below divide by zero, so it is reported as an
            // error and fails the check.
            if (statistics.Max() == 0) {
              message += "Uniformity Max Value Error";
              passed = false;
            }
            else {
              // Expresses the minimum as a percentage of the maximum. Min 150 and max 200 give
              // 75.0%, which fails a criterion of 80 and passes a criterion of 70.
              float uniformity = 100f * (float)statistics.Min() / (float)statistics.Max();
              message += "Uniformity: " + uniformity.ToString("F1") + "%";

              if (uniformity < config.UniformityCriteria) {
                passed = false;
              }
            }
          }
          // With no check and no dump selected, the run fails. With only DumpImage selected, it
          // passes with an empty message.
          if (!config.RangeCheck && !config.UniformityCheck && !config.DumpImage) {
            message = "Selection Error"; 
            passed = false;
          }

          return new FrameImageCheckResult(device, this, passed, image, message);
        }
        else {
          return new FrameImageCheckResult(device, this, false, null, "Image Acquired FAIL");
        }
      }

      /// <summary>
      /// Limits is declared as FrameCheckBase and holds the test's FrameImageDataCheck config.
      /// </summary>
      public class FrameImageCheckResult : TestOutcome, IChannelResult {
        public FrameCheckBase Limits;
        ImageData imageData;

        public bool IsSelected() {
          return Limits.DumpImage;
        }

        public ImageData Image() {
            return imageData;
        }

        protected void SetImage(ImageData image) {
          imageData = image;
        }

        public FrameImageCheckResult(DeviceHandle device, FrameImageCheck test, bool passed, ImageData image, string message) 
          : base(test.Name(), device, passed, TestCategory.Measurement, false, message) {
          SetDevice(device);
          Limits = test.config;
          SetImage(image);
        }

        /// <summary>
        /// The verdict line includes the message, for example Fail (Value: 10 ~ 300). The image is
        /// printed only when DumpImage is set and an image exists, whatever the level.
        /// </summary>
        public override string Report(int level) {
          StringBuilder text = new StringBuilder();
          text.AppendLine("# " + Title());
          text.AppendLine((this.Passed() ? "Pass" : "Fail") + " (" + Message() + ")");
          if (IsSelected() && Image() != null) {
            text.AppendLine("## image");
            text.Append(Image().ToText());
          }
          text.AppendLine();
          return text.ToString();
        }
        /// <summary>
        /// Scans every pixel, row by row, and lists values above Limits.Max or below Limits.Min,
        /// each followed by the limit it broke, for example Pixel[2, 5] = 301(300). These bounds
        /// are checked even when RangeCheck was off.
        /// </summary>
        public override string Details() {
          StringBuilder text = new StringBuilder();
          if (Image() == null) {
            return text.ToString();
          }
          for (int row = 0; row < Image().Height(); row++) {
            for (int column = 0; column < Image().Width(); column++) {
              float value = Image().GetValue(column, row);
              if (value > Limits.Max) {
                string line = null;
                line = "Pixel[" + row + ", " + column + "] = " + value + "(" + Limits.Max + ")";
                text.AppendLine(line);
              } 
              if (value < Limits.Min) {
                string line = null;
                line = "Pixel[" + row + ", " + column + "] = " + value + "(" + Limits.Min + ")";
                text.AppendLine(line);
              }
            }
          }
          return text.ToString();
        }
      }
    }
  }
