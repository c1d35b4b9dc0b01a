/*
 * Abstract base for the controllers. It keeps the injected logger, application configuration and
 * validation provider, exposes two anonymous GET test endpoints that echo the controller name, and
 * turns exceptions into HTTP results. GetExceptionActionResult first calls GetExceptionResult,
 * which keeps an exception whose message IsXError accepts and swaps any other for an
 * INVALID_REQUEST exception. It then maps the error id to 404, 401 or 400.
 */
using System;

using Microsoft.Extensions.Logging;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Authorization;

using xExceptions.Models;
using xExceptions.Constants;

using xCommons.Configurations;
using xCommons.Extensions;
using xCommons.Providers;
using xCommons.Attributes;

namespace xCommons.Controllers
{
    [Route("[controller]")]
    [Produces("application/json")]
    public abstract class XBaseController : ControllerBase
    {
        public ILogger Logger { get; }
        public XAppConfiguration AppConfiguration { get; }
        public XValidationProvider ValidationProvider { get; }

        protected XBaseController(ILogger logger, XAppConfiguration appConfiguration, XValidationProvider validationProvider)
        {
            Logger = logger;
            AppConfiguration = appConfiguration;
            ValidationProvider = validationProvider;
        }


        [HttpGet("Test/Hi")]
        [AllowAnonymous]
        public virtual IActionResult Hi()
        {
            var controllerName = GetControllerName();
            var message = $"{controllerName} Controller is Up and running ...";
            return Ok(message);
        }

        /// <summary>
        /// Its own RequireXPowered(false) filter does not skip anonymous actions, so despite
        /// AllowAnonymous this endpoint answers 401 unless the header matches.
        /// </summary>
        [HttpGet]
        [AllowAnonymous]
        [RequireXPowered(false)]
        [Route("Test/PassRequireXPowered")]
        public virtual IActionResult PassRequireXPowered()
        {
            var controllerName = GetControllerName();
            var message = $"{controllerName} Controller bypass RequiredXPowered and Up and running ...";
            return Ok(message);
        }


        [NonAction]
        public ActionResult GetExceptionActionResult(Exception ex)
        {
            var _ex = GetExceptionResult(ex);
            // The response body is parsed from the original message, not from the replacement
            // exception.
            var error = ex.Message.ToXError();
            Logger.LogError($"exception: {_ex}, error: {error}");

            // Any exception while parsing the replacement's message is swallowed and ends in
            // BadRequest.
            try
            {
                var exError = _ex.Message.ToXError();
                // NOT_EXIST gives 404 with the error body, UNAUTHORIZED gives 401 with no body,
                // and every other id falls through to 400.
                switch ((XException)exError.Id)
                {
                    case XException.NOT_EXIST: return NotFound(error);
                    case XException.UNAUTHORIZED: return Unauthorized();
                    default: break;
                }
            }
            catch { }

            return BadRequest(error);
        }

        [NonAction]
        public Exception GetExceptionResult(Exception ex)
        {
            // Logs the message here, so a call through GetExceptionActionResult logs each failure
            // twice.
            Logger.LogError(ex.Message);

            var isXError = ex.Message.IsXError();
            return isXError ? ex : XException.INVALID_REQUEST.ToException();
        }

        [NonAction]
        public string GetControllerName() =>
            ControllerContext.RouteData.Values["controller"].ToString();
    }
}
