// Stand-in for Unity's Instantiate (UnityEngine): copies a hierarchy as Unity's serializer does, remapping inner references.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    internal static partial class Engine
    {
        static readonly Dictionary<Type, List<KeyValuePair<FieldInfo, bool>>> fields = new Dictionary<Type, List<KeyValuePair<FieldInfo, bool>>>();

        // mode: 0 = at the original's place, 1 = local values under parent, 2 = world values kept under
        // parent, 3 = at position/rotation under parent.
        internal static Object Instantiate(Object original, Transform parent, int mode, Vector3 position, Quaternion rotation)
        {
            if (!original) throw new ArgumentException("The Object you want to instantiate is null.");
            Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            if (source == null)
            {
                Object copy = (Object)Activator.CreateInstance(original.GetType(), true);
                map[original] = copy;
                CopyFields(original, copy, map);
                copy.name = original.name + "(Clone)";
                if (copy is ScriptableObject so) so.Created();
                return copy;
            }
            List<Component> created = new List<Component>();
            GameObject root = CloneTree(source, map, created);
            foreach (KeyValuePair<object, object> pair in new List<KeyValuePair<object, object>>(map))
                CopyFields(pair.Key, pair.Value, map);
            root.name = source.name + "(Clone)";
            Transform rt = root.transform, st = source.transform;
            if (mode == 0 || mode == 2) { rt.localPosition = st.position; rt.localRotation = st.rotation; }
            if (mode == 3) { rt.localPosition = position; rt.localRotation = rotation; }
            if (parent != null)
            {
                rt.m_Parent = parent;
                parent.m_Children.Add(rt);
                if (mode != 1) { rt.position = mode == 3 ? position : st.position; rt.rotation = mode == 3 ? rotation : st.rotation; }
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
        static List<KeyValuePair<FieldInfo, bool>> FieldsOf(Type type)
        {
            List<KeyValuePair<FieldInfo, bool>> list;
            if (fields.TryGetValue(type, out list)) return list;
            list = new List<KeyValuePair<FieldInfo, bool>>();
            for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
            {
                bool engine = t.Assembly == engineAssembly;
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsNotSerialized) continue;
                    if (!engine && (f.IsInitOnly || !(f.IsPublic || f.IsDefined(typeof(SerializeField), false)) || !Serializable(f.FieldType)))
                        continue;
                    list.Add(new KeyValuePair<FieldInfo, bool>(f, engine));
                }
            }
            fields[type] = list;
            return list;
        }

        static bool Serializable(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t) || t.IsValueType && t.Assembly == engineAssembly)
                return true;
            if (t.IsArray) return t.GetArrayRank() == 1 && !t.GetElementType().IsArray && Serializable(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
                return Serializable(t.GetGenericArguments()[0]) && !t.GetGenericArguments()[0].IsArray;
            return t.IsDefined(typeof(SerializableAttribute), false) && !t.IsAbstract && !typeof(Delegate).IsAssignableFrom(t)
                && t.Assembly != typeof(object).Assembly;
        }

        static void CopyFields(object src, object dst, Dictionary<object, object> map)
        {
            foreach (KeyValuePair<FieldInfo, bool> f in FieldsOf(src.GetType()))
                f.Key.SetValue(dst, CopyValue(f.Key.GetValue(src), map));
        }

        static object CopyValue(object v, Dictionary<object, object> map)
        {
            if (v == null) return null;
            object mapped;
            if (v is Object) return map.TryGetValue(v, out mapped) ? mapped : v;
            Type t = v.GetType();
            if (t.IsPrimitive || t.IsEnum || v is string || v is Delegate || t.IsValueType && t.Assembly == engineAssembly) return v;
            if (v is Array a)
            {
                if (t.GetArrayRank() != 1) return a.Clone();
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
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(Dictionary<,>))
            {
                IDictionary d = (IDictionary)Activator.CreateInstance(t);
                foreach (DictionaryEntry e in (IDictionary)v) d[CopyValue(e.Key, map)] = CopyValue(e.Value, map);
                return d;
            }
            if (t.Assembly == typeof(object).Assembly) return v;
            object copy = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                ? Activator.CreateInstance(t, true) : RuntimeHelpers.GetUninitializedObject(t);
            CopyFields(v, copy, map);
            return copy;
        }
    }
}
