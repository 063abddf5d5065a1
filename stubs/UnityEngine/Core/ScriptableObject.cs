// Stand-in for Unity's ScriptableObject (UnityEngine): data objects; Awake and OnEnable on creation.
using System;

namespace UnityEngine
{
    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject { return (T)CreateInstance(typeof(T)); }
        public static ScriptableObject CreateInstance(Type type)
        {
            ScriptableObject so = (ScriptableObject)Activator.CreateInstance(type, true);
            so.Created();
            return so;
        }

        internal void Created()
        {
            Engine.Call(this, "Awake", null);
            Engine.Call(this, "OnEnable", null);
        }
    }
}
