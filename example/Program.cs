/*
 * Builds and runs the example web app: the library's services are registered first, then the
 * middleware pipeline is assembled in order.
 */
using xCommons.Extensions;
using xCommons.Providers;

var builder = WebApplication.CreateBuilder(args);

builder.Services.AddXAppConfiguration(builder.Configuration);
builder.Services.AddSingleton<XValidationProvider>();
builder.Services.AddControllers();
builder.Services.AddXApiV1Versioning();
builder.Services.AddXSwagger(builder.Configuration);
builder.Services.AddXCors(builder.Configuration.GetXAppConfiguration().AllowedOrigins);

var app = builder.Build();

// Added first so it wraps everything after it and logs the final status, including refusals.
app.UseXRequestLogger();
app.UseXSwagger();
app.UseXCors();
app.MapControllers();
app.Run();

public partial class Program { }
