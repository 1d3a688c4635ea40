/*
 * Holds one named Channel per chip operating state, each paired with a SensorRange, and hands them
 * to the base class as an ordered list. The constructor creates every channel through the
 * overridden setters and then calls InitializeStates, which reads them back through the getters.
 * That order matters: building the list before the setters run would fill it with nulls. Each
 * getter and setter pair only wraps its private field.
 */
using Capture;
using App.FlashImage;

namespace Acquisition {
  /// <summary>
  /// Implements the accessors of StateTableBase with plain backing fields; nothing here checks or
  /// copies a Channel.
  /// </summary>
  class ChipStateSet : StateTableBase {
    private Channel booting;
    private Channel sensing;
    private Channel doze;
    private Channel sleep;
    private Channel command;
    private Channel flashProgram;
    private Channel firmwareProgram;
    private Channel parameterProgram;
    private Channel factory;
    private Channel ate;
    private Channel noiseDetection;
    /// <summary>
    /// Not assigned by the constructor, so ExtraState() returns null unless SetExtraState is called
    /// elsewhere.
    /// </summary>
    private Channel extraState;

    public override Channel Booting() { return booting; }
    protected override void SetBooting(Channel value) { booting = value; }
    public override Channel Sensing() { return sensing; }
    protected override void SetSensing(Channel value) { sensing = value; }
    public override Channel Doze() { return doze; }
    protected override void SetDoze(Channel value) { doze = value; }
    public override Channel Sleep() { return sleep; }
    protected override void SetSleep(Channel value) { sleep = value; }
    public override Channel Command() { return command; }
    protected override void SetCommand(Channel value) { command = value; }
    public override Channel FlashProgram() { return flashProgram; }
    protected override void SetFlashProgram(Channel value) { flashProgram = value; }
    public override Channel FirmwareProgram() { return firmwareProgram; }
    protected override void SetFirmwareProgram(Channel value) { firmwareProgram = value; }
    public override Channel ParameterProgram() { return parameterProgram; }
    protected override void SetParameterProgram(Channel value) { parameterProgram = value; }
    public override Channel Factory() { return factory; }
    protected override void SetFactory(Channel value) { factory = value; }
    public override Channel Ate() { return ate; }
    protected override void SetAte(Channel value) { ate = value; }
    public override Channel NoiseDetection() { return noiseDetection; }
    protected override void SetNoiseDetection(Channel value) { noiseDetection = value; }
    public override Channel ExtraState() { return extraState; }
    protected override void SetExtraState(Channel value) { extraState = value; }

    public ChipStateSet() {
      SetBooting(new Channel("Booting", SensorRange.Zero));
      SetSensing(new Channel("Sensing", SensorRange.One));
      SetDoze(new Channel("Doze", SensorRange.Two));
      SetSleep(new Channel("Sleep", SensorRange.Three));
      SetCommand(new Channel("Command", SensorRange.High));
      // FlashProgram and FirmwareProgram share the range HighMax, but each still gets its own
      // Channel object.
      SetFlashProgram(new Channel("FlashProgram", SensorRange.HighMax));
      SetFirmwareProgram(new Channel("FirmwareProgram", SensorRange.HighMax));
      SetParameterProgram(new Channel("ParameterProgram", SensorRange.NominalMax));
      SetFactory(new Channel("Factory", SensorRange.Low));
      // The label is "ATE" in capitals, unlike the accessor name Ate.
      SetAte(new Channel("ATE", SensorRange.Wide));
      SetNoiseDetection(new Channel("NoiseDetection", SensorRange.WideMax));
      InitializeStates();
    }

    private void InitializeStates() {
      // Passes eleven channels in this fixed order; ExtraState is not among them, so the list does
      // not depend on it.
      SetStates(new Channel[] { Booting(), Sensing(), Doze(), Sleep(), Command(), FlashProgram(), FirmwareProgram(), ParameterProgram(), Factory(), Ate(), NoiseDetection() });
    }
  }
}
