/*
 * Runs the scene category, behaviour role, behaviour, scene and scene flow services through the
 * shared host. Each test signs in and builds its own uniquely named categories and rows. Category
 * creates a category and finds its id through Ids, and Behavior does the same for a behaviour with
 * fixed tags, keywords and links. Refused asserts that a call comes back unsuccessful. Join and
 * Sorted flatten JSON answers into strings, so a whole result is compared in one assertion.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using Xunit;
using static WePlatform.Tests.HostFixture;

namespace WePlatform.Tests
{
    /// <summary>Jobs 1, 2, 3, 5, 6: scene categories, behaviour roles, scenes, behaviours and scene flows.</summary>
    [Collection("Host")]
    public class LibraryTests
    {
        private readonly HostFixture _host;

        public LibraryTests(HostFixture host) => _host = host;

        /// <summary>The ids of the texts in a service's select list.</summary>
        private static async Task<string[]> Ids(HttpClient client, string service, params string[] texts)
        {
            // Create answers give no id, so ids are looked up by exact text in GetSelectList.
            // Single fails if a text is absent or repeated, and ids come back in the order the
            // texts were given.
            var list = await Ok(client, service + "/GetSelectList");
            return texts.Select(t => (string)list.Single(i => (string)i["text"] == t)["value"]).ToArray();
        }

        private static async Task<string> Category(HttpClient client, string parentNo, string name, int sort = 0)
        {
            await Ok(client, "SceneCategory/Create", new { parentNo, categoryName = name, sort });
            return (await Ids(client, "SceneCategory", name))[0];
        }

        /// <summary>
        /// The method name is the assertion message, so a failure names the call that went through.
        /// </summary>
        private static async Task Refused(HttpClient client, string method, object body) =>
            Assert.False((await Call(client, method, body)).Value<bool>("success"), method);

        /// <summary>
        /// Builds a searchList body holding one condition on one field.
        /// </summary>
        private static object Search(string field, string words) => new { searchList = new[] { new { keyField = field, keyWords = words } } };

        /// <summary>The fields of each item joined by ":", the items by ",".</summary>
        private static string Join(IEnumerable<JToken> items, params string[] fields) =>
            string.Join(",", items.Select(i => string.Join(":", fields.Select(f => i[f]))));

        /// <summary>
        /// Sorts the returned strings so that lists whose order is not fixed can be compared.
        /// </summary>
        private static async Task<string> Sorted(HttpClient client, string method) =>
            string.Join(",", (await Ok(client, method)).Select(t => (string)t).OrderBy(t => t));

        [Fact]
        public async Task Scene_categories_form_a_tree_listed_by_sort()
        {
            var client = await _host.SignIn();
            var name = Unique("cat");
            // Parent number "0" makes a top-level category.
            var parent = await Category(client, "0", name, 1);
            var child = await Category(client, parent, name + "c", 5);
            // The child's parentNo is the parent id, and its categoryPath is "0," followed by the
            // parent and child ids.
            Assert.Equal($"{parent}:0,{parent},{child}", Join(new[] { await Ok(client, "SceneCategory/GetDtoByNo?no=" + child) }, "parentNo", "categoryPath"));

            // The renamed child gets sort 0 and the parent sort 9, so the parent ranks first.
            await Ok(client, "SceneCategory/Update", new { id = child, categoryName = name + "x", sort = 0 });
            await Ok(client, "SceneCategory/Update", new { id = parent, categoryName = name, sort = 9 });
            // the highest Sort comes first, whatever sorting is asked; the count covers every page
            var page = await Ok(client, "SceneCategory/GetAll", new { maxResultCount = 1, skipCount = 1, sorting = "id", keyWords = name, keyField = "categoryName" });
            // With the parent first, skipping one row leaves the renamed child alone on the page,
            // while totalCount still reports both matches.
            Assert.Equal($"2 {child}:{name}x", page["totalCount"] + " " + Join(page["items"], "id", "categoryName"));

            await Ok(client, "SceneCategory/Delete", new { id = child });
            // A second delete of the same category is refused.
            await Refused(client, "SceneCategory/Delete", new { id = child });
            // Creating under the deleted category is refused with a fixed error message, compared
            // exactly.
            Assert.Equal("未查询到父类别！", (string)(await Call(client, "SceneCategory/Create", new { parentNo = child, categoryName = name }))["error"]["message"]);
        }

        [Fact]
        public async Task Behavior_roles_are_reused_by_name_and_linked_once_per_category()
        {
            var client = await _host.SignIn();
            var name = Unique("role");
            var cats = new[] { await Category(client, "0", name + 1), await Category(client, "0", name + 2), await Category(client, "0", name + 3) };
            // The name is sent with spaces around it; the second create with the bare name reuses
            // the same role, as the single id from Ids below shows.
            await Ok(client, "BehaviorRole/Create", new { roleName = " " + name + " ", sceneCategory = cats[0] });
            await Ok(client, "BehaviorRole/Create", new { roleName = name, sceneCategory = cats[1] });
            // A second link to a category the role already has is refused, and so is an empty
            // name.
            await Refused(client, "BehaviorRole/Create", new { roleName = name, sceneCategory = cats[0] });
            await Refused(client, "BehaviorRole/Create", new { roleName = "", sceneCategory = cats[0] });

            // One row per role and category link, sorted by category so the indexes stay stable.
            async Task<JToken[]> Links() => (await Ok(client, "BehaviorRole/GetAll", Search("roleName", name)))["items"].OrderBy(l => (string)l["sceneCategory"]).ToArray();
            var links = await Links();
            var id = (await Ids(client, "BehaviorRole", name))[0];
            // Both links carry the same role id, so the padded and bare names resolved to one
            // role.
            Assert.Equal($"{id}:{cats[0]},{id}:{cats[1]}", Join(links, "id", "sceneCategory"));

            // The update picks one link by relateNo and moves it from the second category to the
            // third, leaving the first link as it was.
            await Ok(client, "BehaviorRole/Update", new { id, relateNo = (int)links[1]["relateNo"], roleName = name, sceneCategory = cats[2] });
            links = await Links();
            Assert.Equal($"{cats[0]},{cats[2]}", Join(links, "sceneCategory"));

            // the role goes with its last link only
            await Ok(client, $"BehaviorRole/DeleteRole?id={id}&relateNo={links[0]["relateNo"]}");
            // After one of the two links is removed, the role itself still reads back.
            Assert.Equal(name, (string)(await Ok(client, "BehaviorRole/GetDtoById?id=" + id))["roleName"]);
            await Ok(client, $"BehaviorRole/DeleteRole?id={id}&relateNo={links[1]["relateNo"]}");
            Assert.Empty(await Links());
            // After the last link goes, GetDtoById succeeds with a null result.
            Assert.Equal(JTokenType.Null, (await Ok(client, "BehaviorRole/GetDtoById?id=" + id)).Type);
        }

        private static async Task<string> Behavior(HttpClient client, string category, string name, string[] roles = null)
        {
            // Tags and keywords are split by full-width commas; a keyword may carry a :weight
            // suffix.
            await Ok(client, "Behavior/Create", new
            {
                behaviorName = name, sceneCategory = category, behaviorTag = "a，b", ruleKeyword = "fire:3，call",
                behaviorRoleNos = roles, knowledgeNos = new[] { "K1", "K2" }, environResourceNos = new[] { "E1" }
            });
            return (await Ids(client, "Behavior", name))[0];
        }

        [Fact]
        public async Task Behaviors_diff_their_links_and_parse_keywords()
        {
            var client = await _host.SignIn();
            var name = Unique("beh");
            var category = await Category(client, "0", name);
            // Creates three roles in the category, named with the endings 1, 2 and 3.
            foreach (var i in "123") await Ok(client, "BehaviorRole/Create", new { roleName = name + i, sceneCategory = category });
            var roles = await Ids(client, "BehaviorRole", name + 1, name + 2, name + 3);
            // roles[..2] links the first two roles.
            var id = await Behavior(client, category, name, roles[..2]);
            var dto = await Ok(client, "Behavior/GetDtoById?id=" + id);
            // The tags read back with an ASCII comma, and the keyword text parses to fire with
            // weight 3 and call with weight 0 where no weight was given.
            Assert.Equal("a,b fire:3,call:0", dto["behaviorTag"] + " " + Join(dto["keywords"], "keyword", "weight"));

            // Swaps role 1 for role 3, K1 for K3 and E1 for E2, and gives the keywords in a
            // bracketed form with ASCII commas.
            await Ok(client, "Behavior/Update", new
            {
                id, behaviorName = name, sceneCategory = category, behaviorTag = "", ruleKeyword = "[[fire:2,call:1]]",
                behaviorRoleNos = roles[1..], knowledgeNos = new[] { "K2", "K3" }, environResourceNos = new[] { "E2" }
            });
            Assert.Equal(string.Join(",", roles[1..]), await Sorted(client, "Behavior/GetRoleNos?no=" + id));
            Assert.Equal("K2,K3", await Sorted(client, "Behavior/GetKnowledgeNos?no=" + id));
            dto = await Ok(client, "Behavior/GetDtoByNo?no=" + id);
            // The bracketed form parses into the same keyword:weight pairs.
            Assert.Equal("fire:2,call:1 E2", Join(dto["keywords"], "keyword", "weight") + " " + string.Join(",", dto["environResourceNos"]));

            // The search by category finds only this behaviour.
            Assert.Equal(id, (string)(await Ok(client, "Behavior/GetAll", Search("sceneCategory", category)))["items"].Single()["id"]);
            // A 51-character name is refused.
            await Refused(client, "Behavior/Create", new { behaviorName = new string('n', 51), behaviorTag = "", ruleKeyword = "" });
        }

        [Fact]
        public async Task Scenes_keep_behaviours_resources_guides_and_variables_in_step()
        {
            var client = await _host.SignIn();
            var name = Unique("scene");
            var parent = await Category(client, "0", name);
            var category = await Category(client, parent, name + "c");
            var (b1, b2) = (await Behavior(client, category, name + "a"), await Behavior(client, category, name + "b"));
            foreach (var i in "12") await Ok(client, "Prompt/Create", new { name = name + i });
            var guides = await Ids(client, "Prompt", name + 1, name + 2);
            // guideNos is one comma-joined string, while environResourceNos is an array; the scene
            // gets one weighted behaviour and two variables.
            await Ok(client, "Scene/Create", new
            {
                name, sceneCategory = category, guideNos = string.Join(",", guides), environResourceNos = new[] { "E1", "E2" },
                sceneBehaviors = new[] { new { behaviorNo = b1, behaviorEvalType = 1, behaviorWeight = 2.5m } },
                variables = new[] { new { id = "v1", type = "int", value = "3" }, new { id = "v2", type = "str", value = "x" } }
            });
            // the category search takes in the categories below
            var id = (string)(await Ok(client, "Scene/GetAll", Search("sceneCategory", parent)))["items"].Single()["id"];
            // Variables read back in the order given, with id, type and value.
            Assert.Equal("v1:int:3,v2:str:x", Join(await Ok(client, "Scene/GetSceneVariable?no=" + id), "id", "type", "value"));
            // sceneCategoryName is the child category's name.
            Assert.Equal(name + "c", (string)(await Ok(client, "Scene/GetDtoById?id=" + id))["sceneCategoryName"]);

            // Replaces b1 with b2, keeps only the second guide, swaps E1 for E3 and sends no
            // variables; the name holds markup.
            await Ok(client, "Scene/Update", new
            {
                id, name = name + "<b>", sceneCategory = category, guideNos = guides[1], environResourceNos = new[] { "E2", "E3" },
                sceneBehaviors = new[] { new { behaviorNo = b2, behaviorEvalType = 0, behaviorWeight = 4m } }
            });
            // The new weight reads back as 4, with the behaviour's name joined in.
            Assert.Equal($"{b2}:4:{name}b", Join(await Ok(client, "Scene/GetSceneBehavior?no=" + id), "behaviorNo", "behaviorWeight", "behaviorName"));
            Assert.Equal("E2,E3", await Sorted(client, "Scene/GetSceneEnvironResourceNos?no=" + id));
            // GetSceneGuideByNo answers the remaining guide's id and name as a flat list of
            // strings.
            Assert.Equal($"{guides[1]},{name}2", await Sorted(client, "Scene/GetSceneGuideByNo?no=" + id));
            // Omitting variables on update clears them.
            Assert.Empty(await Ok(client, "Scene/GetSceneVariable?no=" + id));
            // The select markup HTML-encodes the name, so <b> appears as &lt;b&gt;.
            Assert.Contains($"<option value=\"{id}\">{name}&lt;b&gt;</option>", (string)await Ok(client, "Scene/GetSelectStr"));

            await Ok(client, "Scene/Delete", new { id });
            // A deleted scene reads back as a null result.
            Assert.Equal(JTokenType.Null, (await Ok(client, "Scene/GetDtoByNo?no=" + id)).Type);
        }

        [Fact]
        public async Task Scene_flows_copy_and_once_solidified_refuse_change()
        {
            var client = await _host.SignIn();
            var name = Unique("flow");
            await Ok(client, "SceneFlow/Create", new { flowName = name, contentInfo = "<a/>" });
            var id = (await Ids(client, "SceneFlow", name))[0];
            await Ok(client, "SceneFlow/Update", new { id, flowName = name, contentInfo = "<b/>" });

            // Solidify renames the flow, and sceneFlowState becomes 2.
            await Ok(client, "SceneFlow/Solidify", new { id, newName = name + "s" });
            Assert.Equal($"{name}s:2", Join(new[] { await Ok(client, "SceneFlow/GetDtoById?id=" + id) }, "flowName", "sceneFlowState"));
            // Once solidified, update, delete and a second solidify are all refused.
            foreach (var method in new[] { "Update", "Delete", "Solidify" }) await Refused(client, "SceneFlow/" + method, new { id, flowName = "x" });

            // The copy is found under the solidified name plus the suffix below; it keeps the
            // updated content and has state 1.
            await Ok(client, "SceneFlow/Copy", new { id });
            var copy = (await Ids(client, "SceneFlow", name + "s_副本"))[0];
            Assert.Equal("<b/>:1", Join(new[] { await Ok(client, "SceneFlow/GetDtoById?id=" + copy) }, "contentInfo", "sceneFlowState"));
            await Ok(client, "SceneFlow/Delete", new { id = copy });
            // Copying the copy once it is deleted is refused.
            await Refused(client, "SceneFlow/Copy", new { id = copy });
        }
    }
}
