// Stand-in for the Unity engine (UnityEngine): assets served from the resources folder (Engine.ResourcesPath).
// PATH.json: a prefab view ({"components": {Type: {field: value}}, "children": {name: view}}), or the serialized
// fields of the ScriptableObject named like the file, or else a text asset; PATH.txt / PATH.bytes: a text asset;
// PATH.png: a texture. Anything else is missing art: a blank placeholder. In a prefab view, an object field's value
// is an asset path, or "./child/path": that object (or its component) under the object the field is on, or "..":
// that object's parent ("../.." its grandparent).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
    public static class Resources
    {
        internal static readonly Dictionary<string, Object> cache_ = new Dictionary<string, Object>();
        [ThreadStatic] static Transform viewNode_;
        // A component of an object above (its own components are added after its children's): set once they are.
        [ThreadStatic] static List<KeyValuePair<Transform, Action>> above_;

        public static Object Load(string path)
        {
            return Load(path, typeof(Object));
        }

        public static Object Load(string path, Type systemTypeInstance)
        {
            string key = path + "|" + systemTypeInstance.Name;
            if (!cache_.TryGetValue(key, out Object asset) || !asset)
            {
                asset = Find(path, systemTypeInstance);
                cache_[key] = asset;
            }
            return asset;
        }

        /// <summary>
        /// Finishes at once and unloads nothing, so cached assets stay in cache_. Unity unloads
        /// unreferenced assets in the background.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets()
        {
            return new AsyncOperation { isDone = true };
        }

        static Object Find(string path, Type type)
        {
            string file = Path.Combine(Engine.ResourcesPath, path);
            string name = Path.GetFileName(path);
            if (File.Exists(file + ".json"))
            {
                string text = File.ReadAllText(file + ".json");
                using (JsonDocument doc = JsonDocument.Parse(text))
                {
                    JsonElement root = doc.RootElement;
                    Type so = Engine.FindType(name);
                    if (root.ValueKind == JsonValueKind.Object && (root.TryGetProperty("components", out _) || root.TryGetProperty("children", out _)))
                    {
                        return Typed(BuildPrefab(name, root, null), type);
                    }
                    if (so != null && typeof(ScriptableObject).IsAssignableFrom(so))
                    {
                        Object o = (Object)Activator.CreateInstance(so, true);
                        o.name = name;
                        SetFields(o, root);
                        return o;
                    }
                }
                return new TextAsset(name, text);
            }
            // The asked type is not checked for text and texture files. Unity would give null when
            // the asset at the path is not of that type.
            if (File.Exists(file + ".txt"))
            {
                return new TextAsset(name, File.ReadAllText(file + ".txt"));
            }
            // The file is decoded as text, and its raw bytes are not kept. Unity's TextAsset also
            // gives the bytes.
            if (File.Exists(file + ".bytes"))
            {
                return new TextAsset(name, File.ReadAllText(file + ".bytes"));
            }
            if (File.Exists(file + ".png"))
            {
                // Gives a 1×1 texture with no pixels loaded, not the image at its own size as
                // Unity would.
                return new Texture2D(1, 1) { name = name };
            }
            // Unity's Resources.Load gives null when no asset is at the path. Here a missing asset
            // becomes a blank GameObject, or below, a placeholder of the asked type.
            if (typeof(Component).IsAssignableFrom(type) || type == typeof(Object) || type == typeof(GameObject))
            {
                GameObject blank = new GameObject(name, true);
                blank.blank_ = true;
                return Typed(blank, type);
            }
            Object placeholder = (Object)Activator.CreateInstance(type, true);
            placeholder.name = name;
            return placeholder;
        }

        static Object Typed(GameObject go, Type type)
        {
            return typeof(Component).IsAssignableFrom(type) ? go.GetComponent(type) : go;
        }

        static GameObject BuildPrefab(string name, JsonElement view, Transform parent)
        {
            GameObject go = new GameObject(name, true);
            go.blank_ = true;
            if (parent != null)
            {
                go.transform_.parent_ = parent;
                parent.children_.Add(go.transform_);
            }
            if (view.TryGetProperty("children", out JsonElement children))
            {
                foreach (JsonProperty child in children.EnumerateObject())
                {
                    BuildPrefab(child.Name, child.Value, go.transform_);
                }
            }
            if (view.TryGetProperty("components", out JsonElement components))
            {
                foreach (JsonProperty c in components.EnumerateObject())
                {
                    Type t = Engine.FindType(c.Name);
                    if (t == null)
                    {
                        Debug.LogError("Resources: no component type " + c.Name);
                        continue;
                    }
                    Component component = go.Find(t);
                    if (component == null)
                    {
                        // Added as a prefab holds it: the view's fields first, then blanks for the others.
                        int before = go.components_.Count;
                        go.blank_ = false;
                        component = go.AddComponent(t);
                        go.blank_ = true;
                        foreach (Component required in go.components_.GetRange(before, go.components_.Count - before))
                        {
                            if (required != component)
                            {
                                Engine.FillBlank(required, go.blankDepth_);
                            }
                        }
                    }
                    HashSet<string> held = new HashSet<string>();
                    foreach (JsonProperty field in c.Value.EnumerateObject())
                    {
                        held.Add(field.Name);
                    }
                    Transform outer = viewNode_;
                    viewNode_ = go.transform_;
                    SetFields(component, c.Value);
                    viewNode_ = outer;
                    Engine.FillBlank(component, go.blankDepth_, held);
                }
            }
            foreach (KeyValuePair<Transform, Action> set in (above_ ?? new List<KeyValuePair<Transform, Action>>()).FindAll(p => p.Key == go.transform_))
            {
                above_.Remove(set);
                set.Value();
            }
            return go;
        }

        static void SetFields(object target, JsonElement values)
        {
            foreach (FieldInfo f in Engine.SerializedFields(target.GetType()))
            {
                if (values.TryGetProperty(f.Name, out JsonElement v))
                {
                    if (viewNode_ != null && typeof(Component).IsAssignableFrom(f.FieldType) && v.ValueKind == JsonValueKind.String && v.GetString().Trim('.', '/').Length == 0)
                    {
                        Transform node = viewNode_;
                        for (string rel = v.GetString(); rel.StartsWith(".."); rel = rel.Length > 2 ? rel.Substring(3) : "")
                        {
                            node = node.parent;
                        }
                        (above_ = above_ ?? new List<KeyValuePair<Transform, Action>>()).Add(new KeyValuePair<Transform, Action>(node, () => f.SetValue(target, node.GetComponent(f.FieldType))));
                        continue;
                    }
                    f.SetValue(target, Convert(v, f.FieldType));
                }
            }
        }

        static object Convert(JsonElement v, Type t)
        {
            if (v.ValueKind == JsonValueKind.Null)
            {
                return null;
            }
            if (t == typeof(string))
            {
                return v.ValueKind == JsonValueKind.String ? v.GetString() : v.GetRawText();
            }
            if (t.IsEnum)
            {
                return v.ValueKind == JsonValueKind.String ? Enum.Parse(t, v.GetString()) : Enum.ToObject(t, v.GetInt64());
            }
            if (t == typeof(bool))
            {
                return v.GetBoolean();
            }
            if (t.IsPrimitive)
            {
                return System.Convert.ChangeType(v.GetDouble(), t);
            }
            if (t.IsArray || (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)))
            {
                Type e = t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0];
                IList list = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(e));
                foreach (JsonElement item in v.EnumerateArray())
                {
                    list.Add(Convert(item, e));
                }
                if (!t.IsArray)
                {
                    return list;
                }
                Array a = Array.CreateInstance(e, list.Count);
                list.CopyTo(a, 0);
                return a;
            }
            if (typeof(Object).IsAssignableFrom(t))
            {
                string rel = v.GetString();
                if (viewNode_ != null && (rel.StartsWith("./") || rel.StartsWith("..")))
                {
                    Transform node = viewNode_;
                    for (; rel.StartsWith(".."); rel = rel.Length > 2 ? rel.Substring(3) : "")
                    {
                        node = node.parent;
                    }
                    node = rel.Length == 0 ? node : node.Find(rel.StartsWith("./") ? rel.Substring(2) : rel);
                    return t == typeof(GameObject) ? node.gameObject : typeof(Component).IsAssignableFrom(t) ? node.GetComponent(t) : null;
                }
                return Load(v.GetString(), t);
            }
            object obj = Activator.CreateInstance(t, true);
            if (t.IsValueType)
            {
                foreach (JsonProperty p in v.EnumerateObject())
                {
                    FieldInfo f = t.GetField(p.Name);
                    if (f != null)
                    {
                        f.SetValue(obj, Convert(p.Value, f.FieldType));
                    }
                }
                return obj;
            }
            SetFields(obj, v);
            return obj;
        }
    }

    public class TextAsset : Object
    {
        readonly string text_;

        internal TextAsset(string name, string text)
        {
            this.name = name;
            text_ = text;
        }

        public string text
        {
            get { return text_; }
        }
    }

    public class ScriptableObject : Object
    {
        /// <summary>
        /// Only constructs the object. Unity's CreateInstance also runs Awake and OnEnable, which
        /// stay uncalled here.
        /// </summary>
        public static T CreateInstance<T>() where T : ScriptableObject
        {
            return (T)Activator.CreateInstance(typeof(T), true);
        }
    }
}
