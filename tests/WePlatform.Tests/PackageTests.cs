/*
 * Exercises packages end to end: drills exported into the sandbox system, packages built over
 * scene flows, their copy, update and delete, verification and solidifying, and the WePackage
 * service that serves solidified packages without sign-in. Export posts scenes and returns the
 * package number. Package creates a scene flow over the given scene numbers, then a package whose
 * one block points at that flow. Find and Equal look up a single row by exact field value. One
 * test also writes role rows straight into the database, linking behaviours to a role before
 * solidifying.
 */
using System;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Npgsql;
using Xunit;

namespace WePlatform.Tests
{
    [Collection("Host")]
    public class PackageTests
    {
        private readonly HostFixture _host;
        /// <summary>
        /// xUnit builds a new instance per test, so each test gets its own eight hex-digit prefix
        /// for its names.
        /// </summary>
        private readonly string _u = Guid.NewGuid().ToString("N").Substring(0, 8);

        public PackageTests(HostFixture host)
        {
            _host = host;
        }

        /// <summary>
        /// expType 1 is Equal, so the field must match the value exactly.
        /// </summary>
        private static object Equal(string field, string value) =>
            new { maxResultCount = 10, searchList = new[] { new { keyField = field, keyWords = value, expType = 1 } } };

        /// <summary>
        /// Single throws unless exactly one row matches, which the per-test prefixes keep true.
        /// </summary>
        private async Task<JToken> Find(HttpClient c, string service, string field, string value) =>
            (await HostFixture.Ok(c, service + "/GetAll", Equal(field, value)))["items"].Single();

        /// <summary>A drill exported by the sandbox system; returns its package number.</summary>
        private async Task<string> Export(HttpClient c, string packageNo, string title, params object[] scenes) =>
            (string)await HostFixture.Raw(c, "SjPackage/Export", new { packageNo, title, initFaultInfo = "泄漏", sceneList = scenes });

        /// <summary>A package in edit whose one block holds one flow showing the given scenes.</summary>
        private async Task<string> Package(HttpClient c, string name, params string[] sceneNos)
        {
            // One flow node FN1 whose sceneInfos list the given scenes; with none given, the flow
            // shows no scenes.
            var flow = new { children = new[] { new { id = "FN1", no = "FN1", path = "F_FN1", sceneInfos = sceneNos.Select(s => new { id = s, path = "F_FN1_" + s }) } } };
            await HostFixture.Ok(c, "SceneFlow/Create", new { flowName = name, sceneCategory = IwbConsts.SjShaPanCategoryNo, contentInfo = JsonConvert.SerializeObject(flow) });
            var flowNo = (string)(await Find(c, "SceneFlow", "flowName", name))["id"];
            // One round R1 holding one block SBF1, whose flowNos names the flow just created.
            var content = new { children = new[] { new { id = "R1", no = "R1", roundIndex = 1, path = "P_R1", children = new[] { new { id = "SBF1", no = "SBF1", path = "P_R1_SBF1", flowNos = flowNo } } } } };
            // One component with one decimal variable, which GetVariable reads back.
            var components = new[] { new { id = "C1", name = "水泵", variables = new[] { new { id = "V1", name = "流量", type = "decimal", value = "3" } } } };
            // packageState 2 is sent, but the next test reads the new package back with state 1,
            // so creation sets the state itself.
            await HostFixture.Ok(c, "Package/Create", new
            {
                packageName = name, sceneCategory = IwbConsts.SjShaPanCategoryNo, engineModelNo = IwbConsts.NonEvolutionEngineModelNo,
                evalModelNo = IwbConsts.EvalModelNo, packageState = 2, contentInfo = JsonConvert.SerializeObject(content),
                componentInfo = JsonConvert.SerializeObject(components)
            });
            return (string)(await Find(c, "Package", "packageName", name))["id"];
        }

        [Fact]
        public async Task Export_then_QueryByNo_returns_the_same_questions_and_scores_and_export_again_updates_them()
        {
            var c = await _host.SignIn();
            // A null packageNo creates a new drill; the second scene has no correctAnswer and a
            // fractional score.
            var no = await Export(c, null, _u + "演练",
                new { question = _u + "问一", section = "报警", correctAnswer = _u + "答一", standardTotalScore = 10 },
                new { question = _u + "问二", section = "疏散", standardTotalScore = 2.5 });

            var back = await HostFixture.Raw(c, "SjPackage/QueryByNo?no=" + no);
            var scenes = back["sceneList"];
            Assert.Equal(_u + "演练", (string)back["title"]);
            Assert.Equal(new[] { _u + "问一", _u + "问二" }, scenes.Select(s => (string)s["question"]));
            // A scene exported without an answer comes back with its question as its answer.
            Assert.Equal(new[] { _u + "答一", _u + "问二" }, scenes.Select(s => (string)s["correctAnswer"]));
            Assert.Equal(new[] { 10m, 2.5m }, scenes.Select(s => (decimal)s["standardTotalScore"]));

            var sceneNo = (string)scenes[0]["sceneNo"];
            // a question and an answer that only begin with stored ones get a scene and a linked behaviour of their own
            var other = await Export(c, null, _u + "演练三", new { question = _u + "问一长", correctAnswer = _u + "答一长", standardTotalScore = 7 });
            var otherNo = (string)(await HostFixture.Raw(c, "SjPackage/QueryByNo?no=" + other))["sceneList"].Single()["sceneNo"];
            // The first scene keeps its name, so the longer question did not overwrite it.
            Assert.Equal(_u + "问一", (string)(await HostFixture.Ok(c, "Scene/GetDtoById?id=" + sceneNo))["name"]);
            var link = (await HostFixture.Ok(c, "Scene/GetSceneBehavior?no=" + otherNo)).Single();
            // The linked behaviour takes the answer as its name and the score as its weight.
            Assert.Equal((_u + "答一长", 7m), ((string)link["behaviorName"], (decimal)link["behaviorWeight"]));
            // Exporting under the existing number returns that same number; the one scene sent
            // carries its sceneNo, so it is updated in place and the list shrinks to it.
            Assert.Equal(no, await Export(c, no, _u + "演练二",
                new { sceneNo, question = _u + "问一", section = "报警", correctAnswer = _u + "答一改", standardTotalScore = 12 }));
            var again = await HostFixture.Raw(c, "SjPackage/Query", new { id = no });
            Assert.Equal(_u + "演练二", (string)again["title"]);
            var scene = again["sceneList"].Single();
            Assert.Equal((sceneNo, _u + "答一改", 12m), ((string)scene["sceneNo"], (string)scene["correctAnswer"], (decimal)scene["standardTotalScore"]));
        }

        [Fact]
        public async Task Packages_are_created_in_edit_listed_with_their_engine_model_copied_updated_and_deleted()
        {
            var c = await _host.SignIn();
            var id = await Package(c, _u + "包");
            var dto = await HostFixture.Ok(c, "Package/GetDtoByNo?no=" + id);
            Assert.StartsWith("011", id);
            // Besides the state, the engine-model and category names are resolved from the numbers
            // sent.
            Assert.Equal((1, "非演化推演模型", "沙盘演练"), ((int)dto["packageState"], (string)dto["engineModelName"], (string)dto["sceneCategoryName"]));
            Assert.Equal("流量", (string)(await HostFixture.Ok(c, "Package/GetVariable?no=" + id)).Single()["name"]);

            await HostFixture.Ok(c, "Package/Copy", new { id });
            // The copy gets the name plus a fixed suffix and is also in state 1.
            Assert.Equal(1, (int)(await Find(c, "Package", "packageName", _u + "包_副本"))["packageState"]);

            await HostFixture.Ok(c, "Package/Update", new { id, packageName = _u + "改", sceneCategory = IwbConsts.SjShaPanCategoryNo, engineModelNo = IwbConsts.NonEvolutionEngineModelNo });
            Assert.Equal(_u + "改", (string)(await HostFixture.Ok(c, "Package/GetDtoById?id=" + id))["packageName"]);
            await HostFixture.Ok(c, "Package/Delete", new { id });
            Assert.Equal(JTokenType.Null, (await HostFixture.Ok(c, "Package/GetDtoById?id=" + id)).Type);
        }

        [Fact]
        public async Task A_solidified_copy_is_served_by_the_data_centre_without_sign_in()
        {
            var c = await _host.SignIn();
            var drill = await Export(c, null, _u + "题库",
                new { question = _u + "题一", correctAnswer = _u + "答一", standardTotalScore = 4 },
                new { question = _u + "题二", correctAnswer = _u + "答二", standardTotalScore = 6 });
            var sceneNos = (await HostFixture.Raw(c, "SjPackage/QueryByNo?no=" + drill))["sceneList"].Select(s => (string)s["sceneNo"]).ToArray();
            using (var db = new NpgsqlConnection(HostFixture.ConnectionString))
            {
                db.Open();
                // Adds a role and links every behaviour of the first scene to it, so this one role
                // is the only one the package can carry.
                using var sql = new NpgsqlCommand("INSERT INTO \"BehaviorRole\" (\"Id\", \"RoleName\") VALUES (@r, @r); " +
                    "INSERT INTO \"BehaviorRelateRole\" (\"BehaviorNo\", \"RoleNo\") SELECT \"BehaviorNo\", @r FROM \"SceneBehavior\" WHERE \"SceneNo\" = @s", db);
                sql.Parameters.AddWithValue("r", "R" + _u);
                sql.Parameters.AddWithValue("s", sceneNos[0]);
                sql.ExecuteNonQuery();
            }
            var source = await Package(c, _u + "源", sceneNos);

            Assert.True((bool)await HostFixture.Ok(c, "Package/PackageVerify?no=" + source));
            // Solidify writes a new package under newName, while the source itself stays in edit.
            Assert.True((bool)await HostFixture.Ok(c, "Package/Solidify", new { id = source, newName = _u + "固化" }));
            var id = (string)(await Find(c, "Package", "packageName", _u + "固化"))["id"];
            Assert.Equal(1, (int)(await HostFixture.Ok(c, "Package/GetDtoById?id=" + source))["packageState"]);
            // A solidified package refuses Update.
            Assert.Contains("已固化", (string)(await HostFixture.Call(c, "Package/Update", new { id, packageName = "x" }))["error"]["message"]);

            // This client has not signed in; the WePackage calls below succeed without a session.
            var engine = _host.CreateClient();
            var listed = (await HostFixture.Raw(engine, "WePackage/GetPackageInfos")).Select(p => (string)p["id"]).ToList();
            Assert.Contains(id, listed);
            // The source was not solidified itself, so only the copy is listed.
            Assert.DoesNotContain(source, listed);
            var info = await HostFixture.Raw(engine, "WePackage/GetPackageInfo?no=" + id);
            Assert.Equal(("非演化推演模型", "R" + _u), ((string)info["engineModelName"], (string)info["allRoles"].Single()["roleName"]));
            Assert.Contains(sceneNos[1], (string)(await HostFixture.Raw(engine, "WePackage/GetPackageXml?no=" + id))["sceneXml"]);
            var detail = await HostFixture.Raw(engine, "WePackage/GetPackageDetail?no=" + id);
            Assert.Equal(sceneNos, detail["scenes"].Select(s => (string)s["id"]));
            // Behaviour weights follow the scene scores exported, 4 and 6.
            Assert.Equal(new[] { 4m, 6m }, detail["behaviors"].Select(b => (decimal)b["weights"]));
            Assert.Equal("R" + _u, (string)detail["allRoleNames"]);

            await HostFixture.Ok(c, "Package/SetAssessRole", new { id, assessRoleNos = "R" + _u, assessRoleNames = "评估", assessAuto = true });
            var roles = await HostFixture.Ok(c, "Package/GetPackageRoles?no=" + id);
            Assert.Equal(("评估", true, "R" + _u), ((string)roles["assessRoleNames"], (bool)roles["assessAuto"], (string)roles["allRoleNames"].Single()));

            // Each WePackage lookup refuses a package that is not solidified, naming it in the
            // error.
            foreach (var method in new[] { "GetPackageInfo", "GetPackageXml", "GetPackageDetail" })
            {
                var unknown = await HostFixture.Call(engine, $"WePackage/{method}?no={source}");
                Assert.Contains(source, (string)unknown["error"]["message"]);
            }
        }

        [Fact]
        public async Task An_incomplete_package_fails_verify_and_is_not_solidified()
        {
            var c = await _host.SignIn();
            var empty = await Package(c, _u + "空");
            // One package shows no scenes, and the other shows a scene number this test never
            // creates.
            var missing = await Package(c, _u + "缺", "0039999999");
            foreach (var id in new[] { empty, missing })
            {
                Assert.False((bool)await HostFixture.Ok(c, "Package/PackageVerify?no=" + id));
                // Solidify reports false instead of throwing, and writes no package, as the next
                // check confirms.
                Assert.False((bool)await HostFixture.Ok(c, "Package/Solidify", new { id, newName = _u + "不应有" }));
            }
            Assert.Empty((await HostFixture.Ok(c, "Package/GetAll", Equal("packageName", _u + "不应有")))["items"]);
            // Verifying an unknown number is an error that names it.
            Assert.Contains(_u + "无", (string)(await HostFixture.Call(c, "Package/PackageVerify?no=" + _u + "无"))["error"]["message"]);
        }
    }
}
