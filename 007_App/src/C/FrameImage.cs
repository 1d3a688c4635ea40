namespace C
{
	/// <summary>
	/// The image grid: one value per node, width columns by height rows (the part the device
	/// layer fills).
	/// </summary>
	internal partial class FrameImage
	{
		private float[,] values;

		public FrameImage(int width, int height)
		{
			this.values = new float[height, width];
		}

		/// <summary>
		/// Width (columns).
		/// </summary>
		public int Width()
		{
			return this.values.GetLength(1);
		}

		/// <summary>
		/// Height (rows).
		/// </summary>
		public int Height()
		{
			return this.values.GetLength(0);
		}

		public float GetValue(int x, int y)
		{
			return this.values[y, x];
		}

		public void SetValue(int x, int y, float value)
		{
			this.values[y, x] = value;
		}
	}
}
