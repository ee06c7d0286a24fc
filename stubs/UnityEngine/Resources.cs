// Stand-in for the Unity engine: Resources.Load from "<program directory>/Resources": a TextAsset from
// x.json / x.txt / x.bytes, or a prefab asset from x.prefab (a JSON text format),
// built as a building batch and kept out of the world.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.Json;
using UnityEngine.Events;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        readonly byte[] data;

        internal TextAsset(string name, byte[] data)
        {
            this.name = name;
            this.data = data;
        }

        public byte[] bytes { get { return data; } }

        public string text { get { return new UTF8Encoding(false).GetString(data).TrimStart('\uFEFF'); } }
    }

    public static class Resources
    {
        static readonly string[] textExtensions = { ".json", ".txt", ".bytes" };
        static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();

        internal static string Root { get { return Path.Combine(AppContext.BaseDirectory, "Resources"); } }

        // The asset at path (without extension); null if there is no such file. One asset per path.
        public static Object Load(string path)
        {
            Object asset;
            if (loaded.TryGetValue(path, out asset) && asset != null) return asset;
            asset = Read(path);
            if (asset != null) loaded[path] = asset;
            return asset;
        }

        /// <summary>
        /// Unlike Unity, whose Resources.Load&lt;T&gt; returns only an asset of type T among those
        /// at the path, this stub casts the single asset Load picks, so when both x.prefab and
        /// x.txt exist, Load&lt;TextAsset&gt;("x") gives null.
        /// </summary>
        public static T Load<T>(string path) where T : Object { return Load(path) as T; }

        // Forgets loaded assets (PlayerLoop.Reset).
        internal static void Unload()
        {
            foreach (Object asset in loaded.Values)
                if (asset is GameObject go) PlayerLoop.MarkDestroyed(go);
                else asset.destroyed = true;
            loaded.Clear();
        }

        static Object Read(string path)
        {
            string file = Path.Combine(Root, path);
            string name = Path.GetFileNameWithoutExtension(path);
            if (File.Exists(file + ".prefab")) return Prefab.Load(File.ReadAllText(file + ".prefab"), path);
            foreach (string ext in textExtensions)
                if (File.Exists(file + ext)) return new TextAsset(name, File.ReadAllBytes(file + ext));
            return null;
        }
    }

    // Builds an asset GameObject tree from the prefab JSON.
    internal static class Prefab
    {
        static readonly Dictionary<string, Type> types = new Dictionary<string, Type>();

        internal static GameObject Load(string json, string path)
        {
            GameObject root = null;
            using (JsonDocument doc = JsonDocument.Parse(json, new JsonDocumentOptions { CommentHandling = JsonCommentHandling.Skip, AllowTrailingCommas = true }))
            {
                PlayerLoop.Build(() =>
                {
                    var fields = new List<Action>();
                    root = Node(doc.RootElement, null, fields, path);
                    foreach (Action set in fields) set();
                });
            }
            return root;
        }

        // Makes the object, its components and children; field values are set after the whole tree is
        // there (references may point anywhere in it).
        static GameObject Node(JsonElement node, GameObject parent, List<Action> fields, string path)
        {
            var go = new GameObject(Str(node, "name") ?? "GameObject");
            if (parent == null)
            {
                PlayerLoop.roots.Remove(go);
                go.asset = true;
            }
            else go.transform.Attach(parent.transform);
            JsonElement e;
            if (node.TryGetProperty("active", out e) && e.ValueKind == JsonValueKind.False) go.activeSelfFlag = false;
            if (node.TryGetProperty("components", out e))
                foreach (JsonElement comp in e.EnumerateArray())
                {
                    string typeName = Str(comp, "type");
                    Type type = FindType(typeName);
                    if (type == null)
                    {
                        Debug.LogError("Prefab " + path + ": no component type " + typeName);
                        continue;
                    }
                    Component c = go.GetComponent(type) is Transform t ? t : go.AddComponent(type);
                    JsonElement values;
                    if (comp.TryGetProperty("fields", out values))
                    {
                        JsonElement v = values.Clone();
                        fields.Add(() => SetFields(c, v, go, path));
                    }
                }
            if (node.TryGetProperty("children", out e))
                foreach (JsonElement child in e.EnumerateArray()) Node(child, go, fields, path);
            return go;
        }

        static string Str(JsonElement node, string key)
        {
            JsonElement e;
            return node.TryGetProperty(key, out e) && e.ValueKind == JsonValueKind.String ? e.GetString() : null;
        }

        static void SetFields(Component c, JsonElement values, GameObject where, string path)
        {
            GameObject root = where;
            while (root.transform.parentTransform != null) root = root.transform.parentTransform.owner;
            foreach (JsonProperty p in values.EnumerateObject())
            {
                try { SetField(c, p.Name, p.Value, root); }
                catch (Exception ex) when (ex is FormatException || ex is InvalidOperationException || ex is ArgumentException || ex is OverflowException)
                {
                    Debug.LogError("Prefab " + path + ": " + c.GetType().Name + "." + p.Name + ": " + ex.Message);
                }
            }
        }

        static void SetField(Component c, string name, JsonElement value, GameObject root)
        {
            FieldInfo f = Member.Field(c.GetType(), name);
            PropertyInfo prop = f == null ? Member.Property(c.GetType(), name) : null;
            object current = f != null ? f.GetValue(c) : prop != null && prop.CanRead ? prop.GetValue(c) : null;
            if (current is UnityEventBase evt)
            {
                foreach (JsonElement call in value.EnumerateArray()) AddListener(evt, call.GetString(), root);
                return;
            }
            bool engine = c.GetType().Assembly == typeof(Object).Assembly;
            if (f != null && (f.IsPublic || f.IsDefined(typeof(SerializeField), false) || engine))
            {
                f.SetValue(c, Convert(value, f.FieldType, root));
                return;
            }
            // An engine component's state may sit behind a property (Text.text, Image.color...).
            if (engine && prop != null && prop.CanWrite)
            {
                prop.SetValue(c, Convert(value, prop.PropertyType, root));
                return;
            }
            throw new ArgumentException("no serialized field " + name);
        }

        // A persistent listener "@path:Component.Method" (a method with no arguments).
        static void AddListener(UnityEventBase evt, string call, GameObject root)
        {
            int colon = call.LastIndexOf(':');
            int dot = call.LastIndexOf('.');
            if (!call.StartsWith("@") || colon < 0 || dot < colon) throw new FormatException("bad listener " + call);
            GameObject target = Find(root, call.Substring(0, colon));
            string typeName = call.Substring(colon + 1, dot - colon - 1);
            Component comp = target == null ? null : target.components.FirstOrDefault(x => x.GetType().Name == typeName);
            if (comp == null) throw new ArgumentException("listener target not found: " + call);
            evt.AddPersistentListener(comp, call.Substring(dot + 1));
        }

        // "@" the root, "@A/B" the object at that path under the root.
        static GameObject Find(GameObject root, string reference)
        {
            string path = reference.Substring(1);
            if (path.Length == 0) return root;
            Transform t = root.transform.Lookup(path);
            return t != null ? t.owner : null;
        }

        static object Convert(JsonElement value, Type type, GameObject root)
        {
            if (value.ValueKind == JsonValueKind.Null) return type.IsValueType ? Activator.CreateInstance(type) : null;
            Type element = Serialization.ElementType(type);
            if (element != null)
                return Serialization.Collection(type, element, value.EnumerateArray().Select(v => Convert(v, element, root)).ToList());
            if (type == typeof(string)) return value.ValueKind == JsonValueKind.String ? value.GetString() : value.GetRawText();
            if (type == typeof(bool)) return value.GetBoolean();
            if (type.IsEnum)
                return value.ValueKind == JsonValueKind.String ? Enum.Parse(type, value.GetString()) : Enum.ToObject(type, value.GetInt64());
            if (type.IsPrimitive) return System.Convert.ChangeType(value.GetDouble(), type, System.Globalization.CultureInfo.InvariantCulture);
            if (type == typeof(Color) || type == typeof(Vector2) || type == typeof(Vector3))
            {
                float[] n = value.EnumerateArray().Select(v => v.GetSingle()).ToArray();
                float At(int i, float d) { return i < n.Length ? n[i] : d; }
                if (type == typeof(Color)) return new Color(At(0, 0), At(1, 0), At(2, 0), At(3, 1));
                if (type == typeof(Vector2)) return new Vector2(At(0, 0), At(1, 0));
                return new Vector3(At(0, 0), At(1, 0), At(2, 0));
            }
            if (typeof(Object).IsAssignableFrom(type)) return Reference(value.GetString(), type, root);
            return Implicit(value, type);
        }

        // "@path": the object there, or its component of the type (an engine one is added if missing).
        // A plain name for an asset type (Sprite, AudioClip...) gives a blank placeholder of that name.
        static Object Reference(string text, Type type, GameObject root)
        {
            if (!text.StartsWith("@"))
            {
                if (typeof(Component).IsAssignableFrom(type) || type == typeof(GameObject))
                    throw new FormatException("a reference starts with @: " + text);
                return PlayerLoop.Placeholder(type, text);
            }
            GameObject go = Find(root, text);
            if (go == null) throw new ArgumentException("nothing at " + text);
            if (type == typeof(GameObject)) return go;
            Component c = go.GetComponent(type);
            if (c == null && PlayerLoop.IsEngineComponent(type) && !type.IsAbstract) c = go.AddComponent(type);
            if (c == null) throw new ArgumentException(text + " has no " + type.Name);
            return c;
        }

        // A value of a type with an implicit conversion from a number or a string (ObscuredInt...).
        static object Implicit(JsonElement value, Type type)
        {
            object plain;
            Type[] tries;
            if (value.ValueKind == JsonValueKind.String) { plain = value.GetString(); tries = new[] { typeof(string) }; }
            else if (value.ValueKind == JsonValueKind.Number)
            {
                plain = value.GetDouble();
                tries = new[] { typeof(float), typeof(int), typeof(long), typeof(double) };
            }
            else if (value.ValueKind == JsonValueKind.True || value.ValueKind == JsonValueKind.False)
            {
                plain = value.GetBoolean();
                tries = new[] { typeof(bool) };
            }
            else throw new FormatException("cannot read a " + type.Name);
            foreach (Type from in tries)
            {
                MethodInfo op = type.GetMethods(BindingFlags.Public | BindingFlags.Static)
                    .FirstOrDefault(m => m.Name == "op_Implicit" && m.ReturnType == type
                        && m.GetParameters().Length == 1 && m.GetParameters()[0].ParameterType == from);
                if (op != null)
                    return op.Invoke(null, new[] { System.Convert.ChangeType(plain, from, System.Globalization.CultureInfo.InvariantCulture) });
            }
            throw new FormatException("cannot read a " + type.Name);
        }

        // A component type by simple class name in the loaded assemblies (Game, UnityEngine, Plugins).
        internal static Type FindType(string name)
        {
            lock (types)
            {
                Type found;
                if (types.TryGetValue(name, out found)) return found;
                found = Search(name, AppDomain.CurrentDomain.GetAssemblies());
                if (found == null)
                {
                    var referenced = new List<Assembly>();
                    foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
                        foreach (AssemblyName r in a.GetReferencedAssemblies())
                        {
                            try { referenced.Add(Assembly.Load(r)); }
                            catch (Exception e) when (e is FileNotFoundException || e is BadImageFormatException || e is FileLoadException) { }
                        }
                    found = Search(name, referenced);
                }
                if (found != null) types[name] = found;
                return found;
            }
        }

        static Type Search(string name, IEnumerable<Assembly> assemblies)
        {
            foreach (Assembly a in assemblies)
            {
                Type[] all;
                try { all = a.GetTypes(); }
                catch (ReflectionTypeLoadException e) { all = e.Types.Where(t => t != null).ToArray(); }
                foreach (Type t in all)
                    if (t.Name == name && typeof(Component).IsAssignableFrom(t) && !t.IsAbstract) return t;
            }
            return null;
        }
    }
}
