// Stand-in for the Unity engine's scene and prefab data: fills serialized references in place of the scene file, and Instantiate.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using Newtonsoft.Json.Linq;
using UnityEngine.Events;

namespace UnityEngine
{
    internal static class SceneLoader
    {
        /// <summary>How deep new child objects are made for references that are still empty.</summary>
        private const int MaxDepth = 8;

        private static readonly Dictionary<Type, FieldInfo[]> serializedFields = new Dictionary<Type, FieldInfo[]>();
        internal static readonly List<GameObject> assets = new List<GameObject>();

        /// <summary>The scene's shared objects that are no singletons: the "roots" of the values file, made at the root.</summary>
        internal static void MakeRoots(string path)
        {
            foreach (JToken name in JObject.Parse(File.ReadAllText(path))["roots"] ?? new JArray())
            {
                new GameObject((string)name).AddComponent(ComponentType((string)name), -1);
            }
        }

        internal static void FillScene()
        {
            foreach (Component component in EngineLoop.AllComponents().ToList())
            {
                Fill(component, 0);
            }
        }

        /// <summary>
        /// The scene's own values, in place of the scene file: a JSON object whose keys are component type names, or
        /// object paths (names from a root joined by '/'), and whose values set serialized fields of those components;
        /// a number for a list or array of scene references makes that many child objects, and {"count": n, "with":
        /// [type names]} gives each of them those components too, and an array of objects makes one child each, of the
        /// type its "component" names if any, with its values; a number for an array of sounds or sprites makes that
        /// many placeholders; values for a reference that is filled set the fields of the component it refers to, and
        /// its "children" add child objects to that object, "parent" (a path) moves that object under another and
        /// "active": false hides it; {"component": type name} gives a field of an abstract type,
        /// or a template object or transform, an object with that component; {"prefab": true} takes the object a
        /// filled reference refers to out of the scene as a template (a prefab), as a reference whose name holds
        /// "prefab" is made; {"path": object path} points a reference, or a list's entry, at that scene object (a
        /// path that starts with "./" goes from the object of the component whose field it sets);
        /// "with": {type name: field values} adds those components to the object first (an object that other values
        /// make, when its entry comes), and "children": [{"name", "with": {type name: field values}}] adds child
        /// objects with those components (both under a type name to the object of every such component, templates
        /// too).
        /// </summary>
        internal static void ApplyValues(string path)
        {
            List<JProperty> entries = JObject.Parse(File.ReadAllText(path)).Properties().Where(p => p.Name != "roots").ToList();
            List<JProperty> later = new List<JProperty>();
            foreach (JProperty entry in entries)
            {
                // An object that a list of these values makes gets its components when its entry comes.
                if (entry.Value["with"] != null && HostConsole.Find(entry.Name) == null)
                {
                    later.Add(entry);
                }
                else
                {
                    AddComponents(entry);
                }
            }
            foreach (JProperty entry in entries)
            {
                if (later.Contains(entry))
                {
                    AddComponents(entry);
                }
                IEnumerable<Component> targets = entry.Name.Contains("/")
                    ? HostConsole.Find(entry.Name)?.components ?? new List<Component>()
                    : OfType(entry.Name);
                foreach (Component component in targets.ToList())
                {
                    ApplyValues(component, (JObject)entry.Value);
                }
                IEnumerable<GameObject> parents = entry.Name.Contains("/") ? new[] { HostConsole.Find(entry.Name) } : targets.Select(c => c.gameObject);
                foreach (GameObject parent in entry.Value["children"] != null ? parents.Distinct().ToList() : new List<GameObject>())
                {
                    AddChildren(parent, entry.Value["children"]);
                }
            }
        }

        /// <summary>Child objects of the values' "children", each with the components and values of its "with".</summary>
        private static void AddChildren(GameObject parent, JToken children)
        {
            foreach (JToken child in children ?? new JArray())
            {
                GameObject made = new GameObject((string)child["name"]);
                made.transform.SetParent(parent.transform, false);
                foreach (JProperty component in ((JObject)child["with"]).Properties())
                {
                    ApplyValues(made.AddComponent(ComponentType(component.Name), 0), (JObject)component.Value);
                }
            }
        }

        /// <summary>The scene object at the path ("./" from the owner's object), or its component of the type.</summary>
        private static object Found(Type type, string path, GameObject owner)
        {
            GameObject found = path.StartsWith("./") ? owner.transform.Find(path.Substring(2))?.gameObject : HostConsole.Find(path);
            return type == typeof(GameObject) ? found : found.GetComponent(type);
        }

        private static void AddComponents(JProperty entry)
        {
            IEnumerable<GameObject> owners = entry.Name.Contains("/") ? new[] { HostConsole.Find(entry.Name) }
                : OfType(entry.Name).Select(c => c.gameObject).Distinct().ToList();
            foreach (GameObject owner in owners)
            {
                foreach (JProperty added in ((JObject)entry.Value["with"] ?? new JObject()).Properties())
                {
                    ApplyValues(owner.AddComponent(ComponentType(added.Name), 0), (JObject)added.Value);
                }
            }
        }

        /// <summary>The components of the type of that name, in the scene and in templates.</summary>
        private static IEnumerable<Component> OfType(string name)
        {
            return EngineLoop.AllComponents().Concat(assets.SelectMany(a => a.GetComponentsInChildren<Component>(true)))
                .Where(c => c.GetType().Name == name);
        }

        private static Type ComponentType(string name)
        {
            return AppDomain.CurrentDomain.GetAssemblies().SelectMany(a => a.GetTypes()).First(t => t.Name == name && typeof(Component).IsAssignableFrom(t));
        }

        private static void ApplyValues(Component component, JObject values)
        {
            foreach (FieldInfo field in SerializedFields(component.GetType()))
            {
                JToken value = values[field.Name];
                if (value == null)
                {
                    continue;
                }
                Type element = field.FieldType.IsArray ? field.FieldType.GetElementType()
                    : field.FieldType.IsGenericType ? field.FieldType.GetGenericArguments()[0] : null;
                if (element != null && (IsSceneReference(element) || (element == typeof(AudioClip) || element == typeof(Sprite)) && value.Type == JTokenType.Integer))
                {
                    IList list = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(element));
                    int count = value.Type == JTokenType.Integer ? (int)value : value.Type == JTokenType.Array ? ((JArray)value).Count : (int)value["count"];
                    for (int i = 0; i < count; i++)
                    {
                        JObject each = value.Type == JTokenType.Array ? (JObject)value[i] : null;
                        object made = !IsSceneReference(element) ? Placeholder(element)
                            : each?["path"] != null ? Found(element, (string)each["path"], component.gameObject)
                            : Resolve(each?["component"] != null ? ComponentType((string)each["component"]) : element, field.Name + i, component.gameObject, 0);
                        foreach (JToken with in value.Type == JTokenType.Object ? (JArray)value["with"] : new JArray())
                        {
                            (made as GameObject ?? ((Component)made).gameObject).AddComponent(ComponentType((string)with), 0);
                        }
                        if (each != null)
                        {
                            ApplyValues((Component)made, each);
                        }
                        list.Add(made);
                    }
                    field.SetValue(component, field.FieldType.IsArray ? list.GetType().GetMethod("ToArray").Invoke(list, null) : list);
                }
                else if (IsSceneReference(field.FieldType) && value["path"] != null)
                {
                    field.SetValue(component, Found(field.FieldType, (string)value["path"], component.gameObject));
                }
                else if (IsSceneReference(field.FieldType) && value["component"] != null)
                {
                    Component made = (Component)Resolve(ComponentType((string)value["component"]), field.Name, component.gameObject, 0);
                    field.SetValue(component, field.FieldType == typeof(GameObject) ? made.gameObject
                        : typeof(Transform).IsAssignableFrom(field.FieldType) ? made.transform : (object)made);
                }
                else if (IsSceneReference(field.FieldType) && (bool?)value["prefab"] == true && field.GetValue(component) is Component template)
                {
                    template.gameObject.isAsset = true;
                    template.transform.SetParent(null, false);
                    assets.Add(template.gameObject);
                }
                else if (IsSceneReference(field.FieldType) && value.Type == JTokenType.Object && field.GetValue(component) is Object filled && filled)
                {
                    GameObject referenced = filled as GameObject ?? ((Component)filled).gameObject;
                    if (filled is Component filledComponent)
                    {
                        ApplyValues(filledComponent, (JObject)value);
                    }
                    AddChildren(referenced, value["children"]);
                    if (value["parent"] != null)
                    {
                        referenced.transform.SetParent(((GameObject)Found(typeof(GameObject), (string)value["parent"], component.gameObject)).transform, false);
                    }
                    referenced.SetActive((bool?)value["active"] ?? referenced.activeSelf);
                }
                else
                {
                    field.SetValue(component, JsonUtility.FromJson(value.ToString(Newtonsoft.Json.Formatting.None), field.FieldType));
                }
            }
        }

        internal static FieldInfo[] SerializedFields(Type type)
        {
            lock (serializedFields)
            {
                if (!serializedFields.TryGetValue(type, out FieldInfo[] fields))
                {
                    List<FieldInfo> list = new List<FieldInfo>();
                    for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(object); t = t.BaseType)
                    {
                        list.AddRange(t.GetFields(EngineLoop.AnyInstance | BindingFlags.DeclaredOnly).Where(IsSerialized));
                    }
                    fields = list.ToArray();
                    serializedFields[type] = fields;
                }
                return fields;
            }
        }

        private static bool IsSerialized(FieldInfo field)
        {
            if (field.IsInitOnly || field.IsLiteral || field.IsNotSerialized || typeof(Delegate).IsAssignableFrom(field.FieldType))
            {
                return false;
            }
            return field.IsPublic || field.IsDefined(typeof(SerializeField), true);
        }

        private static bool IsSceneReference(Type type)
        {
            return type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type);
        }

        private static bool IsSerializableClass(Type type)
        {
            return type.IsClass && !type.IsAbstract && type != typeof(string) && !typeof(Object).IsAssignableFrom(type)
                && type.IsSerializable;
        }

        /// <summary>Fills the serialized fields of a component that are still empty, as a scene file would.</summary>
        internal static void Fill(Component component, int depth)
        {
            FillObject(component, component.gameObject, depth, 0);
        }

        private static void FillObject(object target, GameObject owner, int depth, int nesting)
        {
            foreach (FieldInfo field in SerializedFields(target.GetType()))
            {
                if (field.GetValue(target) is object current && !(current is Object unityObject && !unityObject))
                {
                    if (IsSerializableClass(field.FieldType) && nesting < MaxDepth)
                    {
                        FillObject(current, owner, depth, nesting + 1);
                    }
                    continue;
                }
                object value = Make(field.FieldType, field.Name, owner, depth, nesting);
                if (value != null)
                {
                    field.SetValue(target, value);
                }
            }
        }

        private static object Make(Type type, string fieldName, GameObject owner, int depth, int nesting)
        {
            object empty = Empty(type);
            if (empty != null)
            {
                return empty;
            }
            // A reference inside a plain serialized class is the code's to set, as in a scene file.
            if (IsSceneReference(type))
            {
                return nesting == 0 ? Resolve(type, fieldName, owner, depth) : null;
            }
            if (type == typeof(Sprite) || typeof(Texture).IsAssignableFrom(type) || type == typeof(AudioClip))
            {
                return Placeholder(type);
            }
            if (IsSerializableClass(type) && nesting < MaxDepth)
            {
                object value = New(type);
                FillObject(value, owner, depth, nesting + 1);
                return value;
            }
            return null;
        }

        /// <summary>A serialized class as Unity makes one: through its parameterless constructor, else without one.</summary>
        private static object New(Type type)
        {
            return type.GetConstructor(Type.EmptyTypes) != null ? Activator.CreateInstance(type) : RuntimeHelpers.GetUninitializedObject(type);
        }

        /// <summary>Missing art: a blank 16 by 16 texture, or a sprite of it; a second of silence for a sound.</summary>
        private static Object Placeholder(Type type)
        {
            if (type == typeof(AudioClip))
            {
                return AudioClip.Create("placeholder", 44100, 1, 44100, false);
            }
            Texture2D texture = new Texture2D(16, 16);
            texture.name = "placeholder";
            if (type == typeof(Sprite))
            {
                return Sprite.Create(texture, new Rect(0f, 0f, 16f, 16f), new Vector2(0.5f, 0.5f));
            }
            return type.IsInstanceOfType(texture) ? texture : null;
        }

        /// <summary>The empty value Unity gives a serialized string, array or list.</summary>
        internal static object Empty(Type type)
        {
            if (type == typeof(string))
            {
                return "";
            }
            if (type.IsArray)
            {
                return Array.CreateInstance(type.GetElementType(), 0);
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                return Activator.CreateInstance(type);
            }
            return null;
        }

        private static object Resolve(Type type, string fieldName, GameObject owner, int depth)
        {
            if (type.IsAbstract || type == typeof(Component) || type == typeof(Behaviour) || type == typeof(MonoBehaviour))
            {
                return null;
            }
            Component atRoot = typeof(Transform).IsAssignableFrom(type) ? null : EngineLoop.AllGameObjects()
                .Where(g => g.transform.parent == null).SelectMany(g => g.components).FirstOrDefault(c => c.GetType() == type);
            if (atRoot != null)
            {
                return atRoot;
            }
            if (IsSingleton(type))
            {
                Component existing = EngineLoop.AllComponents().FirstOrDefault(c => c.GetType() == type);
                if (existing != null)
                {
                    return existing;
                }
                GameObject root = new GameObject(type.Name);
                Component made = AddFilled(root, type, 0);
                return made;
            }
            if (depth >= MaxDepth)
            {
                return null;
            }
            GameObject child = new GameObject(fieldName);
            if (fieldName.IndexOf("prefab", StringComparison.OrdinalIgnoreCase) >= 0)
            {
                child.isAsset = true;
                assets.Add(child);
            }
            else
            {
                child.transform.SetParent(owner.transform, false);
            }
            if (type == typeof(GameObject))
            {
                return child;
            }
            return AddFilled(child, type, depth + 1);
        }

        private static Component AddFilled(GameObject go, Type type, int depth)
        {
            return go.AddComponent(type, depth);
        }

        internal static bool IsSingleton(Type type)
        {
            return type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic).Any(f => f.FieldType == type);
        }

        /// <summary>Instantiate: a new tree with the same components, serialized values copied, references inside the
        /// tree pointed at the copies, the rest kept, and what is still empty filled again.</summary>
        internal static Object Instantiate(Object original, Transform parent, bool worldSpace)
        {
            GameObject source = original is GameObject g ? g : ((Component)original).gameObject;
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            List<(Component from, Component to)> pairs = new List<(Component, Component)>();
            GameObject copy = CopyTree(source, map, pairs);
            copy.name = source.name + "(Clone)";
            foreach (var pair in pairs)
            {
                foreach (FieldInfo field in SerializedFields(pair.from.GetType()))
                {
                    object value = CopyValue(field.GetValue(pair.from), field.FieldType, map);
                    if (value != null)
                    {
                        field.SetValue(pair.to, value);
                    }
                }
            }
            foreach (var pair in pairs)
            {
                Fill(pair.to, 0);
            }
            copy.isAsset = false;
            copy.transform.SetParent(parent, worldSpace);
            EngineLoop.Refresh(copy);
            return map[original];
        }

        private static GameObject CopyTree(GameObject source, Dictionary<Object, Object> map, List<(Component, Component)> pairs)
        {
            GameObject copy = new GameObject(source.name);
            copy.isAsset = true;
            map[source] = copy;
            map[source.transform] = copy.transform;
            copy.SetActive(source.activeSelf);
            Transform from = source.transform;
            Transform to = copy.transform;
            to.localPosition = from.localPosition;
            to.localRotation = from.localRotation;
            to.localScale = from.localScale;
            if (from is RectTransform rectFrom && to is RectTransform rectTo)
            {
                rectTo.anchorMin = rectFrom.anchorMin;
                rectTo.anchorMax = rectFrom.anchorMax;
                rectTo.pivot = rectFrom.pivot;
                rectTo.sizeDelta = rectFrom.sizeDelta;
            }
            foreach (Component component in source.components.Where(c => !(c is Transform) && !c.destroyed).ToList())
            {
                Component made = (Component)Activator.CreateInstance(component.GetType(), true);
                made.gameObject = copy;
                made.name = copy.name;
                copy.components.Add(made);
                if (component is Behaviour b)
                {
                    ((Behaviour)made).enabled = b.enabled;
                }
                map[component] = made;
                pairs.Add((component, made));
            }
            foreach (Transform child in from.children.Where(c => !c.destroyed).ToList())
            {
                CopyTree(child.gameObject, map, pairs).transform.SetParent(to, false);
            }
            return copy;
        }

        private static object CopyValue(object value, Type type, Dictionary<Object, Object> map)
        {
            switch (value)
            {
                case null:
                    return null;
                case Object unityObject:
                    return map.TryGetValue(unityObject, out Object mapped) ? mapped : value;
                case string _:
                    return value;
                case UnityEventBase _:
                    return Activator.CreateInstance(value.GetType());
                case Array array:
                    Array arrayCopy = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                    for (int i = 0; i < array.Length; i++)
                    {
                        arrayCopy.SetValue(CopyValue(array.GetValue(i), array.GetType().GetElementType(), map), i);
                    }
                    return arrayCopy;
                case IList list when value.GetType().IsGenericType:
                    IList listCopy = (IList)Activator.CreateInstance(value.GetType());
                    foreach (object item in list)
                    {
                        listCopy.Add(CopyValue(item, null, map));
                    }
                    return listCopy;
            }
            Type valueType = value.GetType();
            if (valueType.IsValueType || !IsSerializableClass(valueType))
            {
                return value;
            }
            object copy = New(valueType);
            foreach (FieldInfo field in SerializedFields(valueType))
            {
                field.SetValue(copy, CopyValue(field.GetValue(value), field.FieldType, map));
            }
            return copy;
        }
    }
}
