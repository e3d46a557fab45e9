// Stand-in for the drill engine's shared library (WeEngine), written from its callers.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.Xml.Linq;
using WeEngine.CommonDto.WeInfo;
using WeEngine.ComponentInfo;

namespace WeEngine.ModelInfo
{
    /// <summary>
    /// A whole package: rounds, blocks, scene flows, flow nodes, scenes and behaviours, with the
    /// components, guides, environment resources and roles it uses. Package2Xml splits it into the
    /// XML parts that are stored, and BuildPackageModelByXml puts it back together. In the parts,
    /// a generated Key and ParentKey tie each item to its parent.
    /// </summary>
    public class PackageModel : NodeModel
    {
        public List<RoundModel> Children { get; set; }

        public List<EngineComponent> Components { get; set; }

        public List<GuideModel> Guides { get; set; }

        public List<EnvironResourceModel> EnvironResources { get; set; }

        public List<RoleModel> AllRoles { get; set; }

        [IgnoreDataMember]
        public List<SceneFlowModel> AllSceneFlowModels => (Children ?? new List<RoundModel>())
            .SelectMany(r => r.Children ?? new List<BlockModel>())
            .SelectMany(b => b.Children ?? new List<SceneFlowModel>())
            .ToList();

        [IgnoreDataMember]
        public List<SceneModel> AllSceneModels => AllSceneFlowModels
            .SelectMany(f => f.Children ?? new List<FlowModel>())
            .SelectMany(ScenesOf)
            .ToList();

        [IgnoreDataMember]
        public List<BehaviorModel> AllBehaviorModels => AllSceneModels
            .SelectMany(s => s.Children ?? new List<BehaviorModel>())
            .ToList();

        public WePackageXmlDto Package2Xml()
        {
            var key = 0;
            var flows = new XElement("SceneFlows");
            var scenes = new XElement("Scenes");
            var behaviors = new XElement("Behaviors");
            var package = ToXml("Package", this);
            foreach (var round in Children ?? new List<RoundModel>())
            {
                var roundXml = ToXml("Round", round);
                package.Add(roundXml);
                foreach (var block in round.Children ?? new List<BlockModel>())
                {
                    var blockKey = ++key;
                    roundXml.Add(ToXml("Block", block, blockKey));
                    foreach (var flow in block.Children ?? new List<SceneFlowModel>())
                    {
                        var flowXml = ToXml("SceneFlow", flow, null, blockKey);
                        flowXml.Add((flow.Children ?? new List<FlowModel>()).Select(FlowXml));
                        flows.Add(flowXml);
                    }
                }
            }

            XElement FlowXml(FlowModel node)
            {
                var nodeKey = ++key;
                var nodeXml = ToXml("Flow", node, nodeKey);
                foreach (var scene in node.SceneInfos ?? new List<SceneModel>())
                {
                    var sceneKey = ++key;
                    scenes.Add(ToXml("Scene", scene, sceneKey, nodeKey));
                    behaviors.Add((scene.Children ?? new List<BehaviorModel>()).Select(b => ToXml("Behavior", b, null, sceneKey)));
                }
                nodeXml.Add((node.Children ?? new List<FlowModel>()).Select(FlowXml));
                return nodeXml;
            }

            var components = new XElement("Components", (Components ?? new List<EngineComponent>()).Select(c =>
            {
                var componentXml = ToXml("Component", c);
                componentXml.Add((c.Variables ?? new List<ComponentVariable>()).Select(v => ToXml("Variable", v)));
                return componentXml;
            }));

            return new WePackageXmlDto
            {
                PackageXml = package.ToString(),
                FlowXml = flows.ToString(),
                SceneXml = scenes.ToString(),
                BehaviorXml = behaviors.ToString(),
                GuideXml = ListXml("Guides", "Guide", Guides),
                EnvironResourceXml = ListXml("EnvironResources", "EnvironResource", EnvironResources),
                ComponentXml = components.ToString(),
                AllRoles = ListXml("Roles", "Role", AllRoles)
            };
        }

        public PackageModel BuildPackageModelByXml(WePackageXmlDto dto)
        {
            var package = Parse(dto.PackageXml);
            if (package != null)
            {
                ReadInto(package, this);
            }
            var blocks = new Dictionary<string, BlockModel>();
            Children = (package?.Elements("Round") ?? Enumerable.Empty<XElement>()).Select(r =>
            {
                var round = FromXml<RoundModel>(r);
                round.Children = r.Elements("Block").Select(b =>
                {
                    var block = FromXml<BlockModel>(b);
                    block.Children = new List<SceneFlowModel>();
                    blocks[(string)b.Attribute("Key")] = block;
                    return block;
                }).ToList();
                return round;
            }).ToList();

            var scenes = Items(dto.SceneXml).ToLookup(e => (string)e.Attribute("ParentKey"));
            var behaviors = Items(dto.BehaviorXml).ToLookup(e => (string)e.Attribute("ParentKey"));

            FlowModel ReadFlow(XElement e)
            {
                var node = FromXml<FlowModel>(e);
                node.SceneInfos = scenes[(string)e.Attribute("Key")].Select(s =>
                {
                    var scene = FromXml<SceneModel>(s);
                    scene.Children = behaviors[(string)s.Attribute("Key")].Select(FromXml<BehaviorModel>).ToList();
                    return scene;
                }).ToList();
                node.Children = e.Elements("Flow").Select(ReadFlow).ToList();
                return node;
            }

            foreach (var e in Items(dto.FlowXml))
            {
                var flow = FromXml<SceneFlowModel>(e);
                flow.Children = e.Elements("Flow").Select(ReadFlow).ToList();
                if (blocks.TryGetValue((string)e.Attribute("ParentKey") ?? "", out var block))
                {
                    block.Children.Add(flow);
                }
            }

            Components = Items(dto.ComponentXml).Select(c =>
            {
                var component = FromXml<EngineComponent>(c);
                component.Variables = c.Elements("Variable").Select(FromXml<ComponentVariable>).ToList();
                return component;
            }).ToList();
            Guides = Items(dto.GuideXml).Select(FromXml<GuideModel>).ToList();
            EnvironResources = Items(dto.EnvironResourceXml).Select(FromXml<EnvironResourceModel>).ToList();
            AllRoles = Items(dto.AllRoles).Select(FromXml<RoleModel>).ToList();
            return this;
        }

        private static IEnumerable<SceneModel> ScenesOf(FlowModel node)
        {
            return (node.SceneInfos ?? new List<SceneModel>())
                .Concat((node.Children ?? new List<FlowModel>()).SelectMany(ScenesOf));
        }

        private static XElement Parse(string xml)
        {
            return string.IsNullOrWhiteSpace(xml) ? null : XElement.Parse(xml);
        }

        private static IEnumerable<XElement> Items(string xml)
        {
            return Parse(xml)?.Elements() ?? Enumerable.Empty<XElement>();
        }

        private static string ListXml<T>(string listName, string itemName, List<T> items)
        {
            return new XElement(listName, (items ?? new List<T>()).Select(a => ToXml(itemName, a))).ToString();
        }

        /// <summary>
        /// Writes the settable simple properties of a model as attributes. A null value has no
        /// attribute, so it reads back as null.
        /// </summary>
        private static XElement ToXml(string name, object model, int? key = null, int? parentKey = null)
        {
            var e = new XElement(name);
            if (key != null)
            {
                e.SetAttributeValue("Key", key);
            }
            if (parentKey != null)
            {
                e.SetAttributeValue("ParentKey", parentKey);
            }
            foreach (var p in SimpleProperties(model.GetType()))
            {
                var value = p.GetValue(model);
                if (value != null)
                {
                    e.SetAttributeValue(p.Name, Convert.ToString(value, CultureInfo.InvariantCulture));
                }
            }
            return e;
        }

        private static T FromXml<T>(XElement e) where T : new()
        {
            return ReadInto(e, new T());
        }

        private static T ReadInto<T>(XElement e, T model)
        {
            foreach (var p in SimpleProperties(model.GetType()))
            {
                var attribute = e.Attribute(p.Name);
                if (attribute != null)
                {
                    var type = Nullable.GetUnderlyingType(p.PropertyType) ?? p.PropertyType;
                    p.SetValue(model, type.IsEnum
                        ? System.Enum.Parse(type, attribute.Value)
                        : Convert.ChangeType(attribute.Value, type, CultureInfo.InvariantCulture));
                }
            }
            return model;
        }

        private static IEnumerable<PropertyInfo> SimpleProperties(Type type)
        {
            return type.GetProperties(BindingFlags.Public | BindingFlags.Instance).Where(p =>
            {
                var t = Nullable.GetUnderlyingType(p.PropertyType) ?? p.PropertyType;
                return p.CanWrite && p.GetIndexParameters().Length == 0
                    && (t == typeof(string) || t == typeof(decimal) || t.IsPrimitive || t.IsEnum);
            });
        }
    }
}
