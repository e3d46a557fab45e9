/*
 * Drives the CRUD services of the engine and evaluation entities over HTTP as a signed-in user and
 * checks the behaviour they share. Make creates two items whose names share a unique prefix and
 * checks paging and both filter forms on them. Cycle then takes the returned items through
 * generated ids, Update, the lookups, the select lists and Delete. The remaining tests check how
 * EvalTarget builds typePath, and how the keyField/keyWords filter compares text and number fields
 * in every way.
 */
using System;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using Xunit;

namespace WePlatform.Tests
{
    [Collection("Host")]
    public class ModelTests
    {
        private readonly HostFixture _host;

        public ModelTests(HostFixture host)
        {
            _host = host;
        }

        /// <summary>
        /// An M followed by ten hex digits, used as a name prefix so each test's rows can be picked
        /// out from all others.
        /// </summary>
        private static string Unique() => "M" + Guid.NewGuid().ToString("N").Substring(0, 10);

        /// <summary>Creates the items, pages through them by a SearchList filter, and returns them all (by Id) found by KeyWords.</summary>
        private static async Task<JArray> Make(HttpClient c, string service, string field, string prefix, params object[] items)
        {
            foreach (var item in items) await HostFixture.Ok(c, service + "/Create", item);
            // Going by the comparison order listed in the filter test, expType 3 is StartsWith.
            // With a page size of 1, skipCount 1 and sorting by Id, this page holds only the
            // second item, while totalCount still counts every match, e.g. 2 for two items.
            var page = await HostFixture.Ok(c, service + "/GetAll", new
            {
                maxResultCount = 1, skipCount = 1, sorting = "Id",
                searchList = new[] { new { keyField = field, keyWords = prefix, expType = 3 } }
            });
            Assert.Equal(items.Length, (int)page["totalCount"]);
            Assert.Single(page["items"]);
            // The same filter given at the top level instead of in searchList must find the same
            // rows, so the paged item has to be all[1].
            var all = (JArray)(await HostFixture.Ok(c, service + "/GetAll",
                new { maxResultCount = 100, sorting = "Id", keyField = field, keyWords = prefix, expType = 3 }))["items"];
            Assert.Equal(page["items"][0]["id"], all[1]["id"]);
            return all;
        }

        /// <summary>The path every job shares: generated id, Update, the three lookups, both select lists, Delete.</summary>
        private static async Task Cycle(HttpClient c, string service, int lib, string field, JArray made)
        {
            var id = (string)made[0]["id"];
            // Ids are the lib number in three digits followed by seven digits, e.g. lib 12 gives
            // 012 then seven digits.
            Assert.Matches($"^{lib:D3}\\d{{7}}$", id);
            Assert.NotEqual(id, (string)made[1]["id"]);
            var item = (JObject)made[0].DeepClone();
            // Appending " <b>" puts markup into the name, so the select string's HTML encoding
            // gets tested.
            var name = item[field] + " <b>";
            item[field] = name;
            await HostFixture.Ok(c, service + "/Update", item);
            Assert.Equal(name, (string)(await HostFixture.Ok(c, service + "/GetDto", new { id }))[field]);
            Assert.Equal(name, (string)(await HostFixture.Ok(c, service + "/GetDtoById?id=" + id))[field]);
            // GetDtoByNo takes the generated id as its number.
            Assert.Equal(name, (string)(await HostFixture.Ok(c, service + "/GetDtoByNo?no=" + id))[field]);

            var list = await HostFixture.Ok(c, service + "/GetSelectList");
            // The first entry is the empty placeholder, and it is the selected one.
            Assert.Equal("", (string)list[0]["value"]);
            Assert.True((bool)list[0]["selected"]);
            var str = (string)await HostFixture.Ok(c, service + "/GetSelectStr");
            Assert.StartsWith("<option value=\"\" selected>", str);
            Assert.Contains(list, i => (string)i["value"] == id && (string)i["text"] == name);
            // The list carries the raw text, while the option string is HTML-encoded, so the name
            // shows there with &lt;b&gt;.
            Assert.Contains($"<option value=\"{id}\">{System.Net.WebUtility.HtmlEncode(name)}</option>", str);

            await HostFixture.Ok(c, service + "/Delete", new { id });
            // After Delete a lookup yields JSON null rather than an error.
            Assert.Equal(JTokenType.Null, (await HostFixture.Ok(c, service + "/GetDtoById?id=" + id)).Type);
        }

        [Fact]
        public async Task Engines_work_end_to_end()
        {
            var c = await _host.SignIn();
            var p = Unique();
            var made = await Make(c, "Engine", "engineName", p,
                new { engineName = p + "1", version = "1", engineTypeName = "T" }, new { engineName = p + "2", version = "2" });
            await Cycle(c, "Engine", 12, "engineName", made);
        }

        [Fact]
        public async Task Engine_models_work_end_to_end_and_list_their_engine_name()
        {
            var c = await _host.SignIn();
            var p = Unique();
            // Index 0 is the engine created first, as the assertion on its name below requires;
            // both models point at it.
            var engine = (await Make(c, "Engine", "engineName", p, new { engineName = p + "E1" }, new { engineName = p + "E2" }))[0];
            var made = await Make(c, "EngineModel", "modelName", p,
                new { modelName = p + "1", modelType = 1, engineNo = engine["id"] }, new { modelName = p + "2", modelType = 2, engineNo = engine["id"] });
            Assert.All(made, m => Assert.Equal(p + "E1", (string)m["engineName"]));
            await Cycle(c, "EngineModel", 13, "modelName", made);
        }

        [Fact]
        public async Task Engine_components_work_end_to_end()
        {
            var c = await _host.SignIn();
            var p = Unique();
            var made = await Make(c, "EngineComponent", "name", p,
                new { name = p + "1", componentClass = "C", registerKey = "k1" }, new { name = p + "2", registerKey = "k2" });
            await Cycle(c, "EngineComponent", 14, "name", made);
        }

        [Fact]
        public async Task Eval_models_work_end_to_end()
        {
            var c = await _host.SignIn();
            var p = Unique();
            var made = await Make(c, "EvalModel", "modelName", p,
                new { modelName = p + "1", qualitativeExpression = "q" }, new { modelName = p + "2" });
            await Cycle(c, "EvalModel", 15, "modelName", made);
        }

        [Fact]
        public async Task Eval_targets_work_end_to_end()
        {
            var c = await _host.SignIn();
            var p = Unique();
            var made = await Make(c, "EvalTarget", "name", p, new { name = p + "1", targetType = 1 }, new { name = p + "2", targetType = 2 });
            await Cycle(c, "EvalTarget", 16, "name", made);
        }

        [Fact]
        public async Task Eval_report_templates_work_end_to_end()
        {
            var c = await _host.SignIn();
            var p = Unique();
            var made = await Make(c, "EvalReportTemplate", "name", p, new { name = p + "1", version = "1" }, new { name = p + "2" });
            await Cycle(c, "EvalReportTemplate", 17, "name", made);
        }

        [Fact]
        public async Task Eval_target_path_extends_the_parent_and_the_list_is_ordered_by_id()
        {
            var c = await _host.SignIn();
            var p = Unique();
            // The second target names a parent that does not exist; like the root, it gets its own
            // id as its path.
            var root = await Make(c, "EvalTarget", "name", p, new { name = p + "root", targetType = 1 }, new { name = p + "lost", targetType = 1, parentNo = "none" });
            var rootId = (string)root[0]["id"];
            Assert.Equal(rootId, (string)root[0]["typePath"]);
            Assert.Equal((string)root[1]["id"], (string)root[1]["typePath"]);

            // The typePath sent is ignored: the service sets it to the parent's path, a comma and
            // the new id.
            await HostFixture.Ok(c, "EvalTarget/Create", new { name = p + "son", targetType = 1, parentNo = rootId, typePath = "sent" });
            var son = (await HostFixture.Ok(c, "EvalTarget/GetAll", new { keyField = "name", keyWords = p + "son", expType = 1 }))["items"][0];
            Assert.Equal(rootId + "," + son["id"], (string)son["typePath"]);
            await HostFixture.Ok(c, "EvalTarget/Create", new { name = p + "grandson", targetType = 1, parentNo = son["id"] });

            // Name DESC is asked for and no expType is sent, yet the expected order is creation
            // order, by id.
            var all = (await HostFixture.Ok(c, "EvalTarget/GetAll", new { sorting = "Name DESC", keyField = "name", keyWords = p }))["items"];
            Assert.Equal(new[] { "root", "lost", "son", "grandson" }, all.Select(t => ((string)t["name"]).Substring(p.Length)));
            // all[3] is the grandson, whose path extends the son's path by its own id.
            Assert.Equal((string)son["typePath"] + "," + all[3]["id"], (string)all[3]["typePath"]);
        }

        [Fact]
        public async Task Paged_request_filters_compare_text_and_numbers_in_every_way()
        {
            var c = await _host.SignIn();
            var tag = Unique();
            // All three share one tag, so the Names helper can confine every query to this test's
            // rows.
            foreach (var (name, type) in new[] { ("Alpha", 1), ("Beta", 2), ("Gamma", 3) })
                await HostFixture.Ok(c, "EvalTarget/Create", new { name, targetType = type, tag });

            // Each query pairs the filter under test with an Equal filter on the tag and returns
            // the matching names, joined by commas in the order served.
            async Task<string> Names(string field, string value, int expType, int fieldType = 0)
            {
                var page = await HostFixture.Ok(c, "EvalTarget/GetAll", new
                {
                    keyField = field, keyWords = value, expType, fieldType,
                    searchList = new[] { new { keyField = "tag", keyWords = tag, expType = 1, fieldType = 0 } }
                });
                return string.Join(",", page["items"].Select(t => (string)t["name"]));
            }

            // Contains, Equal, NotEqual, StartsWith, EndsWith, Greater, GreaterOrEqual, Less, LessOrEqual
            var text = new[] { ("et", "Beta"), ("Gamma", "Gamma"), ("Gamma", "Alpha,Beta"), ("Al", "Alpha"), ("ma", "Gamma"),
                ("Beta", "Gamma"), ("Beta", "Beta,Gamma"), ("Beta", "Alpha"), ("Beta", "Alpha,Beta") };
            // The index into text is the expType, e.g. exp 2 (NotEqual) with Gamma leaves
            // Alpha,Beta, and exp 5 (Greater) with Beta leaves Gamma.
            for (var exp = 0; exp < text.Length; exp++)
                Assert.Equal(text[exp].Item2, await Names("name", text[exp].Item1, exp));
            // On a number, Contains, StartsWith and EndsWith compare for equality.
            var number = new[] { "Beta", "Beta", "Alpha,Gamma", "Beta", "Beta", "Gamma", "Beta,Gamma", "Alpha", "Alpha,Beta" };
            // fieldType 1 compares targetType as a number against 2, so NotEqual gives Alpha,Gamma
            // and GreaterOrEqual gives Beta,Gamma.
            for (var exp = 0; exp < number.Length; exp++)
                Assert.Equal(number[exp], await Names("targetType", "2", exp, fieldType: 1));

            // An unknown key field filters nothing, leaving only the tag filter.
            Assert.Equal("Alpha,Beta,Gamma", await Names("noSuchField", "x", 1));
            // A value that will not parse as a number fails the call, and the error message names
            // it.
            var bad = await HostFixture.Call(c, "EvalTarget/GetAll", new { keyField = "targetType", keyWords = "two", fieldType = 1 });
            Assert.False(bad.Value<bool>("success"));
            Assert.Contains("two", (string)bad["error"]["message"]);
        }
    }
}
