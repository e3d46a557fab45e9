// Stand-in for ABP's EF Core integration (Abp.EntityFrameworkCore, not served here): the module that makes
// the EF Core unit of work the default and registers a repository for every entity of a DbContext.
using System;
using System.Linq;
using Abp.Dependency;
using Abp.Domain.Entities;
using Abp.Domain.Repositories;
using Abp.Domain.Uow;
using Abp.Linq;
using Abp.Modules;
using Castle.MicroKernel.Registration;
using Microsoft.EntityFrameworkCore;

namespace Abp.EntityFrameworkCore
{
    public class AbpEntityFrameworkCoreModule : AbpModule
    {
        public override void PreInitialize()
        {
            IocManager.IocContainer.Register(
                Component.For<IUnitOfWork, EfCoreUnitOfWork>().ImplementedBy<EfCoreUnitOfWork>().LifestyleTransient().IsDefault(),
                Component.For<IAsyncQueryableExecuter>().ImplementedBy<EfCoreAsyncQueryableExecuter>().LifestyleSingleton().IsDefault());
        }
    }

    public static class EfCoreRepositoryRegistrar
    {
        /// <summary>
        /// Registers the DbContext (transient, built by <paramref name="optionsFactory"/>) and, for every DbSet
        /// it holds, IRepository&lt;T, TKey&gt; and for int keys IRepository&lt;T&gt;.
        /// </summary>
        public static void RegisterDbContext<TDbContext>(IIocManager iocManager, Func<DbContextOptions<TDbContext>> optionsFactory)
            where TDbContext : DbContext
        {
            EfCoreUnitOfWork.DbContextType = typeof(TDbContext);
            iocManager.IocContainer.Register(
                Component.For<DbContextOptions<TDbContext>>().UsingFactoryMethod(optionsFactory).LifestyleSingleton(),
                Component.For<TDbContext>().LifestyleTransient());

            var entityTypes = typeof(TDbContext).GetProperties()
                .Where(p => p.PropertyType.IsGenericType && p.PropertyType.GetGenericTypeDefinition() == typeof(DbSet<>))
                .Select(p => p.PropertyType.GetGenericArguments()[0]);
            foreach (var entityType in entityTypes)
            {
                var keyType = entityType.GetInterfaces()
                    .First(i => i.IsGenericType && i.GetGenericTypeDefinition() == typeof(IEntity<>))
                    .GetGenericArguments()[0];
                // This stub registers a repository for each DbSet even when one is already
                // registered, and only for the context passed to RegisterDbContext. ABP finds its
                // DbContext types itself and skips entity types that already have a registered
                // repository.
                iocManager.IocContainer.Register(
                    Component.For(typeof(IRepository<,>).MakeGenericType(entityType, keyType))
                        .ImplementedBy(typeof(EfCoreRepositoryBase<,>).MakeGenericType(entityType, keyType))
                        .LifestyleTransient().Named("Repository:" + entityType.FullName + ":" + keyType.Name));
                if (keyType == typeof(int))
                {
                    iocManager.IocContainer.Register(
                        Component.For(typeof(IRepository<>).MakeGenericType(entityType))
                            .ImplementedBy(typeof(EfCoreRepositoryBase<>).MakeGenericType(entityType))
                            .LifestyleTransient().Named("Repository:" + entityType.FullName));
                }
            }
        }
    }
}
