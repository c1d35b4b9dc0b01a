namespace xCommons.Helpers
{
    using xExceptions.Attributes;

    /// <summary>
    /// The operating system that your app is running on
    /// </summary>
    public enum XOSType
    {
        /// <summary>
        /// XUnknown is 0, the default; StringValue text differs from member names.
        /// </summary>
        [StringValue("Unknown") ] XUnknown,
        [StringValue("Mac") ] XMacOs,
        [StringValue("Linux") ] XLinux,
        [StringValue("Windows") ] XWindows,
        [StringValue("FreeBSD") ] XFreeBSD
        
    }
}
