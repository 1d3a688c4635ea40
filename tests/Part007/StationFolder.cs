using System;
using System.IO;

namespace Tests.Part007
{
    /// <summary>A test's own folder with its station INI (station.ini), which the program is pointed at; removed after the test.</summary>
    public abstract class StationFolder : IDisposable
    {
        protected readonly string dir = Path.Combine(Path.GetTempPath(), "station-" + Guid.NewGuid().ToString("N"));
        protected readonly string ini;

        protected StationFolder()
        {
            Directory.CreateDirectory(dir);
            ini = Path.Combine(dir, "station.ini");
            MainWindowTests.UseStationIni(ini);
        }

        public virtual void Dispose() { Directory.Delete(dir, true); }
    }
}
