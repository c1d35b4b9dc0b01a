/*
 * Runs the example app in memory through WebApplicationFactory and checks the inherited Hi action
 * with its version routing, the X-PoweredBy gate, the Swagger document, CORS preflights and
 * request logging. It also maps exceptions to results on a controller built directly, and tests
 * the required-roles policy in its own service collection. One factory is shared by every test in
 * the class, and the logging test derives a separate host from it with WithWebHostBuilder.
 */
using System.Net;
using System.Security.Claims;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Cors.Infrastructure;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Testing;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Logging.Abstractions;
using Microsoft.Extensions.Options;
using Newtonsoft.Json.Linq;
using xCommons.Authorization;
using xCommons.Configurations;
using xCommons.Example.Controllers;
using xCommons.Extensions;
using xCommons.Providers;
using xExceptions.Models;
using xExceptions.Constants;
using Xunit;

namespace xCommons.Tests
{
    /// <summary>
    /// The web jobs, run through the example app as its Program joins the library.
    /// </summary>
    public class WebJobsTests : IClassFixture<WebApplicationFactory<Program>>
    {
        private const string Hi = "/api/v1.0/Sample/Test/Hi";
        private const string PassRequireXPowered = "/api/v1.0/Sample/Test/PassRequireXPowered";
        private readonly WebApplicationFactory<Program> factory;

        public WebJobsTests(WebApplicationFactory<Program> factory)
        {
            this.factory = factory;
        }

        /// <summary>
        /// Each call makes a fresh client from the shared factory and sends a GET carrying one
        /// header.
        /// </summary>
        private async Task<HttpResponseMessage> Get(string url, string header, string value)
        {
            var request = new HttpRequestMessage(HttpMethod.Get, url);
            request.Headers.Add(header, value);
            return await factory.CreateClient().SendAsync(request);
        }

        [Fact]
        public async Task BaseControllerAnswersHiAtItsVersionedRoute()
        {
            var client = factory.CreateClient();

            var response = await client.GetAsync(Hi);
            Assert.Equal(HttpStatusCode.OK, response.StatusCode);
            Assert.Equal("\"Sample Controller is Up and running ...\"", await response.Content.ReadAsStringAsync());
            // API versioning lists the versions the controller supports in this response header.
            Assert.Equal("1.0", response.Headers.GetValues("api-supported-versions").Single());

            // A version no controller serves is answered with 400, not 404.
            Assert.Equal(HttpStatusCode.BadRequest, (await client.GetAsync("/api/v2.0/Sample/Test/Hi")).StatusCode);
        }

        [Fact]
        public async Task XPoweredGateNeedsTheConfiguredValue()
        {
            // A missing header and a wrong value both give 401; only xCommons passes, and the
            // header name matches in any case.
            Assert.Equal(HttpStatusCode.Unauthorized, (await factory.CreateClient().GetAsync(PassRequireXPowered)).StatusCode);
            Assert.Equal(HttpStatusCode.Unauthorized, (await Get(PassRequireXPowered, "X-PoweredBy", "other")).StatusCode);
            Assert.Equal(HttpStatusCode.OK, (await Get(PassRequireXPowered, "X-PoweredBy", "xCommons")).StatusCode);
            Assert.Equal(HttpStatusCode.OK, (await Get(PassRequireXPowered, "x-poweredby", "xCommons")).StatusCode);
        }

        [Fact]
        public async Task SwaggerDescribesTheSampleOperations()
        {
            var client = factory.CreateClient();
            var document = JObject.Parse(await client.GetStringAsync("/swagger/v1/swagger.json"));

            Assert.Equal("xCommons Example", (string)document["info"]["title"]);
            var schemes = new[] { "AccessToken", "RefreshToken", "ExpiresAt" };
            // The three schemes must appear in this order, both as definitions and as global
            // requirements, each requirement naming one scheme.
            Assert.Equal(schemes, ((JObject)document["components"]["securitySchemes"]).Properties().Select(p => p.Name));
            Assert.Equal(schemes, document["security"].Select(s => ((JObject)s).Properties().Single().Name));

            foreach (var path in new[] { "/api/v{version}/Sample/Test/Hi", "/api/v{version}/Sample/Test/PassRequireXPowered" })
            {
                // Paths keep the version as a route template; each operation is expected to list a
                // required X-PoweredBy header defaulting to xCommons and a version parameter
                // defaulting to 1.0.
                var parameters = document["paths"][path]["get"]["parameters"];
                var header = parameters.Single(p => (string)p["name"] == "X-PoweredBy");
                Assert.Equal(("header", true, "xCommons"), ((string)header["in"], (bool)header["required"], (string)header["schema"]["default"]));
                Assert.Equal("1.0", (string)parameters.Single(p => (string)p["name"] == "version")["schema"]["default"]);
            }

            Assert.Equal(HttpStatusCode.OK, (await client.GetAsync("/swagger/index.html")).StatusCode);
        }

        [Fact]
        public async Task CorsAllowsOnlyTheConfiguredOriginWithCredentials()
        {
            // A preflight is an OPTIONS request carrying Origin and Access-Control-Request-Method.
            async Task<HttpResponseMessage> Preflight(string origin)
            {
                var request = new HttpRequestMessage(HttpMethod.Options, Hi);
                request.Headers.Add("Origin", origin);
                request.Headers.Add("Access-Control-Request-Method", "GET");
                return await factory.CreateClient().SendAsync(request);
            }

            var allowed = await Preflight("http://localhost:3000");
            Assert.Equal("http://localhost:3000", allowed.Headers.GetValues("Access-Control-Allow-Origin").Single());
            Assert.Equal("true", allowed.Headers.GetValues("Access-Control-Allow-Credentials").Single());

            var refused = await Preflight("http://elsewhere.test");
            // For an origin outside the list the response carries no CORS headers at all, so a
            // browser would block the call.
            Assert.False(refused.Headers.Contains("Access-Control-Allow-Origin"));
            Assert.False(refused.Headers.Contains("Access-Control-Allow-Credentials"));

            var services = new ServiceCollection();
            // With no origin list, the AllowedOrigins policy allows any origin and does not
            // support credentials.
            services.AddXCors(null);
            var policy = services.BuildServiceProvider().GetRequiredService<IOptions<CorsOptions>>().Value.GetPolicy("AllowedOrigins");
            Assert.True(policy.AllowAnyOrigin);
            Assert.False(policy.SupportsCredentials);
        }

        [Fact]
        public async Task RequestLoggerWritesMethodPathAndStatus()
        {
            var logger = new CapturingLoggerProvider();
            // The capturing provider is added only to a derived host, so only that host's lines
            // are collected.
            var client = factory.WithWebHostBuilder(b => b.ConfigureLogging(l => l.AddProvider(logger))).CreateClient();

            await client.GetAsync(PassRequireXPowered + "?x=1");

            // The gate refuses the request with 401, yet it is still logged with its query string,
            // since the logger writes after the rest of the pipeline has run.
            Assert.Contains($"GET {PassRequireXPowered}?x=1 401", logger.Lines);
        }

        [Fact]
        public void ExceptionsMapToStatusCodes()
        {
            // Built directly, without the web host, to map exceptions to action results.
            var controller = new SampleController(NullLogger<SampleController>.Instance, new XAppConfiguration(), new XValidationProvider());

            // NOT_EXIST maps to 404 with the XError as body, UNAUTHORIZED to a 401 with no body,
            // and an exception holding no XError to 400.
            var notFound = Assert.IsType<NotFoundObjectResult>(controller.GetExceptionActionResult(XException.NOT_EXIST.AddContentToException("User")));
            Assert.Equal("User does not exist", Assert.IsType<XError>(notFound.Value).Message);
            Assert.IsType<UnauthorizedResult>(controller.GetExceptionActionResult(XException.UNAUTHORIZED.ToException()));
            Assert.IsType<BadRequestObjectResult>(controller.GetExceptionActionResult(new Exception("boom")));
        }

        [Fact]
        public async Task RequiredRolesPolicyNeedsAListedRoleClaim()
        {
            var services = new ServiceCollection();
            services.AddLogging();
            // One policy requires the admin role and one lists no roles at all.
            services.AddAuthorization(o =>
            {
                o.AddPolicy("admin", p => p.AddRequirements(new RequiredRolesRequirement("admin")));
                o.AddPolicy("none", p => p.AddRequirements(new RequiredRolesRequirement()));
            });
            services.AddSingleton<IAuthorizationHandler, RequiredRolesHandler>();
            var authorization = services.BuildServiceProvider().GetRequiredService<IAuthorizationService>();

            // Builds a principal whose identity holds one role claim per given role and reports
            // whether the policy succeeded.
            async Task<bool> Allowed(string policy, params string[] roles) =>
                (await authorization.AuthorizeAsync(new ClaimsPrincipal(new ClaimsIdentity(roles.Select(r => new Claim("role", r)))), policy)).Succeeded;

            Assert.True(await Allowed("admin", "admin"));
            Assert.True(await Allowed("admin", "user", "admin"));
            Assert.False(await Allowed("admin", "user"));
            // No role claims, or a policy listing no roles, fails.
            Assert.False(await Allowed("admin"));
            Assert.False(await Allowed("none", "admin"));
        }

        /// <summary>
        /// Hands itself out only for the request logger's category and a null logger for all
        /// others, so Lines holds only request lines.
        /// </summary>
        private class CapturingLoggerProvider : ILoggerProvider, ILogger
        {
            public List<string> Lines { get; } = new List<string>();

            public ILogger CreateLogger(string categoryName) =>
                categoryName == "xCommons.Middlewares.XRequestLogger" ? this : NullLogger.Instance;

            public void Log<TState>(LogLevel logLevel, EventId eventId, TState state, Exception exception, Func<TState, Exception, string> formatter)
            {
                // Requests may be served concurrently, so adding to the list is locked.
                lock (Lines) { Lines.Add(formatter(state, exception)); }
            }

            public bool IsEnabled(LogLevel logLevel) => true;
            public IDisposable BeginScope<TState>(TState state) => null;
            public void Dispose() { }
        }
    }
}
