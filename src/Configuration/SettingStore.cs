/*
 * Stores ABP setting values in the SysSetting table, one row per tenant id, user id and name; a
 * null id in a lookup matches rows whose id is null. Every operation runs synchronously inside its
 * own unit of work opened by InUnitOfWork, and the async members only wrap the synchronous result
 * in a finished task. Find supplies the row lookup shared by reads and updates, and ToInfo
 * converts rows back to SettingInfo.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Abp.Configuration;
using Abp.Dependency;
using Abp.Domain.Repositories;
using Abp.Domain.Uow;
using IwbZero.Authorization.Base.SystemInfo;

namespace WePlatform.Configuration
{
    /// <summary>
    /// SettingManager's store: the values live in the SysSetting table.
    /// </summary>
    public class SettingStore : ISettingStore, ITransientDependency
    {
        private readonly IRepository<SysSetting, long> _repository;
        private readonly IUnitOfWorkManager _unitOfWorkManager;

        public SettingStore(IRepository<SysSetting, long> repository, IUnitOfWorkManager unitOfWorkManager)
        {
            _repository = repository;
            _unitOfWorkManager = unitOfWorkManager;
        }

        public Task<SettingInfo> GetSettingOrNullAsync(int? tenantId, long? userId, string name) =>
            Task.FromResult(GetSettingOrNull(tenantId, userId, name));

        public SettingInfo GetSettingOrNull(int? tenantId, long? userId, string name) =>
            InUnitOfWork(() => Find(tenantId, userId, name) is { } row ? ToInfo(row) : null);

        public Task DeleteAsync(SettingInfo setting)
        {
            Delete(setting);
            return Task.CompletedTask;
        }

        /// <summary>
        /// Removes every row that matches the tenant id, user id and name; with no match it does
        /// nothing.
        /// </summary>
        public void Delete(SettingInfo setting) =>
            InUnitOfWork(() => _repository.Delete(s => s.TenantId == setting.TenantId && s.UserId == setting.UserId && s.Name == setting.Name));

        public Task CreateAsync(SettingInfo setting)
        {
            Create(setting);
            return Task.CompletedTask;
        }

        /// <summary>
        /// Inserts without checking for an existing row, so callers choose between Create and
        /// Update.
        /// </summary>
        public void Create(SettingInfo setting) =>
            InUnitOfWork(() => _repository.Insert(new SysSetting
            {
                TenantId = setting.TenantId, UserId = setting.UserId, Name = setting.Name, Value = setting.Value
            }));

        public Task UpdateAsync(SettingInfo setting)
        {
            Update(setting);
            return Task.CompletedTask;
        }

        public void Update(SettingInfo setting) =>
            InUnitOfWork(() =>
            {
                var row = Find(setting.TenantId, setting.UserId, setting.Name);
                // A missing row stays missing, because Update never creates one.
                if (row != null)
                {
                    row.Value = setting.Value;
                }
            });

        public Task<List<SettingInfo>> GetAllListAsync(int? tenantId, long? userId) =>
            Task.FromResult(GetAllList(tenantId, userId));

        /// <summary>
        /// Materialises the rows with ToList before mapping, since ToInfo runs in memory rather
        /// than inside the database query.
        /// </summary>
        public List<SettingInfo> GetAllList(int? tenantId, long? userId) =>
            InUnitOfWork(() => _repository.GetAll().Where(s => s.TenantId == tenantId && s.UserId == userId)
                .ToList().Select(ToInfo).ToList());

        private SysSetting Find(int? tenantId, long? userId, string name) =>
            _repository.FirstOrDefault(s => s.TenantId == tenantId && s.UserId == userId && s.Name == name);

        private static SettingInfo ToInfo(SysSetting row) => new SettingInfo(row.TenantId, row.UserId, row.Name, row.Value);

        private T InUnitOfWork<T>(System.Func<T> action)
        {
            // If the action throws, Complete is skipped, and disposal ends the unit of work
            // without committing.
            using var uow = _unitOfWorkManager.Begin();
            var result = action();
            uow.Complete();
            return result;
        }

        /// <summary>
        /// Adapts a void action to the generic overload by returning a dummy true.
        /// </summary>
        private void InUnitOfWork(System.Action action) => InUnitOfWork(() =>
        {
            action();
            return true;
        });
    }
}
