/*
 * Tests the scene Excel round trip against the running host. It seeds categories, roles,
 * behaviours and scenes directly into the database, then downloads the template and an export
 * through the API. It edits the exported workbook with NPOI, uploads it for import and checks the
 * stored rows through a new context. A second test checks that import is refused for the "xls"
 * extension, for a workbook without the check value and for a user without scene rights. Every
 * seeded id and name carries a random suffix, so runs against the shared database don't collide.
 */
using System;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using Microsoft.EntityFrameworkCore;
using NPOI.XSSF.UserModel;
using WePlatform.EntityFrameworkCore;
using WePlatform.WeBase;
using WePlatform.WeBase.BehaviorRole;
using WePlatform.WeLib;
using WePlatform.WeLib.Scene;
using Xunit;

namespace WePlatform.Tests
{
    /// <summary>
    /// Tests in the "Host" collection share one HostFixture instance and xUnit does not run them in
    /// parallel with each other.
    /// </summary>
    [Collection("Host")]
    public class SceneExcelTests
    {
        private readonly HostFixture _host;

        public SceneExcelTests(HostFixture host)
        {
            _host = host;
        }

        /// <summary>
        /// Each call builds a new context, so reads after the import see committed rows rather than
        /// tracked entities; callers dispose it with using.
        /// </summary>
        private static WePlatformDbContext Db() =>
            new WePlatformDbContext(new DbContextOptionsBuilder<WePlatformDbContext>().UseNpgsql(HostFixture.ConnectionString).Options);

        /// <summary>
        /// The prefix check fails the test early if the service returned anything other than a
        /// scene download path; NPOI reads the whole body from memory.
        /// </summary>
        private static async Task<XSSFWorkbook> Download(HttpClient client, string path)
        {
            Assert.StartsWith("/Download/Excel/Scene/", path);
            return new XSSFWorkbook(new MemoryStream(await client.GetByteArrayAsync(path)));
        }

        /// <summary>
        /// Builds the import request body: the file as base64, a fixed name and the extension,
        /// which the refusal test varies.
        /// </summary>
        private static object Upload(byte[] file, string ext) =>
            new { excelInfo = Convert.ToBase64String(file), excelName = "scenes", excelExt = ext };

        [Fact]
        public async Task Exported_scenes_import_back_creating_and_updating_scenes_behaviours_roles_and_weights()
        {
            var client = await _host.SignIn();
            // A 32-digit hex Guid cut to 8 characters, for example "3f9a0c1b". Searching by the
            // root id then finds only this run's data.
            var u = Guid.NewGuid().ToString("N").Substring(0, 8);
            using (var db = Db())
            {
                // Builds a root R with children C1 to C3. CategoryPath lists ids from the root
                // down, separated by commas.
                db.Add(new SceneCategoryInfo { Id = "R" + u, CategoryName = "root" + u, CategoryPath = "R" + u });
                foreach (var c in new[] { "C1", "C2", "C3" })
                    db.Add(new SceneCategoryInfo { Id = c + u, ParentNo = "R" + u, CategoryName = c, CategoryPath = $"R{u},{c}{u}" });
                // O1 belongs to C1, and O2 and O3 both belong to C2; each relate row mirrors the
                // role's SceneCategory.
                foreach (var (o, c) in new[] { ("O1", "C1"), ("O2", "C2"), ("O3", "C2") })
                {
                    db.Add(new BehaviorRoleInfo { Id = o + u, RoleName = o, SceneCategory = c + u });
                    db.Add(new RoleRelateCategoryInfo { RoleNo = o + u, CategoryNo = c + u });
                }
                db.Add(new BehaviorInfo { Id = "B1" + u, BehaviorName = "B1" + u, SceneCategory = "C1" + u, RuleKeyword = "k1" });
                db.Add(new BehaviorInfo { Id = "B2" + u, BehaviorName = "B2" + u, SceneCategory = "C3" + u, RuleKeyword = "k2" });
                db.Add(new BehaviorRelateRoleInfo { BehaviorNo = "B1" + u, RoleNo = "O1" + u });
                db.Add(new BehaviorRelateRoleInfo { BehaviorNo = "B2" + u, RoleNo = "O2" + u });
                db.Add(new SceneInfo { Id = "S1" + u, Name = "S1" + u, SceneCategory = "C1" + u });
                db.Add(new SceneInfo { Id = "S2" + u, Name = "S2" + u, SceneCategory = "C2" + u });
                // Tuples are (scene, behaviour, eval type, weight). The export assertions below
                // expect S1's rows as B1, B2 and S2's as B2, B1.
                foreach (var (s, b, t, w) in new[] { ("S1", "B1", 1, 30m), ("S1", "B2", 2, 20m), ("S2", "B2", 3, 50m), ("S2", "B1", 1, 10m) })
                    db.Add(new SceneBehaviorInfo { SceneNo = s + u, BehaviorNo = b + u, BehaviorEvalType = t, BehaviorWeight = w });
                await db.SaveChangesAsync();
            }

            // Ok yields the download path. The template must hold the check value at row 1, column
            // 26, a defined name "_" plus each category id, and four data validations.
            var template = await Download(client, (string)await HostFixture.Ok(client, "Scene/ExportTemplate"));
            Assert.Equal("Iwb_Scene_V1.0.0", template.GetSheet("Scene").GetRow(1).GetCell(26).StringCellValue);
            Assert.NotNull(template.GetName("_C1" + u));
            Assert.Equal(4, template.GetSheet("Scene").GetDataValidations().Count);

            // The filter names only the root, yet both scenes in C1 and C2 come back, so the
            // category search takes in child categories.
            var path = (string)await HostFixture.Ok(client, "Scene/Export", new
            {
                maxResultCount = 10,
                searchList = new[] { new { keyField = "sceneCategory", keyWords = "R" + u } }
            });
            var work = await Download(client, path);
            var sheet = work.GetSheet("Scene");
            // Reads a string cell; it throws if the row or cell doesn't exist.
            string Text(int r, int c) => sheet.GetRow(r).GetCell(c).StringCellValue;
            // Data starts at row 3 with one row per scene behaviour, so S1 spans rows 3–4 and S2
            // spans rows 5–6. The scene id is in column 0 and the behaviour id in column 6.
            Assert.Equal(new[] { "S1" + u, "S2" + u }, new[] { Text(3, 0), Text(5, 0) });
            Assert.Equal(new[] { "B1" + u, "B2" + u, "B2" + u, "B1" + u }, Enumerable.Range(3, 4).Select(r => Text(r, 6)));
            // Column 8 shows the behaviour's category as its name, a newline, and its id in
            // parentheses; B2 sits in C3.
            Assert.Equal($"C3\n(C3{u})", Text(4, 8));
            // Eval type 3 is written as the text "ImportantNegative", while the weight in column
            // 14 stays numeric.
            Assert.Equal("ImportantNegative", Text(5, 13));
            Assert.Equal(50, sheet.GetRow(5).GetCell(14).NumericCellValue);
            // The scene columns are merged over that scene's rows; S2's region covers rows 5–6
            // from column 0.
            Assert.Contains(Enumerable.Range(0, sheet.NumMergedRegions).Select(sheet.GetMergedRegion),
                m => m.FirstRow == 5 && m.LastRow == 6 && m.FirstColumn == 0);

            // S1 renamed and B1's weight in it changed; S2's rows become a new scene with B2 and a new behaviour
            sheet.GetRow(3).GetCell(1).SetCellValue("S1 new" + u);
            // Column 14 is the weight: B1 in S1 changes from 30 to 40.
            sheet.GetRow(3).GetCell(14).SetCellValue(40);
            sheet.GetRow(5).GetCell(0).SetCellValue("");
            sheet.GetRow(5).GetCell(1).SetCellValue("S3" + u);
            sheet.GetRow(6).GetCell(6).SetCellValue("");
            sheet.GetRow(6).GetCell(7).SetCellValue("B3" + u);
            // The roles cell takes comma-separated name(id) pairs; each one becomes a
            // BehaviorRelateRoleInfo row for B3.
            sheet.GetRow(6).GetCell(11).SetCellValue($"O2({"O2" + u}),O3({"O3" + u})");
            sheet.GetRow(6).GetCell(13).SetCellValue("Negative");
            var file = new MemoryStream();
            // Passing true leaves the MemoryStream open, so ToArray can still read it after Write.
            work.Write(file, true);
            await HostFixture.Ok(client, "Scene/Import", Upload(file.ToArray(), "xlsx"));

            using (var db = Db())
            {
                Assert.Equal("S1 new" + u, (await db.Set<SceneInfo>().FindAsync("S1" + u)).Name);
                Assert.Equal(40m, (await db.Set<SceneBehaviorInfo>().SingleAsync(a => a.SceneNo == "S1" + u && a.BehaviorNo == "B1" + u)).BehaviorWeight);
                // SingleAsync fails if the import created S3 twice or not at all.
                var s3 = await db.Set<SceneInfo>().SingleAsync(a => a.Name == "S3" + u);
                Assert.Equal("C2" + u, s3.SceneCategory);
                var b3 = await db.Set<BehaviorInfo>().SingleAsync(a => a.BehaviorName == "B3" + u);
                Assert.Equal("C1" + u, b3.SceneCategory);
                var links = await db.Set<SceneBehaviorInfo>().Where(a => a.SceneNo == s3.Id).OrderBy(a => a.BehaviorWeight).ToListAsync();
                Assert.Equal(new[] { (b3.Id, 2, 10m), ("B2" + u, 3, 50m) }, links.Select(a => (a.BehaviorNo, a.BehaviorEvalType, a.BehaviorWeight)));
                Assert.Equal(new[] { "O2" + u, "O3" + u },
                    (await db.Set<BehaviorRelateRoleInfo>().Where(a => a.BehaviorNo == b3.Id).Select(a => a.RoleNo).ToListAsync()).OrderBy(a => a));
                // S2 keeps both of its links: importing its rows as S3 added a scene without
                // moving or removing S2's rows.
                Assert.Equal(2, await db.Set<SceneBehaviorInfo>().CountAsync(a => a.SceneNo == "S2" + u));
            }
        }

        [Fact]
        public async Task Import_refuses_an_xls_file_a_workbook_without_the_check_value_and_a_user_without_scene_rights()
        {
            var client = await _host.SignIn();
            var raw = await File.ReadAllBytesAsync(AppContext.BaseDirectory + "Resources/Template/Scene.xlsx");
            var user = HostFixture.Unique("u");
            await HostFixture.Ok(client, "Users/Create", new { userName = user, name = user, password = "pw" });
            // A freshly created user holds no roles, so the import answers with the
            // unAuthorizedRequest flag.
            var bare = await HostFixture.Call(await _host.SignIn(user, "pw"), "Scene/Import", Upload(raw, "xlsx"));
            Assert.True(bare.Value<bool>("unAuthorizedRequest"));

            var xls = await HostFixture.Call(client, "Scene/Import", Upload(raw, "xls"));
            Assert.Equal("模板异常，请使用正确的模板填充数据后再导入。", (string)xls["error"]["message"]);

            var unchecked_ = await HostFixture.Call(client, "Scene/Import", Upload(raw, "xlsx"));
            Assert.Equal("模板异常，请使用最新的模板填充数据后再导入(从系统中下载最新模板)。", (string)unchecked_["error"]["message"]);
        }
    }
}
