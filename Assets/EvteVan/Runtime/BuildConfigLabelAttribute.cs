/*
 * Attaches a label string to a build step class; uses of it are compiled in only when UNITY_EDITOR
 * is defined.
 */
using System;
using System.Diagnostics;

namespace EvteVan.Runtime
{
    [AttributeUsage(AttributeTargets.Class)]
    [Conditional("UNITY_EDITOR")]
    public class BuildConfigLabelAttribute : Attribute
    {
        public string Label;

        public BuildConfigLabelAttribute(string label)
        {
            this.Label = label;
        }
    }
}
