/*
 * Adds XRequestLogger to the request pipeline at the point where UseXRequestLogger is called.
 */
using Microsoft.AspNetCore.Builder;

using xCommons.Middlewares;

namespace xCommons.Extensions
{
    public static class XMiddlewareExtensions
    {
        public static void UseXRequestLogger(this IApplicationBuilder app)
        {
            app.UseMiddleware<XRequestLogger>();
        }
    }
}
