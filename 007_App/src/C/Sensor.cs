namespace C
{
    /// <summary>
    /// One channel's state in a test: whether it was tested and whether it passed.
    /// </summary>
    internal partial struct Sensor
    {
        public bool Tested;
        public bool Passed;
    }
}
