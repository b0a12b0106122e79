// Builds scene objects in code as the scene files would hold them: objects, components and serialized field values.
using System;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

public static class SceneBuilder {
    public static GameObject Object(string name, Transform parent = null) {
        GameObject go = new GameObject(name);
        if (parent != null) {
            go.transform.SetParent(parent, false);
        }
        return go;
    }

    public static T Add<T>(string name, Transform parent = null) where T : Component {
        return Object(name, parent).AddComponent<T>();
    }

    /// <summary>Sets a serialized field (private ones too), as the scene file would.</summary>
    public static void Set(object target, string field, object value) {
        for (Type type = target.GetType(); type != null; type = type.BaseType) {
            FieldInfo info = type.GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (info != null) {
                info.SetValue(target, value);
                return;
            }
        }
        throw new MissingFieldException(target.GetType().Name, field);
    }

    public static Text Label(string name, Transform parent, string text = "") {
        Text label = Add<Text>(name, parent);
        label.text = text;
        return label;
    }

    public static Button Button(string name, Transform parent, Action onClick) {
        Button button = Add<Button>(name, parent);
        button.onClick.AddListener(() => onClick());
        return button;
    }
}
