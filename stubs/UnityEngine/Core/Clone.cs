// Stand-in for Unity's Instantiate (UnityEngine): copies a hierarchy as Unity's serializer does, remapping inner references (also in structs).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static partial class Engine
    {
        static readonly Dictionary<Type, List<FieldInfo>> fields = new Dictionary<Type, List<FieldInfo>>();

        // mode: 0 = at the original's place, 1 = local values under parent, 3 = at position/rotation.
        internal static Object Instantiate(Object original, Transform parent, int mode, Vector3 position, Quaternion rotation)
        {
            if (!original) throw new ArgumentException("The Object you want to instantiate is null.");
            Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            GameObject source = original as GameObject ?? ((Component)original).gameObject;
            List<Component> created = new List<Component>();
            GameObject root = CloneTree(source, map, created);
            foreach (KeyValuePair<object, object> pair in new List<KeyValuePair<object, object>>(map))
                CopyFields(pair.Key, pair.Value, map);
            root.name = source.name + "(Clone)";
            Transform rt = root.transform, st = source.transform;
            if (mode == 0) { rt.localPosition = st.position; rt.localRotation = st.rotation; }
            if (mode == 3) { rt.localPosition = position; rt.localRotation = rotation; }
            if (parent != null)
            {
                rt.m_Parent = parent;
                parent.m_Children.Add(rt);
            }
            foreach (Component c in created) if (c.m_GameObject.IsLive) Activate(c);
            return map[original] as Object;
        }

        static GameObject CloneTree(GameObject src, Dictionary<object, object> map, List<Component> created)
        {
            GameObject go = new GameObject(src.transform.GetType(), src.name);
            map[src] = go;
            map[src.transform] = go.transform;
            created.Add(go.transform);
            foreach (Component c in src.m_Components)
            {
                if (c is Transform) continue;
                Component copy = (Component)Activator.CreateInstance(c.GetType(), true);
                go.Attach(copy);
                map[c] = copy;
                created.Add(copy);
            }
            foreach (Transform child in src.transform.m_Children)
            {
                GameObject cc = CloneTree(child.gameObject, map, created);
                cc.transform.m_Parent = go.transform;
                go.transform.m_Children.Add(cc.transform);
            }
            return go;
        }

        // The fields Unity would serialize: for engine types every field not [NonSerialized]; for others
        // public or [SerializeField] fields of serializable types, not [NonSerialized], not readonly.
        static List<FieldInfo> FieldsOf(Type type)
        {
            List<FieldInfo> list;
            if (fields.TryGetValue(type, out list)) return list;
            list = new List<FieldInfo>();
            for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
            {
                bool engine = t.Assembly == engineAssembly;
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsNotSerialized) continue;
                    if (!engine && (f.IsInitOnly || !(f.IsPublic || f.IsDefined(typeof(SerializeField), false)) || !Serializable(f.FieldType)))
                        continue;
                    list.Add(f);
                }
            }
            fields[type] = list;
            return list;
        }

        static bool Serializable(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t) || t.IsValueType && t.Assembly == engineAssembly)
                return true;
            if (t.IsArray) return Serializable(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Serializable(t.GetGenericArguments()[0]);
            return t.IsDefined(typeof(SerializableAttribute), false) && !t.IsAbstract;
        }

        static void CopyFields(object src, object dst, Dictionary<object, object> map)
        {
            foreach (FieldInfo f in FieldsOf(src.GetType()))
                f.SetValue(dst, CopyValue(f.GetValue(src), map));
        }

        static object CopyValue(object v, Dictionary<object, object> map)
        {
            if (v == null) return null;
            object mapped;
            if (v is Object) return map.TryGetValue(v, out mapped) ? mapped : v;
            Type t = v.GetType();
            if (t.IsPrimitive || t.IsEnum || v is string || v is Delegate) return v;
            if (v is Array a)
            {
                Array n = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) n.SetValue(CopyValue(a.GetValue(i), map), i);
                return n;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList l = (IList)Activator.CreateInstance(t);
                foreach (object x in (IList)v) l.Add(CopyValue(x, map));
                return l;
            }
            object copy = Activator.CreateInstance(t, true);
            CopyFields(v, copy, map);
            return copy;
        }
    }
}
