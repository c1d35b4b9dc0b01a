/*
 * Authorization requirement holding the role names, any one of which satisfies
 * RequiredRolesHandler.
 */
using Microsoft.AspNetCore.Authorization;

namespace xCommons.Authorization
{
    public class RequiredRolesRequirement : IAuthorizationRequirement
    {
        public string[] Roles { get; }

        public RequiredRolesRequirement(params string[] Roles)
        {
            this.Roles = Roles;
        }
    }
}
