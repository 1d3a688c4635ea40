/*
 * Estimates a report rate per second from timestamps fed one at a time into a fixed 128-entry
 * buffer. AddTimestamp returns -1 while collecting, 0 when a gap restarts collection, and a
 * rounded rate when a window completes.
 */
using System;

namespace Control
{
    /// <summary>
    /// This is a sample report rate estimator.
    /// </summary>
    class FrequencyEstimator
    {
        private long[] timestamps;
        private int windowSize;
        private int index;
        private long ticksPerSecond;
        /// <summary>
        /// Largest allowed spacing between consecutive samples, in seconds.
        /// </summary>
        private double maxGap = 0.25;

        public FrequencyEstimator(long frequency)
        {
            this.timestamps = new long[128];
            this.ticksPerSecond = frequency;
            this.Reset();
        }

        public void Reset()
        {
            // The window starts at full buffer capacity and is shortened only once enough time has
            // passed; Reset restores it.
            this.windowSize = this.timestamps.Length;
            this.index = 0;
        }

        /// <summary>
        /// Estimate report rate with a new sample.
        /// </summary>
        /// <param name="tickCount">The time stamp of sample.</param>
        /// <returns>-1 if not estimated yet.</returns>
        public double AddTimestamp(long tickCount)
        {
            this.timestamps[this.index] = tickCount;
            if (this.index > 0)
            {
                long previous = this.timestamps[this.index - 1];
                // A gap over maxGap discards the collected samples and reports 0 rather than -1.
                if ((tickCount - previous) / (double)this.ticksPerSecond > this.maxGap)
                {
                    this.Reset();
                    return 0.0;
                }
            }
            this.index++;
            // No estimate is made from fewer than 32 samples.
            if (this.index >= 32)
            {
                long first = this.timestamps[0];
                double elapsed = (tickCount - first) / (double)this.ticksPerSecond;
                if (elapsed > 0.5)
                {
                    // Past 0.5 s the window closes at the current count, so slow inputs are not
                    // forced to fill all 128 entries.
                    this.windowSize = this.index;
                }
                if (this.index == this.windowSize)
                {
                    // Rate is intervals over elapsed time: at 100 Hz, 52 samples span 0.51 s and
                    // give 51 / 0.51 = 100.0. The index restarts but the shortened window is kept.
                    double rate = (this.windowSize - 1) / elapsed;
                    this.index = 0;
                    return System.Math.Round(rate, 1);
                }
            }
            return -1.0;
        }
    }
}
