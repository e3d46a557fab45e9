// Stand-in for the maker's framework (IwbZero), written from its callers: marks a service contract as an API shown to outside callers.
using System;

namespace IwbZero.Extension
{
    [AttributeUsage(AttributeTargets.Interface | AttributeTargets.Class, Inherited = true)]
    public class ShowApiAttribute : Attribute
    {
    }
}
