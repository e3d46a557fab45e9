// Stand-in for the maker's framework (IwbZero), written from its callers: ABP's session plus the signed-in user's details.
using System.Collections.Generic;
using Abp.Runtime.Session;

namespace IwbZero.Runtime.Session
{
    public interface ICalrivexSession : IAbpSession
    {
        string UserName { get; }
        string RealName { get; }
        string EmailAddress { get; }
        string AvatarImagePath { get; }
        /// <summary>0: administrator, 1: operator.</summary>
        int? UserType { get; }
        /// <summary>0: shore system, 1: evaluation system, other: custom.</summary>
        int? AccountType { get; }
        string AccountNo { get; }
        List<string> UserRoles { get; }
        List<string> UserRoleIds { get; }
    }
}
