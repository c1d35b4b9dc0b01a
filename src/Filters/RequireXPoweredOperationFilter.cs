/*
 * A Swashbuckle operation filter that documents a required string header on each operation whose
 * endpoint metadata holds a RequireXPoweredAttribute; any other operation is left unchanged.
 */
using System.Linq;

using Microsoft.OpenApi.Models;
using Swashbuckle.AspNetCore.SwaggerGen;

using xCommons.Attributes;
using xCommons.Constants;

namespace xCommons.Filters
{
    /// <summary>
    /// Adds the required X-PoweredBy header to operations whose action or controller carries
    /// RequireXPoweredAttribute.
    /// </summary>
    public class RequireXPoweredOperationFilter : IOperationFilter
    {
        public void Apply(OpenApiOperation operation, OperationFilterContext context)
        {
            var requiresXPowered = context
                .ApiDescription
                .ActionDescriptor
                .EndpointMetadata
                .Any(m => m is RequireXPoweredAttribute);

            if (!requiresXPowered) { return; }

            // The header name comes from XAuthorization.XPoweredBy, which the Swagger tests see as
            // X-PoweredBy, and it joins the route and query parameters already listed.
            operation.Parameters.Add(new OpenApiParameter()
            {
                Name = XAuthorization.XPoweredBy,
                In = ParameterLocation.Header,
                Required = true,
                Schema = new OpenApiSchema() { Type = "string" }
            });
        }
    }
}
