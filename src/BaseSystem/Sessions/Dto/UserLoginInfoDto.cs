/*
 * Describes the signed-in user in two ways: AutoMapper copies it from the User entity by matching
 * property names, and GetCurrentUser assembles it from the session's own values without a database
 * read. Both paths produce the same client-facing shape. A property added here must therefore
 * exist on User, and for the session path it must also be set by hand in GetCurrentUser.
 */
using System.Collections.Generic;
using Abp.Application.Services.Dto;
using Abp.AutoMapper;
using IwbZero.Runtime.Session;
using WePlatform.Authorization.Users;

namespace WePlatform.BaseSystem.Sessions.Dto
{
    [AutoMapFrom(typeof(User))]
    public class UserLoginInfoDto : EntityDto<long>
    {
        public string Name { get; set; }

        public string Surname { get; set; }

        public string UserName { get; set; }

        public string EmailAddress { get; set; }

        public string AvatarImagePath { get; set; }

        /// <summary>
        /// 账号类别：0-岸基系统，1-评估系统，其他-自定义
        /// </summary>
        public int? AccountType { get; set; }

        /// <summary>
        /// 作业人员编号
        /// </summary>
        public string AccountNo { get; set; }

        /// <summary>
        /// 用户类别：0-管理员、1-操作员
        /// </summary>
        public int? UserType { get; set; }

        /// <summary>
        /// 我的角色名称
        /// </summary>
        public List<string> UserRoles { get; set; }

        /// <summary>
        /// 我的角色编号
        /// </summary>
        public List<string> UserRoleIds { get; set; }
    }

    public static class UserLoginInfoDtoExtensions
    {
        /// <summary>
        /// Extension on the custom session that returns null for anonymous callers and otherwise
        /// copies the session's cached user fields; Surname is never set here and stays null, and
        /// Name takes the session's RealName.
        /// </summary>
        public static UserLoginInfoDto GetCurrentUser(this ICalrivexSession abpSession)
        {
            if (!abpSession.UserId.HasValue)
            {
                return null;
            }

            return new UserLoginInfoDto
            {
                Id = abpSession.UserId.Value,
                Name = abpSession.RealName,
                UserName = abpSession.UserName,
                EmailAddress = abpSession.EmailAddress,
                AvatarImagePath = abpSession.AvatarImagePath,
                UserType = abpSession.UserType,
                AccountType = abpSession.AccountType,
                AccountNo = abpSession.AccountNo,
                UserRoles = abpSession.UserRoles,
                UserRoleIds = abpSession.UserRoleIds,
            };
        }
    }
}
