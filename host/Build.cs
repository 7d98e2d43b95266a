using System;
using System.Reflection;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// What a scene file would hold, made in code: objects, UI elements, blank art and inspector values.
/// </summary>
public static class Build
{
    public static GameObject Object(string name, Transform parent = null, bool ui = false)
    {
        var o = new GameObject(name, ui || parent is RectTransform);
        o.transform.SetParent(parent);
        return o;
    }

    /// <summary>A new object carrying a component of type T.</summary>
    public static T Add<T>(string name, Transform parent = null) where T : Component =>
        Object(name, parent, typeof(UnityEngine.EventSystems.UIBehaviour).IsAssignableFrom(typeof(T))).AddComponent<T>();

    public static Text Label(string name, Transform parent, string text = "")
    {
        Text label = Add<Text>(name, parent);
        label.text = text;
        return label;
    }

    /// <summary>A button with its label as a child Text, joined to the method it calls when clicked.</summary>
    public static GameObject Button(string name, Transform parent, string label, UnityAction click = null)
    {
        GameObject button = Add<Button>(name, parent).gameObject;
        Label("Label", button.transform, label);
        if (click != null) Click(button, click);
        return button;
    }

    /// <summary>A method of target by name, for a button to call.</summary>
    public static UnityAction Call(object target, string method) => (UnityAction)Delegate.CreateDelegate(typeof(UnityAction), target, method);

    /// <summary>Joins a button's On Click to a method, as a scene file does.</summary>
    public static void Click(GameObject button, UnityAction click) => button.GetComponent<Button>().onClick.AddListener(click);

    public static GameObject Inactive(GameObject o)
    {
        o.SetActive(false);
        return o;
    }

    public static Material Material(string name) => new Material { name = name, mainTexture = new Texture { name = name } };

    public static AudioClip Clip(string name, float length = 1) => new AudioClip { name = name, length = length };

    /// <summary>A renderer with a blank material of its own.</summary>
    public static MeshRenderer Renderer(GameObject o, string material = "blank")
    {
        MeshRenderer renderer = o.AddComponent<MeshRenderer>();
        renderer.sharedMaterial = Material(material);
        return renderer;
    }

    /// <summary>
    /// Fills each empty public reference field of c with a child object named after the field,
    /// carrying a component of the field's type (an engine type: the game's own scripts are set by hand).
    /// </summary>
    public static T Fill<T>(T c) where T : Component
    {
        foreach (FieldInfo f in c.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
        {
            if (f.GetValue(c) is UnityEngine.Object value && value) continue;
            if (f.FieldType == typeof(GameObject)) f.SetValue(c, Object(f.Name, c.transform));
            else if (f.FieldType == typeof(Transform)) f.SetValue(c, Object(f.Name, c.transform).transform);
            else if (typeof(Component).IsAssignableFrom(f.FieldType) && f.FieldType.Assembly == typeof(Component).Assembly)
                f.SetValue(c, Add(f.FieldType, f.Name, c.transform));
        }
        return c;
    }

    static Component Add(Type type, string name, Transform parent)
    {
        GameObject o = Object(name, parent, typeof(UnityEngine.EventSystems.UIBehaviour).IsAssignableFrom(type) || type == typeof(RectTransform));
        return type == typeof(RectTransform) ? o.transform : o.AddComponent(type);
    }
}
