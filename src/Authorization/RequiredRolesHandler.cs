/*
 * Authorization handler that marks a RequiredRolesRequirement as met when the current user holds
 * at least one role claim whose value appears in the requirement's list.
 */
using Microsoft.AspNetCore.Authorization;

using System.Linq;
using System.Threading.Tasks;

using xCommons.Constants;

namespace xCommons.Authorization
{
    public class RequiredRolesHandler : AuthorizationHandler<RequiredRolesRequirement>
    {
        /// <summary>
        /// Succeeds when any "role" claim is listed in Roles. Returning without Succeed leaves the
        /// requirement unmet without forcing a failure.
        /// </summary>
        protected override Task HandleRequirementAsync(AuthorizationHandlerContext context, RequiredRolesRequirement requirement)
        {
            var _contextContainsRole =
                context
                .User
                .HasClaim(c => c.Type == XCustomClaims.Role);

            if (!_contextContainsRole) { return Task.CompletedTask; }

            // Searching all role claims lets a user with several roles pass if any one of them is
            // listed. Example: Roles admin and user, with claims guest and user, succeed on user.
            var _roleClaim =
                context
                .User
                .Claims
                .FirstOrDefault(c => c.Type == XCustomClaims.Role && requirement.Roles.Contains(c.Value));

            if (_roleClaim is null ||
                !requirement.Roles.Contains(_roleClaim.Value))
            { return Task.CompletedTask; }

            context.Succeed(requirement);
            return Task.CompletedTask;
        }
    }
}
