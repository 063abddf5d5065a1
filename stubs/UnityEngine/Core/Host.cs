// Host-side control of the Unity stand-in (no Unity counterpart): scenes, frames, prefabs, serialized fields, input, data path.
using System;
using System.Reflection;

namespace UnityEngine
{
    public static class Host
    {
        public static void Frame(int n = 1) { for (int i = 0; i < n; i++) Engine.Frame(); }

        public static void AddScene(string name, Action build) { Engine.AddScene(name, build); }

        // Loads the scene now (the first scene, as the player does at start).
        public static void LoadScene(string name) { if (Engine.HasScene(name)) Engine.LoadScene(name); }

        public static void Reset() { Engine.Reset(); }

        // Sets a field by name, searching the base classes, any visibility (what Unity's scene loader does).
        public static void SetField(object target, string name, object value)
        {
            FieldInfo f = Engine.FindField(target.GetType(), name);
            if (f == null) throw new ArgumentException(target.GetType().Name + " has no field " + name);
            f.SetValue(target, value);
        }

        // A GameObject that is an asset, as a prefab: it and everything under it get no messages, are not
        // found, survive scene loads; Instantiate of it gives a scene object.
        public static GameObject Prefab(string name)
        {
            GameObject go = new GameObject(name);
            go.m_IsPrefab = true;
            return go;
        }

        public static void SetPersistentDataPath(string path) { Application.SetPersistentDataPath(path); }

        public static void SetAxis(string name, float value) { Input.axes[name] = value; }
        public static void Press(string button) { Input.Press(button); }
        public static void Press(KeyCode key) { Input.Press(key); }
        public static void Release(string button) { Input.Release(button); }
        public static void Release(KeyCode key) { Input.Release(key); }
    }
}
