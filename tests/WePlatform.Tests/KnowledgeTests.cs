/*
 * Runs the guide, knowledge, emergency plan and supply application services through the shared
 * host. Each test signs in as the default user and names its records with HostFixture.Unique, so
 * rows left by other tests or runs in the same database never match its searches. The helpers
 * cover the repeated round trips. ByName finds a created row by a name search. NewPlan creates a
 * plan node and recovers its id from the parent's child listing. Contents reads a plan's content
 * versions. Successful calls are checked through HostFixture.Ok, and refusals by reading a false
 * success flag from HostFixture.Call.
 */
using System;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using Xunit;

namespace WePlatform.Tests
{
    /// <summary>Guides, knowledge with plan links, emergency plans with their contents, supplies.</summary>
    [Collection("Host")]
    public class KnowledgeTests
    {
        /// <summary>
        /// Id that GetChildPlan must list at the top level ("#"); the plan tests hang their own
        /// nodes under it.
        /// </summary>
        private const string Root = "0090000000";
        private readonly HostFixture _host;

        /// <summary>
        /// xUnit passes in the one HostFixture shared by the Host collection, so every test here
        /// runs against the same host and database.
        /// </summary>
        public KnowledgeTests(HostFixture host)
        {
            _host = host;
        }

        /// <summary>The one row of a GetAll whose Name equals <paramref name="name"/>.</summary>
        private static async Task<JToken> ByName(HttpClient client, string service, string name)
        {
            // Filters the list on Name with the given words. Because names come from Unique,
            // Assert.Single fails the test if the search finds no row or more than one.
            var page = await HostFixture.Ok(client, service + "/GetAll",
                new { maxResultCount = 10, keyWords = name, keyField = "Name", expType = 1 });
            return Assert.Single(page["items"]);
        }

        private static async Task<string> NewPlan(HttpClient client, string parentNo, string name)
        {
            // Create returns no id, so the new node is found by listing the parent's children and
            // taking the one whose text equals the name; Single fails if two siblings share it.
            await HostFixture.Ok(client, "EmergencyPlan/Create", new { parentNo, name });
            var nodes = await HostFixture.Ok(client, "EmergencyPlan/GetChildPlan", new { id = parentNo });
            return (string)nodes.Single(n => (string)n["text"] == name)["id"];
        }

        /// <summary>
        /// The query object carries planNo and, in some tests, keyWords, isGlobal, skip and take.
        /// </summary>
        private static async Task<JToken> Contents(HttpClient client, object query) =>
            await HostFixture.Ok(client, "EmergencyPlan/GetPlanContent", query);

        [Fact]
        public async Task Guides_are_created_filtered_listed_updated_and_deleted()
        {
            var client = await _host.SignIn();
            string a = HostFixture.Unique("引导A"), b = HostFixture.Unique("引导B");
            await HostFixture.Ok(client, "Prompt/Create", new { name = a, description = "d", guideType = 1 });
            await HostFixture.Ok(client, "Prompt/Create", new { name = b, description = "d", guideType = 2 });

            var guideB = await ByName(client, "Prompt", b);
            // searchList combines two conditions. One is part of a's name with its first three
            // characters dropped; the other is GuideType equal to 1. Only a matches both, since b
            // was created with type 2.
            var bySearch = await HostFixture.Ok(client, "Prompt/GetAll", new
            {
                maxResultCount = 10,
                searchList = new object[] { new { keyWords = a.Substring(3), keyField = "Name" }, new { keyWords = "1", keyField = "GuideType", fieldType = 1, expType = 1 } }
            });
            Assert.Equal(a, (string)Assert.Single(bySearch["items"])["name"]);
            // Each select item pairs a guide's id as value with its name as text.
            var select = await HostFixture.Ok(client, "Prompt/GetSelectList");
            Assert.Contains(select, i => (string)i["value"] == (string)guideB["id"] && (string)i["text"] == b);

            // Changes b's guideType from 2 to 3, then reads it back by id.
            await HostFixture.Ok(client, "Prompt/Update", new { id = guideB["id"], name = b, description = "new", guideType = 3 });
            var read = await HostFixture.Ok(client, "Prompt/GetDtoById?id=" + guideB["id"]);
            Assert.Equal(3, (int)read["guideType"]);
            await HostFixture.Ok(client, "Prompt/Delete", new { id = guideB["id"] });
            // A second delete of the same id must be refused, which shows the first delete removed
            // the row.
            Assert.False((await HostFixture.Call(client, "Prompt/Delete", new { id = guideB["id"] })).Value<bool>("success"));
        }

        [Fact]
        public async Task Knowledge_plan_links_are_diffed_on_update_and_read_back()
        {
            var client = await _host.SignIn();
            var name = HostFixture.Unique("知识");
            // The empty entry in plans is expected to be dropped, leaving P1 and P2; order is not
            // kept, hence the OrderBy before comparing.
            await HostFixture.Ok(client, "Knowledge/Create", new { name, plans = new[] { "P1", "", "P2" } });
            var entry = await ByName(client, "Knowledge", name);
            Assert.Equal(new[] { "P1", "P2" }, entry["plans"].Values<string>().OrderBy(p => p));
            // GetSelectStr answers with HTML option markup as one string, so the check looks for
            // the name closed inside an option tag.
            Assert.Contains($">{name}</option>", (string)await HostFixture.Ok(client, "Knowledge/GetSelectStr"));

            // Against stored P1,P2, updating to P2,P3 must drop P1, keep P2 and add P3.
            await HostFixture.Ok(client, "Knowledge/Update", new { id = entry["id"], name, plans = new[] { "P2", "P3" } });
            var read = await HostFixture.Ok(client, "Knowledge/GetDtoById?id=" + entry["id"]);
            Assert.Equal(new[] { "P2", "P3" }, read["plans"].Values<string>().OrderBy(p => p));

            // Leaving plans out of the update clears every link; GetDtoByNo takes the same id
            // through its no parameter.
            await HostFixture.Ok(client, "Knowledge/Update", new { id = entry["id"], name });
            Assert.Empty((await HostFixture.Ok(client, "Knowledge/GetDtoByNo?no=" + entry["id"]))["plans"]);
        }

        [Fact]
        public async Task Plan_tree_grows_from_the_seeded_root_and_children_block_a_delete_but_versions_go_with_it()
        {
            var client = await _host.SignIn();
            // The id "#" asks for the top-level nodes.
            var top = await HostFixture.Ok(client, "EmergencyPlan/GetChildPlan", new { id = "#" });
            Assert.Contains(top, n => (string)n["id"] == Root);

            var parent = await NewPlan(client, Root, HostFixture.Unique("火灾"));
            var child = await NewPlan(client, parent, HostFixture.Unique("厂房"));
            // path lists the ids from the root down to the node, comma separated: Root, then
            // parent, then child.
            Assert.Equal($"{Root},{parent},{child}", (string)(await HostFixture.Ok(client, "EmergencyPlan/GetDtoById?id=" + child))["path"]);
            var level = await HostFixture.Ok(client, "EmergencyPlan/GetChildPlan", new { id = Root });
            // The parent's children flag turns true once it has a child.
            Assert.True((bool)level.Single(n => (string)n["id"] == parent)["children"]);

            // Creating under a parent number that does not exist is refused, and so is deleting a
            // node that still has a child.
            Assert.False((await HostFixture.Call(client, "EmergencyPlan/Create", new { parentNo = "nope", name = "x" })).Value<bool>("success"));
            Assert.False((await HostFixture.Call(client, "EmergencyPlan/Delete", new { id = parent })).Value<bool>("success"));
            Assert.Contains(await HostFixture.Ok(client, "EmergencyPlan/GetSelectList"), i => (string)i["value"] == parent);
            // The child is given a content version so that deleting it shows its contents go too:
            // afterwards the content query for its number is empty.
            await HostFixture.Ok(client, "EmergencyPlan/UpdatePlanContent", new { planNo = child, planContent = "c" });
            await HostFixture.Ok(client, "EmergencyPlan/Delete", new { id = child });
            Assert.Empty(await Contents(client, new { planNo = child }));
            // With its child gone, the parent can now be deleted.
            await HostFixture.Ok(client, "EmergencyPlan/Delete", new { id = parent });
            Assert.DoesNotContain(await HostFixture.Ok(client, "EmergencyPlan/GetChildPlan", new { id = Root }), n => (string)n["id"] == parent);
        }

        [Fact]
        public async Task Plan_content_versions_step_and_only_one_is_in_use()
        {
            var client = await _host.SignIn();
            var plan = await NewPlan(client, Root, HostFixture.Unique("版本"));
            // Three saves with bigVersion null, false, then true. The first two step the minor
            // part, giving 1.01 and 1.02, and true moves to the next major version, 2.00.
            foreach (var big in new bool?[] { null, false, true })
            {
                await HostFixture.Ok(client, "EmergencyPlan/UpdatePlanContent", new { planNo = plan, keyWord = "k", planContent = "c", bigVersion = big });
            }
            var rows = await Contents(client, new { planNo = plan });
            // Rows come back newest first, and only the newest version is in use after saving.
            Assert.Equal(new[] { "2.00", "1.02", "1.01" }, rows.Select(r => (string)r["version"]));
            Assert.Equal(new[] { true, false, false }, rows.Select(r => (bool)r["isUse"]));

            // rows[2] is the oldest version (1.01). After SetUse on it, it must be the single row
            // in use, so setting one clears the others.
            var oldest = (int)rows[2]["id"];
            await HostFixture.Ok(client, "EmergencyPlan/SetUse", new { id = oldest });
            rows = await Contents(client, new { planNo = plan });
            Assert.Equal(oldest, (int)rows.Single(r => (bool)r["isUse"])["id"]);

            // The version in use cannot be deleted, but one that is not in use can, leaving two of
            // the three.
            Assert.False((await HostFixture.Call(client, "EmergencyPlan/DeletePlanContent", new { id = oldest })).Value<bool>("success"));
            await HostFixture.Ok(client, "EmergencyPlan/DeletePlanContent", new { id = rows.First(r => !(bool)r["isUse"])["id"] });
            Assert.Equal(2, (await Contents(client, new { planNo = plan })).Count());
        }

        [Fact]
        public async Task Plan_content_keywords_match_at_list_boundaries_under_the_plan_path()
        {
            var client = await _host.SignIn();
            var parent = await NewPlan(client, Root, HostFixture.Unique("关键词"));
            var child = await NewPlan(client, parent, HostFixture.Unique("子"));
            // The parent's keywords are split by a full-width comma; the read-back below expects
            // it stored with an ASCII comma.
            await HostFixture.Ok(client, "EmergencyPlan/UpdatePlanContent", new { planNo = parent, keyWord = "flood，fire", planContent = "a" });
            // The child's list holds fire only inside longer words (wildfire, fires), so a plain
            // fire search must not match it.
            await HostFixture.Ok(client, "EmergencyPlan/UpdatePlanContent", new { planNo = child, keyWord = "wildfire,fires,smoke", planContent = "b" });

            // Without keywords a plan's query covers contents under its path: the parent sees its
            // own row and the child's, the child only its own.
            Assert.Equal(2, (await Contents(client, new { planNo = parent })).Count());
            Assert.Single(await Contents(client, new { planNo = child }));
            // The search word is trimmed of spaces and matches the parent's entry fire, but not
            // the child's wildfire or fires.
            var fire = Assert.Single(await Contents(client, new { planNo = parent, keyWords = new[] { " fire " } }));
            Assert.Equal("flood,fire", (string)fire["keyWord"]);
            // Several words must all match one row; neither row holds both fire and smoke as
            // entries.
            Assert.Empty(await Contents(client, new { planNo = parent, keyWords = new[] { "fire", "smoke" } }));
            // With isGlobal set, the same fire search returns both rows, so that flag changes
            // which rows the keyword filter admits.
            Assert.Equal(2, (await Contents(client, new { planNo = parent, keyWords = new[] { "fire" }, isGlobal = true })).Count());
            // Skipping one of the two rows under the parent leaves one.
            Assert.Single(await Contents(client, new { planNo = parent, skip = 1, take = 5 }));
        }

        [Fact]
        public async Task Supplies_keep_a_decimal_quantity_through_create_update_and_list()
        {
            var client = await _host.SignIn();
            var name = HostFixture.Unique("沙袋");
            // Quantity is sent with three decimal places, and the second supply has no type, so
            // type is optional on create.
            await HostFixture.Ok(client, "Supply/Create", new { name, type = 1, quantity = 12.345m });
            await HostFixture.Ok(client, "Supply/Create", new { name = HostFixture.Unique("水泵"), quantity = 3m });
            var supply = await ByName(client, "Supply", name);
            // The option markup carries the supply id as its value.
            Assert.Contains($"<option value=\"{supply["id"]}\">{name}</option>", (string)await HostFixture.Ok(client, "Supply/GetSelectStr"));
            // 12.345 must come back unrounded.
            Assert.Equal(12.345m, (decimal)supply["quantity"]);

            // Updating to 0.5 must read back exactly.
            await HostFixture.Ok(client, "Supply/Update", new { id = supply["id"], name, quantity = 0.5m });
            Assert.Equal(0.5m, (decimal)(await HostFixture.Ok(client, "Supply/GetDtoById?id=" + supply["id"]))["quantity"]);
            await HostFixture.Ok(client, "Supply/Delete", new { id = supply["id"] });
            // After the delete, a search by the supply's name counts zero rows.
            Assert.Equal(0, (int)(await HostFixture.Ok(client, "Supply/GetAll", new { maxResultCount = 10, keyWords = name, keyField = "Name" }))["totalCount"]);
        }
    }
}
