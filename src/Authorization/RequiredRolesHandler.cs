using Microsoft.AspNetCore.Authorization;

using System.Linq;
using System.Threading.Tasks;

namespace xCommons.Authorization
{
    public class RequiredRolesHandler : AuthorizationHandler<RequiredRolesRequirement>
    {
        /// <summary>
        /// Only the first "role" claim is checked, so a user whose first role is not listed fails
        /// even if a later one is. Returning without Succeed leaves the requirement unmet without
        /// forcing a failure.
        /// </summary>
        protected override Task HandleRequirementAsync(AuthorizationHandlerContext context, RequiredRolesRequirement requirement)
        {
            var _contextContainsRole =
                context
                .User
                .HasClaim(c => c.Type == "role");

            if (!_contextContainsRole) { return Task.CompletedTask; }

            var _context_Role_ClaimValue =
                context
                .User
                .Claims
                .FirstOrDefault(c => c.Type == "role");

            if (_context_Role_ClaimValue is null ||
                !requirement.Roles.Contains(_context_Role_ClaimValue.Value))
            { return Task.CompletedTask; }

            context.Succeed(requirement);
            return Task.CompletedTask;
        }
    }
}
