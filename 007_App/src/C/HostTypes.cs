namespace C
{
    /// <summary>The window that test items and background jobs report to (App.Monitor.MainForm).</summary>
    internal interface IHostListener
    {
    }

    /// <summary>Tested / passed state of one sensor channel; its members come with the test items.</summary>
    internal partial struct Sensor
    {
    }

    /// <summary>One captured image; its members come with the test items.</summary>
    internal partial class FrameImage
    {
    }
}
