/*
 * Issues record ids per DataLibType from a counter table, Sys_AppGuids, with one row per type
 * keyed by the type value. NextNumbers runs a single PostgreSQL upsert that inserts 1 for a new
 * type or increments the stored LastNo, and returns the new value. Format then prefixes the type.
 * Both entry points need an active EF Core unit of work.
 */
using System.ComponentModel.DataAnnotations.Schema;
using System.Linq;
using System.Threading.Tasks;
using Abp.Dependency;
using Abp.Domain.Entities;
using Abp.Domain.Uow;
using Abp.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore;

namespace WePlatform.CommonManager.AppGuids
{
    /// <summary>
    /// 记录编号服务：每种数据类型一个递增序号，存于数据库，重启后继续
    /// </summary>
    public interface IAppGuidManager
    {
        string GetNextRecordId(DataLibType type);

        Task<string> GetNextRecordIdAsync(DataLibType type);
    }

    /// <summary>
    /// 每种数据类型已发出的最后序号
    /// </summary>
    [Table("Sys_AppGuids")]
    public class AppGuidInfo : Entity<int>
    {
        /// <summary>
        /// The database does not generate this key: it is the DataLibType value.
        /// </summary>
        [DatabaseGenerated(DatabaseGeneratedOption.None)]
        public override int Id { get; set; }

        public long LastNo { get; set; }
    }

    public class AppGuidManager : IAppGuidManager, ITransientDependency
    {
        private readonly ICurrentUnitOfWorkProvider _unitOfWorkProvider;

        public AppGuidManager(ICurrentUnitOfWorkProvider unitOfWorkProvider)
        {
            _unitOfWorkProvider = unitOfWorkProvider;
        }

        public string GetNextRecordId(DataLibType type)
        {
            return Format(type, NextNumbers(type).AsEnumerable().Single());
        }

        public async Task<string> GetNextRecordIdAsync(DataLibType type)
        {
            return Format(type, (await NextNumbers(type).ToListAsync()).Single());
        }

        private IQueryable<long> NextNumbers(DataLibType type)
        {
            var context = ((EfCoreUnitOfWork)_unitOfWorkProvider.Current).GetOrCreateDbContext();
            var id = (int)type;
            // The interpolated id becomes a SQL parameter, and the column is aliased Value because
            // SqlQuery of a scalar reads that column name.
            return context.Database.SqlQuery<long>(
                $"INSERT INTO \"Sys_AppGuids\" (\"Id\", \"LastNo\") VALUES ({id}, 1) ON CONFLICT (\"Id\") DO UPDATE SET \"LastNo\" = \"Sys_AppGuids\".\"LastNo\" + 1 RETURNING \"LastNo\" AS \"Value\"");
        }

        /// <summary>
        /// Three-digit type plus seven-digit number: Scene (3) with number 42 gives 0030000042, and
        /// numbers past 9999999 widen the string.
        /// </summary>
        private static string Format(DataLibType type, long number) => $"{(int)type:D3}{number:D7}";
    }

    public class NullAppGuidManager : IAppGuidManager
    {
        public static NullAppGuidManager Instance { get; } = new NullAppGuidManager();

        public string GetNextRecordId(DataLibType type) => null;

        public Task<string> GetNextRecordIdAsync(DataLibType type) => Task.FromResult<string>(null);
    }
}
