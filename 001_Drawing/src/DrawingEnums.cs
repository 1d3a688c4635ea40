namespace Drawing
{
    // The forms name the same values under the spellings of their versions; each later spelling
    // points at the first.

    /// <summary>
    /// Input a fill-bar form takes (EventType): touch, pen, or both.
    /// </summary>
    public enum Event_Type
    {
        ET_TOUCH = 0,
        ET_PEN = 1,
        ET_TOUCH_PEN = 2,
    }

    public enum TouchMode
    {
        Touch = Event_Type.ET_TOUCH,
        Pen = Event_Type.ET_PEN,
        TouchPen = Event_Type.ET_TOUCH_PEN,
    }

    /// <summary>
    /// Report ID, the first byte of a raw input report, of each input device.
    /// </summary>
    public enum Target_Device
    {
        TD_TOUCH = 0x01,
        TD_PEN = 0x02,
    }

    public enum RawInputReportID
    {
        Touch = Target_Device.TD_TOUCH,
        Pen = Target_Device.TD_PEN,
    }

    public enum ReportId : byte
    {
        MultiTouch = Target_Device.TD_TOUCH,
    }

    public enum RawInputReportIndex
    {
        ReportId = 0,
    }

    public enum MSG
    {
        WM_INPUT = Win32Api.MessageId.WM_INPUT,
    }

    public enum TargetFingers
    {
        One = 1,
    }

    /// <summary>
    /// Flag bits of TouchPoint.flags: a parsed contact holds 1 while its tip switch is on and 0
    /// once it has lifted.
    /// </summary>
    public enum TouchFingerState : uint
    {
        TOUCHINPUTMASKF_UP = 0x1,
    }

    public enum TouchFlags : uint
    {
        Up = 0x0,
    }

    /// <summary>
    /// Pattern of FormDrawFillDir: the four edge bars, the two diagonals, or both.
    /// </summary>
    public enum PatternMode
    {
        RectDir = 0,
        CrossDir = 1,
        SquareCrossDir = 2,
    }
}
