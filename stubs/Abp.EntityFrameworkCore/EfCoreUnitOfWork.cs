// Stand-in for ABP's EF Core integration (Abp.EntityFrameworkCore, not served here): a unit of work that
// opens one DbContext per unit, saves it and commits its transaction on completion.
using System;
using System.Threading.Tasks;
using Abp.Dependency;
using Abp.Domain.Uow;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Storage;

namespace Abp.EntityFrameworkCore
{
    public class EfCoreUnitOfWork : UnitOfWorkBase
    {
        private readonly IIocResolver _iocResolver;
        private DbContext _dbContext;
        private IDbContextTransaction _transaction;

        public EfCoreUnitOfWork(IIocResolver iocResolver, IConnectionStringResolver connectionStringResolver,
            IUnitOfWorkDefaultOptions defaultOptions, IUnitOfWorkFilterExecuter filterExecuter)
            : base(connectionStringResolver, defaultOptions, filterExecuter)
        {
            _iocResolver = iocResolver;
        }

        /// <summary>The DbContext type that repositories work on; set by <see cref="EfCoreRepositoryRegistrar"/>.</summary>
        public static Type DbContextType { get; set; }

        /// <summary>
        /// This stub keeps a single DbContext per unit, of the static DbContextType, and ignores
        /// connection strings; ABP keeps one per context type and connection string.
        /// </summary>
        public DbContext GetOrCreateDbContext()
        {
            if (_dbContext == null)
            {
                _dbContext = (DbContext)_iocResolver.Resolve(DbContextType);
                if (Options.IsTransactional == true)
                {
                    _transaction = _dbContext.Database.BeginTransaction();
                }
            }
            return _dbContext;
        }

        public override void SaveChanges()
        {
            _dbContext?.SaveChanges();
        }

        public override async Task SaveChangesAsync()
        {
            if (_dbContext != null)
            {
                await _dbContext.SaveChangesAsync();
            }
        }

        protected override void CompleteUow()
        {
            SaveChanges();
            _transaction?.Commit();
        }

        protected override async Task CompleteUowAsync()
        {
            await SaveChangesAsync();
            if (_transaction != null)
            {
                await _transaction.CommitAsync();
            }
        }

        protected override void DisposeUow()
        {
            _transaction?.Dispose();
            if (_dbContext != null)
            {
                _iocResolver.Release(_dbContext);
                _dbContext.Dispose();
            }
            _transaction = null;
            _dbContext = null;
        }
    }
}
