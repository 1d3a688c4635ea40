namespace Control
{
    /// <summary>
    /// A collection of Pixel objects.
    /// </summary>
    class RegionCollection
    {
        /// <summary>
        /// Slots start out null until they are filled through the indexer.
        /// </summary>
        private ScreenRegion[] regions;

        /// <summary>
        /// Total number of pixels.
        /// </summary>
        public int Count
        {
            get
            {
                // Count is kept null-safe, but the array is always created by the constructor.
                if (this.regions == null)
                {
                    return 0;
                }
                return this.regions.Length;
            }
        }

        /// <summary>
        /// Access or replace a pixel.
        /// </summary>
        /// <param name="i">Pixel index. Zero-based.</param>
        public ScreenRegion this[int i]
        {
            get
            {
                return this.regions[i];
            }
            set
            {
                this.regions[i] = value;
            }
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="count">Number of pixels to be inserted into the collection.</param>
        public RegionCollection(int count)
        {
            this.regions = new ScreenRegion[count];
        }

        /// <summary>
        /// Transform coordinates of all pixels in the collection.
        /// </summary>
        /// <param name="x1">The left-hand side coordinate of the effective area.</param>
        /// <param name="y1">The top coordinate of the effective area.</param>
        /// <param name="x2">The right-hand side coordinate of the effective area.</param>
        /// <param name="y2">The bottom coordinate of the effective area.</param>
        /// <param name="exchangeAxes">True if to swap x-axis and y-axis.</param>
        /// <param name="switchX">True if to invert x-axis.</param>
        /// <param name="switchY">True if to invert y-axis.</param>
        public void ApplyTransform(int x1, int y1, int x2, int y2, bool exchangeAxes, bool switchX, bool switchY)
        {
            // Every slot must be filled before this call, because a null entry throws here. Each
            // region is changed in place, so calling this twice applies the transform twice.
            for (int i = 0; i < this.regions.Length; i++)
            {
                this.regions[i].ApplyTransform(x1, y1, x2, y2, exchangeAxes, switchX, switchY);
            }
        }
    }
}
