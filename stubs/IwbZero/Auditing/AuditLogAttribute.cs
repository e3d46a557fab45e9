// Stand-in for the maker's framework (IwbZero), written from its callers: names a service or method in the audit log.
using System;

namespace IwbZero.Auditing
{
    /// <summary>[AuditLog("name")], [AuditLog("name", "")] or [AuditLog(resName: "key")]: a display name and/or a resource key.</summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Method, Inherited = true)]
    public class AuditLogAttribute : Attribute
    {
        public AuditLogAttribute(string name = null, string resName = null)
        {
            Name = name;
            ResName = resName;
        }

        public string Name { get; }

        public string ResName { get; }
    }
}
