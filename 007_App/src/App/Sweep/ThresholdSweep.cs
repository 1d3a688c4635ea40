using System.Collections.Generic;
using App.Merging;

namespace App.Sweep
{
    /// <summary>
    /// Finds, for each position, the levels whose measurement stays at or above a threshold.
    /// </summary>
    internal class ThresholdSweep
    {
        public MeasureRange.TconDevice Plan { get; set; }

        public SweepInstrument Instrument { get; set; }

        public bool IsReady { get; private set; }

        public List<SweepStep> steps = new List<SweepStep>();
        public List<SweepResult> points = new List<SweepResult>();

        public ThresholdSweep(MeasureRange.TconDevice plan, SweepInstrument instrument, bool ready)
        {
            Plan = plan;
            Instrument = instrument;
            IsReady = ready;
        }

        /// <summary>
        /// Levels rise from levelStart at each position until the measurement falls below the
        /// threshold. positionStep must be positive for the loop to end. Because the step adds up
        /// in floating point, positionEnd can be missed. For example, 0 to 1 in steps of 0.1 may
        /// stop at 0.9.
        /// </summary>
        public bool TryRunSweep(double positionStart, double positionEnd, double positionStep, double levelStart, double levelStep, double threshold)
        {
            try
            {
                SweepInstrument instrument = Instrument.Clone();
                // A threshold below 1e-06, including zero or a negative value, is raised to 1e-06.
                if (threshold < 1e-06)
                {
                    threshold = 1e-06;
                }
                for (double position = positionStart; position <= positionEnd; position += positionStep)
                {
                    double level = levelStart;
                    instrument.Generator().SetLevel(level);
                    double value = instrument.Generator().MeasureAt(position);
                    while (value >= threshold)
                    {
                        SweepStep step = new SweepStep(level, position);
                        // steps is never cleared, so repeated calls add to it. On failure, the
                        // steps recorded before the exception remain.
                        steps.Add(step);
                        level += levelStep;
                        instrument.Generator().SetLevel(level);
                        value = instrument.Generator().Measure();
                    }
                }
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// index must be within steps, or the list indexer throws.
        /// </summary>
        public void ApplyStep(int index, DeviceContext context)
        {
            SweepInstrument instrument = Instrument.Clone();
            instrument.Generator().SetLevel(steps[index].Level);
            instrument.Generator().MeasureAt(steps[index].Position);
            instrument.Apply(context);
        }

        public void Commit()
        {
            // Registers are reset before the snapshot is written. Plan must also be a DeviceLink.
            Plan.Registers().Reset();
            ((DeviceLink)Plan).Write(Plan.Snapshot());
        }

        public class SweepResult
        {
            public float Measured;
            public float Expected;
            public bool Passed;
        }

        public class SweepStep
        {
            public double Level { get; private set; }

            public double Position { get; private set; }

            public SweepStep(double level, double position)
            {
                Level = level;
                Position = position;
            }
        }
    }
}
