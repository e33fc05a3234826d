// Helpers for the scene code: what a Unity scene file would hold, built in code.
using System;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

public static class SceneKit
{
    public static GameObject Obj(string name, GameObject parent = null, string tag = null)
    {
        GameObject go = new GameObject(name);
        if (parent != null)
            go.transform.SetParent(parent.transform);
        if (tag != null)
            go.tag = tag;
        return go;
    }

    public static GameObject Obj(string name, GameObject parent, Vector3 position, string tag = null)
    {
        GameObject go = Obj(name, parent, tag);
        go.transform.position = position;
        return go;
    }

    /// A UI object: it has a RectTransform of size 0, so it never takes a world tap.
    public static GameObject Ui(string name, GameObject parent = null, string tag = null)
    {
        GameObject go = Obj(name, parent, tag);
        go.AddComponent<RectTransform>();
        return go;
    }

    public static T Ui<T>(string name, GameObject parent) where T : Component
    {
        GameObject go = Ui(name, parent);
        if (typeof(T) == typeof(Button))
            go.AddComponent<Image>();
        return go.GetComponent<T>() ?? go.AddComponent<T>();
    }

    public static Button Button(string name, GameObject parent, Action onClick = null)
    {
        Button button = Ui<Button>(name, parent);
        if (onClick != null)
            button.onClick.AddListener(() => onClick());
        return button;
    }

    public static T Asset<T>(string name) where T : UnityEngine.Object, new()
    {
        T asset = new T();
        asset.name = name;
        return asset;
    }

    public static T[] Assets<T>(string name, int count) where T : UnityEngine.Object, new()
    {
        T[] assets = new T[count];
        for (int i = 0; i < count; i++)
            assets[i] = Asset<T>(name + i);
        return assets;
    }

    /// Fills the null public inspector fields of a behaviour as the scene file would: art gets blank
    /// placeholders (arrays of artCount), UI and engine components get a child object named after the
    /// field. Fields already set by the scene code are kept; fields of the game's own types are left.
    public static T Wire<T>(T behaviour, int artCount = 16) where T : MonoBehaviour
    {
        foreach (FieldInfo field in behaviour.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
        {
            if (field.GetValue(behaviour) != null || field.IsDefined(typeof(NonSerializedAttribute)))
                continue;
            object value = Placeholder(field.FieldType, field.Name, behaviour.gameObject, artCount);
            if (value != null)
                field.SetValue(behaviour, value);
        }
        return behaviour;
    }

    static object Placeholder(Type type, string name, GameObject owner, int artCount)
    {
        if (type.IsArray && IsArt(type.GetElementType()))
        {
            Array array = Array.CreateInstance(type.GetElementType(), artCount);
            for (int i = 0; i < artCount; i++)
                array.SetValue(Art(type.GetElementType(), name + i), i);
            return array;
        }
        if (IsArt(type))
            return Art(type, name);
        if (type == typeof(GameObject))
            return Ui(name, owner);
        if (type == typeof(Transform))
            return Ui(name, owner).transform;
        if (typeof(Component).IsAssignableFrom(type) && type.Assembly == typeof(Component).Assembly && !type.IsAbstract)
        {
            GameObject go = Ui(name, owner);
            if (type == typeof(Button))
                go.AddComponent<Image>();
            return go.GetComponent(type) ?? go.AddComponent(type);
        }
        return null;
    }

    static bool IsArt(Type type)
    {
        return type == typeof(Sprite) || type == typeof(AudioClip) || type == typeof(RuntimeAnimatorController)
            || type == typeof(Material) || type == typeof(Texture2D);
    }

    static object Art(Type type, string name)
    {
        UnityEngine.Object art = (UnityEngine.Object)Activator.CreateInstance(type);
        art.name = name;
        return art;
    }
}
