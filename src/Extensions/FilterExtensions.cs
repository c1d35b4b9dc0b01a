/*
 * Helpers used inside MVC filters. They resolve the registered XAppConfiguration from the
 * request's services and decide whether the current action allows anonymous access.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc.ApplicationModels;
using Microsoft.AspNetCore.Mvc.Authorization;
using Microsoft.AspNetCore.Mvc.Filters;
using Microsoft.OpenApi.Models;
using Swashbuckle.AspNetCore.Swagger;
using Swashbuckle.AspNetCore.SwaggerGen;
using System.Linq;
using xCommons.Configurations;

namespace xCommons.Extensions
{
    public static class FilterExtensions
    {
        public static XAppConfiguration GetXAppConfiguration(this ActionExecutingContext source)
        {
            var servicesProvider = source.HttpContext.RequestServices;
            // Returns null when no XAppConfiguration was registered.
            return (XAppConfiguration)servicesProvider.GetService(typeof(XAppConfiguration));
        }

        public static XAppConfiguration GetXAppConfiguration(this AuthorizationFilterContext source)
        {
            var servicesProvider = source.HttpContext.RequestServices;
            return (XAppConfiguration)servicesProvider.GetService(typeof(XAppConfiguration));
        }

        /// <summary>
        /// Checks three places: the filters on the context, the action's filter descriptors, and
        /// the endpoint metadata. The type comparison is exact, so subclasses of
        /// AllowAnonymousFilter or AllowAnonymousAttribute do not count.
        /// </summary>
        public static bool IsAnonymousAllowed(this AuthorizationFilterContext source)
        {
            var anonymousFilter = (from f in source.Filters where (f.GetType() == typeof(AllowAnonymousFilter)) select f).Any()
                || (from f in source.ActionDescriptor.FilterDescriptors where (f.GetType() == typeof(AllowAnonymousFilter)) select f).Any()
                || (from f in source.ActionDescriptor.EndpointMetadata where (f.GetType() == typeof(AllowAnonymousAttribute)) select f).Any();

            return anonymousFilter;
        }
    }

}
