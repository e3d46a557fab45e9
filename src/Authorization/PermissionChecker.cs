/*
 * Answers permission checks by looking for a RolePermission row with the permission name on any
 * role the user is linked to through UserRole. The session overloads resolve the current user and
 * return false when nobody is signed in. The asynchronous overloads run the synchronous check and
 * wrap its result. Each check opens its own unit of work.
 */
using System.Linq;
using System.Threading.Tasks;
using Abp;
using Abp.Authorization;
using Abp.Dependency;
using Abp.Domain.Repositories;
using Abp.Domain.Uow;
using Abp.Runtime.Session;
using WePlatform.Authorization.Roles;
using WePlatform.Authorization.Users;

namespace WePlatform.Authorization
{
    /// <summary>
    /// A user holds a permission when one of the user's roles was granted it.
    /// </summary>
    public class PermissionChecker : IPermissionChecker, ITransientDependency
    {
        private readonly IRepository<UserRole, long> _userRoleRepository;
        private readonly IRepository<RolePermission, long> _rolePermissionRepository;
        private readonly IUnitOfWorkManager _unitOfWorkManager;

        public PermissionChecker(IRepository<UserRole, long> userRoleRepository,
            IRepository<RolePermission, long> rolePermissionRepository, IUnitOfWorkManager unitOfWorkManager)
        {
            _userRoleRepository = userRoleRepository;
            _rolePermissionRepository = rolePermissionRepository;
            _unitOfWorkManager = unitOfWorkManager;
        }

        public IAbpSession AbpSession { get; set; } = NullAbpSession.Instance;

        public Task<bool> IsGrantedAsync(string permissionName) => Task.FromResult(IsGranted(permissionName));

        public bool IsGranted(string permissionName)
        {
            // With no UserId in the session, the && stops early and the answer is false without
            // touching the database.
            return AbpSession.UserId.HasValue && IsGranted(AbpSession.ToUserIdentifier(), permissionName);
        }

        public Task<bool> IsGrantedAsync(UserIdentifier user, string permissionName) =>
            Task.FromResult(IsGranted(user, permissionName));

        public bool IsGranted(UserIdentifier user, string permissionName)
        {
            using (var uow = _unitOfWorkManager.Begin())
            {
                // roleIds stays an unexecuted query, so Contains below becomes a subquery and the
                // whole check runs as one Any query. Only user.UserId filters the rows, not the
                // identifier's tenant.
                var roleIds = _userRoleRepository.GetAll().Where(r => r.UserId == user.UserId).Select(r => r.RoleId);
                var granted = _rolePermissionRepository.GetAll()
                    .Any(p => p.Name == permissionName && roleIds.Contains(p.RoleId));
                uow.Complete();
                return granted;
            }
        }
    }
}
