// Stand-in for the drill engine's shared library (WeEngine), written from its callers.
using System.Collections.Generic;

namespace WeEngine.ComponentInfo
{
    /// <summary>
    /// An engine component used by a package, with the variables it outputs.
    /// </summary>
    public class EngineComponent
    {
        public string Id { get; set; }

        public string Name { get; set; }

        public List<ComponentVariable> Variables { get; set; }
    }

    /// <summary>
    /// One output variable of an engine component.
    /// </summary>
    public class ComponentVariable
    {
        public string Id { get; set; }

        public string Name { get; set; }

        public string Type { get; set; }

        public string Value { get; set; }
    }
}
