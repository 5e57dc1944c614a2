/*
 * Registers seven scene builders with SceneManager under their names, wrapping each so that a load
 * clears the shared root list, runs the builder, activates the collected roots, then clears the
 * list again. Builders assemble hierarchies with Obj and the UI helpers built on it (Ui, Text,
 * Picture, Button, Canvas, Events), and Obj routes every parentless object into that list. Set
 * writes fields by reflection, private ones included, so builders can fill serialized fields on
 * components that have not yet woken.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

// The scenes the game loads by name. Each builder makes what Unity would load from the scene file: GameObjects from
// the game's classes with their serialized fields set. Roots stay inactive while a scene is built, then wake up
// together (Awake, OnEnable) with every field already set, as on a scene load.
public static partial class Scenes
{
    /// <summary>
    /// Shared between Obj, which appends each parentless object, and the wrapper in Register, which
    /// activates them; it holds meaningful contents only while one builder runs.
    /// </summary>
    static readonly List<GameObject> _roots = new List<GameObject>();

    public static void RegisterAll()
    {
        Register("Title", Title);
        Register("Story", Story);
        Register("Archetype", Archetype);
        Register("Unlock", Unlock);
        Register("Nightmare", Nightmare);
        Register("Office", Office);
        Register("Boss", Boss);
    }

    static void Register(string name, Action build)
    {
        SceneManager.RegisterScene(name, () =>
        {
            // Clearing first drops any roots left over from an earlier build that threw before
            // reaching the final Clear.
            _roots.Clear();
            build();
            // Iterates over a copy, so a root that Obj adds while earlier roots wake does not
            // break the loop; such a late root stays inactive because the list is cleared right
            // after.
            foreach (GameObject root in _roots.ToArray())
            {
                root.SetActive(true);
            }
            _roots.Clear();
        });
    }

    // Unity's own way to fill a serialized field, private ones included.
    public static void Set(object target, string field, object value)
    {
        // DeclaredOnly with a walk up BaseType is what finds private fields declared in a base
        // class, which GetField on the derived type alone would miss; the most derived declaration
        // of a repeated name wins.
        for (Type type = target.GetType(); type != null; type = type.BaseType)
        {
            FieldInfo info = type.GetField(field, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly);
            if (info != null)
            {
                info.SetValue(target, value);
                return;
            }
        }
        // Reached when no type in the chain declares the name, for example a misspelled field
        // string.
        throw new MissingFieldException(target.GetType().Name, field);
    }

    public static GameObject Obj(string name, Transform parent = null)
    {
        GameObject go = new GameObject(name);
        // A parentless object is a root: it starts inactive and waits in _roots. Children inherit
        // the inactivity through the hierarchy, so they need no step of their own.
        if (parent == null)
        {
            go.SetActive(false);
            _roots.Add(go);
        }
        else
        {
            // Passing false keeps the child's local position, rotation and scale at their defaults
            // instead of adjusting them to preserve a world pose.
            go.transform.SetParent(parent, false);
        }
        return go;
    }

    // Prefabs are assets: they sit under a root that never wakes, Instantiate makes live copies.
    static Transform Prefabs()
    {
        // Created directly rather than through Obj, so it never enters _roots and stays inactive
        // after the build.
        GameObject prefabs = new GameObject("Prefabs");
        prefabs.SetActive(false);
        return prefabs.transform;
    }

    static GameObject Ui(string name, Transform parent)
    {
        GameObject go = Obj(name, parent);
        // Adding a RectTransform replaces the GameObject's plain Transform, which is what lets the
        // TextMeshProUGUI and Image components added later sit on a UI element.
        go.AddComponent<RectTransform>();
        return go;
    }

    static TextMeshProUGUI Text(Transform parent, string name, string text)
    {
        TextMeshProUGUI label = Ui(name, parent).AddComponent<TextMeshProUGUI>();
        label.text = text;
        return label;
    }

    static Image Picture(Transform parent, string name, Sprite sprite = null)
    {
        Image image = Ui(name, parent).AddComponent<Image>();
        image.sprite = sprite;
        return image;
    }

    static GameObject Button(Transform parent, string name, string label, Component target, string onClick)
    {
        GameObject go = Ui(name, parent);
        go.AddComponent<Image>();
        go.AddComponent<Button>();
        // UiCalls looks up the Button in its own Awake, which runs only when the root wakes, after
        // both components exist, so the order of the two AddComponent calls does not matter here.
        Calls(go, target, onClick);
        if (label != null)
        {
            // A null label leaves the button with no text child.
            Text(go.transform, "Label", label);
        }
        return go;
    }

    static UiCalls Calls(GameObject go, Component target, string onClick, string onSelect = null, string onDeselect = null)
    {
        UiCalls calls = go.AddComponent<UiCalls>();
        calls.target = target;
        calls.onClick = onClick;
        calls.onSelect = onSelect;
        calls.onDeselect = onDeselect;
        return calls;
    }

    static Transform Canvas()
    {
        return Ui("Canvas", null).transform;
    }

    static EventSystem Events(GameObject firstSelected = null)
    {
        GameObject go = Obj("EventSystem");
        EventSystem events = go.AddComponent<EventSystem>();
        if (firstSelected != null)
        {
            // The private field is filled before the object wakes, so SelectFirstButton already
            // sees it in Awake.
            Set(go.AddComponent<SelectFirstButton>(), "_firstSelected", firstSelected);
        }
        return events;
    }

    static SceneReference SceneRef(string scene)
    {
        SceneReference reference = new SceneReference();
        Set(reference, "_sceneName", scene);
        return reference;
    }
}
