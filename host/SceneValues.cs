/*
 * The values that a scene holds in the engine's inspector, read from Resources/Scenes/<scene>.json,
 * shaped { "<component type>": { "<field>": value } }. Apply
 * sets the fields that the file names on a component of a listed type, private and base-class
 * fields included: numbers, strings, enums by name, arrays, lists, nested serializable classes and
 * structs, and Vector2/Vector3/Quaternion/Color by member name. An engine object keeps what the
 * host gave it; one held in an array element (a prefab, sprite or clip), and an empty slot of an
 * array of them, gets a blank placeholder; a json object under an engine reference sets that
 * object's fields and properties. Under a GameObject it names the object's components by type,
 * the game's or the engine's (BoxCollider2D, CircleCollider2D, Rigidbody2D, Animator with its
 * controller's clips and their events), each on the object itself; "activeSelf": false leaves a
 * prefab inactive, so that its copies wake only when shown; "layer" sets its layer; any other key
 * is a child of that name, described the same way. An object given components or children, or
 * named as a prefab, is a prefab: out of the running scene, only its copies live. A component
 * made for an array element may name engine components of its own object by type (an Animator
 * with its clips, whose events then reach it). "@under": "Type.field" puts the component inside
 * that root's panel, closed at load, or an array element or a reference inside the object that
 * field holds (a slot in its grid; a text in its element's inner panel), its own holder first;
 * "@as": "Type.field" makes the component's own object that root's field, closed at load. A
 * plug-in's component (a room's PolyNav2D) is named under a GameObject as the engine's are.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text.Json;
using UnityEngine;

public static class SceneValues
{
    const BindingFlags Declared = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
    static readonly Dictionary<string, Dictionary<string, JsonElement>> tables = new Dictionary<string, Dictionary<string, JsonElement>>();

    /// <summary>Sets the component's fields from its entry in the scene's file, if it has one.</summary>
    public static void Apply(string scene, Component component)
    {
        Dictionary<string, JsonElement> table;
        if (!tables.TryGetValue(scene, out table))
        {
            tables[scene] = table = new Dictionary<string, JsonElement>();
            string path = Path.Combine(AppContext.BaseDirectory, "Resources/Scenes/" + scene + ".json");
            if (File.Exists(path))
                foreach (JsonProperty p in JsonDocument.Parse(File.ReadAllText(path)).RootElement.EnumerateObject())
                    table[p.Name] = p.Value;
        }
        JsonElement values;
        if (!table.TryGetValue(component.GetType().Name, out values)) return;
        Fill(component, values, component, false);
        JsonElement under;
        if (values.TryGetProperty("@under", out under)) Under(component, under.GetString(), true);
        if (values.TryGetProperty("@as", out under)) As(component, under.GetString());
    }

    /// <summary>"@as": "Type.field": that root's field is the component's own object, which is closed at load.</summary>
    static void As(Component component, string path)
    {
        string[] p = path.Split('.');
        foreach (GameObject g in Engine.AllObjects())
            foreach (Component c in g.GetComponents<Component>())
                if (c.GetType().Name == p[0])
                {
                    c.GetType().GetField(p[1], BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(c, component.gameObject);
                    component.gameObject.SetActive(false);
                    return;
                }
    }

    /// <summary>
    /// "@under": "Type.field": the component sits inside the object that root's field holds; for a
    /// root component that is a panel, closed at load; for an array element, its place as it is
    /// (a slot in a grid). A holder that the component sits in comes first (its element's own).
    /// </summary>
    static void Under(Component component, string path, bool close)
    {
        string[] p = path.Split('.');
        foreach (GameObject g in Engine.AllObjects().OrderByDescending(g => component.transform.IsChildOf(g.transform)))
            foreach (Component c in g.GetComponents<Component>())
            {
                FieldInfo f = c.GetType().Name == p[0] ? c.GetType().GetField(p[1], BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic) : null;
                object held = f == null ? null : f.GetValue(c);
                GameObject panel = held as GameObject ?? (held is Component ? ((Component)held).gameObject : null);
                if (panel == null) continue;
                if (close) panel.SetActive(false);
                component.transform.SetParent(panel.transform, false);
                return;
            }
    }

    /// <summary>Sets each field that the json names; inside an array element, empty serialized engine references get placeholders.</summary>
    static object Fill(object target, JsonElement json, Component owner, bool inElement)
    {
        for (Type t = target.GetType(); t != null && t != typeof(object); t = t.BaseType)
            foreach (FieldInfo f in t.GetFields(Declared))
            {
                JsonElement v;
                bool named = json.TryGetProperty(f.Name, out v);
                if (!typeof(UnityEngine.Object).IsAssignableFrom(f.FieldType) || named && v.ValueKind == JsonValueKind.Object)
                {
                    if (named) f.SetValue(target, Value(v, f.FieldType, f.GetValue(target), owner, inElement));
                }
                // An element's link to one of the game's components (its unit) is set at run time: it stays empty.
                else if (inElement && !f.IsDefined(typeof(NonSerializedAttribute)) && (f.IsPublic || f.IsDefined(typeof(SerializeField)))
                    && (f.GetValue(target) as UnityEngine.Object) == null && f.FieldType.Assembly != typeof(MonoSingleton<>).Assembly)
                    f.SetValue(target, Blank(f.FieldType, f.Name, owner));
            }
        // An engine object's values are also its properties (a clip's name, a collider's enabled).
        if (target.GetType().Assembly == typeof(GameObject).Assembly)
            foreach (JsonProperty p in json.EnumerateObject())
            {
                PropertyInfo prop = target.GetType().GetProperty(p.Name);
                if (prop != null && prop.CanWrite) prop.SetValue(target, Value(p.Value, prop.PropertyType, prop.GetValue(target), owner, inElement));
            }
        return target;
    }

    static object Value(JsonElement v, Type type, object current, Component owner, bool inElement)
    {
        if (typeof(UnityEngine.Object).IsAssignableFrom(type))
        {
            object o = (current as UnityEngine.Object) != null ? current : Blank(type, type.Name, owner, v);
            if (v.ValueKind != JsonValueKind.Object) return o;
            JsonElement under;
            if (!(o is GameObject)) Fill(o, v, owner, false);
            if (o is Component && v.TryGetProperty("@under", out under)) Under((Component)o, under.GetString(), false);
            if (!(o is GameObject)) return o;
            // An object the values give components or children is a prefab: only its copies live.
            foreach (JsonProperty p in v.EnumerateObject())
                if (p.Name != "activeSelf" && p.Name != "layer") { Engine.MakePrefab((GameObject)o); break; }
            Describe((GameObject)o, v, owner);
            return o;
        }
        if (v.ValueKind == JsonValueKind.Null) return null;
        if (type == typeof(string)) return v.GetString();
        if (type == typeof(bool)) return v.GetBoolean();
        if (type.IsEnum) return Enum.Parse(type, v.ValueKind == JsonValueKind.String ? v.GetString() : v.GetRawText());
        if (type.IsPrimitive) return Convert.ChangeType(v.GetDouble(), type, CultureInfo.InvariantCulture);
        if (type.IsArray || (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)))
        {
            Type item = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
            IList old = current as IList;
            int n = v.GetArrayLength();
            IList result = type.IsArray ? Array.CreateInstance(item, n) : (IList)Activator.CreateInstance(type);
            for (int i = 0; i < n; i++)
            {
                object e = Value(v[i], item, old != null && i < old.Count ? old[i] : null, owner, true);
                if (type.IsArray) result[i] = e; else result.Add(e);
            }
            return result;
        }
        if (current == null)
            current = type.IsValueType || type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                ? Activator.CreateInstance(type, true) : RuntimeHelpers.GetUninitializedObject(type);
        return Fill(current, v, owner, inElement);
    }

    /// <summary>
    /// A json object under a GameObject: its components by type name (the game's, the engine's or a
    /// plug-in's, on the object itself, added if absent), "activeSelf", "layer", and any other key a
    /// child of that name (found, or created), described the same way.
    /// </summary>
    static void Describe(GameObject go, JsonElement v, Component owner)
    {
        foreach (JsonProperty p in v.EnumerateObject())
        {
            Type c = typeof(MonoSingleton<>).Assembly.GetType(p.Name) ?? typeof(GameObject).Assembly.GetType("UnityEngine." + p.Name) ?? typeof(GameObject).Assembly.GetType(p.Name);
            if (c != null && typeof(Component).IsAssignableFrom(c)) Fill(go.GetComponent(c) ?? go.AddComponent(c), p.Value, owner, false);
            else if (p.Name == "activeSelf") go.SetActive(p.Value.GetBoolean());
            else if (p.Name == "layer") go.layer = p.Value.GetInt32();
            else Describe((go.transform.Find(p.Name) ?? Engine.Placeholder(go.transform, p.Name).transform).gameObject, p.Value, owner);
        }
    }

    /// <summary>
    /// A blank stand-in for missing art or a prefab, kept under the owner so it lives as long as the
    /// owner. A component's values that name engine components by type put them on its object
    /// before it grows, so that its references to them are its own.
    /// </summary>
    static UnityEngine.Object Blank(Type type, string name, Component owner, JsonElement values = default(JsonElement))
    {
        if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
        {
            GameObject go = Engine.Placeholder(owner, name);
            if (type != typeof(GameObject) && values.ValueKind == JsonValueKind.Object)
                foreach (JsonProperty p in values.EnumerateObject())
                {
                    Type part = typeof(GameObject).Assembly.GetType("UnityEngine." + p.Name);
                    if (part != null && typeof(Component).IsAssignableFrom(part)) Fill(go.AddComponent(part), p.Value, owner, false);
                }
            return type == typeof(GameObject) ? go : (UnityEngine.Object)go.GetComponent(type);
        }
        UnityEngine.Object o = (UnityEngine.Object)Activator.CreateInstance(type, true);
        o.name = name;
        return o;
    }
}
