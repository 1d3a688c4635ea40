// Types the main window declares fields of and no file holds or uses further (namespace K, which
// App/Monitor/MainForm.cs imports). They carry no members until a caller needs one.
namespace K
{
    internal class AlarmModel { }
    internal class TrendSeries { }
    internal class ReadingSeries { }
    internal class StatusRecord { }
    internal class Profile { }
    internal class Schedule { }
    internal class ReadingFilter { }
    internal class Sampler { }
    internal class Frame { }
    internal class Marker { }
    internal class Logger { }
    internal class Reporter { }
    internal class Poller { }
    internal class Theme { }
    internal class Settings { }
    internal class Layout { }
    internal class OsdWindow { }
}
