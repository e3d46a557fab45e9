/*
 * Checks the Query service's select lists, tree loaders and paged queries over HTTP, first
 * creating the rows each check needs through the entity services. Category creates a scene
 * category and finds its number by name in the category select list through Value, so tests can
 * build small category trees. The remaining checks compare option strings, tree levels and page
 * counts against those rows.
 */
using System;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using Xunit;
using static WePlatform.Tests.HostFixture;

namespace WePlatform.Tests
{
    [Collection("Host")]
    public class QueryTests
    {
        private readonly HostFixture _host;

        public QueryTests(HostFixture host)
        {
            _host = host;
        }

        /// <summary>The value of the item with this text in a select list.</summary>
        private static async Task<string> Value(HttpClient client, string method, string text) =>
            (string)(await Ok(client, method)).Single(i => (string)i["text"] == text)["value"];

        private static async Task<string> Category(HttpClient client, string parentNo, string name)
        {
            await Ok(client, "SceneCategory/Create", new { parentNo, categoryName = name });
            return await Value(client, "Query/GetCategorySelectList", name);
        }

        [Fact]
        public async Task Select_lists_and_their_option_strings_stay_in_step()
        {
            var client = await _host.SignIn();
            var name = Unique("q");
            // Iterating the string "12" creates two engines, name1 and name2.
            foreach (var i in "12") await Ok(client, "Engine/Create", new { engineName = name + i });
            // Skips the placeholder entry and rebuilds each option by hand; the select string must
            // be the placeholder followed by exactly these options, in the same order.
            var list = (await Ok(client, "Query/GetEngineSelectList")).Skip(1).Select(i => $"<option value=\"{i["value"]}\">{i["text"]}</option>");
            Assert.Equal("<option value=\"\" selected>请选择...</option>" + string.Concat(list),
                (string)await Ok(client, "Query/GetEngineSelectStr"));
            Assert.Contains(">" + name + "2<", (string)await Ok(client, "Query/GetEngineSelectStr"));

            // The model type string is a fixed list: the placeholder and two types.
            Assert.Equal("<option value=\"\" selected>请选择...</option><option value=\"1\">演化推演</option><option value=\"2\">非演化推演</option>",
                (string)await Ok(client, "Query/GetEngineModelTypeSelectStr"));
            Assert.Contains("<option value=\"9\">文件</option>", (string)await Ok(client, "Query/GetResourceTypeStr"));
        }

        [Fact]
        public async Task Trees_load_level_by_level()
        {
            var client = await _host.SignIn();
            var name = Unique("tree");
            var parent = await Category(client, "0", name);
            var child = await Category(client, parent, name + "c");

            // id "#" asks for the top level; the node with id 0 reports children, since this test
            // just added one under it.
            var roots = await Ok(client, "Query/GetChildSceneCategory", new { id = "#" });
            Assert.Contains(roots, n => (string)n["id"] == "0" && (bool)n["children"]);
            var level = await Ok(client, "Query/GetChildSceneCategory", new { id = parent });
            // Loading under the parent gives only its one child, which has no children of its own.
            Assert.Equal(child, (string)level.Single()["id"]);
            Assert.False((bool)level.Single()["children"]);

            // Takes the first top-level plan as the parent for a new plan.
            var root = (string)(await Ok(client, "EmergencyPlan/GetChildPlan", new { id = "#" })).First()["id"];
            await Ok(client, "EmergencyPlan/Create", new { parentNo = root, name });
            // The new plan appears in the tree string after a single full-width space.
            Assert.Contains($">　{name}</option>", (string)await Ok(client, "Query/GetPlanTreeSelectStr"));
        }

        [Fact]
        public async Task Paged_queries_count_all_and_return_one_page()
        {
            var client = await _host.SignIn();
            var name = Unique("page");
            foreach (var i in "123") await Ok(client, "Prompt/Create", new { name = name + i });
            // Three prompts match; with two per page and two skipped, one remains on the page
            // while totalCount still says 3.
            var guides = await Ok(client, "Query/QueryGuides", new { keyWords = name, keyField = "Name", maxResultCount = 2, skipCount = 2 });
            Assert.Equal(3, (int)guides["totalCount"]);
            Assert.Single(guides["items"]);

            // expType 1 is Equal, so only the user named admin matches.
            var users = await Ok(client, "Query/QueryUsers", new { keyWords = "admin", keyField = "UserName", expType = 1, maxResultCount = 10 });
            Assert.Equal("admin", (string)users["items"].Single()["userName"]);

            await Ok(client, "SceneFlow/Create", new { flowName = name, contentInfo = "<a/>" });
            var flow = (await Ok(client, "Query/QuerySceneFlows", new { keyWords = name, keyField = "FlowName", maxResultCount = 10 }))["items"].Single();
            Assert.Equal(name, (string)(await Ok(client, "Query/QuerySceneFlowByNo?no=" + flow["id"]))["flowName"]);
        }

        [Fact]
        public async Task By_category_lists_take_in_the_categories_below()
        {
            var client = await _host.SignIn();
            var name = Unique("by");
            var parent = await Category(client, "0", name);
            var child = await Category(client, parent, name + "c");
            var other = await Category(client, "0", name + "o");
            foreach (var (category, behavior) in new[] { (child, name + "in"), (other, name + "out") })
            {
                await Ok(client, "Behavior/Create", new { behaviorName = behavior, sceneCategory = category, behaviorTag = "", ruleKeyword = "" });
            }

            // The parent's list takes in behaviours from its child category but not from a sibling
            // under the root.
            var options = (string)await Ok(client, "Query/GetBehaviorSelectStrByCategory?no=" + parent);
            Assert.Contains(">" + name + "in<", options);
            Assert.DoesNotContain(name + "out", options);
        }
    }
}
