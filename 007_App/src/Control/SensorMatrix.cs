using System;
using System.Text;

namespace Control
{
    /// <summary>
    /// Signal and cap value of a SelsaTia image.
    /// </summary>
    class SensorMatrix
    {
        /// <summary>
        /// Always equal to CdValues.Length, because that array is sized from the same n_cd.
        /// </summary>
        public int CdCount { get; private set; }

        public int CsCount { get; private set; }

        public int[] CdValues { get; private set; }

        public int[] CsValues { get; private set; }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="n_cd">Number of CD signals.</param>
        /// <param name="n_cs">Number of CS signals.</param>
        /// <param name="cd">CD signals.</param>
        /// <param name="cs">CS signals.</param>
        public SensorMatrix(int n_cd, int n_cs, byte[] cd, byte[] cs)
        {
            this.CdCount = n_cd;
            this.CsCount = n_cs;
            this.CdValues = new int[n_cd];
            for (int i = 0; i < n_cd; i++)
            {
                this.CdValues[i] = Convert.ToInt32(cd[i]);
            }
            this.CsValues = new int[n_cs];
            for (int j = 0; j < n_cs; j++)
            {
                this.CsValues[j] = Convert.ToInt32(cs[j]);
            }
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="n_cd">Number of CD signals.</param>
        /// <param name="n_cs">Number of CS signals.</param>
        /// <param name="cd">CD values.</param>
        /// <param name="cs">CS values.</param>
        public SensorMatrix(int n_cd, int n_cs, short[] cd, short[] cs)
        {
            this.CdCount = n_cd;
            this.CsCount = n_cs;
            this.CdValues = new int[n_cd];
            for (int i = 0; i < n_cd; i++)
            {
                this.CdValues[i] = Convert.ToInt32(cd[i]);
            }
            this.CsValues = new int[n_cs];
            for (int j = 0; j < n_cs; j++)
            {
                this.CsValues[j] = Convert.ToInt32(cs[j]);
            }
        }

        /// <summary>
        /// Convert the Image object into text.
        /// Used to write into CSV file for data examination.
        /// </summary>
        public string ToDumpText(TouchCapabilities options = TouchCapabilities.AllBits)
        {
            StringBuilder stringBuilder = new StringBuilder();
            if ((options & TouchCapabilities.Position) != 0)
            {
                if ((options & TouchCapabilities.Pressure) != 0)
                {
                    stringBuilder.AppendLine("# CD");
                }
                for (int i = 0; i < this.CdValues.Length; i++)
                {
                    stringBuilder.AppendFormat("{0},", this.CdValues[i]);
                }
                stringBuilder.AppendLine();
            }
            if ((options & TouchCapabilities.Size) != 0)
            {
                if ((options & TouchCapabilities.Pressure) != 0)
                {
                    stringBuilder.AppendLine("# CS");
                }
                for (int j = 0; j < this.CsValues.Length; j++)
                {
                    stringBuilder.AppendFormat("{0},", this.CsValues[j]);
                }
                stringBuilder.AppendLine();
            }
            return stringBuilder.ToString();
        }
    }
}
