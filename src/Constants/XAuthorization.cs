namespace xCommons.Constants
{
    /// <summary>
    /// Authorization Constants
    /// </summary>
    public struct XAuthorization
    {
        /// <summary>
        /// The token identifier
        /// </summary>
        public const string TokenIdentifier = "Bearer ";

        /// <summary>
        /// The header
        /// </summary>
        public const string Header = "Authorization";

        /// <summary>
        /// The access token
        /// </summary>
        public const string AccessToken = "access_token";

        /// <summary>
        /// The refresh token
        /// </summary>
        public const string RefreshToken = "refresh_token";

        /// <summary>
        /// The expires at
        /// </summary>
        public const string ExpiresAt = "expires_at";

        /// <summary>
        /// The access token expired
        /// </summary>
        public const string AccessTokenExpired = "AccessToken-Expired";

        /// <summary>
        /// The revision checksum
        /// </summary>
        public const string RevisionChecksum = "revision_checksum";

        /// <summary>
        /// The x powered by
        /// </summary>
        public const string XPoweredBy = "X-PoweredBy";

        /// <summary>
        /// The threshold before token expiration
        /// </summary>
        public const int ThresholdBeforeTokenExpiration = 600;
    }
}
