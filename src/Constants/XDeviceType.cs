namespace xCommons.Constants
{
    /// <summary>
    /// Device types
    /// </summary>
    public enum XDeviceType
    {
        /// <summary>
        /// Implicit values run 0 to 3; Unknown is 0, the default.
        /// </summary>
        Unknown,
        Mobile,
        Tablet,
        Desktop,
    }
}
