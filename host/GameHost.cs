// The host's frame loop and its typed commands. Tests drive the game through this class as the player does.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class GameHost {
    public const float FrameTime = 0.02f;

    private readonly TextWriter output;

    public GameHost(TextWriter output) {
        this.output = output;
    }

    /// <summary>Registers the scenes and prefabs and loads the boot scene.</summary>
    public void Start() {
        Scenes.Register();
        SceneManager.LoadScene(Scenes.Boot);
        Frame();
    }

    public void Frame() {
        EngineLoop.Step(FrameTime);
    }

    public void Wait(float seconds) {
        for (float t = 0; t < seconds; t += FrameTime) {
            Frame();
        }
    }

    /// <summary>
    /// Commands: wait SECONDS | key NAME | click BUTTON | type FIELD TEXT | select DROPDOWN OPTION | tap X Y
    /// | drag X1 Y1 X2 Y2 | drag NAME X Y (from the named object on screen, e.g. a card, to the battlefield) | show
    /// | scene NAME (opens a scene, as the editor does for the tool scenes) | quit.
    /// Returns false on quit.
    /// </summary>
    public bool Execute(string line) {
        string[] words = line.Trim().Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0 || words[0].StartsWith("#")) {
            return true;
        }
        switch (words[0]) {
            case "quit":
                return false;
            case "wait":
                Wait(Number(words, 1));
                break;
            case "key":
                Key((KeyCode)Enum.Parse(typeof(KeyCode), words[1], true));
                break;
            case "click":
                Click(words[1]);
                break;
            case "type":
                Type(words[1], words.Length > 2 ? line.Trim().Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries)[2] : "");
                break;
            case "select":
                Select(words[1], words.Length > 2 ? line.Trim().Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries)[2] : "");
                break;
            case "tap":
                Tap(new Vector3(Number(words, 1), Number(words, 2), 0));
                break;
            case "drag":
                float x;
                if (float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out x)) {
                    Drag(new Vector3(x, Number(words, 2), 0), new Vector3(Number(words, 3), Number(words, 4), 0));
                } else {
                    Drag(words[1], new Vector3(Number(words, 2), Number(words, 3), 0));
                }
                break;
            case "scene":
                // Loaded at the end of one frame, started in the next.
                SceneManager.LoadScene(words[1]);
                Frame();
                Frame();
                break;
            case "show":
                output.Write(Show());
                break;
            default:
                output.WriteLine("unknown command: " + words[0]);
                break;
        }
        output.Flush();
        return true;
    }

    public void Key(KeyCode key) {
        Input.SetKey(key, true);
        Frame();
        Input.SetKey(key, false);
        Frame();
    }

    /// <summary>Clicks the active button of that name, as the player would; a button that can't be clicked is said.</summary>
    public bool Click(string name) {
        Button button = Active<Button>(name);
        if (button == null) {
            output.WriteLine("no button " + name + " on screen");
            return false;
        }
        bool pressed;
        try {
            pressed = button.Press();
        } catch (Exception e) {
            // As Unity's event system does, a failing handler is logged and the game goes on.
            Debug.LogException(e);
            output.WriteLine("button " + name + " failed: " + e.Message);
            Frame();
            return false;
        }
        if (!pressed) {
            output.WriteLine("button " + name + " is not active");
        }
        Frame();
        return pressed;
    }

    /// <summary>Types into the active input field of that name and ends the edit, as the scene wires it.</summary>
    public bool Type(string name, string text) {
        InputField field = Active<InputField>(name);
        if (field == null) {
            output.WriteLine("no input field " + name + " on screen");
            return false;
        }
        field.text = text;
        Action endEdit;
        if (Scenes.EndEdit.TryGetValue(field, out endEdit)) {
            endEdit();
        }
        Frame();
        return true;
    }

    /// <summary>Picks the option with that text in the active dropdown of that name, as the player would.</summary>
    public bool Select(string name, string option) {
        Dropdown dropdown = Active<Dropdown>(name);
        if (dropdown == null) {
            output.WriteLine("no dropdown " + name + " on screen");
            return false;
        }
        if (!dropdown.Select(option)) {
            output.WriteLine("dropdown " + name + " has no option " + option);
            return false;
        }
        Frame();
        return true;
    }

    /// <summary>A tap at a point of the battlefield (world x, y): pointer down, then up.</summary>
    public void Tap(Vector3 world) {
        Input.SetMousePosition(ScreenPoint(world));
        Input.SetMouseButton(0, true);
        Frame();
        Input.SetMouseButton(0, false);
        Frame();
    }

    /// <summary>A drag across the battlefield: pointer down at one point, moved in steps, released at the other.</summary>
    public void Drag(Vector3 from, Vector3 to) {
        Input.SetMousePosition(ScreenPoint(from));
        Input.SetMouseButton(0, true);
        Frame();
        for (int i = 1; i <= 5; i++) {
            Input.SetMousePosition(ScreenPoint(Vector3.Lerp(from, to, i / 5f)));
            Frame();
        }
        Input.SetMouseButton(0, false);
        Frame();
    }

    /// <summary>
    /// A drag that starts on the named object on screen (a card in the hand; named as a button is): pressed there, the object's
    /// drag handlers get the begin, each move and the end, as Unity's event system hands them; the pointer
    /// moves to the point of the battlefield and is released.
    /// </summary>
    public bool Drag(string name, Vector3 to) {
        GameObject ui = UnityEngine.Object.FindObjectsOfType<MonoBehaviour>().Where(c => c is IBeginDragHandler && c.gameObject.activeInHierarchy && OnScreen(c)
            && (c.gameObject.name == name || (c.GetComponent<Button>() != null && Picture(c.GetComponent<Button>()) == name))).Select(c => c.gameObject).LastOrDefault();
        if (ui == null) {
            output.WriteLine("nothing to drag named " + name + " on screen");
            return false;
        }
        // UI places are pixels about the screen's centre.
        Vector3 from = ui.transform.position + new Vector3(Screen.width / 2f, Screen.height / 2f, 0);
        Vector3 end = ScreenPoint(to);
        Input.SetMousePosition(from);
        Input.SetMouseButton(0, true);
        foreach (IBeginDragHandler handler in ui.GetComponents<IBeginDragHandler>()) {
            handler.OnBeginDrag(new PointerEventData { position = from });
        }
        Frame();
        Vector3 last = from;
        for (int i = 1; i <= 5; i++) {
            Vector3 at = Vector3.Lerp(from, end, i / 5f);
            Input.SetMousePosition(at);
            foreach (IDragHandler handler in ui.GetComponents<IDragHandler>()) {
                handler.OnDrag(new PointerEventData { position = at, delta = at - last });
            }
            last = at;
            Frame();
        }
        Input.SetMouseButton(0, false);
        foreach (IEndDragHandler handler in ui.GetComponents<IEndDragHandler>()) {
            handler.OnEndDrag(new PointerEventData { position = end });
        }
        Frame();
        return true;
    }

    private static Vector3 ScreenPoint(Vector3 world) {
        return Camera.main != null ? Camera.main.WorldToScreenPoint(world) : world;
    }

    /// <summary>The player's view: the scene, every text on screen (a button with a picture shows its art's name) and
    /// the units on the battlefield.</summary>
    public string Show() {
        StringWriter view = new StringWriter();
        view.WriteLine("[" + SceneManager.GetActiveScene().name + "]");
        foreach (Text text in UnityEngine.Object.FindObjectsOfType<Text>()) {
            if (text.gameObject.activeInHierarchy && OnScreen(text) && !string.IsNullOrEmpty(text.text)) {
                view.WriteLine(text.gameObject.name + ": " + text.text);
            }
        }
        foreach (InputField field in UnityEngine.Object.FindObjectsOfType<InputField>()) {
            if (field.gameObject.activeInHierarchy && OnScreen(field)) {
                view.WriteLine(field.gameObject.name + " [" + field.text + "]");
            }
        }
        foreach (Button button in UnityEngine.Object.FindObjectsOfType<Button>()) {
            if (button.gameObject.activeInHierarchy && OnScreen(button)) {
                string picture = Picture(button);
                view.WriteLine("<" + button.gameObject.name + (picture != null ? " " + picture : "") + (button.interactable ? "" : " (off)") + ">");
            }
        }
        foreach (Entity unit in UnityEngine.Object.FindObjectsOfType<Entity>()) {
            if (unit.gameObject.activeInHierarchy && unit.Model != null) {
                Vector3 at = unit.transform.position;
                view.WriteLine(string.Format(CultureInfo.InvariantCulture, "unit {0} {1} at ({2:0.0}, {3:0.0}) health {4:0} {5}",
                    unit.name, unit.Model.PlayerSlotBelongingTo, at.x, at.y, unit.Model.CurrentHealth.AsFloat(), unit.Model.CurrentActionState));
            }
        }
        return view.ToString();
    }

    /// <summary>The topmost (last made) active component on screen of that name; a button is also named by its picture.</summary>
    private static T Active<T>(string name) where T : Component {
        return UnityEngine.Object.FindObjectsOfType<T>().LastOrDefault(c => (c.gameObject.name == name || (c is Button b && Picture(b) == name))
            && c.gameObject.activeInHierarchy && OnScreen(c));
    }

    /// <summary>The art a button shows: the sprite of its first image that has one (art loads blank, named by its path).</summary>
    private static string Picture(Button button) {
        foreach (Image image in button.GetComponentsInChildren<Image>()) {
            if (image.sprite != null) {
                return image.sprite.name.Substring(image.sprite.name.LastIndexOf('/') + 1);
            }
        }
        return null;
    }

    /// <summary>UI (under a RectTransform) is on screen when it lies within the screen's rectangle, centred on the canvas.</summary>
    private static bool OnScreen(Component c) {
        for (Transform t = c.transform; t != null; t = t.parent) {
            if (t is RectTransform) {
                Vector3 p = c.transform.position;
                return Mathf.Abs(p.x) <= Screen.width / 2f && Mathf.Abs(p.y) <= Screen.height / 2f;
            }
        }
        return true;
    }

    private static float Number(string[] words, int index) {
        return float.Parse(words[index], CultureInfo.InvariantCulture);
    }
}
