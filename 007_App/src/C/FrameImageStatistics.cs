using System.Text;

namespace C
{
    /// <summary>
    /// The image grid's orientation, text and statistics (the part the test items use).
    /// </summary>
    internal partial class FrameImage
    {
        /// <summary>
        /// Smallest and largest value of an image.
        /// </summary>
        internal class FrameStatistics
        {
            private readonly float min;
            private readonly float max;

            public FrameStatistics(float min, float max)
            {
                this.min = min;
                this.max = max;
            }

            public float Min()
            {
                return this.min;
            }

            public float Max()
            {
                return this.max;
            }
        }

        /// <summary>
        /// Puts the image the way the panel is seen: mirror X (columns), mirror Y (rows), then swap
        /// X / Y (transpose).
        /// </summary>
        public void ApplyOrientation(bool mirrorX, bool mirrorY, bool swap)
        {
            int w = this.Width(), h = this.Height();
            float[,] turned = new float[swap ? w : h, swap ? h : w];
            for (int y = 0; y < h; y++)
            {
                for (int x = 0; x < w; x++)
                {
                    float v = this.values[mirrorY ? h - 1 - y : y, mirrorX ? w - 1 - x : x];
                    if (swap)
                        turned[x, y] = v;
                    else
                        turned[y, x] = v;
                }
            }
            this.values = turned;
        }

        /// <summary>
        /// The image as text: one line per row, values separated by commas.
        /// </summary>
        public string ToText()
        {
            StringBuilder text = new StringBuilder();
            for (int y = 0; y < this.Height(); y++)
            {
                for (int x = 0; x < this.Width(); x++)
                    text.Append(this.GetValue(x, y)).Append(',');
                text.AppendLine();
            }
            return text.ToString();
        }

        public FrameStatistics GetStatistics()
        {
            float min = float.MaxValue, max = float.MinValue;
            foreach (float v in this.values)
            {
                if (v < min) min = v;
                if (v > max) max = v;
            }
            return new FrameStatistics(min, max);
        }
    }

    /// <summary>
    /// Difference maps of an image (same size as the image): A each node less the mean of its
    /// horizontal neighbours, a the same vertically, B less the mean of its four neighbours; and a
    /// range check of a map's area. No image (a capture that failed) gives no map.
    /// </summary>
    internal static class DifferenceMaps
    {
        private static FrameImage Diff(FrameImage img, int[] dx, int[] dy)
        {
            if (img == null)
                return null;
            FrameImage map = new FrameImage(img.Width(), img.Height());
            for (int y = 0; y < img.Height(); y++)
            {
                for (int x = 0; x < img.Width(); x++)
                {
                    float sum = 0;
                    int n = 0;
                    for (int k = 0; k < dx.Length; k++)
                    {
                        int nx = x + dx[k], ny = y + dy[k];
                        if (nx >= 0 && ny >= 0 && nx < img.Width() && ny < img.Height())
                        {
                            sum += img.GetValue(nx, ny);
                            n++;
                        }
                    }
                    map.SetValue(x, y, n == 0 ? 0 : img.GetValue(x, y) - sum / n);
                }
            }
            return map;
        }

        public static FrameImage HorizontalDifference(FrameImage img)
        {
            return Diff(img, new[] { -1, 1 }, new[] { 0, 0 });
        }

        public static FrameImage VerticalDifference(FrameImage img)
        {
            return Diff(img, new[] { 0, 0 }, new[] { -1, 1 });
        }

        public static FrameImage NeighbourDifference(FrameImage img)
        {
            return Diff(img, new[] { -1, 1, 0, 0 }, new[] { 0, 0, -1, 1 });
        }

        /// <summary>
        /// True when every value of the area lies in [lower, upper]; each one outside adds
        /// "[x,y]=value " to error.
        /// </summary>
        public static bool AreaInRange(FrameImage map, int upper, int lower, System.Drawing.Rectangle area, ref string error)
        {
            bool pass = true;
            for (int y = area.Top; y < area.Bottom; y++)
            {
                for (int x = area.Left; x < area.Right; x++)
                {
                    float v = map.GetValue(x, y);
                    if (v > upper || v < lower)
                    {
                        error += "[" + x + "," + y + "]=" + v + " ";
                        pass = false;
                    }
                }
            }
            return pass;
        }
    }

    /// <summary>
    /// Line profiles of an image: ColumnMeans() the mean of each column (one per CS line),
    /// RowMeans() the mean of each row (one per CD line), and the differences between neighbouring
    /// lines of a profile.
    /// </summary>
    internal class ImageProfile
    {
        private readonly FrameImage image;

        public ImageProfile(FrameImage image)
        {
            this.image = image;
        }

        public int[] ColumnMeans()
        {
            int[] profile = new int[this.image.Width()];
            for (int x = 0; x < profile.Length; x++)
            {
                float sum = 0;
                for (int y = 0; y < this.image.Height(); y++)
                    sum += this.image.GetValue(x, y);
                profile[x] = (int)(sum / this.image.Height());
            }
            return profile;
        }

        public int[] RowMeans()
        {
            int[] profile = new int[this.image.Height()];
            for (int y = 0; y < profile.Length; y++)
            {
                float sum = 0;
                for (int x = 0; x < this.image.Width(); x++)
                    sum += this.image.GetValue(x, y);
                profile[y] = (int)(sum / this.image.Width());
            }
            return profile;
        }

        /// <summary>
        /// |line[i + 1] - line[i]| from line ignoreStart up to the last line less ignoreEnd.
        /// </summary>
        public int[] LineDifferences(int[] line, int ignoreStart, int ignoreEnd)
        {
            int count = line.Length - ignoreStart - ignoreEnd - 1;
            int[] diff = new int[count < 0 ? 0 : count];
            for (int i = 0; i < diff.Length; i++)
                diff[i] = System.Math.Abs(line[ignoreStart + i + 1] - line[ignoreStart + i]);
            return diff;
        }
    }
}
