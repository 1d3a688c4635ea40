/*
 * Width and height pair, set once by the constructor and read-only from outside.
 */
namespace Control
{
    public class ImageSize
    {
        public int Width { get; private set; }

        public int Height { get; private set; }

        /// <summary>
        /// Constructor.
        /// </summary>
        public ImageSize(int width, int height)
        {
            this.Width = width;
            this.Height = height;
        }
    }

}
