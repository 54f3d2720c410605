/*
 * Drives the game from text lines. Start wipes the engine and the handler table, registers every
 * scene and prefab builder and runs the first frames. Run splits a line into a command word and
 * arguments, performs it through Do, and then runs one frame whether or not the command threw.
 * Commands reach scripts directly (tap, click, set) or as engine messages (pause, resume), and
 * show prints the active hierarchy. handlers is filled by Scenes as controls are built and read by
 * set, so it is cleared before any scene is rebuilt.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Spine.Unity;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Unity's player in the game's place: loads Start, runs the frames, and turns each typed command into
/// the tap, click or setting a player makes, followed by one frame of 1/60 s.
/// </summary>
public static class Player
{
    internal static readonly Dictionary<GameObject, Action> handlers = new Dictionary<GameObject, Action>();
    static bool quitting;

    static Player() => Application.quitting += () => quitting = true;

    public static void Start()
    {
        // Destroys every object, kept ones too. A destroyed object compares equal to null under
        // Object's ==, so instance checks such as SceneLoaders.Awake find nothing left from an
        // earlier run.
        Engine.Reset();
        handlers.Clear();
        quitting = false;
        Scenes.Register();
        SceneManager.LoadScene("Start");
        // The first frame builds Start, its own first frame loads Home, then Home's first frame.
        for (int i = 0; i < 3; i++) Engine.Frame();
    }

    /// <summary>Runs one command and a frame; false once the game has quit.</summary>
    public static bool Run(string line)
    {
        // An empty or blank line gives no words, so the command is null, Do throws "unknown
        // command", and the frame still runs.
        var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        try
        {
            Do(words.FirstOrDefault(), words.Skip(1).ToArray());
        }
        catch (Exception e)
        {
            // Methods called through reflection wrap their exceptions, so the inner message is the
            // useful one; a missing argument shows as an index-out-of-range message.
            Console.WriteLine($"{line}: {(e.InnerException ?? e).Message}");
        }
        Engine.Frame();
        return !quitting;
    }

    public static void Quit() => Engine.SendToAll("OnApplicationQuit");

    static void Do(string command, string[] args)
    {
        switch (command)
        {
            case "play":
                // Enum.Parse is case-sensitive: "play SETARIA" loads Game, while "play setaria"
                // throws before any load.
                GameInfo.instance.playType = Enum.Parse<PlayType>(args[0]);
                SceneManager.LoadScene("Game");
                // The frame the button loads Game in; the command's own frame is Game's first.
                Engine.Frame();
                break;
            case "tap":
                var element = GameManager.instance.gameObjectPool[int.Parse(args[0])];
                // Scenes gives every element Toys and SETARIA elements also Setaria, which takes
                // the tap in place of HitElement.
                if (element.GetComponent<Setaria>() != null) element.GetComponent<Setaria>().Rotations();
                else element.GetComponent<Toys>().HitElement();
                break;
            case "click":
                var name = args[0].Split('.');
                // Searches active objects in creation order and takes the first component whose
                // type name matches exactly, Transform included.
                var component = Active().SelectMany(g => g.GetComponents<Component>()).FirstOrDefault(c => c.GetType().Name == name[0]);
                // Type.GetMethod(name) finds public methods only and throws when the name is
                // overloaded.
                var method = component?.GetType().GetMethod(name[1]) ?? throw new ArgumentException("no " + args[0]);
                // The remaining words are parsed as ints, so only methods with int parameters, or
                // none, can be clicked.
                method.Invoke(component, args.Skip(1).Select(a => (object)int.Parse(a)).ToArray());
                break;
            case "set":
                // The first active object with that name wins, e.g. "set Count 30" finds the
                // setting dialog's count slider.
                var control = Active().FirstOrDefault(g => g.name == args[0]) ?? throw new ArgumentException("no " + args[0]);
                if (control.GetComponent<Slider>() != null) control.GetComponent<Slider>().value = float.Parse(args[1], CultureInfo.InvariantCulture);
                if (control.GetComponent<Toggle>() != null) control.GetComponent<Toggle>().isOn = args[1] == "on";
                if (control.GetComponent<InputField>() != null) control.GetComponent<InputField>().text = args[1];
                // Called after the value is stored, so the handler reads the new value; an unwired
                // control only changes its value.
                if (handlers.TryGetValue(control, out var handler)) handler();
                break;
            case "wait":
                // Counts from 1 because Run adds a frame: "wait 1" gives Round(60) = 60 and runs
                // 59 frames here plus Run's one, 60 in all; "wait 0" runs only Run's frame.
                for (int i = 1; i < Math.Round(float.Parse(args[0], CultureInfo.InvariantCulture) * 60); i++) Engine.Frame();
                break;
            case "show":
                foreach (var root in Engine.Objects.Where(g => g.transform.parent == null && g.name != "[DOTween]").ToList()) Show(root.transform, 0);
                break;
            case "pause":
            case "resume":
                // pause sends true and resume false; Send drops the argument for methods that take
                // none.
                Engine.SendToAll("OnApplicationPause", command == "pause");
                break;
            default:
                throw new ArgumentException("unknown command");
        }
    }

    static IEnumerable<GameObject> Active() => Engine.Objects.Where(g => g.activeInHierarchy).ToList();

    static void Show(Transform transform, int depth)
    {
        if (!transform.gameObject.activeSelf) return;
        var p = transform.position;
        var scale = transform.localScale.x == 1 ? "" : $" scale {transform.localScale.x:0.##}";
        var states = transform.gameObject.GetComponents<Component>().Where(c => c is not Transform).Select(State);
        Console.WriteLine($"{new string(' ', 2 * depth)}{transform.name} ({p.x:0.##}, {p.y:0.##}){scale} {string.Join(", ", states)}".TrimEnd());
        for (int i = 0; i < transform.childCount; i++) Show(transform.GetChild(i), depth + 1);
    }

    /// <summary>
    /// The first matching case wins. Any other component, a game script for instance, lists its
    /// public instance fields of primitive, enum or string type as name=value.
    /// </summary>
    static string State(Component component) => component switch
    {
        Text text => $"Text \"{text.text}\"",
        Image image => $"Image {image.sprite?.name}",
        Slider slider => $"Slider {slider.value}",
        Toggle toggle => $"Toggle {(toggle.isOn ? "on" : "off")}",
        InputField input => $"InputField \"{input.text}\"",
        AudioSource audio => $"AudioSource {audio.clip?.name}{(audio.mute ? " muted" : "")}",
        SkeletonGraphic skeleton => $"SkeletonGraphic {skeleton.AnimationState.animationName} x{skeleton.timeScale}",
        ParticleSystem particles => particles.isPlaying ? "ParticleSystem playing" : "ParticleSystem",
        _ => component.GetType().Name + string.Concat(component.GetType().GetFields()
            .Where(f => !f.IsStatic && (f.FieldType.IsPrimitive || f.FieldType.IsEnum || f.FieldType == typeof(string)))
            .Select(f => $" {f.Name}={f.GetValue(component)}"))
    };
}
