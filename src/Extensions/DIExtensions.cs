/*
 * Bundles startup helpers: the Add* methods register configuration, Swagger, CORS and API
 * versioning on the service collection, and the Use* methods add the matching middleware to the
 * request pipeline. AddXSwagger reads the Swagger configuration section, registers it as a
 * singleton, prepares a SwaggerGenOptions through AddXSwaggerGenOptions and builds the OpenApiInfo
 * for document "v1". AddXCors and UseXCors share the policy name XPolicy.AllowedOrigins, so
 * UseXCors finds a policy only after AddXCors has run during service registration.
 * AddXAppConfiguration registers the XAppConfiguration singleton that the filter helpers later
 * resolve from request services.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Mvc;
using xCommons.Configurations;
using xCommons.Constants;
using xCommons.Filters;
using Microsoft.OpenApi.Models;
using Swashbuckle.AspNetCore.SwaggerGen;
using Swashbuckle.AspNetCore.SwaggerUI;

namespace xCommons.Extensions
{
    public static class DIExtensions
    {
        /// <summary>
        /// Builds a new service provider from the registrations made so far and resolves T from it,
        /// so services added after this call are not visible; GetService returns default(T) when T
        /// is not registered.
        /// </summary>
        public static T GetRegisteredService<T>(this IServiceCollection source)
        {
            var sp = source.BuildServiceProvider();
            return sp.GetService<T>();
        }

        /// <summary>
        /// Registers one XAppConfiguration instance, read once here, as a singleton; later changes
        /// to the configuration source do not reach that instance.
        /// </summary>
        public static void AddXAppConfiguration(this IServiceCollection services, IConfiguration configuration)
        {
            var conf = configuration.GetXAppConfiguration();
            services.AddSingleton(conf);
        }

        /// <summary>
        /// Each flag works on its own: the XML path adds comment documentation, the two flags add
        /// operation filters, and addXTokenAuthorization adds the three header schemes below. All
        /// of them default to on except the XML path, which is skipped when null or empty.
        /// </summary>
        public static void AddXSwaggerGenOptions(this SwaggerGenOptions source, string xmlFilePath = null, bool addRequiredXPoweredFilter = true, bool addXTokenAuthorization = true, bool addDefaultValueFilter = true)
        {
            if (source.IsNull())
            {
                source = new SwaggerGenOptions();
            }

            if (!xmlFilePath.IsNullOrEmpty())
            {
                source.IncludeXmlComments(xmlFilePath);
            }

            if (addRequiredXPoweredFilter)
            {
                source.OperationFilter<RequireXPoweredOperationFilter>();
            }

            if (addDefaultValueFilter)
            {
                source.OperationFilter<SwaggerDefaultValuesOperationFilter>();
            }

            if (addXTokenAuthorization)
            {
                // Declares three API-key schemes read from request headers, so Swagger UI offers
                // one input per header and sends each value exactly as typed. The access token
                // header name comes from XAuthorization.Header; the other two use literal header
                // names.
                source.AddSecurityDefinition("AccessToken", new OpenApiSecurityScheme()
                {
                    In = ParameterLocation.Header,
                    Description = "Bearer token",
                    Type = SecuritySchemeType.ApiKey,
                    Name = XAuthorization.Header
                });
                // The requirement points to the scheme by Id, which must equal the name given to
                // AddSecurityDefinition ("AccessToken"). The empty scope array is what non-OAuth
                // schemes take.
                source.AddSecurityRequirement(new OpenApiSecurityRequirement()
                {
                    {
                        new OpenApiSecurityScheme()
                        {
                            Reference = new OpenApiReference() { Id = "AccessToken", Type = ReferenceType.SecurityScheme }
                        },
                        Array.Empty<string>()
                    }
                });

                source.AddSecurityDefinition("RefreshToken", new OpenApiSecurityScheme()
                {
                    In = ParameterLocation.Header,
                    Description = "refresh token",
                    Type = SecuritySchemeType.ApiKey,
                    Name = "RefreshToken"
                });
                source.AddSecurityRequirement(new OpenApiSecurityRequirement()
                {
                    {
                        new OpenApiSecurityScheme()
                        {
                            Reference = new OpenApiReference() { Id = "RefreshToken", Type = ReferenceType.SecurityScheme }
                        },
                        Array.Empty<string>()
                    }
                });

                source.AddSecurityDefinition("ExpiresAt", new OpenApiSecurityScheme()
                {
                    In = ParameterLocation.Header,
                    Description = "expires at",
                    Type = SecuritySchemeType.ApiKey,
                    Name = "ExpiresAt"
                });
                source.AddSecurityRequirement(new OpenApiSecurityRequirement()
                {
                    {
                        new OpenApiSecurityScheme()
                        {
                            Reference = new OpenApiReference() { Id = "ExpiresAt", Type = ReferenceType.SecurityScheme }
                        },
                        Array.Empty<string>()
                    }
                });
            }
        }

        /// <summary>
        /// Callers may pass their own SwaggerGenOptions; a null value is replaced by a fresh
        /// instance. Either way it is passed through AddXSwaggerGenOptions with the same flags
        /// before AddSwaggerGen uses it.
        /// </summary>
        public static void AddXSwagger(this IServiceCollection source, IConfiguration configuration, SwaggerGenOptions settings = null, string xmlFilePath = null, bool addRequiredXPoweredFilter = true, bool addXTokenAuthorization = true, bool addDefaultValueFilter = true)
        {
            var conf = configuration.GetXSwaggerConfiguration();
            // A missing Swagger section binds to null, so a default XSwaggerConfiguration is
            // registered and used for the document metadata instead.
            if (conf.IsNull())
            {
                conf = new XSwaggerConfiguration();
            }

            source.AddSingleton(conf);

            if (settings.IsNull())
            {
                settings = new SwaggerGenOptions();
            }

            settings.AddXSwaggerGenOptions(xmlFilePath, addRequiredXPoweredFilter, addXTokenAuthorization, addDefaultValueFilter);

            var apiDoc = new OpenApiInfo()
            {
                Title = conf.Title,
                Version = conf.Version,
                Description = conf.Description
            };

            // The URL strings must be absolute: new Uri throws UriFormatException for a relative
            // or malformed value, which fails startup. Empty values are skipped, so those fields
            // stay unset.
            if (!conf.TermsOfServiceUrl.IsNullOrEmpty())
            {
                apiDoc.TermsOfService = new Uri(conf.TermsOfServiceUrl);
            }

            if (!conf.Contact.IsNull())
            {
                var contact = new OpenApiContact() { Name = conf.Contact.Name, Email = conf.Contact.Email };
                if (!conf.Contact.Url.IsNullOrEmpty())
                {
                    contact.Url = new Uri(conf.Contact.Url);
                }
                apiDoc.Contact = contact;
            }

            if (!conf.License.IsNull())
            {
                var license = new OpenApiLicense() { Name = conf.License.Name };
                if (!conf.License.Url.IsNullOrEmpty())
                {
                    license.Url = new Uri(conf.License.Url);
                }
                apiDoc.License = license;
            }

            // The lambda runs when Swashbuckle builds its options. It captures the prepared
            // settings and apiDoc, hands the settings to UpdateData on the option object, and
            // registers apiDoc as document "v1".
            source.AddSwaggerGen(opt =>
            {
                opt.UpdateData<SwaggerGenOptions, SwaggerGenOptions>(settings, null, null, null, false, false);
                opt.SwaggerDoc("v1", apiDoc);
            });
        }

        /// <summary>
        /// Always enables the JSON endpoint. With null options the UI uses Swashbuckle's defaults;
        /// otherwise the given SwaggerUIOptions are used as they are.
        /// </summary>
        public static void UseXSwagger(this IApplicationBuilder source, SwaggerUIOptions options = null)
        {
            source.UseSwagger();
            if (options.IsNull())
            {
                source.UseSwaggerUI();
            }
            else
            {
                source.UseSwaggerUI(options);
            }
        }

        public static void AddXCors(this IServiceCollection source, IEnumerable<string> allowedOrigins)
        {
            // With no origins, the policy accepts any origin, header and method but does not allow
            // credentials. With a list, only those origins are accepted and credentials are
            // allowed. Both branches expose all response headers.
            if (!allowedOrigins.HasChild())
            {
                Console.WriteLine("XCommons: there is no provided allowedOrigins, start app without any specific cors, this may be unsecure ...");
                source.AddCors(options =>
                {
                    options.AddPolicy(XPolicy.AllowedOrigins, builder =>
                    {
                        builder.AllowAnyOrigin().AllowAnyHeader().AllowAnyMethod().WithExposedHeaders("*");
                    });
                });
            }
            else
            {
                source.AddCors(options =>
                {
                    options.AddPolicy(XPolicy.AllowedOrigins, builder =>
                    {
                        // The origins are copied to an array here, while the policy is being
                        // configured, so the list is read at that point.
                        builder.WithOrigins(allowedOrigins.ToArray()).AllowAnyHeader().AllowAnyMethod().AllowCredentials().WithExposedHeaders("*");
                    });
                });
            }
        }

        /// <summary>
        /// Must be called after AddXCors has registered the named policy.
        /// </summary>
        public static void UseXCors(this IApplicationBuilder sources)
        {
            sources.UseCors(XPolicy.AllowedOrigins);
        }

        /// <summary>
        /// Requests that give no version are treated as 1.0, and ReportApiVersions adds the
        /// supported-version headers to responses.
        /// </summary>
        public static void AddXApiV1Versioning(this IServiceCollection services)
        {
            services.AddApiVersioning(opt =>
            {
                opt.DefaultApiVersion = new ApiVersion(1, 0);
                opt.AssumeDefaultVersionWhenUnspecified = true;
                opt.ReportApiVersions = true;
            });
        }
    }
}
