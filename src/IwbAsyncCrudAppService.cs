/*
 * Generic base for the CRUD application services. Each subclass supplies a repository and,
 * optionally, the name of a number field, and implements the select-list, Create and Update entry
 * points. Reads run GetDto → GetEntity → GetEntityById → Repository, and MapToEntityDto turns rows
 * into DTOs. GetAll builds one query in the order filter, count, sort, page. Writes go through
 * CreateEntity, UpdateEntity and DeleteEntity, which subclasses call after their own checks.
 * Behaviour switches on KeyIsAuto, on KeyFiledName and on which ABP request interfaces the GetAll
 * input implements.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Dynamic.Core;
using System.Linq.Expressions;
using System.Threading.Tasks;
using Abp.Application.Services.Dto;
using Abp.Domain.Entities;
using Abp.Domain.Repositories;
using Abp.Linq;
using IwbZero.AppServiceBase;
using Microsoft.AspNetCore.Mvc.Rendering;
using WePlatform.CommonManager.AppGuids;
using WePlatform.CommonManager.AttachFiles;

namespace WePlatform
{
    /// <summary>
    /// CRUD base of the application services: entities keyed by <typeparamref name="TPrimaryKey"/>, looked up by
    /// number through the field named in the constructor, filtered by <see cref="ICalrivexPagedRequest"/>.
    /// </summary>
    public abstract class IwbAsyncCrudAppService<TEntity, TEntityDto, TPrimaryKey, TGetAllInput, TCreateInput, TUpdateInput>
        : CalrivexZeroAppServiceBase,
            ICalrivexZeroAsyncCrudAppService<TEntityDto, TPrimaryKey, TGetAllInput, TCreateInput, TUpdateInput>
        where TEntity : class, IEntity<TPrimaryKey>
        where TEntityDto : IEntityDto<TPrimaryKey>
        where TUpdateInput : IEntityDto<TPrimaryKey>
    {
        protected IwbAsyncCrudAppService(IRepository<TEntity, TPrimaryKey> repository, string keyFiledName = null)
        {
            Repository = repository;
            KeyFiledName = keyFiledName;
            // The Null objects keep the service usable until the public setters below are
            // assigned; GetAll uses AsyncQueryableExecuter on every call.
            AppGuidManager = NullAppGuidManager.Instance;
            AsyncQueryableExecuter = NullAsyncQueryableExecuter.Instance;
        }

        protected IRepository<TEntity, TPrimaryKey> Repository { get; }

        /// <summary>The entity field that holds the record number, for GetEntityByNo.</summary>
        protected string KeyFiledName { get; }

        /// <summary>Whether the store generates the key; when false the key comes with the create input.</summary>
        protected virtual bool KeyIsAuto { get; set; } = true;

        public IAsyncQueryableExecuter AsyncQueryableExecuter { get; set; }

        public IAppGuidManager AppGuidManager { get; set; }

        public AttachFileManager AttachFileManager { get; set; }

        public abstract Task<List<SelectListItem>> GetSelectList();

        public abstract Task<string> GetSelectStr();

        public abstract Task Create(TCreateInput input);

        public abstract Task Update(TUpdateInput input);

        public virtual async Task Delete(EntityDto<TPrimaryKey> input)
        {
            await DeleteEntity(input);
        }

        public virtual async Task<PagedResultDto<TEntityDto>> GetAll(TGetAllInput input)
        {
            var query = ApplyFilter(CreateFilteredQuery(input), input);
            // The count is taken after filtering but before sorting and paging, so TotalCount is
            // the number of matching rows, not the page size. For example, 57 matches with
            // SkipCount 50 and MaxResultCount 10 give TotalCount 57 and 7 items.
            var totalCount = await AsyncQueryableExecuter.CountAsync(query);
            query = ApplyPaging(ApplySorting(query, input), input);
            var entities = await AsyncQueryableExecuter.ToListAsync(query);
            return new PagedResultDto<TEntityDto>(totalCount, entities.Select(MapToEntityDto).ToList());
        }

        public virtual async Task<TEntityDto> GetDto(EntityDto<TPrimaryKey> input)
        {
            return MapToEntityDto(await GetEntity(input));
        }

        public virtual async Task<TEntityDto> GetDtoById(TPrimaryKey id)
        {
            return MapToEntityDto(await GetEntityById(id));
        }

        public virtual async Task<TEntityDto> GetDtoByNo(string no)
        {
            return MapToEntityDto(await GetEntityByNo(no));
        }

        public virtual async Task<TEntity> GetEntity(EntityDto<TPrimaryKey> input)
        {
            return await GetEntityById(input.Id);
        }

        public virtual async Task<TEntity> GetEntityById(TPrimaryKey id)
        {
            return await Repository.FirstOrDefaultAsync(id);
        }

        /// <summary>The entity whose <see cref="KeyFiledName"/> field equals <paramref name="no"/>, or null.</summary>
        public virtual async Task<TEntity> GetEntityByNo(string no)
        {
            // Builds a => a.<KeyFiledName> == value at run time, so the lookup runs in the store.
            // The string is converted to the field's type, unwrapping Nullable<T>: with an int?
            // field, "42" becomes 42 and the constant is typed int?, so Expression.Equal sees
            // matching types; with a string field, "E01" passes through unchanged. A non-numeric
            // string for a numeric field makes Convert.ChangeType throw, and an unknown field name
            // makes PropertyOrField throw.
            var entity = Expression.Parameter(typeof(TEntity), "a");
            var field = Expression.PropertyOrField(entity, KeyFiledName);
            var value = Convert.ChangeType(no, Nullable.GetUnderlyingType(field.Type) ?? field.Type);
            var equal = Expression.Equal(field, Expression.Constant(value, field.Type));
            return await Repository.FirstOrDefaultAsync(Expression.Lambda<Func<TEntity, bool>>(equal, entity));
        }

        /// <summary>
        /// Inserts the mapped input. Without a store-made key the input's key is kept, and unless
        /// <paramref name="keyChecked"/> says the caller already made sure of it, a key in use is refused.
        /// </summary>
        protected virtual async Task<TEntityDto> CreateEntity(TCreateInput input, bool keyChecked = false)
        {
            // With a store-made key, any incoming Id is reset to default, so the insert never
            // takes the caller's key. Otherwise a primary-key lookup first checks the given key
            // for a clash.
            var entity = ObjectMapper.Map<TEntity>(input);
            if (KeyIsAuto)
            {
                entity.Id = default;
            }
            else if (!keyChecked && await Repository.FirstOrDefaultAsync(entity.Id) != null)
            {
                CheckErrors($"编号【{entity.Id}】已存在！");
            }
            await Repository.InsertAsync(entity);
            // Saving before mapping lets the returned DTO carry the key and other values the store
            // fills in on insert.
            await CurrentUnitOfWork.SaveChangesAsync();
            return MapToEntityDto(entity);
        }

        /// <summary>Maps the input onto <paramref name="entity"/>, or onto the stored row with the input's key.</summary>
        protected virtual async Task<TEntityDto> UpdateEntity(TUpdateInput input, TEntity entity = null)
        {
            // A caller that has already loaded the row passes it in to avoid a second lookup;
            // otherwise the row is found by input.Id.
            entity ??= await Repository.FirstOrDefaultAsync(input.Id);
            if (entity == null)
            {
                CheckErrors($"未查询到编号为【{input.Id}】的记录！");
            }
            ObjectMapper.Map(input, entity);
            await Repository.UpdateAsync(entity);
            await CurrentUnitOfWork.SaveChangesAsync();
            return MapToEntityDto(entity);
        }

        /// <summary>Deletes the row with the input's key; with <paramref name="mustExist"/> a missing row is reported.</summary>
        protected virtual async Task DeleteEntity(EntityDto<TPrimaryKey> input, bool mustExist = false)
        {
            // By default a missing row is ignored, so deleting twice is quiet; only mustExist
            // turns it into an error report.
            var entity = await Repository.FirstOrDefaultAsync(input.Id);
            if (entity == null)
            {
                if (mustExist)
                {
                    CheckErrors($"未查询到编号为【{input.Id}】的记录！");
                }
                return;
            }
            await Repository.DeleteAsync(entity);
        }

        protected virtual IQueryable<TEntity> CreateFilteredQuery(TGetAllInput input)
        {
            return Repository.GetAll();
        }

        /// <summary>Applies the request's key word and each search condition, all of which must hold.</summary>
        protected virtual IQueryable<TEntity> ApplyFilter(IQueryable<TEntity> query, TGetAllInput input)
        {
            // Only inputs implementing ICalrivexPagedRequest are filtered. Of returns null when
            // there is no key word and no usable search condition, and the query is then left
            // untouched.
            var exp = input is ICalrivexPagedRequest request ? PagedRequestFilter.Of<TEntity>(request) : null;
            return exp == null ? query : query.Where(exp);
        }

        protected virtual IQueryable<TEntity> ApplySorting(IQueryable<TEntity> query, TGetAllInput input)
        {
            // A non-blank Sorting string is parsed by System.Linq.Dynamic.Core, e.g. "ResourceName
            // desc". Otherwise rows are ordered by descending Id, which also gives Skip/Take a
            // defined order.
            if (input is ISortedResultRequest sorted && !string.IsNullOrWhiteSpace(sorted.Sorting))
            {
                return query.OrderBy(sorted.Sorting);
            }
            return query.OrderByDescending(e => e.Id);
        }

        protected virtual IQueryable<TEntity> ApplyPaging(IQueryable<TEntity> query, TGetAllInput input)
        {
            // IPagedResultRequest is tested first because it also carries MaxResultCount. A
            // request that is only limited gets Take alone, and any other input is returned whole.
            if (input is IPagedResultRequest paged)
            {
                return query.Skip(paged.SkipCount).Take(paged.MaxResultCount);
            }
            return input is ILimitedResultRequest limited ? query.Take(limited.MaxResultCount) : query;
        }

        protected virtual TEntityDto MapToEntityDto(TEntity entity)
        {
            return ObjectMapper.Map<TEntityDto>(entity);
        }
    }
}
