/*
 * Checks that GetRegisteredService finds a service added to a plain ServiceCollection and gives
 * null for a type never registered.
 */
using Microsoft.Extensions.DependencyInjection;
using xCommons.Configurations;
using xCommons.Extensions;
using xCommons.Providers;
using Xunit;

namespace xCommons.Tests
{
    public class DIExtensionsTests
    {
        [Fact]
        public void RegisteredServicesResolveAndOthersGiveNull()
        {
            var services = new ServiceCollection();
            // Registered as a ready instance, so its Name can be checked.
            services.AddSingleton(new XAppConfiguration { Name = "App" });

            Assert.Equal("App", services.GetRegisteredService<XAppConfiguration>().Name);
            Assert.Null(services.GetRegisteredService<XValidationProvider>());
        }
    }
}
