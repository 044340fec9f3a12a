// Stands in for UnityEngine's inspector attributes (SerializeField, Header, Space, Range, HideInInspector, CreateAssetMenu).
using System;

namespace UnityEngine
{
    public sealed class SerializeField : Attribute { }
    public sealed class HideInInspector : Attribute { }
    /// <summary>
    /// Unity derives Header, Space and Range from PropertyAttribute; here they derive straight from
    /// Attribute.
    /// </summary>
    public sealed class HeaderAttribute : Attribute { public readonly string header; public HeaderAttribute(string header) { this.header = header; } }
    public sealed class SpaceAttribute : Attribute { public readonly float height; public SpaceAttribute(float height = 8) { this.height = height; } }
    public sealed class RangeAttribute : Attribute { public readonly float min, max; public RangeAttribute(float min, float max) { this.min = min; this.max = max; } }
    public sealed class CreateAssetMenuAttribute : Attribute
    {
        public string fileName { get; set; }
        public string menuName { get; set; }
        public int order { get; set; }
    }
}
