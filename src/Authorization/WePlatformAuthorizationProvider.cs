/*
 * Registers permissions by scanning its own assembly. Every type, and each public instance method
 * declared on a type, is searched for AbpAuthorize attributes, and the permissions they name are
 * created once each in sorted order. An AbpAuthorize that names no permission adds nothing.
 */
using System.Linq;
using System.Reflection;
using Abp.Authorization;

namespace WePlatform.Authorization
{
    /// <summary>
    /// Defines every permission that an [AbpAuthorize] of the application services names.
    /// </summary>
    public class WePlatformAuthorizationProvider : AuthorizationProvider
    {
        public override void SetPermissions(IPermissionDefinitionContext context)
        {
            foreach (var name in AllPermissionNames())
            {
                context.CreatePermission(name);
            }
        }

        public static string[] AllPermissionNames()
        {
            var types = typeof(WePlatformAuthorizationProvider).Assembly.GetTypes();
            var members = types.Cast<MemberInfo>().Concat(types.SelectMany(t =>
                t.GetMethods(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly)));
            // Distinct keeps each name once, so CreatePermission never sees a repeat.
            return members.SelectMany(m => m.GetCustomAttributes<AbpAuthorizeAttribute>())
                .SelectMany(a => a.Permissions).Distinct().OrderBy(n => n).ToArray();
        }
    }
}
