/*
 * Fills Swagger schema defaults from configuration: the XSwaggerConfiguration passed in maps
 * parameter names to default text, and each parameter of an operation whose name matches a key
 * gets that text as a string default.
 */
using Microsoft.OpenApi.Any;
using Microsoft.OpenApi.Models;
using Swashbuckle.AspNetCore.SwaggerGen;

using xCommons.Configurations;
using xCommons.Extensions;

namespace xCommons.Filters
{
    /// <summary>
    /// Sets the schema default of each parameter named in the Swagger configuration's DefaultValues.
    /// </summary>
    public class SwaggerDefaultValuesOperationFilter : IOperationFilter
    {
        private readonly XSwaggerConfiguration configuration;

        public SwaggerDefaultValuesOperationFilter(XSwaggerConfiguration configuration)
        {
            this.configuration = configuration;
        }

        public void Apply(OpenApiOperation operation, OperationFilterContext context)
        {
            var defaultValues = configuration.DefaultValues;
            // When IsNull reports the map missing, the operation stays exactly as generated.
            if (defaultValues.IsNull()) { return; }

            foreach (var parameter in operation.Parameters)
            {
                // For example, a key version set to 1.0 makes the version route parameter default
                // to 1.0, and unmatched parameters keep their schema.
                if (defaultValues.TryGetValue(parameter.Name, out var value))
                {
                    parameter.Schema.Default = new OpenApiString(value);
                }
            }
        }
    }
}
