using System.Threading.Tasks;

using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Logging;

namespace xCommons.Middlewares
{
    /// <summary>
    /// Passes the request on, then logs its method, path with query string and response status.
    /// </summary>
    public class XRequestLogger
    {
        private readonly RequestDelegate next;
        private readonly ILogger<XRequestLogger> logger;

        public XRequestLogger(RequestDelegate next, ILogger<XRequestLogger> logger)
        {
            this.next = next;
            this.logger = logger;
        }

        public async Task Invoke(HttpContext context)
        {
            await next(context);

            var request = context.Request;
            logger.LogInformation("{Method} {Path}{QueryString} {StatusCode}",
                request.Method, request.Path, request.QueryString, context.Response.StatusCode);
        }
    }
}
