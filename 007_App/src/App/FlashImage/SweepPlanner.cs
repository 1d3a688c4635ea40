using System.Collections.Generic;
using System.Windows.Forms;
using Control;
using CheckFramework;

namespace App.FlashImage
{
    /// <summary>
    /// Builds a list of step and level pairs for a parameter sweep on a copy of the timing config,
    /// and can write one chosen pair back out.
    /// </summary>
    class SweepPlanner
    {
        private ClockSource m_mpSetup;
        public ClockSource Device { get { return m_mpSetup; } set { m_mpSetup = value; } }

        private TimingConfig m_frameParm;
        public TimingConfig Instrument { get { return m_frameParm; } set { m_frameParm = value; } }

        private bool m_frameValid = false;
        public bool Enabled { get { return m_frameValid; } private set { m_frameValid = value; } }

	    public SweepPlanner(ClockSource mpSetup, TimingConfig frameParm, bool isValid)
	    {
		    Device = mpSetup;
		    Instrument = frameParm;
		    Enabled = isValid;
	    }

        public class SweepSample
        {
            public bool IsValid = false;
            public float Reading = 0, Threshold = 0;
        };
        public List<SweepPoint> points = new List<SweepPoint>();
        public List<SweepSample> samples = new List<SweepSample>();
        public class SweepPoint
        {
            private double m_x, m_y;
            public double Step { get { return m_x; } private set { m_x = value; } }
            public double Level { get { return m_y; } private set { m_y = value; } }
            public SweepPoint(double x, double y)
	        {
		        Step = x;
		        Level = y;
	        }
        } ;

        public bool TryCollectPoints(double xs, double xe, double xd, double gapInit, double gapStep, double coverMin)
        {
            try
            {
                TimingConfig p = Instrument.Clone();
                // A floor above zero keeps a coverage of exactly zero from passing the loop test.
                if (coverMin < 0.000001) coverMin = 0.000001;
                // The level steps from xs up to xe in steps of xd; a zero or negative xd never
                // ends the loop. Floating-point sums can skip the last value, so with 0, 0.3 and
                // 0.1 the value 0.3 may be missed.
                for (double x = xs; x <= xe; x += xd)
                {
                    double gap = gapInit;
                    p.Units.SetStep(gap);
                    double cover = p.Units.SetLevel(x);
                    // The step grows by gapStep while coverage stays at or above coverMin; a
                    // gapStep that does not lower coverage never ends the loop.
                    while (cover >= coverMin)
                    {
                        // The step goes in the first slot and the level in the second.
                        SweepPoint xy = new SweepPoint(gap, x);
                        points.Add(xy);

                        gap += gapStep;
                        p.Units.SetStep(gap);
                        cover = p.Units.GetCoverage();
                    }
                }
                // Points collected before an exception stay in the list even when false is
                // returned.
                return true;
            }
            catch { return false; }
        }

        /// <summary>
        /// Works on a fresh copy, so the shared Instrument config is left unchanged.
        /// </summary>
        public void ApplyPoint(int ix, ConfigStore fileType)
        {
            TimingConfig p = Instrument.Clone();
            p.Units.SetStep(points[ix].Step);
            p.Units.SetLevel(points[ix].Level);
            p.SaveToRegistry(fileType);
        }

        public void Execute() { Device.GetController().C_NT219_Init(); ((DeviceConnection)Device).C_NT219_Request(Device.GetRequestId()); }
    };
}
