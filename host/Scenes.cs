// The scenes of the build by name, and what each holds, in place of the scene files: its scene
// controller, the Global object and the SoundManager (held by the first scene and kept across
// scenes), the objects its code finds by tag, and blank objects of each referenced field's type.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Object = UnityEngine.Object;

public static partial class Scenes
{
    public static void Build(string name)
    {
        if (Object.FindObjectOfType(typeof(SoundManager)) == null) Kept();
        new GameObject("AndroidManager").AddComponent<AndroidManager>();
        switch (name)
        {
            case "InitializeScene": Controller<InitializeSceneController>(); break;
            case "IntroScene": Controller<IntroSceneController>(); break;
            case "LoadingScene": Controller<LoadingSceneController>().global = Object.FindObjectOfType(typeof(Global)) is Global g ? g.gameObject : null; break;
            case "TitleScene": Title(); break;
            case "ChapterScene": Controller<ChapterSceneController>(); break;
            case "PerformanceTestScene": Controller<PerformanceTestSceneController>(); break;
            case "BattleScene": Battle(); break;
            case "StoreScene": Store(); break;
            case "SlotScene": Slot(); break;
            case "ChapterEndingScene": ChapterEnding(); break;
            default: Engine.Print("No such scene: " + name); break;
        }
    }

    /// <summary>The Global object and the SoundManager, which DontDestroyOnLoad keeps.</summary>
    static void Kept()
    {
        new GameObject("Global").AddComponent<Global>();
        GameObject sound = new GameObject("SoundManager") { tag = "SoundManager" };
        Fill(sound.AddComponent<SoundManager>(), ("bgmAudioSources", Enum.GetValues(typeof(SoundManager.BgmTypes)).Length));
    }

    /// <summary>The scene controller on its tagged object, with the achievement banner, and its
    /// other fields filled.</summary>
    static T Controller<T>(params (string field, int length)[] lengths) where T : SceneController
    {
        GameObject go = new GameObject("SceneController") { tag = "SceneController" };
        T controller = go.AddComponent<T>();
        controller.achievedPanel = Panel<AchievedPanelScript>("achievedPanel");
        Fill(controller, lengths);
        return controller;
    }

    /// <summary>An object with the component T, its fields filled with children of its own.</summary>
    static GameObject Panel<T>(string name) where T : MonoBehaviour
    {
        GameObject go = new GameObject(name);
        Fill(go.AddComponent<T>());
        foreach (Component c in Fields(go.GetComponent<T>()).Select(f => f.GetValue(go.GetComponent<T>())).OfType<Component>())
            c.transform.parent = go.transform;
        return go;
    }

    static void Title()
    {
        TitleSceneController title = Controller<TitleSceneController>();
        Under(title.askQuitPanel, title.askQuitText, title.yesAnswerLabel, title.noAnswerLabel);
        Bind(title.startButton, title, "OnStartButtonClicked");
    }

    /// <summary>Binds the control to the script's handler, as the scene file does.</summary>
    static void Bind(AutoSpriteControlBase control, MonoBehaviour script, string method)
    {
        control.scriptWithMethodToInvoke = script;
        control.methodToInvoke = method;
    }

    /// <summary>Puts the objects under a panel, as the scene's hierarchy does.</summary>
    static void Under(GameObject panel, params Component[] children)
    {
        foreach (Component c in children) c.transform.parent = panel.transform;
    }

    static IEnumerable<FieldInfo> Fields(object owner)
    {
        return owner.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public).Where(f => !f.IsInitOnly);
    }

    /// <summary>A prefab kept out of the scene: an object with the component (a sprite or text with
    /// its renderer), made more of by the action given.</summary>
    static GameObject Prefab(Type type, string name, Action<GameObject> more = null)
    {
        GameObject made = null;
        Engine.Author(() =>
        {
            made = ((Component)Blank(type, name)).gameObject;
            more?.Invoke(made);
        });
        return made;
    }

    /// <summary>Sets a prefab field (or array of them) in place of the blank scene objects Fill gave it.</summary>
    static void SetPrefab(MonoBehaviour owner, string field, object prefab)
    {
        FieldInfo f = owner.GetType().GetField(field);
        object old = f.GetValue(owner);
        if (old is GameObject[] blanks) foreach (GameObject g in blanks) Object.Destroy(g);
        else if (old is Object blank) Object.Destroy(blank);
        f.SetValue(owner, prefab);
    }

    /// <summary>Gives each empty public field a blank object of its type; an array gets the length
    /// named for it (else 2), as long as the code indexes it.</summary>
    static void Fill(MonoBehaviour owner, params (string field, int length)[] lengths)
    {
        foreach (FieldInfo f in Fields(owner))
        {
            if (f.GetValue(owner) != null) continue;
            if (f.FieldType.IsArray && typeof(Object).IsAssignableFrom(f.FieldType.GetElementType()))
            {
                int n = lengths.Where(l => l.field == f.Name).Select(l => l.length).DefaultIfEmpty(2).First();
                Array a = Array.CreateInstance(f.FieldType.GetElementType(), n);
                for (int i = 0; i < n; i++) a.SetValue(Blank(f.FieldType.GetElementType(), f.Name + "[" + i + "]"), i);
                f.SetValue(owner, a);
            }
            else f.SetValue(owner, Blank(f.FieldType, f.Name));
        }
    }

    /// <summary>A blank object of the type: a game object, a component on an object of its own (a
    /// sprite or text with its renderer), or an asset; null for other types.</summary>
    static object Blank(Type type, string name)
    {
        if (type == typeof(GameObject)) return new GameObject(name);
        if (type == typeof(Transform)) return new GameObject(name).transform;
        if (typeof(Component).IsAssignableFrom(type) && !type.IsAbstract)
        {
            GameObject go = new GameObject(name);
            if (typeof(SpriteRoot).IsAssignableFrom(type) || type == typeof(SpriteText)) go.AddComponent<Renderer>();
            return go.AddComponent(type);
        }
        if (typeof(Object).IsAssignableFrom(type) && !type.IsAbstract)
        {
            Object asset = (Object)Activator.CreateInstance(type);
            asset.name = name;
            return asset;
        }
        return null;
    }
}
