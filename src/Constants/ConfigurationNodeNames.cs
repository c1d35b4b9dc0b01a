/*
 * Compile-time names of configuration sections for certificates, Swagger settings and message
 * resource titles.
 */
namespace xCommons.Constants
{
    public struct ConfigurationNodeNames
    {
        public const string CERTIFICATES_NODE = "Certificates";
        public const string SWAGGER_NODE = "SwaggerConfiguration";
        public const string MESSAGE_RESOURCE_TITLES_NODE = "MessageResourceTitles";
    }
}
