namespace C
{
    /// <summary>
    /// One channel's state in a test: A whether it was tested, a whether it passed.
    /// </summary>
    internal partial struct Sensor
    {
        public bool A;
        public bool a;
    }
}
