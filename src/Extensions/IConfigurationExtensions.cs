/*
 * Reads the app and Swagger settings from IConfiguration into typed objects, and turns any
 * configuration section into plain objects or JSON. ConvertSection does the conversion by
 * recursion, and ToObject, ToJSON, GetSectionAsObject and GetSectionAsJson all go through it.
 */
using System.Collections.Generic;
using System.Linq;
using Microsoft.Extensions.Configuration;
using xCommons.Configurations;
using xCommons.Constants;

namespace xCommons.Extensions
{
    public static class IConfigurationExtensions
    {
        /// <summary>
        /// Keys that are missing come back as null; AllowedOrigins is null when its section is
        /// absent.
        /// </summary>
        public static XAppConfiguration GetXAppConfiguration(this IConfiguration source)
        {
            var confMessageTitlesSection = source.GetSection(ConfigurationNodeNames.MESSAGE_RESOURCE_TITLES_NODE);
            var conf = new XAppConfiguration()
            {
                Name = source["Name"],
                Version = source["Version"],
                XPoweredValue = source["XPoweredValue"],
                WelcomeMessage = source["WelcomeMessage"],
                AllowedOrigins = source.GetSection("AllowedOrigins").Get<IEnumerable<string>>(),
                DefaultLanguage = source["DefaultLanguage"],
                MessageResourceTitles = confMessageTitlesSection.Get<XMessageResourceTitles>()
            };

            return conf;
        }

        public static XSwaggerConfiguration GetXSwaggerConfiguration(this IConfiguration source)
        {
            var conf = source.GetSection(ConfigurationNodeNames.SWAGGER_NODE);
            return conf.Get<XSwaggerConfiguration>();
        }

        public static object ToObject(this IConfigurationSection section)
        {
            object res = ConvertSection(section);
            return res;
        }

        public static string ToJSON(this IConfigurationSection section)
        {
            object dic = section.ToObject();
            var json = dic.ToJSON();
            return json;
        }

        /// <summary>
        /// A null or empty name returns null. A section that does not exist has no value and no
        /// children, so it converts to an empty string.
        /// </summary>
        public static object GetSectionAsObject(this IConfiguration source, string section)
        {
            object result = null;
            if (!section.IsNullOrEmpty())
            {
                var confSection = source.GetSection(section);
                if (!confSection.IsNull())
                {
                    result = confSection.ToObject();
                }
            }

            return result;
        }

        public static string GetSectionAsJson(this IConfiguration source, string section)
        {
            // Starts as string.Empty, which is also the result when the section name is null or
            // empty.
            string result = string.Empty;
            var confSection = source.GetSectionAsObject(section);
            if (!confSection.IsNull())
            {
                result = confSection.ToJSON();
            }

            return result;
        }

        /// <summary>
        /// Leaves become their string value, or an empty string if the value is null. A section
        /// whose child keys are all integers becomes a list. Any other section becomes a dictionary
        /// keyed by child name.
        /// </summary>
        internal static object ConvertSection(IConfigurationSection sec)
        {
            var children = sec.GetChildren().ToList();
            if (!children.Any())
            {
                return sec.Value ?? string.Empty;
            }

            var isList = children.All(ch => int.TryParse(ch.Key, out int n));

            if (isList)
            {
                // Sorting by the parsed integer keeps numeric order: keys "10", "2", "1" give the
                // items in order 1, 2, 10, not in string order.
                return children.OrderBy(c => int.Parse(c.Key)).Select(c => ConvertSection(c)).ToList();
            }
            else
            {
                return children.ToDictionary(c => c.Key, c => ConvertSection(c));
            }
        }
    }
}
