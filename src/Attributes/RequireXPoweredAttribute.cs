/*
 * Authorization filter that sets a 401 result unless the request carries the powered-by header,
 * matched by normalized name, with exactly the configured value. When built with ignoreAnonymous
 * true, actions that allow anonymous access skip the check. With false, the header is required
 * even on those actions.
 */
using System.Linq;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Filters;

using xCommons.Extensions;
using xCommons.Configurations;
using xCommons.Constants;

namespace xCommons.Attributes
{
    public class RequireXPoweredAttribute : AuthorizeAttribute, IAuthorizationFilter
    {
        private readonly bool ignoreAnonymous;
        public RequireXPoweredAttribute(bool IgnoreAnonymous = true)
        { ignoreAnonymous = IgnoreAnonymous; }

        public void OnAuthorization(AuthorizationFilterContext context)
        {
            var config = context.GetXAppConfiguration();

            var requestHasXPowered =
                context
                .HttpContext
                .Request
                .Headers
                .Any(h => h.Key.ToNormalString() == XAuthorization.XPoweredBy.ToNormalString() && h.Value == config.XPoweredValue);

            bool isAllowAnonymous = context.IsAnonymousAllowed();

            if (ignoreAnonymous && isAllowAnonymous) { return; }

            // Setting Result short-circuits the pipeline; leaving it null lets the request
            // continue.
            if (!requestHasXPowered)
            {
                context.Result = new UnauthorizedResult();
            }
        }
    }
}
