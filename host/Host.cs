// The engine's part for the stand-in: opens the first scene, runs frames of 1/60 s and plays the
// typed commands (see README).
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Host
{
    /// <summary>
    /// Screen's sizes are int constants, so this is (540, 960, 0), the middle of a 1080 by 1920
    /// screen; every swipe and drag starts here.
    /// </summary>
    static readonly Vector3 centre = new Vector3(Screen.width / 2, Screen.height / 2, 0);

    public static void Start()
    {
        // Scenes must be registered before LoadScene can find "Splash" by name; one frame then
        // runs before the first command is read.
        Scenes.Register();
        SceneManager.LoadScene("Splash");
        Engine.Open();
        Engine.Frame();
    }

    public static void Run(string line)
    {
        // Runs of spaces are dropped, so a blank line gives no words and the null case does
        // nothing. A command missing its argument throws when words[1] is read, and Program prints
        // that as an error line.
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        switch (words.FirstOrDefault())
        {
            case null: break;
            case "wait": Wait(Number(words[1])); break;
            case "click": Click(words[1]); break;
            // With no third word the argument is null.
            case "call": Call(words[1], words.ElementAtOrDefault(2)); break;
            case "key":
                // A name that isn't a KeyCode member is reported and no frame runs.
                if (!Enum.TryParse(words[1], out KeyCode key)) { Console.WriteLine("unknown key: " + words[1]); break; }
                // GetKeyDown reports the key while it stays in keysDown, which Input.EndFrame
                // clears.
                Input.keysDown.Add(key);
                Engine.Frame();
                break;
            case "swipe": Swipe(Number(words[1]), Number(words[2])); break;
            case "drag": Drag(Number(words[1])); break;
            case "show":
                foreach (GameObject root in SceneManager.GetActiveScene().GetRootGameObjects().Where(g => g.activeSelf)) Show(root, "");
                break;
            default: Console.WriteLine("unknown command: " + line); break;
        }
    }

    /// <summary>
    /// The invariant culture makes "0.5" parse the same in every locale.
    /// </summary>
    static float Number(string word) => float.Parse(word, CultureInfo.InvariantCulture);

    static void Wait(float seconds)
    {
        // At 60 frames a second, "wait 0.5" runs 30 frames and "wait 0.01" rounds 0.6 up to one
        // frame.
        for (int i = 0; i < Math.Round(seconds * 60); i++) Engine.Frame();
    }

    // A Button or Toggle on the object or under it takes the click; else the object gets OnMouseDown.
    static void Click(string name)
    {
        GameObject target = GameObject.Find(name);
        if (target == null) { Console.WriteLine("no active object named " + name); return; }
        Component c = Clickable(target);
        // A Button that isn't interactable ignores the click. A Toggle that is on in a group stays
        // on, as in a radio group; any other Toggle flips.
        if (c is Button button) { if (button.interactable) button.onClick.Invoke(); }
        else if (c is Toggle toggle) { if (toggle.group == null || !toggle.isOn) toggle.isOn = !toggle.isOn; }
        else target.SendMessage("OnMouseDown");
        Engine.Frame();
    }

    /// <summary>
    /// Depth-first: a Button beats a Toggle on the same object, then active children are searched
    /// in order and the first hit wins; null if none.
    /// </summary>
    static Component Clickable(GameObject g) => (Component)g.GetComponent<Button>() ?? g.GetComponent<Toggle>() ??
        g.transform.Cast<Transform>().Where(t => t.gameObject.activeSelf).Select(t => Clickable(t.gameObject)).FirstOrDefault(c => c != null);

    // As a button wired in the editor: a public method of the active component of that type.
    static void Call(string target, string argument)
    {
        // The target must be exactly "Type.Method"; anything else leaves method null and is
        // reported as not found.
        string[] parts = target.Split('.');
        // The first active object in All's order that carries a component of that type name is
        // used.
        Component c = All(SceneManager.GetActiveScene().GetRootGameObjects()).Select(g => g.GetComponent(parts[0])).FirstOrDefault(x => x != null);
        MethodInfo method = parts.Length == 2 ? c?.GetType().GetMethod(parts[1]) : null;
        if (method == null) { Console.WriteLine("no active " + target); return; }
        // The one argument is converted for every parameter, so "call SelectMode.ChooseMode 1"
        // passes the int 1.
        object[] args = method.GetParameters().Select(p => Convert.ChangeType(argument, p.ParameterType, CultureInfo.InvariantCulture)).ToArray();
        // DoNotWrapExceptions lets the method's own exception reach Program's catch instead of a
        // TargetInvocationException.
        method.Invoke(c, BindingFlags.DoNotWrapExceptions, null, args, null);
        Engine.Frame();
    }

    /// <summary>
    /// Pre-order walk: each active object comes before its children, and an inactive object hides
    /// its whole subtree.
    /// </summary>
    static GameObject[] All(GameObject[] roots) => roots.Where(g => g.activeSelf)
        .SelectMany(g => All(g.transform.Cast<Transform>().Select(t => t.gameObject).ToArray()).Prepend(g)).ToArray();

    static void Swipe(float dx, float dy)
    {
        Input.mousePosition = centre;
        Input.mouseHeld = true;
        // The press is held for six frames, then the pointer jumps to the end point on the frame
        // it is released, so "swipe 300 0" lets go at (840, 960).
        Wait(0.1f);
        Input.mousePosition = centre + new Vector3(dx, dy, 0);
        Input.mouseHeld = false;
        Engine.Frame();
    }

    static void Drag(float dx)
    {
        Input.mousePosition = centre;
        Input.mouseHeld = true;
        Engine.Frame();
        // Ten equal steps: "drag 200" moves 20 pixels a frame, which GetAxis reads as 2 on each
        // step; with the press and release frames the drag takes 12 frames.
        for (int i = 1; i <= 10; i++)
        {
            Input.mousePosition = centre + new Vector3(dx * i / 10, 0, 0);
            Engine.Frame();
        }
        Input.mouseHeld = false;
        Engine.Frame();
    }

    static void Show(GameObject g, string indent)
    {
        string line = indent + g.name + (g.tag == "Untagged" ? "" : " [" + g.tag + "]");
        string text = g.GetComponent<Text>()?.text ?? g.GetComponent<TextMeshProUGUI>()?.text;
        if (text != null) line += " \"" + text + "\"";
        if (g.GetComponent<Toggle>() is Toggle toggle) line += toggle.isOn ? " on" : " off";
        if (g.GetComponent<MeshRenderer>() is MeshRenderer renderer) line += " " + g.transform.localPosition + " " + renderer.material?.name;
        Console.WriteLine(line);
        // Only active children are shown, two more spaces in per level.
        foreach (Transform child in g.transform)
            if (child.gameObject.activeSelf) Show(child.gameObject, indent + "  ");
    }
}
