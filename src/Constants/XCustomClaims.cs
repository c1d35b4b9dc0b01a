namespace xCommons.Constants
{
    /// <summary>
    /// Custom Claims Constants
    /// </summary>
    public struct XCustomClaims
    {
        /// <summary>
        /// The is enabled
        /// </summary>
        public const string IsEnabled = "is_enabled";

        /// <summary>
        /// The is banned
        /// </summary>
        public const string IsBanned = "is_banned";

        /// <summary>
        /// The issuer
        /// </summary>
        public const string Issuer = "iss";

        /// <summary>
        /// The expired on
        /// </summary>
        public const string ExpiredOn = "exp";

        /// <summary>
        /// The audience
        /// </summary>
        public const string Audience = "aud";

        /// <summary>
        /// The client identifier
        /// </summary>
        public const string ClientId = "client_id";

        /// <summary>
        /// The authenticated on
        /// </summary>
        public const string AuthenticatedOn = "auth_time";

        /// <summary>
        /// The user identifier
        /// </summary>
        public const string UserId = "sub";

        /// <summary>
        /// The user name
        /// </summary>
        public const string UserName = "unique_name";

        /// <summary>
        /// The first name
        /// </summary>
        public const string FirstName = "given_name";

        /// <summary>
        /// The last name
        /// </summary>
        public const string LastName = "family_name";

        /// <summary>
        /// The gender
        /// </summary>
        public const string Gender = "gender";

        /// <summary>
        /// The picture
        /// </summary>
        public const string Picture = "picture";

        /// <summary>
        /// The brith date
        /// </summary>
        public const string BrithDate = "birthdate";

        /// <summary>
        /// The bio
        /// </summary>
        public const string Bio = "bio";

        /// <summary>
        /// The cover image
        /// </summary>
        public const string CoverImage = "cover_image";

        /// <summary>
        /// The open to search
        /// </summary>
        public const string OpenToSearch = "open_to_search";

        /// <summary>
        /// The email
        /// </summary>
        public const string Email = "email";

        /// <summary>
        /// The email verified
        /// </summary>
        public const string EmailVerified = "email_verified";

        /// <summary>
        /// The phone number
        /// </summary>
        public const string PhoneNumber = "phone_number";

        /// <summary>
        /// The phone number verified
        /// </summary>
        public const string PhoneNumberVerified = "phone_number_verified";

        /// <summary>
        /// The role
        /// </summary>
        public const string Role = "role";

        /// <summary>
        /// The scope
        /// </summary>
        public const string Scope = "scope";
    }
}
