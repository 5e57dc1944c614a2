/*
 * Drives the game one typed command at a time. The constructor registers the scenes, loads the
 * named one and runs a frame. Each Do runs one command and returns everything written to the
 * console meanwhile. Commands act through Input's key calls, the current EventSystem, or
 * components found by object name, and most end with one 1/60 frame step. Capture swaps
 * Console.Out while it runs and copies the output to the echo writer when one was given.
 */
using System;
using System.Globalization;
using System.IO;
using System.Text;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Virtence.VText;

// Unity's part: loads a scene, runs the frames (60 fps) and turns typed commands into keys, selection and submits.
public class Host
{
    /// <summary>
    /// Every step advances exactly this much time, and wait turns seconds into a count of these
    /// steps.
    /// </summary>
    const float Frame = 1f / 60f;
    readonly TextWriter _echo;

    public Host(string scene, TextWriter echo = null)
    {
        // The echo writer is optional; without it, output is only captured.
        _echo = echo;
        Capture(() =>
        {
            // Registration comes before the load, and one step follows it.
            Scenes.RegisterAll();
            SceneManager.LoadScene(scene);
            Step();
        });
    }

    /// <summary>
    /// Once this is set, Run and Step stop running further frames.
    /// </summary>
    public bool Done => Application.isQuitting;

    // Runs one command line (and at least one frame); returns what was printed meanwhile.
    public string Do(string line)
    {
        return Capture(() =>
        {
            try
            {
                Run(line.Trim());
            }
            catch (Exception e) when (e is ArgumentException || e is FormatException || e is OverflowException)
            {
                // Bad keys, numbers or #indices throw one of these three types; the message is
                // printed and the host keeps running. Other exceptions propagate once Capture has
                // restored the console.
                Console.WriteLine("can't read \"" + line + "\": " + e.Message);
            }
            if (Done)
            {
                Console.WriteLine("(Application.Quit)");
            }
        });
    }

    void Run(string line)
    {
        // The command is the first word, compared case-insensitively, and the argument is the
        // trimmed rest, e.g. "Press Enter" → press and Enter.
        int space = line.IndexOf(' ');
        string command = (space < 0 ? line : line.Substring(0, space)).ToLowerInvariant();
        string arg = space < 0 ? "" : line.Substring(space + 1).Trim();
        switch (command)
        {
            // An empty line still steps one frame below.
            case "":
                break;
            case "hold":
                Input.SetKey(Key(arg), true);
                break;
            case "release":
                Input.SetKey(Key(arg), false);
                break;
            case "press":
                Press(Key(arg));
                break;
            case "wait":
                // The loop runs frames-1 steps, and the shared step below adds the last one: wait
                // 0.5 → 30 frames → 29 steps + 1. Zero or negative seconds still give one frame.
                int frames = (int)Math.Round(float.Parse(arg, CultureInfo.InvariantCulture) / Frame);
                for (int i = 1; i < frames && !Done; i++)
                {
                    Step();
                }
                break;
            case "select":
                GameObject selected = Named(arg);
                if (selected != null && EventSystem.current != null)
                {
                    EventSystem.current.SetSelectedGameObject(selected);
                }
                break;
            case "submit":
                if (EventSystem.current != null)
                {
                    EventSystem.current.Submit();
                }
                break;
            case "click":
                Button button = Named(arg)?.GetComponent<Button>();
                // Only active, enabled and interactable buttons fire; any other button is ignored
                // without a message.
                if (button != null && button.isActiveAndEnabled && button.interactable)
                {
                    button.onClick.Invoke();
                }
                break;
            case "choose":
                // The text before the first space names the list, and the rest must match an
                // option label exactly. With no space, split is -1 and the whole argument serves
                // as both the name and the option text.
                int split = arg.IndexOf(' ');
                TMP_Dropdown list = Named(split < 0 ? arg : arg.Substring(0, split))?.GetComponent<TMP_Dropdown>();
                int option = list == null ? -1 : list.options.FindIndex(o => o.text == arg.Substring(split + 1).Trim());
                if (option < 0)
                {
                    Console.WriteLine("no option " + arg);
                }
                else
                {
                    list.value = option;
                }
                break;
            case "type":
                TypeText(arg);
                break;
            case "look":
                // look steps first so the report shows a fresh frame, then returns without the
                // shared step.
                Step();
                Look();
                return;
            case "quit":
                Application.Quit();
                return;
            // Unrecognized commands print the command list and run no frame.
            default:
                Console.WriteLine("commands: hold KEY, release KEY, press KEY, wait SECONDS, select NAME, click NAME, choose LIST OPTION, submit, type TEXT, look, quit");
                return;
        }
        // No frame is stepped after quitting.
        if (!Done)
        {
            Step();
        }
    }

    // One frame; when it loaded a scene, also the new scene's first frame (Start), so commands find it ready.
    static void Step()
    {
        Scene before = SceneManager.GetActiveScene();
        // The second frame runs only when the active scene changed, so the new scene's Start has
        // run before the next command.
        PlayerLoop.RunFrame(Frame);
        if (SceneManager.GetActiveScene() != before && !Application.isQuitting)
        {
            PlayerLoop.RunFrame(Frame);
        }
    }

    // NAME, or NAME#N for the N-th active object of that name (cloned cards share one name).
    static GameObject Named(string name)
    {
        int hash = name.LastIndexOf('#');
        // E.g. "Card#2" → plain name "Card" with n 2, returning the second match; without a #, the
        // first match. A non-number after # throws a FormatException that Do reports, and #0 never
        // matches.
        int n = hash < 0 ? 1 : int.Parse(name.Substring(hash + 1));
        string plain = hash < 0 ? name : name.Substring(0, hash);
        // FindObjectsOfType lists only active objects, and Ordinal counts through the same
        // enumeration.
        foreach (GameObject go in UnityEngine.Object.FindObjectsOfType<GameObject>())
        {
            if (go.name == plain && --n == 0)
            {
                return go;
            }
        }
        Console.WriteLine("nothing named " + name);
        return null;
    }

    // Arrow keys also move the menu selection, as Unity's input module does.
    static void Press(KeyCode key)
    {
        // The key goes to Input first; the arrow keys then also move the selection, with up as +1
        // and down as -1.
        Input.PressKey(key);
        EventSystem events = EventSystem.current;
        if (events == null)
        {
            return;
        }
        switch (key)
        {
            case KeyCode.LeftArrow: events.Move(-1, 0); break;
            case KeyCode.RightArrow: events.Move(1, 0); break;
            case KeyCode.UpArrow: events.Move(0, 1); break;
            case KeyCode.DownArrow: events.Move(0, -1); break;
        }
    }

    static KeyCode Key(string name)
    {
        switch (name.ToLowerInvariant())
        {
            case "left": return KeyCode.LeftArrow;
            case "right": return KeyCode.RightArrow;
            case "up": return KeyCode.UpArrow;
            case "down": return KeyCode.DownArrow;
            case "esc": return KeyCode.Escape;
            case "enter": return KeyCode.Return;
        }
        // Other names parse as KeyCode members ignoring case, e.g. "space" → Space. An unknown
        // name throws an ArgumentException, which Do reports.
        return (KeyCode)Enum.Parse(typeof(KeyCode), name, true);
    }

    static void TypeText(string text)
    {
        // Typing needs a selected TMP input field, so a select command has to come first.
        GameObject selected = EventSystem.current == null ? null : EventSystem.current.currentSelectedGameObject;
        TMP_InputField field = selected == null ? null : selected.GetComponent<TMP_InputField>();
        if (field == null)
        {
            Console.WriteLine("no input field selected");
            return;
        }
        field.Type(text);
    }

    static void Look()
    {
        Console.WriteLine("scene: " + SceneManager.GetActiveScene().name);
        Console.WriteLine("screen: " + Screen.width + " x " + Screen.height);
        foreach (TMP_Text text in UnityEngine.Object.FindObjectsOfType<TMP_Text>())
        {
            // TMP texts must be enabled, non-empty and on screen; the VText entries below are
            // printed without these filters.
            if (text.enabled && !string.IsNullOrEmpty(text.text) && OnScreen(text))
            {
                Console.WriteLine("text " + Path(text.transform) + ": " + text.text);
            }
        }
        foreach (VText text in UnityEngine.Object.FindObjectsOfType<VText>())
        {
            Console.WriteLine("text " + Path(text.transform) + ": " + text.text);
        }
        foreach (TMP_InputField field in UnityEngine.Object.FindObjectsOfType<TMP_InputField>())
        {
            Console.WriteLine("field " + Path(field.transform) + ": " + field.text);
        }
        foreach (TMP_Dropdown list in UnityEngine.Object.FindObjectsOfType<TMP_Dropdown>())
        {
            // A list shows all of its option labels and the chosen index.
            Console.WriteLine("list " + Path(list.transform) + ": " + string.Join(", ", list.options.ConvertAll(o => o.text)) + " (chosen " + list.value + ")");
        }
        foreach (Image image in UnityEngine.Object.FindObjectsOfType<Image>())
        {
            // An image counts only with a named sprite, and Assets.Sprite names unnamed art "", so
            // such art is skipped.
            if (image.enabled && image.sprite != null && image.sprite.name != "" && OnScreen(image))
            {
                Console.WriteLine("image " + Path(image.transform) + ": " + image.sprite.name);
            }
        }
        GameObject selected = EventSystem.current == null ? null : EventSystem.current.currentSelectedGameObject;
        Console.WriteLine("selected: " + (selected == null ? "none" : Path(selected.transform) + Ordinal(selected)));
        foreach (Unit unit in UnityEngine.Object.FindObjectsOfType<Unit>())
        {
            Console.WriteLine("unit " + Describe(unit));
        }
    }

    // A canvas element (RectTransform) slid outside the 1920 x 1080 canvas is not on screen.
    static bool OnScreen(Component c)
    {
        Vector3 p = c.transform.position;
        // Objects without a RectTransform always count as on screen. Canvas elements must lie
        // within ±960 by ±540, so x 1000 is off screen.
        return !(c.transform is RectTransform) || (Math.Abs(p.x) <= 960 && Math.Abs(p.y) <= 540);
    }

    // "#N" when several active objects share the name, as `select NAME#N` takes it.
    static string Ordinal(GameObject go)
    {
        // n counts every object with the same name, and mine records this object's place in that
        // count.
        int n = 0;
        int mine = 0;
        foreach (GameObject other in UnityEngine.Object.FindObjectsOfType<GameObject>())
        {
            if (other.name == go.name)
            {
                n++;
                if (other == go)
                {
                    mine = n;
                }
            }
        }
        return n > 1 ? "#" + mine : "";
    }

    static string Describe(Unit unit)
    {
        // Any exception while reading the unit gives its name and the exception type instead of
        // the full line.
        try
        {
            CharacterMovementState state = unit.Movement.CurrentMovementState;
            Vector3 p = unit.Position;
            return string.Format(CultureInfo.InvariantCulture, "{0}: {1}, floor {2}, at ({3:0.0}, {4:0.0}, {5:0.0}), health {6}/{7}, {8}",
                unit.name, unit.Faction, unit.Floor, p.x, p.y, p.z, unit.Health.CurrentHealth, unit.Health.maxHealth,
                state == null ? "no state" : state.name);
        }
        catch (Exception e)
        {
            return unit.name + ": " + e.GetType().Name;
        }
    }

    static string Path(Transform t)
    {
        string path = t.name;
        // Walks up to the root, giving for example Canvas/VictoryScreen/Heading.
        for (Transform p = t.parent; p != null; p = p.parent)
        {
            path = p.name + "/" + path;
        }
        return path;
    }

    string Capture(Action action)
    {
        // The previous writer is restored in finally, even when the action throws.
        TextWriter console = Console.Out;
        StringWriter captured = new StringWriter();
        // With an echo writer, output goes to both the capture and the echo.
        Console.SetOut(_echo == null ? captured : new Tee(captured, _echo));
        try
        {
            action();
        }
        finally
        {
            Console.SetOut(console);
        }
        return captured.ToString();
    }

    /// <summary>
    /// Copies every char and string write to both writers; the base TextWriter routes its other
    /// Write overloads through Write(char).
    /// </summary>
    class Tee : TextWriter
    {
        readonly TextWriter _a;
        readonly TextWriter _b;

        public Tee(TextWriter a, TextWriter b)
        {
            _a = a;
            _b = b;
        }

        public override Encoding Encoding => Encoding.UTF8;

        public override void Write(char value)
        {
            _a.Write(value);
            _b.Write(value);
        }

        public override void Write(string value)
        {
            _a.Write(value);
            _b.Write(value);
        }
    }
}
