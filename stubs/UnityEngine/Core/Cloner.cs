// Stand-in for Unity (engine core): Instantiate's deep clone of a GameObject hierarchy, references remapped into the clone.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    internal static class Cloner
    {
        const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        static readonly Dictionary<Type, FieldInfo[]> _fieldCache = new Dictionary<Type, FieldInfo[]>();

        public static Object Clone(Object original, Transform parent, bool worldSpace, Vector3? position, Quaternion? rotation)
        {
            if (!original)
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            if (source is null)
            {
                Object copy = original.ShallowCopy();
                copy.name = original.name + "(Clone)";
                if (copy is ScriptableObject so)
                {
                    so.AfterCreated();
                }
                return copy;
            }
            Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            List<(GameObject go, bool active)> gameObjects = new List<(GameObject, bool)>();
            List<(Component src, Component dst)> components = new List<(Component, Component)>();
            GameObject root = CreateTree(source, null, map, gameObjects, components);
            root.name = source.name + "(Clone)";

            foreach ((Component src, Component dst) in components)
            {
                CopyFields(src, dst, map, 0);
            }

            Transform t = root._transform;
            Transform srcT = source._transform;
            if (parent is object && !parent._destroyed)
            {
                t.SetParentRaw(parent);
                if (position.HasValue)
                {
                    t.position = position.Value;
                    t.rotation = rotation.Value;
                }
                else if (worldSpace)
                {
                    t.localScale = CoreMath.Div(srcT.lossyScale, parent.lossyScale);
                    t.rotation = srcT.rotation;
                    t.position = srcT.position;
                }
            }
            else if (position.HasValue)
            {
                t._localPosition = position.Value;
                t._localRotation = rotation.Value;
            }
            else
            {
                t._localPosition = srcT.position;
                t._localRotation = srcT.rotation;
            }

            foreach ((Component src, Component dst) in components)
            {
                if (!(dst is Transform))
                {
                    dst.OnComponentAdded();
                    if (dst is MonoBehaviour mb)
                    {
                        PlayerLoop.Register(mb);
                    }
                }
            }
            foreach ((GameObject go, bool active) in gameObjects)
            {
                go._activeSelf = active;
            }
            Object._version++;
            if (root.activeInHierarchy)
            {
                Lifecycle.Activate(root);
            }
            return original is GameObject ? root : map[original];
        }

        static GameObject CreateTree(GameObject src, Transform parent, Dictionary<Object, Object> map,
            List<(GameObject, bool)> gameObjects, List<(Component, Component)> components)
        {
            GameObject go = new GameObject(src.name, true);
            go._activeSelf = false;
            gameObjects.Add((go, src._activeSelf));
            go.tag = src.tag;
            go.layer = src.layer;
            go.isStatic = src.isStatic;
            if (src._transform is RectTransform)
            {
                go.AddComponent(typeof(RectTransform));
            }
            Transform t = go._transform;
            t._localPosition = src._transform._localPosition;
            t._localRotation = src._transform._localRotation;
            t._localScale = src._transform._localScale;
            if (parent is object)
            {
                t.SetParentRaw(parent);
            }
            map[src] = go;
            map[src._transform] = t;
            components.Add((src._transform, t));
            foreach (Component c in src._components)
            {
                if (c is Transform || c._destroyed)
                {
                    continue;
                }
                Component copy = (Component)Activator.CreateInstance(c.GetType(), true);
                go.AttachRaw(copy);
                map[c] = copy;
                components.Add((c, copy));
            }
            foreach (Transform child in src._transform._children)
            {
                if (!child._gameObject._destroyed)
                {
                    CreateTree(child._gameObject, t, map, gameObjects, components);
                }
            }
            return go;
        }

        static FieldInfo[] FieldsOf(Type type)
        {
            if (_fieldCache.TryGetValue(type, out FieldInfo[] fields))
            {
                return fields;
            }
            List<FieldInfo> list = new List<FieldInfo>();
            for (Type t = type; t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
            {
                if (t == typeof(Component) || t == typeof(MonoBehaviour) || t == typeof(Transform))
                {
                    continue;
                }
                // Every instance field is copied, including private fields without SerializeField
                // and readonly fields; Unity's Instantiate copies only serialized fields, so the
                // others keep their constructor values there.
                foreach (FieldInfo f in t.GetFields(Fields))
                {
                    if (f.IsLiteral || f.IsDefined(typeof(NonSerializedAttribute), false) || typeof(Delegate).IsAssignableFrom(f.FieldType))
                    {
                        continue;
                    }
                    list.Add(f);
                }
            }
            fields = list.ToArray();
            _fieldCache[type] = fields;
            return fields;
        }

        static void CopyFields(object src, object dst, Dictionary<Object, Object> map, int depth)
        {
            foreach (FieldInfo f in FieldsOf(src.GetType()))
            {
                object value = f.GetValue(src);
                if (CloneValue(value, map, depth, out object copy))
                {
                    f.SetValue(dst, copy);
                }
            }
        }

        // False when the clone should keep its own (constructor) value, as Unity does for what it can't serialize.
        static bool CloneValue(object value, Dictionary<Object, Object> map, int depth, out object copy)
        {
            copy = value;
            switch (value)
            {
                case null:
                case string _:
                    return true;
                case Object o:
                    copy = map.TryGetValue(o, out Object mapped) ? mapped : o;
                    return true;
                case Delegate _:
                    return false;
                case Array array:
                {
                    Array result = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                    for (int i = 0; i < array.Length; i++)
                    {
                        CloneValue(array.GetValue(i), map, depth + 1, out object item);
                        result.SetValue(item, i);
                    }
                    copy = result;
                    return true;
                }
            }
            Type type = value.GetType();
            // Past depth 8 the original reference is shared as is; Unity instead stops serializing
            // nested data at its own depth limit.
            if (type.IsValueType || depth > 8)
            {
                return true;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList source = (IList)value;
                IList result = (IList)Activator.CreateInstance(type, source.Count);
                foreach (object item in source)
                {
                    CloneValue(item, map, depth + 1, out object itemCopy);
                    result.Add(itemCopy);
                }
                copy = result;
                return true;
            }
            string ns = type.Namespace ?? "";
            // The copy keeps the value's runtime type; Unity serializes a plain field by its
            // declared type, so a derived instance held there comes back as the base type.
            if (type.IsDefined(typeof(SerializableAttribute), false) && !ns.StartsWith("System"))
            {
                object result = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                    ? Activator.CreateInstance(type, true)
                    : RuntimeHelpers.GetUninitializedObject(type);
                CopyFields(value, result, map, depth + 1);
                copy = result;
                return true;
            }
            return false;
        }
    }
}
