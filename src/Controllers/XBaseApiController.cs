/*
 * Abstract API base controller routed at api/[controller] with JSON output. It requires the
 * powered-by header on every action that does not allow anonymous access, and hands its
 * dependencies unchanged to XBaseController.
 */
using Microsoft.Extensions.Logging;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Authorization;

using xCommons.Configurations;
using xCommons.Attributes;
using xCommons.Providers;

namespace xCommons.Controllers
{
    [ApiController]
    [Route("api/[controller]")]
    [RequireXPowered(true)]
    [Produces("application/json")]
    public abstract class XBaseApiController : XBaseController
    {
        protected XBaseApiController(ILogger logger, XAppConfiguration appConfiguration, XValidationProvider validationProvider)
            : base(logger, appConfiguration, validationProvider)
        {
        }
    }
}
