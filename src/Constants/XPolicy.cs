namespace xCommons.Constants
{
    /// <summary>
    /// Policy Constants
    /// </summary>
    public struct XPolicy
    {
        /// <summary>
        /// The allowed origins
        /// </summary>
        public const string AllowedOrigins = "AllowedOrigins";
    }
}
