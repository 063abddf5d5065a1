// Stand-in for Unity's ScriptableObject (UnityEngine): data objects; Awake and OnEnable on creation.
using System;

namespace UnityEngine
{
    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject
        {
            T so = (T)Activator.CreateInstance(typeof(T), true);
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
