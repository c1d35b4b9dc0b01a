/*
 * Abstract base for version 1.0 API controllers, routed under api/v{version}/[controller], where
 * the apiVersion route constraint binds the version segment. It adds no members and passes its
 * dependencies to XBaseApiController.
 */
using Microsoft.Extensions.Logging;
using Microsoft.AspNetCore.Mvc;

using xCommons.Configurations;
using xCommons.Attributes;
using xCommons.Providers;


namespace xCommons.Controllers
{
    [ApiController]
    [ApiVersion("1.0")]
    [Route("api/v{version:apiVersion}/[controller]")]
    [RequireXPowered(true)]
    public abstract class XBaseApiV1Controller : XBaseApiController
    {
        protected XBaseApiV1Controller(ILogger logger, XAppConfiguration appConfiguration, XValidationProvider validationProvider)
            : base(logger, appConfiguration, validationProvider)
        {
        }
    }
}
