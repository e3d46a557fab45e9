// Stand-in for ABP's EF Core integration (Abp.EntityFrameworkCore, not served here): the generic repository
// over the current unit of work's DbContext, and the async query executer for EF Core queries.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading;
using System.Threading.Tasks;
using Abp.Domain.Entities;
using Abp.Domain.Repositories;
using Abp.Domain.Uow;
using Abp.Linq;
using Microsoft.EntityFrameworkCore;

namespace Abp.EntityFrameworkCore
{
    public class EfCoreRepositoryBase<TEntity, TPrimaryKey> : AbpRepositoryBase<TEntity, TPrimaryKey>
        where TEntity : class, IEntity<TPrimaryKey>
    {
        private readonly ICurrentUnitOfWorkProvider _currentUnitOfWorkProvider;

        public EfCoreRepositoryBase(ICurrentUnitOfWorkProvider currentUnitOfWorkProvider)
        {
            _currentUnitOfWorkProvider = currentUnitOfWorkProvider;
        }

        public virtual DbContext Context =>
            (_currentUnitOfWorkProvider.Current as EfCoreUnitOfWork
             ?? throw new InvalidOperationException("A repository is used outside of a unit of work."))
            .GetOrCreateDbContext();

        public virtual DbSet<TEntity> Table => Context.Set<TEntity>();

        public override IQueryable<TEntity> GetAll() => Table;

        public override Task<IQueryable<TEntity>> GetAllAsync() => Task.FromResult(GetAll());

        public override IQueryable<TEntity> GetAllIncluding(params Expression<Func<TEntity, object>>[] propertySelectors)
        {
            IQueryable<TEntity> query = Table;
            foreach (var selector in propertySelectors ?? Array.Empty<Expression<Func<TEntity, object>>>())
            {
                query = query.Include(selector);
            }
            return query;
        }

        public override Task<List<TEntity>> GetAllListAsync() => Table.ToListAsync();

        public override Task<List<TEntity>> GetAllListAsync(Expression<Func<TEntity, bool>> predicate) =>
            Table.Where(predicate).ToListAsync();

        public override Task<TEntity> FirstOrDefaultAsync(Expression<Func<TEntity, bool>> predicate) =>
            Table.FirstOrDefaultAsync(predicate);

        public override Task<int> CountAsync(Expression<Func<TEntity, bool>> predicate) => Table.CountAsync(predicate);

        public override TEntity Insert(TEntity entity) => Table.Add(entity).Entity;

        public override TPrimaryKey InsertAndGetId(TEntity entity)
        {
            Insert(entity);
            if (entity.IsTransient())
            {
                Context.SaveChanges();
            }
            return entity.Id;
        }

        public override async Task<TPrimaryKey> InsertAndGetIdAsync(TEntity entity)
        {
            Insert(entity);
            if (entity.IsTransient())
            {
                await Context.SaveChangesAsync();
            }
            return entity.Id;
        }

        /// <summary>
        /// When an entity with the same key is already tracked, this stub copies the given values
        /// onto that entity and returns it, and an entity that is already tracked keeps its state.
        /// ABP's repository instead attaches the given entity and always marks it Modified, and EF
        /// throws on the duplicate key.
        /// </summary>
        public override TEntity Update(TEntity entity)
        {
            var entry = Context.Entry(entity);
            if (entry.State == EntityState.Detached)
            {
                var tracked = Table.Local.FirstOrDefault(e => EqualityComparer<TPrimaryKey>.Default.Equals(e.Id, entity.Id));
                if (tracked != null)
                {
                    Context.Entry(tracked).CurrentValues.SetValues(entity);
                    return tracked;
                }
                Table.Attach(entity);
                entry.State = EntityState.Modified;
            }
            return entity;
        }

        public override void Delete(TEntity entity)
        {
            if (Context.Entry(entity).State == EntityState.Detached)
            {
                Table.Attach(entity);
            }
            Table.Remove(entity);
        }

        public override void Delete(TPrimaryKey id)
        {
            var entity = Table.Local.FirstOrDefault(e => EqualityComparer<TPrimaryKey>.Default.Equals(e.Id, id)) ?? Table.Find(id);
            if (entity != null)
            {
                Delete(entity);
            }
        }
    }

    public class EfCoreRepositoryBase<TEntity> : EfCoreRepositoryBase<TEntity, int>, IRepository<TEntity>
        where TEntity : class, IEntity<int>
    {
        public EfCoreRepositoryBase(ICurrentUnitOfWorkProvider currentUnitOfWorkProvider) : base(currentUnitOfWorkProvider)
        {
        }
    }

    public class EfCoreAsyncQueryableExecuter : IAsyncQueryableExecuter
    {
        public Task<int> CountAsync<T>(IQueryable<T> queryable, CancellationToken cancellationToken = default) =>
            queryable.CountAsync(cancellationToken);

        public Task<List<T>> ToListAsync<T>(IQueryable<T> queryable, CancellationToken cancellationToken = default) =>
            queryable.ToListAsync(cancellationToken);

        public Task<T> FirstOrDefaultAsync<T>(IQueryable<T> queryable, CancellationToken cancellationToken = default) =>
            queryable.FirstOrDefaultAsync(cancellationToken);

        public Task<bool> AnyAsync<T>(IQueryable<T> queryable, CancellationToken cancellationToken = default) =>
            queryable.AnyAsync(cancellationToken);
    }
}
