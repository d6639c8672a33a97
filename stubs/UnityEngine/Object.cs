// Stand-in for the Unity engine (UnityEngine): Object (identity, destroyed-is-null, Instantiate, Destroy, Find)
// and the serialized-field copier that Instantiate uses.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public class Object
    {
        private static int nextInstanceId;
        private readonly int instanceId = ++nextInstanceId;
        private string objectName = "";
        internal bool engineDestroyed;

        public string name
        {
            get => this is Component c ? c.gameObject.name : objectName;
            set
            {
                if (this is Component c)
                {
                    c.gameObject.name = value;
                }
                else
                {
                    objectName = value;
                }
            }
        }

        public int GetInstanceID() => instanceId;

        public override string ToString() => name;
        public override int GetHashCode() => instanceId;
        public override bool Equals(object other) => other is Object o ? this == o : other == null && engineDestroyed;

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = a is null || a.engineDestroyed;
            bool bNull = b is null || b.engineDestroyed;
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => o != null;

        public static Object Instantiate(Object original)
        {
            Check(original);
            if (original is GameObject || original is Component)
            {
                Transform source = Root(original).transform;
                return Cloner.CloneHierarchy(original, null, source.position, source.rotation, true);
            }
            return original.CopyAsset();
        }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            Check(original);
            if (original is GameObject || original is Component)
            {
                return Cloner.CloneHierarchy(original, null, position, rotation, true);
            }
            return original.CopyAsset();
        }

        public static Object Instantiate(Object original, Transform parent, bool worldPositionStays)
        {
            Check(original);
            if (original is GameObject || original is Component)
            {
                Transform source = Root(original).transform;
                if (worldPositionStays)
                {
                    return Cloner.CloneHierarchy(original, parent, source.position, source.rotation, true);
                }
                return Cloner.CloneHierarchy(original, parent, source.localPosition, source.localRotation, false);
            }
            return original.CopyAsset();
        }

        public static T Instantiate<T>(T original) where T : Object => (T)Instantiate((Object)original);

        public static void Destroy(Object obj)
        {
            if (obj != null)
            {
                Engine.QueueDestroy(obj);
            }
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            var found = new List<T>();
            foreach (GameObject go in Engine.AllGameObjects.ToArray())
            {
                if (!go.activeInHierarchy)
                {
                    continue;
                }
                if (go is T g)
                {
                    found.Add(g);
                }
                found.AddRange(go.components.OfType<T>());
            }
            return found.ToArray();
        }

        public static T FindObjectOfType<T>() where T : Object => FindObjectsOfType<T>().FirstOrDefault();

        private static void Check(Object original)
        {
            if (original == null)
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
        }

        private static GameObject Root(Object original) => original as GameObject ?? ((Component)original).gameObject;

        // A copy of a non-GameObject asset: a fresh instance with the serialized fields copied.
        internal virtual Object CopyAsset()
        {
            Object copy = Cloner.NewInstance(GetType());
            Cloner.CopyFields(this, copy, new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance), 0);
            copy.objectName = objectName + "(Clone)";
            return copy;
        }
    }

    // Copies what Unity serializes: public or [SerializeField] instance fields of serializable types.
    internal static class Cloner
    {
        private static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();

        internal static Object CloneHierarchy(Object original, Transform parent, Vector3 position, Quaternion rotation, bool worldSpace)
        {
            GameObject source = original as GameObject ?? ((Component)original).gameObject;
            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            var created = new List<GameObject>();
            GameObject clone = CloneObject(source, null, map, created);
            clone.name = source.name + "(Clone)";
            foreach (var pair in map.ToArray())
            {
                if (pair.Key is Component)
                {
                    CopyFields(pair.Key, pair.Value, map, 0);
                }
            }
            Transform t = clone.transform;
            if (parent != null)
            {
                t.AttachTo(parent, -1);
            }
            if (worldSpace)
            {
                t.rotation = rotation;
                t.position = position;
                if (parent != null)
                {
                    Vector3 s = source.transform.lossyScale, ps = parent.lossyScale;
                    t.localScale = new Vector3(Div(s.x, ps.x), Div(s.y, ps.y), Div(s.z, ps.z));
                }
            }
            else
            {
                t.localRotation = rotation;
                t.localPosition = position;
            }
            foreach (GameObject go in created)
            {
                Engine.Register(go);
            }
            Engine.RefreshTree(clone);
            return original is GameObject ? clone : map[original];
        }

        private static float Div(float a, float b) => b == 0f ? a : a / b;

        private static GameObject CloneObject(GameObject source, Transform parent, Dictionary<Object, Object> map, List<GameObject> created)
        {
            var clone = new GameObject(source.name, source.transform is RectTransform, source.activeSelf);
            clone.tag = source.tag;
            clone.layer = source.layer;
            created.Add(clone);
            map[source] = clone;
            map[source.transform] = clone.transform;
            foreach (Component c in source.components)
            {
                if (!(c is Transform))
                {
                    map[c] = clone.Attach((Component)NewInstance(c.GetType()));
                }
            }
            if (parent != null)
            {
                clone.transform.AttachTo(parent, -1);
            }
            foreach (Transform child in source.transform.children.ToArray())
            {
                CloneObject(child.gameObject, clone.transform, map, created);
            }
            return clone;
        }

        internal static Object NewInstance(Type type) => (Object)Activator.CreateInstance(type, true);

        private static FieldInfo[] Fields(Type type)
        {
            if (!fieldCache.TryGetValue(type, out FieldInfo[] fields))
            {
                var list = new List<FieldInfo>();
                for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
                {
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        bool marked = f.IsPublic || f.IsDefined(typeof(SerializeField), true);
                        if (marked && !f.IsDefined(typeof(NonSerializedAttribute), false) && !f.IsInitOnly && IsSerializable(f.FieldType))
                        {
                            list.Add(f);
                        }
                    }
                }
                fields = list.ToArray();
                fieldCache[type] = fields;
            }
            return fields;
        }

        private static bool IsSerializable(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t))
            {
                return true;
            }
            if (t.IsArray)
            {
                return t.GetArrayRank() == 1 && IsSerializable(t.GetElementType());
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                return IsSerializable(t.GetGenericArguments()[0]);
            }
            return t.IsDefined(typeof(SerializableAttribute), false) && !typeof(Delegate).IsAssignableFrom(t) && !t.IsAbstract && t.Assembly != typeof(object).Assembly;
        }

        // As Unity's serializer does for a new component: a serialized array or list is never null.
        internal static void SetSerializedDefaults(object target)
        {
            foreach (FieldInfo f in Fields(target.GetType()))
            {
                if (f.GetValue(target) == null && (f.FieldType.IsArray || f.FieldType.IsGenericType && f.FieldType.GetGenericTypeDefinition() == typeof(List<>)))
                {
                    f.SetValue(target, f.FieldType.IsArray ? Array.CreateInstance(f.FieldType.GetElementType(), 0) : Activator.CreateInstance(f.FieldType));
                }
            }
        }

        internal static void CopyFields(object from, object to, Dictionary<Object, Object> map, int depth)
        {
            foreach (FieldInfo f in Fields(from.GetType()))
            {
                f.SetValue(to, Copy(f.GetValue(from), map, depth));
            }
        }

        private static object Copy(object value, Dictionary<Object, Object> map, int depth)
        {
            switch (value)
            {
                case null:
                    // Unity's serializer never keeps null in a serialized string, array, list or
                    // custom serializable class field; it gives an empty or default value instead.
                    // This stub copies a null as null.
                    return null;
                case Object o:
                    return map.TryGetValue(o, out Object mapped) ? mapped : o;
                case string _:
                    return value;
                case Array array:
                    Array newArray = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                    for (int i = 0; i < array.Length; i++)
                    {
                        newArray.SetValue(Copy(array.GetValue(i), map, depth), i);
                    }
                    return newArray;
                case IList list when value.GetType().IsGenericType && value.GetType().GetGenericTypeDefinition() == typeof(List<>):
                    var newList = (IList)Activator.CreateInstance(value.GetType());
                    foreach (object item in list)
                    {
                        newList.Add(Copy(item, map, depth));
                    }
                    return newList;
            }
            Type type = value.GetType();
            if (type.IsPrimitive || type.IsEnum || type.Assembly == typeof(Object).Assembly && type.IsValueType)
            {
                return value;
            }
            if (depth >= 10)
            {
                return null;
            }
            object copy = type.IsValueType ? Activator.CreateInstance(type) : CreateSerializable(type);
            CopyFields(value, copy, map, depth + 1);
            return copy;
        }

        private static object CreateSerializable(Type type)
        {
            return type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                ? Activator.CreateInstance(type, true)
                : RuntimeHelpers.GetUninitializedObject(type);
        }
    }
}
