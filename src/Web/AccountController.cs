/*
 * Signs users in and out over a cookie. Login looks up an active user by name in its own unit of
 * work and checks the given password against the stored hash. On success it issues a cookie that
 * carries the user's id and name, and Logout clears that cookie.
 */
using System.Security.Claims;
using System.Threading.Tasks;
using Abp.Domain.Repositories;
using Abp.Domain.Uow;
using Abp.AspNetCore.Mvc.Controllers;
using Abp.Runtime.Security;
using Microsoft.AspNetCore.Authentication;
using Microsoft.AspNetCore.Authentication.Cookies;
using Microsoft.AspNetCore.Identity;
using Microsoft.AspNetCore.Mvc;
using WePlatform.Authorization.Users;

namespace WePlatform.Web
{
    public class LoginModel
    {
        public string UserName { get; set; }

        public string Password { get; set; }
    }

    /// <summary>
    /// 登录与退出：用户表中的用户凭密码登录，会话存于 cookie
    /// </summary>
    [Route("api/Account/[action]")]
    public class AccountController : AbpController
    {
        private readonly IRepository<User, long> _userRepository;
        private readonly IUnitOfWorkManager _unitOfWorkManager;

        public AccountController(IRepository<User, long> userRepository, IUnitOfWorkManager unitOfWorkManager)
        {
            _userRepository = userRepository;
            _unitOfWorkManager = unitOfWorkManager;
        }

        [HttpPost]
        public async Task<IActionResult> Login([FromBody] LoginModel input)
        {
            User user;
            using (var uow = _unitOfWorkManager.Begin())
            {
                // The lookup runs inside a unit of work because the repository reads through the
                // current one. Only active users match, so a deactivated account fails the same
                // way as an unknown name.
                user = await _userRepository.FirstOrDefaultAsync(u => u.UserName == input.UserName && u.IsActive);
                await uow.CompleteAsync();
            }
            // A null password, an unknown or inactive name and a wrong password all get the same
            // 401 reply, so the caller cannot tell which one it was. Only Failed is rejected, so a
            // SuccessRehashNeeded result still signs the user in.
            if (user == null || input.Password == null || new PasswordHasher<User>()
                    .VerifyHashedPassword(user, user.Password, input.Password) == PasswordVerificationResult.Failed)
            {
                return Unauthorized(new { error = "用户名或密码错误！" });
            }
            // The identity is given the cookie scheme as its authentication type; without one,
            // ClaimsIdentity would not count as authenticated.
            var identity = new ClaimsIdentity(CookieAuthenticationDefaults.AuthenticationScheme);
            identity.AddClaim(new Claim(AbpClaimTypes.UserId, user.Id.ToString()));
            identity.AddClaim(new Claim(AbpClaimTypes.UserName, user.UserName));
            await HttpContext.SignInAsync(CookieAuthenticationDefaults.AuthenticationScheme, new ClaimsPrincipal(identity));
            return Ok(new { userId = user.Id });
        }

        [HttpPost]
        public async Task<IActionResult> Logout()
        {
            await HttpContext.SignOutAsync(CookieAuthenticationDefaults.AuthenticationScheme);
            return Ok();
        }
    }
}
