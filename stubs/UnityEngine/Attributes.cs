// Stand-in for Unity's inspector attributes SerializeField and Tooltip (engine not available here).
using System;

namespace UnityEngine {
    // Marks a non-public field as saved with the object, so Instantiate copies it.
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class TooltipAttribute : Attribute {
        public readonly string tooltip;
        public TooltipAttribute(string tooltip) { this.tooltip = tooltip; }
    }
}
