namespace xCommons.Constants
{
    /// <summary>
    /// Authentication Constants
    /// </summary>
    public struct XAuthentication
    {
        /// <summary>
        /// The JWT
        /// </summary>
        public const string JWT = "jwt";

        /// <summary>
        /// The bearer
        /// </summary>
        public const string BEARER = "Bearer";

        /// <summary>
        /// The token
        /// </summary>
        public const string TOKEN = "token";

        /// <summary>
        /// The introspection
        /// </summary>
        public const string INTROSPECTION = "introspection";

        /// <summary>
        /// The identity server local API
        /// </summary>
        public const string IDENTITY_SERVER_LOCAL_API = "IdentityServerAccessToken";
    }
}
