// Stand-in for the engine's prefab and resource handling: Instantiate clones a hierarchy with its
// serialized fields, Resources.Load gives text assets and blank placeholder prefabs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    internal static class Prefabs
    {
        private static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();

        internal static IEnumerable<FieldInfo> SerializedFields(Type type)
        {
            for (var t = type; t != null && t != typeof(Component) && t != typeof(Object); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (f.IsPublic || f.IsDefined(typeof(SerializeField)))
                        yield return f;
        }

        internal static T Clone<T>(T original, Transform parent) where T : Object
        {
            var source = original is Component c ? c.gameObject : (GameObject)(Object)original;
            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            var copy = Copy(source, map);
            copy.name = source.name + "(Clone)";
            foreach (var pair in map.Where(p => !(p.Key is GameObject) && !(p.Key is Transform)))
                foreach (var field in SerializedFields(pair.Key.GetType()))
                    field.SetValue(pair.Value, Remap(field.GetValue(pair.Key), map));
            Player.ChangeHierarchy(copy, () =>
            {
                copy.asset = false;
                // Setting parent keeps the world pose, so the clone's world position equals the
                // original's local one. Unity's Instantiate with a parent instead applies that
                // pose relative to the parent.
                copy.transform.parent = parent;
            });
            return (T)map[original];
        }

        private static GameObject Copy(GameObject source, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(source.name) { asset = true, active = source.active };
            map[source] = copy;
            map[source.transform] = copy.transform;
            copy.transform.localPosition = source.transform.localPosition;
            copy.transform.localRotation = source.transform.localRotation;
            foreach (var component in source.components.Where(x => !(x is Transform)))
            {
                map[component] = copy.AddComponent(component.GetType());
                if (component is Behaviour behaviour)
                    ((Behaviour)map[component]).enabled = behaviour.enabled;
            }
            foreach (var child in source.transform.children)
            {
                var childCopy = Copy(child.gameObject, map);
                childCopy.transform.SetParent(copy.transform, false);
                childCopy.asset = false;
            }
            return copy;
        }

        private static object Remap(object value, Dictionary<Object, Object> map)
        {
            if (value is Object o)
                return map.TryGetValue(o, out var mapped) ? mapped : o;
            if (value is Array array)
            {
                var result = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                for (var i = 0; i < array.Length; i++)
                    result.SetValue(Remap(array.GetValue(i), map), i);
                return result;
            }
            if (value is IList list && value.GetType().IsGenericType)
            {
                var result = (IList)Activator.CreateInstance(value.GetType());
                foreach (var item in list)
                    result.Add(Remap(item, map));
                return result;
            }
            return value;
        }

        internal static Object Load(string path, Type type)
        {
            var key = path + "|" + type.FullName;
            if (loaded.TryGetValue(key, out var cached) && cached)
                return cached;
            var root = new GameObject(Path.GetFileName(path)) { asset = true };
            var main = type == typeof(GameObject) ? (Object)root : root.AddComponent(type);
            var extras = Path.Combine(Resources.Folder, path + ".prefab");
            if (File.Exists(extras))
                foreach (var line in File.ReadAllLines(extras).Select(l => l.Split(' ', StringSplitOptions.RemoveEmptyEntries)).Where(l => l.Length > 0))
                    AddExtra(root, line[0], line.Skip(1).Select(FindType));
            Fill(root, 0);
            return loaded[key] = main;
        }

        private static Type FindType(string name) =>
            AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(name)).FirstOrDefault(t => t != null)
            ?? throw new TypeLoadException("Unknown component " + name);

        /// <summary>A line of a .prefab file: "." and components for the root, or a field (under
        /// another field's object when written parent/field) and the components of the object
        /// placed in it (one more element for a list or array).</summary>
        private static GameObject AddExtra(GameObject root, string fieldName, IEnumerable<Type> types)
        {
            if (fieldName == ".")
            {
                foreach (var t in types)
                    root.AddComponent(t);
                return root;
            }
            var parent = root;
            var slash = fieldName.IndexOf('/');
            if (slash > 0)
            {
                var parentField = fieldName.Substring(0, slash);
                var placed = (Object)FieldValue(root, parentField);
                parent = placed == null ? AddExtra(root, parentField, new Type[0]) : placed as GameObject ?? ((Component)placed).gameObject;
                fieldName = fieldName.Substring(slash + 1);
            }
            var owner = Owner(root, fieldName, out var field);
            var elementType = field.FieldType.IsGenericType ? field.FieldType.GetGenericArguments()[0] : null;
            var type = elementType ?? field.FieldType;
            var child = NewChild(parent, fieldName);
            child.active = type != typeof(GameObject);
            foreach (var t in types)
                child.AddComponent(t);
            if (type.IsSubclassOf(typeof(Component)) && type != typeof(Transform) && Reference(child, type) == null)
                child.AddComponent(type);
            Fill(child, 1);
            var value = Reference(child, type);
            if (elementType == null)
                field.SetValue(owner, value);
            else
                ((IList)field.GetValue(owner)).Add(value);
            return child;
        }

        private static object FieldValue(GameObject root, string fieldName) =>
            Owner(root, fieldName, out var field) is var owner ? field.GetValue(owner) : null;

        private static Component Owner(GameObject root, string fieldName, out FieldInfo field)
        {
            var owner = root.components.First(c => SerializedFields(c.GetType()).Any(f => f.Name == fieldName));
            field = SerializedFields(owner.GetType()).First(f => f.Name == fieldName);
            return owner;
        }

        private static void Fill(GameObject go, int depth)
        {
            if (depth > 5)
                return;
            foreach (var component in go.components.ToArray())
                foreach (var field in SerializedFields(component.GetType()))
                {
                    var t = field.FieldType;
                    // Unlike a Unity prefab, null serialized GameObject and component fields get
                    // generated children, down to depth 5, so placeholder prefabs carry no null
                    // references.
                    if (field.GetValue(component) != null || t.IsAbstract || t != typeof(GameObject) && !t.IsSubclassOf(typeof(Component)))
                        continue;
                    var child = NewChild(go, field.Name);
                    if (t == typeof(GameObject))
                        child.active = false;
                    else if (t != typeof(Transform))
                        child.AddComponent(t);
                    field.SetValue(component, Reference(child, t));
                    Fill(child, depth + 1);
                }
        }

        private static GameObject NewChild(GameObject parent, string name)
        {
            var child = new GameObject(name);
            child.transform.SetParent(parent.transform, false);
            return child;
        }

        private static Object Reference(GameObject go, Type type) =>
            type == typeof(GameObject) ? go : (Object)go.components.FirstOrDefault(type.IsInstanceOfType);
    }

    public static class Resources
    {
        internal static string Folder => Path.Combine(AppContext.BaseDirectory, "Resources");

        public static T Load<T>(string path) where T : Object
        {
            // Any path gives an object here, even with no file behind it, whereas Unity's
            // Resources.Load returns null for a missing resource.
            if (typeof(T) != typeof(TextAsset))
                return (T)Prefabs.Load(path, typeof(T));
            var file = Path.Combine(Folder, path + ".txt");
            return File.Exists(file) ? (T)(Object)new TextAsset(File.ReadAllText(file)) : null;
        }

        /// <summary>
        /// Nothing is unloaded here, unlike Unity, and Load's cache keeps returning the same
        /// object.
        /// </summary>
        public static void UnloadAsset(Object asset) { }
    }

    public class TextAsset : Object
    {
        public TextAsset(string text) { this.text = text; }
        public string text { get; }
    }
}
