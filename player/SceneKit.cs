// Builder toolkit for the host's scenes: objects, components, inspector wiring by reflection, UI parts, placeholder assets.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using ZenraNia;
using Object = UnityEngine.Object;

/// <summary>
/// Static helpers shared by every scene builder; the sprite and clip caches below persist across
/// calls until Forget clears them, so objects built in one session share placeholders by name.
/// </summary>
public static class SceneKit
{
    /// <summary>
    /// Each lookup adds DeclaredOnly and walks BaseType by hand, because private fields declared on
    /// a base class are not returned when asking the derived type.
    /// </summary>
    const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

    // ------------------------------------------------------------------ objects

    public static GameObject Make(string name, Transform parent, Vector3 localPosition)
    {
        GameObject go = new GameObject(name);
        if (parent != null)
        {
            // Passing false keeps the local values rather than the world pose, so the
            // localPosition set next is relative to the parent; with a null parent the object sits
            // at the scene root and localPosition is its world position.
            go.transform.SetParent(parent, false);
        }
        go.transform.localPosition = localPosition;
        return go;
    }

    public static GameObject Make(string name, GameObject parent, float x = 0f, float y = 0f, float z = 0f)
    {
        return Make(name, parent != null ? parent.transform : null, new Vector3(x, y, z));
    }

    public static T Add<T>(GameObject go, params object[] memberValues) where T : Component
    {
        // Only Transform types look for a component already present, since every GameObject
        // already carries one; any other type gets a new component on each call, even if one is
        // already there.
        T c = typeof(Transform).IsAssignableFrom(typeof(T)) ? go.GetComponent<T>() : null;
        if (c == null)
        {
            c = go.AddComponent<T>();
        }
        // Members are set after the component exists; with no member values nothing is set.
        Set(c, memberValues);
        return c;
    }

    // A new object carrying one component of T.
    public static T Make<T>(string name, GameObject parent, float x = 0f, float y = 0f, float z = 0f) where T : Component
    {
        return Add<T>(Make(name, parent, x, y, z));
    }

    // A piece of blank art: an object showing the placeholder sprite of its name.
    public static GameObject Art(string name, GameObject parent, float x = 0f, float y = 0f, float z = 0f)
    {
        // Sprite caches by name, so every piece of art with the same name shares one sprite.
        return Add<SpriteRenderer>(Make(name, parent, x, y, z), "sprite", Sprite(name)).gameObject;
    }

    // ------------------------------------------------------------------ reflection

    // Sets "name", value, "name", value, ... on any field or property, private serialized fields included.
    public static void Set(object target, params object[] memberValues)
    {
        // Values come as name/value pairs; a trailing name with no value is ignored, e.g. five
        // entries set pairs 0–1 and 2–3 and skip entry 4. A name that is not a string fails the
        // cast.
        for (int i = 0; i + 1 < memberValues.Length; i += 2)
        {
            Set(target, (string)memberValues[i], memberValues[i + 1]);
        }
    }

    public static void Set(object target, string member, object value)
    {
        // Searches from the most derived type upward, checking fields before properties at each
        // level, so the first match wins and a derived member hides a base one of the same name.
        for (Type t = target.GetType(); t != null; t = t.BaseType)
        {
            FieldInfo f = t.GetField(member, Members | BindingFlags.DeclaredOnly);
            if (f != null)
            {
                f.SetValue(target, Convert(value, f.FieldType));
                return;
            }
            PropertyInfo p = t.GetProperty(member, Members | BindingFlags.DeclaredOnly);
            // Indexers are skipped; only plain properties are set.
            if (p != null && p.GetIndexParameters().Length == 0)
            {
                MethodInfo setter = p.GetSetMethod(true);
                if (setter == null)
                {
                    // A property with no setter at all can still be written through its hidden
                    // backing field, named <Member>k__BackingField, when it is an auto-property.
                    FieldInfo backing = t.GetField("<" + member + ">k__BackingField", Members | BindingFlags.DeclaredOnly);
                    if (backing == null)
                    {
                        throw new MissingMemberException(target.GetType().Name, member + " (no setter)");
                    }
                    backing.SetValue(target, Convert(value, p.PropertyType));
                    return;
                }
                setter.Invoke(target, new object[] { Convert(value, p.PropertyType) });
                return;
            }
        }
        // Reached only when no type in the chain has that member.
        throw new MissingMemberException(target.GetType().Name, member);
    }

    /// <summary>
    /// Same lookup order as Set, but the raw value is returned with no conversion.
    /// </summary>
    public static object Get(object target, string member)
    {
        for (Type t = target.GetType(); t != null; t = t.BaseType)
        {
            FieldInfo f = t.GetField(member, Members | BindingFlags.DeclaredOnly);
            if (f != null)
            {
                return f.GetValue(target);
            }
            PropertyInfo p = t.GetProperty(member, Members | BindingFlags.DeclaredOnly);
            if (p != null && p.GetIndexParameters().Length == 0)
            {
                return p.GetValue(target);
            }
        }
        throw new MissingMemberException(target.GetType().Name, member);
    }

    public static bool Has(object target, string member)
    {
        for (Type t = target.GetType(); t != null; t = t.BaseType)
        {
            // Any field or property of that name at any level counts; setters and indexers are not
            // checked here.
            if (t.GetField(member, Members | BindingFlags.DeclaredOnly) != null || t.GetProperty(member, Members | BindingFlags.DeclaredOnly) != null)
            {
                return true;
            }
        }
        return false;
    }

    // Turns a GameObject into the component the field wants and back, and lists into arrays or lists.
    static object Convert(object value, Type type)
    {
        if (value == null || type.IsInstanceOfType(value))
        {
            return value;
        }
        // A GameObject given for a component field becomes that object's component of the wanted
        // type, or null when it has none.
        if (typeof(Component).IsAssignableFrom(type) && value is GameObject go)
        {
            return go.GetComponent(type);
        }
        if (type == typeof(GameObject) && value is Component c)
        {
            return c.gameObject;
        }
        // Strings are excluded because they enumerate as chars. The element type is the array's or
        // the first generic argument, and each item is converted in turn, so a GameObject[] can
        // fill a BoxCollider[] field one GetComponent at a time.
        if (value is IEnumerable items && !(value is string))
        {
            Type element = type.IsArray ? type.GetElementType() : (type.IsGenericType ? type.GetGenericArguments()[0] : null);
            if (element != null)
            {
                IList list = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(element));
                foreach (object item in items)
                {
                    list.Add(Convert(item, element));
                }
                if (type.IsArray)
                {
                    Array array = Array.CreateInstance(element, list.Count);
                    list.CopyTo(array, 0);
                    return array;
                }
                return list;
            }
        }
        // An enum can be given by its name, e.g. "SMALL"; Enum.Parse here is case-sensitive.
        if (type.IsEnum && value is string s)
        {
            return Enum.Parse(type, s);
        }
        // Everything else goes through ChangeType with the invariant culture, e.g. an int 3 into a
        // float field becomes 3f, and a string "1.5" parses with a dot on any machine.
        return System.Convert.ChangeType(value, type, System.Globalization.CultureInfo.InvariantCulture);
    }

    static bool IsSerialized(FieldInfo f)
    {
        // A field counts when it is an instance field, not marked NonSerialized, and either public
        // or marked SerializeField.
        return !f.IsStatic && !f.IsDefined(typeof(NonSerializedAttribute), false)
            && (f.IsPublic || f.IsDefined(typeof(SerializeField), false));
    }

    static bool IsUnset(object value)
    {
        // Casting to UnityEngine.Object makes the comparison use Unity's overloaded ==, which also
        // reports destroyed objects as null.
        return value == null || (value is Object o && o == null);
    }

    // Wires every empty serialized object field of c the way its inspector would be filled:
    // the object named after the field (fieldName -> FieldName) under c, else c's own component of that type.
    public static List<string> Wire(Component c)
    {
        List<string> missing = new List<string>();
        // The walk stops at MonoBehaviour, so Unity's own base fields are never touched.
        for (Type t = c.GetType(); t != null && t != typeof(MonoBehaviour); t = t.BaseType)
        {
            foreach (FieldInfo f in t.GetFields(Members | BindingFlags.DeclaredOnly))
            {
                // Fields already filled, for instance by Add's member values, are kept, which is
                // why builders call Add with values first and Wire afterwards.
                if (!IsSerialized(f) || !IsUnset(f.GetValue(c)))
                {
                    continue;
                }
                bool isComponent = typeof(Component).IsAssignableFrom(f.FieldType);
                // Only component and single GameObject fields are wired; numbers, strings and
                // arrays are left alone.
                if (!isComponent && f.FieldType != typeof(GameObject))
                {
                    continue;
                }
                // The field name is capitalised to find the object, e.g. a field named animator
                // looks for a child named Animator anywhere below c.
                Transform named = FindDeep(c.transform, Pascal(f.Name));
                object value = null;
                if (named != null)
                {
                    value = isComponent ? (object)named.GetComponent(f.FieldType) : named.gameObject;
                }
                // A GameObject field is only ever filled by name; component fields fall back to
                // c's own component.
                if (IsUnset(value) && isComponent)
                {
                    value = c.GetComponent(f.FieldType);
                }
                if (IsUnset(value))
                {
                    // Unfilled fields are reported as Type.field in the returned list instead of
                    // throwing, leaving the caller to decide.
                    missing.Add(t.Name + "." + f.Name);
                    continue;
                }
                f.SetValue(c, value);
            }
        }
        return missing;
    }

    public static string Pascal(string name)
    {
        // Only the first character changes: "myView" becomes "MyView"; null and empty come back
        // unchanged.
        return string.IsNullOrEmpty(name) ? name : char.ToUpperInvariant(name[0]) + name.Substring(1);
    }

    // Breadth-first search below root (root excluded) for an object of that name, inactive ones included.
    public static Transform FindDeep(Transform root, string name)
    {
        Queue<Transform> queue = new Queue<Transform>();
        // The root is queued but only children are compared, so the root itself never matches;
        // among objects at equal depth the earlier one in sibling order wins.
        queue.Enqueue(root);
        while (queue.Count > 0)
        {
            Transform t = queue.Dequeue();
            for (int i = 0; i < t.childCount; i++)
            {
                Transform child = t.GetChild(i);
                if (child.name == name)
                {
                    return child;
                }
                queue.Enqueue(child);
            }
        }
        return null;
    }

    // ------------------------------------------------------------------ UI

    public static RectTransform UI(string name, GameObject parent, float x = 0f, float y = 0f, float width = 100f, float height = 100f)
    {
        // Creating the object with RectTransform in its type list gives it a RectTransform in
        // place of a plain Transform, so the cast holds.
        RectTransform rt = (RectTransform)new GameObject(name, typeof(RectTransform)).transform;
        if (parent != null)
        {
            rt.SetParent(parent.transform, false);
        }
        rt.localPosition = new Vector3(x, y, 0f);
        rt.sizeDelta = new Vector2(width, height);
        return rt;
    }

    public static Image Image(string name, GameObject parent, float x = 0f, float y = 0f, float width = 100f, float height = 100f, bool takesTouches = false)
    {
        Image image = UI(name, parent, x, y, width, height).gameObject.AddComponent<Image>();
        image.sprite = Sprite(name);
        // Off by default so decorative images let touches pass to whatever lies beneath.
        image.raycastTarget = takesTouches;
        return image;
    }

    public static Text Text(string name, GameObject parent, string text, float x = 0f, float y = 0f, float width = 400f, float height = 60f)
    {
        Text label = UI(name, parent, x, y, width, height).gameObject.AddComponent<Text>();
        label.text = text;
        label.raycastTarget = false;
        return label;
    }

    // An Image that takes touches and a Button whose onClick calls the action, wired as the inspector would (persistent).
    public static Button Button(string name, GameObject parent, UnityAction onClick, float x = 0f, float y = 0f, float width = 160f, float height = 160f)
    {
        Image image = Image(name, parent, x, y, width, height, true);
        Button button = image.gameObject.AddComponent<Button>();
        button.targetGraphic = image;
        if (onClick != null)
        {
            // A null action leaves a button that does nothing when clicked.
            button.onClick.AddPersistentListener(onClick);
        }
        return button;
    }

    // A Button with a Text child named <name>Label.
    public static Button LabelledButton(string name, GameObject parent, string label, UnityAction onClick, float x = 0f, float y = 0f)
    {
        Button button = Button(name, parent, onClick, x, y, 360f, 120f);
        // The label is a child of the button with Text's default size of 400 by 60.
        Text(name + "Label", button.gameObject, label);
        return button;
    }

    public static CanvasGroup Group(GameObject go, float alpha = 1f, bool interactable = true)
    {
        // An existing CanvasGroup is reused, so repeated calls overwrite its settings rather than
        // stacking groups.
        CanvasGroup group = go.GetComponent<CanvasGroup>();
        if (group == null)
        {
            group = go.AddComponent<CanvasGroup>();
        }
        group.alpha = alpha;
        group.interactable = interactable;
        // Raycast blocking follows interactable, so a group made non-interactable also lets
        // touches through, e.g. alpha 0 with interactable false is both hidden and transparent to
        // touches.
        group.blocksRaycasts = interactable;
        return group;
    }

    // ------------------------------------------------------------------ assets

    static readonly Dictionary<string, Sprite> sprites = new Dictionary<string, Sprite>();
    /// <summary>
    /// Keyed by name alone, so the first length asked for sticks: Clip("x", 2) then Clip("x", 5)
    /// both return the 2-second clip.
    /// </summary>
    static readonly Dictionary<string, AudioClip> clips = new Dictionary<string, AudioClip>();

    // Placeholders are made per scene; Forget drops the ones of the previous session.
    public static void Forget()
    {
        // The next Sprite or Clip call for any name builds a new placeholder.
        sprites.Clear();
        clips.Clear();
    }

    public static Sprite Sprite(string name)
    {
        Sprite sprite;
        // A cached entry that has since been destroyed compares equal to null and is rebuilt.
        if (!sprites.TryGetValue(name, out sprite) || sprite == null)
        {
            sprite = UnityEngine.Sprite.Create(name);
            sprites[name] = sprite;
        }
        return sprite;
    }

    public static AudioClip Clip(string name, float seconds = 1f)
    {
        AudioClip clip;
        if (!clips.TryGetValue(name, out clip) || clip == null)
        {
            clip = AudioClip.Create(name, seconds);
            clips[name] = clip;
        }
        return clip;
    }

    // A LocalizedTextCollection asset with its English, Spanish and Portuguese entries.
    public static LocalizedTextCollection Texts(string name, string english, string spanish, string portuguese)
    {
        LocalizedTextCollection asset = ScriptableObject.CreateInstance<LocalizedTextCollection>();
        asset.name = name;
        // English comes first; LocalizedText relies on that order for its starting text.
        asset.localizations = new[]
        {
            Entry(SupportedLanguage.English, english),
            Entry(SupportedLanguage.Spanish, spanish),
            Entry(SupportedLanguage.Portuguese, portuguese)
        };
        return asset;
    }

    static LocalizedTextCollection.LocalizationText Entry(SupportedLanguage language, string text)
    {
        LocalizedTextCollection.LocalizationText entry = new LocalizedTextCollection.LocalizationText();
        entry.language = language;
        entry.text = text;
        return entry;
    }

    // A static label that follows the language preference.
    public static Text LocalizedText(string name, GameObject parent, LocalizedTextCollection texts, float x = 0f, float y = 0f)
    {
        // The label starts with the first entry, the English one, before ChangeTextWithLanguage is
        // given the collection.
        Text label = Text(name, parent, texts.localizations[0].text, x, y);
        label.gameObject.AddComponent<ChangeTextWithLanguage>().localizedTextCollection = texts;
        return label;
    }
}
