using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using uCPf;

// Does Unity's part of starting the game (the tables, the first scene, the frames) and turns the
// typed commands of a player into touches: tap, down, up, touch, back, wait, show, focus, quit.
public static class GameHost
{
    static bool quitTyped;

    // Typed `quit`, or the game called Application.Quit.
    public static bool Quit => quitTyped || Engine.QuitRequested;

    // Starts the game as the device would; dataFolder stands for Application.persistentDataPath.
    public static void Start(string dataFolder = null)
    {
        Engine.Reset();
        ResetStatics();
        if (dataFolder != null)
        {
            Engine.DataFolder = dataFolder;
        }
        quitTyped = false;
        Tables.Register();
        Engine.LoadFirstScene("MainScene");
        Engine.Frame();
    }

    static List<KeyValuePair<FieldInfo, object>> initialStatics;

    // The game's static values and empty references as a new process has them (a start after a
    // quit, in one process); the first start records them.
    static void ResetStatics()
    {
        if (initialStatics != null)
        {
            foreach (var field in initialStatics)
            {
                field.Key.SetValue(null, field.Value);
            }
            return;
        }
        initialStatics = new List<KeyValuePair<FieldInfo, object>>();
        foreach (Type type in typeof(GameManager).Assembly.GetTypes().Where(t => !t.ContainsGenericParameters))
        {
            foreach (FieldInfo field in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
            {
                object value = field.IsLiteral || field.IsInitOnly ? "" : field.GetValue(null);
                if (value == null || value.GetType().IsValueType || (value is string && !field.IsLiteral && !field.IsInitOnly))
                {
                    initialStatics.Add(new KeyValuePair<FieldInfo, object>(field, value));
                }
            }
        }
    }

    // Runs one typed command; returns what it prints, or null.
    public static string Run(string line)
    {
        string[] words = line.Trim().Split(new[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0)
        {
            return null;
        }
        string arg = words.Length > 1 ? words[1].Trim() : "";
        switch (words[0])
        {
            case "tap":
                Engine.Tap(Target(arg));
                break;
            case "down":
                Engine.PointerDown(Target(arg));
                break;
            case "up":
                Engine.PointerUp(Target(arg));
                break;
            case "slide":
                Slide(arg);
                break;
            case "color":
                PickColor(arg);
                break;
            case "type":
                TypeText(arg);
                break;
            case "touch":
                Engine.Touch();
                Engine.Frame();
                break;
            case "back":
                Engine.PressKey(KeyCode.Escape);
                break;
            case "wait":
                Engine.Wait(float.Parse(arg, CultureInfo.InvariantCulture));
                return null;
            case "show":
                return Show();
            case "focus":
                Engine.Focus(arg == "on");
                break;
            case "quit":
                quitTyped = true;
                return null;
            default:
                return "unknown command: " + words[0] + "\n";
        }
        Engine.Frame();
        return null;
    }

    // The slider of the object named, dragged to the value: its value-changed listeners run.
    static void Slide(string arg)
    {
        int space = arg.LastIndexOf(' ');
        Slider slider = space < 0 ? null : Control<Slider>(arg.Substring(0, space));
        if (slider != null)
        {
            slider.value = float.Parse(arg.Substring(space + 1), CultureInfo.InvariantCulture);
        }
    }

    // The colour picker on screen set to R G B (0-255) as a player's pick: its OnChange runs.
    static void PickColor(string arg)
    {
        float[] rgb = arg.Split(' ', StringSplitOptions.RemoveEmptyEntries).Select(v => float.Parse(v, CultureInfo.InvariantCulture) / 255f).ToArray();
        ColorPicker picker = UnityEngine.Object.FindObjectOfType<ColorPicker>();
        if (picker != null && rgb.Length == 3)
        {
            picker.color = new Color(rgb[0], rgb[1], rgb[2], picker.color.a);
        }
    }

    // The text typed into the input field of the object named, then confirmed: its end-of-edit runs.
    static void TypeText(string arg)
    {
        string[] words = arg.Split(new[] { ' ' }, 2);
        InputField input = Control<InputField>(words[0]);
        if (input != null)
        {
            input.text = words.Length > 1 ? words[1] : "";
            input.onEndEdit.Invoke(input.text);
        }
    }

    // The control of the object named, where a touch reaches it and it takes input; else null.
    static T Control<T>(string name) where T : Selectable
    {
        T control = Target(name, false)?.GetComponentInChildren<T>();
        return control != null && control.IsInteractable() ? control : null;
    }

    // The popups in front of the interface, front-most last: what PopupCanvas holds but the loading curtain.
    static List<Transform> Popups()
    {
        var list = new List<Transform>();
        GameObject canvas = GameObject.Find("PopupCanvas");
        if (canvas == null)
        {
            return list;
        }
        for (int i = 0; i < canvas.transform.childCount; i++)
        {
            Transform child = canvas.transform.GetChild(i);
            if (child.gameObject.activeInHierarchy && !child.name.StartsWith("LoadingPrefab"))
            {
                list.Add(child);
            }
        }
        return list;
    }

    // The screens loaded (hidden ones too, with includeHidden), the innermost (the one the player works in) last.
    static List<GenericInterfaceController> Screens(bool includeHidden = false)
    {
        GameObject canvas = GameObject.Find("InterfaceCanvas");
        if (canvas == null)
        {
            return new List<GenericInterfaceController>();
        }
        return canvas.GetComponentsInChildren<GenericInterfaceController>(includeHidden).ToList();
    }

    // Where a touch on the object of that name lands, as on a device: through the popups from front
    // to back (a tutorial overlay whose image is off lets it through, one whose image is on, the
    // dimmed background, takes it only on its own objects; a popup takes it on its own objects),
    // then the screens, innermost first. A hidden object can't be touched: null. Only where no
    // object of that name exists at all does a blank button stand in, on the front-most taker.
    static GameObject Target(string name, bool blank = true)
    {
        Transform holder = null;
        List<Transform> popups = Popups();
        for (int i = popups.Count - 1; i >= 0 && holder == null; i--)
        {
            Transform found = FindActive(popups[i], name);
            if (found != null)
            {
                return found.gameObject;
            }
            Image background = popups[i].GetComponent<Image>();
            if (popups[i].GetComponent<GenericPopup>() != null || (background != null && background.enabled))
            {
                holder = popups[i];
            }
        }
        List<GenericInterfaceController> screens = Screens();
        for (int i = screens.Count - 1; i >= 0 && holder == null; i--)
        {
            Transform found = FindActive(screens[i].transform, name);
            if (found != null)
            {
                return found.gameObject;
            }
        }
        if (!blank || Canvases().Any(canvas => canvas.GetComponentsInChildren<Transform>(true).Any(t => t.name == name)))
        {
            return null;
        }
        holder = holder ?? (screens.Count > 0 ? screens[screens.Count - 1].transform : null);
        var button = new GameObject(name);
        button.AddComponent<MyButton>();
        if (holder != null)
        {
            button.transform.SetParent(holder, false);
        }
        return button;
    }

    static IEnumerable<GameObject> Canvases()
    {
        return new[] { GameObject.Find("InterfaceCanvas"), GameObject.Find("PopupCanvas") }.Where(canvas => canvas != null);
    }

    // Of several objects of that name, the first that takes a touch (the player taps the one that reacts).
    static Transform FindActive(Transform root, string name)
    {
        Transform first = null;
        foreach (Transform t in root.GetComponentsInChildren<Transform>(false))
        {
            if (t.name == name)
            {
                Selectable selectable = t.GetComponent<Selectable>();
                if (selectable == null || selectable.interactable)
                {
                    return t;
                }
                first = first ?? t;
            }
        }
        return first;
    }

    // The active scene, the interface, the open popups, and their visible texts, slider values and
    // field texts, and buttons.
    public static string Show()
    {
        var sb = new StringBuilder();
        sb.Append("scene: ").Append(SceneManager.GetActiveScene().name).Append('\n');
        List<GenericInterfaceController> screens = Screens(true);
        sb.Append("interface: ").Append(string.Join(" > ", screens.Select(s => s.gameObject.activeInHierarchy ? s.name : s.name + "(hidden)"))).Append('\n');
        List<Transform> popups = Popups();
        sb.Append("popups: ").Append(string.Join(", ", popups.Select(p => p.name))).Append('\n');
        var shown = new List<Transform>();
        if (screens.Count > 0)
        {
            shown.Add(screens[0].transform);
        }
        shown.AddRange(popups);
        foreach (Transform root in shown)
        {
            var texts = root.GetComponentsInChildren<Text>(false).Where(t => !string.IsNullOrEmpty(t.text));
            sb.Append("  ").Append(root.name).Append(" texts: ")
                .Append(string.Join(" | ", texts.Select(t => t.name + "=" + t.text.Replace("\n", " ")))).Append('\n');
            var values = root.GetComponentsInChildren<Selectable>(false).Where(s => s is Slider || s is InputField)
                .Select(s => s.name + (s.interactable ? "" : "(off)") + "=" + (s is Slider slider ? slider.value.ToString(CultureInfo.InvariantCulture) : ((InputField)s).text)).ToList();
            if (values.Count > 0)
            {
                sb.Append("  ").Append(root.name).Append(" values: ").Append(string.Join(", ", values)).Append('\n');
            }
            var buttons = root.GetComponentsInChildren<Button>(false);
            sb.Append("  ").Append(root.name).Append(" buttons: ")
                .Append(string.Join(", ", buttons.Select(b => b.interactable ? b.name : b.name + "(off)"))).Append('\n');
        }
        return sb.ToString();
    }
}
