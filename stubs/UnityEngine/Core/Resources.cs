// Stand-in for Unity's Resources (UnityEngine): <output>/Resources/<path>.<ext> as TextAsset, blank Sprite, JSON ScriptableObject,
// or, for a .prefab (its content is not read), a placeholder prefab: an asset GameObject named after the file with a SpriteRenderer holding a blank Sprite.
using System;
using System.IO;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
    public static class Resources
    {
        static readonly string[] Texts = { ".xml", ".txt", ".json" };

        public static Object Load(string path) { return Load(path, typeof(Object)); }
        public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }

        /// <summary>
        /// Every call reads the files again and returns a new object, unlike Unity, which gives
        /// back the same loaded asset when one path is loaded twice.
        /// </summary>
        public static Object Load(string path, Type systemTypeInstance)
        {
            Type type = systemTypeInstance;
            string file = Path.Combine(AppContext.BaseDirectory, "Resources", path);
            string name = Path.GetFileName(path);
            foreach (string ext in Texts)
            {
                if (!File.Exists(file + ext)) continue;
                string text = File.ReadAllText(file + ext);
                if (ext == ".json" && typeof(ScriptableObject).IsAssignableFrom(type))
                {
                    using (JsonDocument doc = JsonDocument.Parse(text))
                    {
                        Object so = (Object)FromJson(doc.RootElement, type);
                        so.name = name;
                        return so;
                    }
                }
                if (type.IsAssignableFrom(typeof(TextAsset))) return new TextAsset(text) { name = name };
            }
            if (File.Exists(file + ".png") && type.IsAssignableFrom(typeof(Sprite)))
            {
                Sprite s = Sprite.Create(null, new Rect(0f, 0f, 1f, 1f), Vector2.zero);
                s.name = name;
                return s;
            }
            if (File.Exists(file + ".prefab") && type.IsAssignableFrom(typeof(GameObject)))
            {
                GameObject go = new GameObject(name) { m_IsPrefab = true };
                Sprite s = Sprite.Create(null, new Rect(0f, 0f, 1f, 1f), Vector2.zero);
                s.name = name;
                go.AddComponent<SpriteRenderer>().sprite = s;
                return go;
            }
            return null;
        }

        // Fields by name: strings, and ScriptableObject-typed values become new instances filled the same way.
        static object FromJson(JsonElement e, Type t)
        {
            if (t == typeof(string)) return e.GetString();
            object o = Activator.CreateInstance(t, true);
            foreach (JsonProperty p in e.EnumerateObject())
            {
                FieldInfo f = Engine.FindField(t, p.Name);
                if (f != null) f.SetValue(o, FromJson(p.Value, f.FieldType));
            }
            if (o is ScriptableObject so) so.Created();
            return o;
        }
    }
}
