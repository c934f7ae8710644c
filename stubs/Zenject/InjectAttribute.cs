// Stand-in for the Zenject asset: InjectAttribute (marks fields and properties the container fills).
using System;

namespace Zenject
{
    /// <summary>
    /// Marks a field or property (any visibility, also in base classes) that DiContainer.Inject fills;
    /// Id picks a binding made WithId.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public class InjectAttribute : Attribute
    {
        public object Id { get; set; }
    }
}
