/*
 * Exposes a versioned API controller that declares no actions of its own; its constructor only
 * hands the injected logger, app configuration and validation provider to the base.
 */
using xCommons.Configurations;
using xCommons.Controllers;
using xCommons.Providers;

namespace xCommons.Example.Controllers
{
    /// <summary>
    /// Inherits Test/Hi and Test/PassRequireXPowered at api/v1.0/Sample.
    /// </summary>
    public class SampleController : XBaseApiV1Controller
    {
        public SampleController(ILogger<SampleController> logger, XAppConfiguration appConfiguration, XValidationProvider validationProvider)
            : base(logger, appConfiguration, validationProvider)
        {
        }
    }
}
