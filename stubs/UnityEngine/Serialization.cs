// Stand-in for Unity's serializer (the engine does not run here): Instantiate's deep copy of a
// hierarchy (references inside the copy remapped to the copies) and the filling of serialized
// fields a saved scene or prefab would give (empty arrays/lists, [Serializable] objects, blank
// objects for unset references to engine objects).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public static partial class Engine
    {
        const int MaxFillDepth = 3;
        const int MaxValueDepth = 8;
        static readonly Assembly engineAssembly = typeof(Object).Assembly;
        static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();

        // ---- Instantiate ----

        internal static Object Instantiate(Object original, Vector3? position, Quaternion? rotation)
        {
            if (Object.IsNull(original))
                throw new ArgumentException("The Object you want to instantiate is null.");
            if (original is GameObject go)
                return CloneHierarchy(go, position, rotation, null);
            if (original is Component c)
                return CloneHierarchy(c.m_gameObject, position, rotation, c);
            Object copy = original.CloneAsset();
            copy.name = original.name + "(Clone)";
            return copy;
        }

        static Object CloneHierarchy(GameObject source, Vector3? position, Quaternion? rotation, Component wanted)
        {
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            var pairs = new List<KeyValuePair<Component, Component>>();
            GameObject copy = CopyObjects(source, map, pairs);
            copy.name = source.name + "(Clone)";
            foreach (var p in pairs)
                CopyFields(p.Key, p.Value, map, 0);

            if (position.HasValue)
            {
                copy.m_transform.position = position.Value;
                copy.m_transform.rotation = rotation.Value;
            }

            if (!copy.isTemplate)
            {
                // A copy made while a scene is built wakes with that scene.
                foreach (GameObject g in copy.m_transform.Walk(false))
                    foreach (Component c in g.components.ToArray())
                        if (c is Behaviour b)
                            Activate(b);
            }
            return wanted != null ? (Object)map[wanted] : copy;
        }

        static GameObject CopyObjects(GameObject source, Dictionary<object, object> map, List<KeyValuePair<Component, Component>> pairs)
        {
            var copy = new GameObject(source.name);
            copy.layer = source.layer;
            copy.m_activeSelf = source.m_activeSelf;
            copy.hideFlags = source.hideFlags;
            map[source] = copy;
            map[source.m_transform] = copy.m_transform;
            pairs.Add(new KeyValuePair<Component, Component>(source.m_transform, copy.m_transform));
            foreach (Component c in source.components)
            {
                if (c is Transform || c.destroyed)
                    continue;
                Component cc = AddComponent(copy, c.GetType(), false);
                map[c] = cc;
                pairs.Add(new KeyValuePair<Component, Component>(c, cc));
            }
            foreach (Transform child in source.m_transform.children)
            {
                if (child.m_gameObject.destroyed)
                    continue;
                GameObject cc = CopyObjects(child.m_gameObject, map, pairs);
                cc.m_transform.m_parent = copy.m_transform;
                copy.m_transform.children.Add(cc.m_transform);
            }
            return copy;
        }

        // The fields Unity would carry over: for engine types every field not marked
        // [NonSerialized]; for the game's types the serialized ones.
        static FieldInfo[] CopiedFields(Type type)
        {
            lock (fieldCache)
            {
                if (fieldCache.TryGetValue(type, out var found))
                    return found;
                var list = new List<FieldInfo>();
                for (Type t = type; t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (NotSerialized(f) || f.IsInitOnly && t.Assembly != engineAssembly)
                            continue;
                        if (t.Assembly == engineAssembly ? !f.IsInitOnly : IsSerialized(f))
                            list.Add(f);
                    }
                found = list.ToArray();
                fieldCache[type] = found;
                return found;
            }
        }

        static bool IsSerialized(FieldInfo f) =>
            !f.IsStatic && !f.IsInitOnly && !f.IsLiteral && !NotSerialized(f)
            && (f.IsPublic || f.IsDefined(typeof(SerializeField), true))
            && IsSerializableType(f.FieldType);

#pragma warning disable SYSLIB0050
        static bool NotSerialized(FieldInfo f) => f.IsNotSerialized;
#pragma warning restore SYSLIB0050

        static bool IsSerializableType(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t))
                return true;
            if (t.IsArray)
                return t.GetArrayRank() == 1 && IsElementType(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
                return IsElementType(t.GetGenericArguments()[0]);
            if (t.IsValueType)
                return t.Namespace == "UnityEngine" || t.IsDefined(typeof(SerializableAttribute), false);
            return IsSerializableClass(t);
        }

        // A struct of the game's that Unity stores field by field.
        static bool IsSerializableStruct(Type t) =>
            t.IsValueType && !t.IsPrimitive && !t.IsEnum && t.Assembly != engineAssembly
            && t.IsDefined(typeof(SerializableAttribute), false);

        static bool IsElementType(Type t) =>
            !t.IsArray && !(t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) && IsSerializableType(t);

        // A plain class Unity stores by value: [Serializable], not abstract, not a framework type.
        static bool IsSerializableClass(Type t) =>
            t.IsClass && !t.IsAbstract && !typeof(Delegate).IsAssignableFrom(t) && !typeof(Object).IsAssignableFrom(t)
            && t.IsDefined(typeof(SerializableAttribute), false)
            && (t.Namespace == null || !t.Namespace.StartsWith("System"))
            && !t.IsGenericTypeDefinition;

        static void CopyFields(object src, object dst, Dictionary<object, object> map, int depth)
        {
            foreach (FieldInfo f in CopiedFields(src.GetType()))
                f.SetValue(dst, CloneValue(f.GetValue(src), map, depth));
        }

        static object CloneValue(object v, Dictionary<object, object> map, int depth)
        {
            switch (v)
            {
                case null:
                    return null;
                case string _:
                    return v;
                case Object o:
                    return map.TryGetValue(o, out object m) ? m : o;
                case Events.UnityEventBase e:
                    // Listeners added at run time are not part of the copy.
                    return Activator.CreateInstance(e.GetType(), true);
            }
            Type t = v.GetType();
            if (IsSerializableStruct(t) && depth <= MaxValueDepth)
            {
                // v is a boxed copy of its own: its references are pointed at the copies in place.
                CopyFields(v, v, map, depth + 1);
                return v;
            }
            if (t.IsValueType || depth > MaxValueDepth)
                return v;
            if (v is Array a)
            {
                Array copy = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++)
                    copy.SetValue(CloneValue(a.GetValue(i), map, depth + 1), i);
                return copy;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var copy = (IList)Activator.CreateInstance(t);
                foreach (object item in (IList)v)
                    copy.Add(CloneValue(item, map, depth + 1));
                return copy;
            }
            if (v is IDictionary d && t.GetConstructor(Type.EmptyTypes) != null)
            {
                var copy = (IDictionary)Activator.CreateInstance(t);
                foreach (DictionaryEntry entry in d)
                    copy[entry.Key] = CloneValue(entry.Value, map, depth + 1);
                return copy;
            }
            if (IsSerializableClass(t))
            {
                if (map.TryGetValue(v, out object done))
                    return done;
                object copy = NewInstance(t);
                map[v] = copy;
                CopyFields(v, copy, map, depth + 1);
                return copy;
            }
            return v;
        }

        static object NewInstance(Type t)
        {
            try
            {
                return Activator.CreateInstance(t, true);
            }
            catch (MissingMethodException)
            {
                return RuntimeHelpers.GetUninitializedObject(t);
            }
        }

        // ---- filling serialized fields ----

        // Fills every game component of the hierarchy as a saved scene or prefab would have it.
        internal static void FillHierarchy(GameObject root)
        {
            foreach (GameObject go in new List<GameObject>(root.m_transform.Walk(true)))
                FillObject(go, 0);
        }

        static void FillObject(GameObject go, int depth)
        {
            foreach (Component c in go.components.ToArray())
                if (c.GetType().Assembly != engineAssembly)
                    FillFields(c, go, depth, 0, true);
        }

        // Run-time AddComponent: only the serializer's defaults (no blank objects).
        static void FillDefaults(Component c)
        {
            if (c.GetType().Assembly != engineAssembly)
                FillFields(c, c.m_gameObject, MaxFillDepth, 0, false);
        }

        static void FillFields(object target, GameObject owner, int depth, int valueDepth, bool makeObjects)
        {
            if (valueDepth > MaxValueDepth)
                return;
            foreach (FieldInfo f in CopiedFields(target.GetType()))
            {
                if (f.DeclaringType.Assembly == engineAssembly || LeaveAsIs.Contains(f.DeclaringType.Name + "." + f.Name))
                    continue;
                object v = f.GetValue(target);
                Type t = f.FieldType;
                if (v == null || v is Object uo && uo.destroyed)
                {
                    v = DefaultValue(t, f.Name, owner, depth, valueDepth, makeObjects);
                    if (v != null)
                        f.SetValue(target, v);
                }
                else if (IsSerializableClass(v.GetType()))
                    FillFields(v, owner, depth, valueDepth + 1, makeObjects);
                else if (IsSerializableStruct(t))
                {
                    FillFields(v, owner, depth, valueDepth + 1, makeObjects);
                    f.SetValue(target, v);
                }
                else if (v is IList list)
                {
                    Type et = t.IsArray ? t.GetElementType() : t.IsGenericType ? t.GetGenericArguments()[0] : null;
                    if (et == null || !IsSerializableClass(et))
                        continue;
                    for (int i = 0; i < list.Count; i++)
                    {
                        if (list[i] == null)
                            list[i] = NewInstance(et);
                        FillFields(list[i], owner, depth, valueDepth + 1, makeObjects);
                    }
                }
            }
        }

        static object DefaultValue(Type t, string fieldName, GameObject owner, int depth, int valueDepth, bool makeObjects)
        {
            if (t == typeof(string))
                return "";
            if (t.IsArray)
                return Array.CreateInstance(t.GetElementType(), 0);
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
                return Activator.CreateInstance(t);
            if (IsSerializableClass(t))
            {
                object o = NewInstance(t);
                FillFields(o, owner, depth, valueDepth + 1, makeObjects);
                return o;
            }
            if (typeof(Events.UnityEventBase).IsAssignableFrom(t) && !t.IsAbstract)
                return Activator.CreateInstance(t, true);
            if (!makeObjects || t.IsAbstract || !typeof(Object).IsAssignableFrom(t))
                return null;
            // Unlike Unity, where a reference nobody assigned in a saved scene or prefab stays
            // null, a new child object named after the field is parented under the owner here. For
            // a component type, the child is given that component and filled in turn. Past
            // MaxFillDepth levels the field stays null.
            if (t == typeof(GameObject) || typeof(Component).IsAssignableFrom(t))
            {
                if (depth >= MaxFillDepth)
                    return null;
                var child = new GameObject(fieldName);
                child.m_transform.SetParent(owner.m_transform, false);
                if (t == typeof(GameObject))
                    return child;
                Component c = AddComponent(child, t, false);
                FillObject(child, depth + 1);
                return c;
            }
            if (typeof(ScriptableObject).IsAssignableFrom(t) || t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) == null)
                return null;
            // Other engine object types with a parameterless constructor get a blank instance
            // named after the field, where Unity would leave the reference null.
            var placeholder = (Object)Activator.CreateInstance(t, true);
            placeholder.name = fieldName;
            return placeholder;
        }
    }
}
