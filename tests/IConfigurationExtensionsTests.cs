/*
 * Tests binding the app and Swagger configuration types from in-memory keys, and turning sections
 * into lists, dictionaries and JSON.
 */
using Microsoft.Extensions.Configuration;
using xCommons.Extensions;
using Xunit;

namespace xCommons.Tests
{
    public class IConfigurationExtensionsTests
    {
        /// <summary>
        /// Keys use colons for nesting, so SwaggerConfiguration:Title lies inside that section and
        /// AllowedOrigins:0 is the first array item.
        /// </summary>
        private static IConfiguration Build(Dictionary<string, string> values) =>
            new ConfigurationBuilder().AddInMemoryCollection(values).Build();

        [Fact]
        public void AppAndSwaggerConfigurationsBind()
        {
            var configuration = Build(new Dictionary<string, string>
            {
                ["Name"] = "App",
                ["Version"] = "2",
                ["XPoweredValue"] = "xp",
                ["WelcomeMessage"] = "hi",
                ["DefaultLanguage"] = "en",
                ["AllowedOrigins:0"] = "http://a",
                ["MessageResourceTitles:Terms"] = "Terms",
                ["SwaggerConfiguration:Title"] = "Docs",
                ["SwaggerConfiguration:DefaultValues:version"] = "1.0"
            });

            var app = configuration.GetXAppConfiguration();
            Assert.Equal(("App", "2", "xp", "hi", "en"), (app.Name, app.Version, app.XPoweredValue, app.WelcomeMessage, app.DefaultLanguage));
            Assert.Equal(new[] { "http://a" }, app.AllowedOrigins);
            Assert.Equal("Terms", app.MessageResourceTitles.Terms);

            var swagger = configuration.GetXSwaggerConfiguration();
            Assert.Equal("Docs", swagger.Title);
            Assert.Equal("1.0", swagger.DefaultValues["version"]);
            // With no keys the Swagger section is absent and binds to null, while the app
            // configuration still binds but leaves AllowedOrigins null.
            Assert.Null(Build(new Dictionary<string, string>()).GetXSwaggerConfiguration());
            Assert.Null(Build(new Dictionary<string, string>()).GetXAppConfiguration().AllowedOrigins);
        }

        [Fact]
        public void SectionsBecomeListsOrDictionaries()
        {
            var configuration = Build(new Dictionary<string, string>
            {
                ["List:10"] = "c",
                ["List:2"] = "b",
                ["List:0"] = "a",
                ["Map:k"] = "v",
                ["Map:n:0"] = null
            });

            // Items come back in numeric key order 0, 2, 10, not in insertion or text order, and
            // gaps in the numbers close up.
            Assert.Equal(new object[] { "a", "b", "c" }, (List<object>)configuration.GetSection("List").ToObject());
            Assert.Equal("[\"a\",\"b\",\"c\"]", configuration.GetSection("List").ToJSON());
            // A null value under Map:n:0 still yields an array holding one empty string.
            Assert.Equal("{\"k\":\"v\",\"n\":[\"\"]}", configuration.GetSectionAsJson("Map"));
            // An empty section name gives null, while a missing section gives an empty string,
            // which serialises as a quoted empty string.
            Assert.Null(configuration.GetSectionAsObject(""));
            Assert.Equal("", configuration.GetSectionAsObject("Missing"));
            Assert.Equal("\"\"", configuration.GetSectionAsJson("Missing"));
        }
    }
}
