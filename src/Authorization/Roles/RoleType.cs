/*
 * Role categories kept as the integer in Role.RoleType and RoleDto.
 */
namespace WePlatform.Authorization.Roles
{
    /// <summary>
    /// 角色类型（同用户类别：0-管理员、1-操作员）
    /// </summary>
    public enum RoleType
    {
        管理员 = 0,

        操作员 = 1
    }
}
