// The start: plays the Unity player's part. It opens InitializeScene (or the scene named as its
// argument), runs frames at a fixed step of game time, and reads the player's input as commands
// from standard input, one a line (see README.md).
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;

public static class Program
{
    public static int Main(string[] args)
    {
        Start(args.Length > 0 ? args[0] : "InitializeScene");
        Run(Console.In);
        return 0;
    }

    /// <summary>A fresh world with the host's scenes, and the first scene open.</summary>
    public static void Start(string scene)
    {
        Engine.Reset();
        Engine.SceneBuilder = Scenes.Build;
        Engine.PrefabLoader = Scenes.LoadPrefab;
        Engine.LoadLevelNow(scene);
    }

    public static void Run(TextReader input)
    {
        string line;
        while (!Engine.QuitRequested && (line = input.ReadLine()) != null)
            Execute(line);
    }

    public static void Execute(string line)
    {
        string[] words = line.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0 || words[0].StartsWith("#")) return;
        Vector2 centre = new Vector2(Screen.width * 0.5f, Screen.height * 0.5f);
        switch (words[0])
        {
            case "wait":
                Wait(Number(words[1]));
                break;
            case "tap":
                Vector2 at = words.Length > 2 ? new Vector2(Number(words[1]), Number(words[2])) : centre;
                Touch(at, TouchPhase.Began);
                Touch(at, TouchPhase.Ended);
                break;
            case "swipe":
                Vector2 step = new Vector2(Number(words[1]), Number(words[2])) / 5f, p = centre;
                Touch(p, TouchPhase.Began);
                for (int i = 0; i < 5; i++) { p += step; Touch(p, TouchPhase.Moved); }
                Touch(p, TouchPhase.Ended);
                break;
            case "back":
                Input.KeyUp(KeyCode.Escape);
                Frame();
                break;
            case "click":
                Click(words[1], words.Length > 2 ? words[2] : null);
                break;
            case "slide":
                UISlider slider = Engine.FindObjectsOfType(typeof(UISlider)).Cast<UISlider>().FirstOrDefault(c => !c.IsHidden());
                if (slider == null) Engine.Print("No slider shown");
                else slider.Value = Number(words[1]);
                Frame();
                break;
            case "show":
                Show();
                break;
            default:
                Engine.Print("Unknown command: " + words[0]);
                break;
        }
    }

    static float Number(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

    static void Frame()
    {
        if (!Engine.QuitRequested) Engine.Frame();
    }

    public static void Wait(float seconds)
    {
        for (int i = 0; i < Mathf.RoundToInt(seconds / Engine.StepTime) && !Engine.QuitRequested; i++) Frame();
    }

    static void Touch(Vector2 position, TouchPhase phase)
    {
        Input.SetTouch(0, position, phase);
        Frame();
    }

    /// <summary>Presses a button of the scene: a control, active or not, whose value-changed
    /// delegate or bound handler is the scene controller's method (with the data given); an
    /// inactive, hidden or disabled one is not clickable. With no such control, the button is one
    /// the scene file binds: the controller's method NAME that takes no arguments.</summary>
    static void Click(string method, string data)
    {
        SceneController controller = Global.sceneController;
        var controls = Engine.live.Where(g => !g.destroyed).SelectMany(g => g.components).OfType<AutoSpriteControlBase>()
            .Where(c => !c.destroyed && c.Calls(controller, method) && (data == null || c.data != null && (c.data.ToString() == data || Convert.ToInt32(c.data).ToString() == data))).ToList();
        if (controls.Count > 0)
        {
            if (!controls.Any(c => c.Click())) Engine.Print("Not clickable: " + controls[0].name);
            return;
        }
        MethodInfo m = controller == null ? null : controller.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
        if (m == null) { Engine.Print("No such button: " + method); return; }
        try { m.Invoke(controller, null); }
        catch (TargetInvocationException e) { Engine.Report(e.InnerException); }
    }

    /// <summary>The scene's name and each visible text: every active, unhidden SpriteText.</summary>
    public static void Show()
    {
        Engine.Print("Scene: " + Engine.LoadedLevel);
        foreach (SpriteText text in Engine.FindObjectsOfType(typeof(SpriteText)).Cast<SpriteText>())
            if (!text.IsHidden() && !string.IsNullOrEmpty(text.Text)) Engine.Print("  " + text.name + ": " + text.Text);
    }
}
