// What a player does, as typed lines: wait, tap, type, key, touch / drag / release, screen, show.
using System;
using System.Collections;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Parses one command per line and drives the running game through PlayerLoop, reflection and the
/// UI event interfaces. Results and errors are written to output.
/// </summary>
public class Commands
{
    /// <summary>
    /// Wait turns seconds into steps of this many frames per second.
    /// </summary>
    public const int FramesPerSecond = 60;
    readonly TextWriter output;

    /// <summary>Registers the scenes and loads "Main".</summary>
    public Commands(TextWriter output)
    {
        this.output = output;
        // The builders are registered before "Main" is loaded, so the scene has a builder when it
        // is loaded.
        Scenes.Register();
        SceneManager.LoadScene("Main");
    }

    public void Execute(string line)
    {
        // Splits off the command word and keeps the rest whole. "tap Main.Play" gives "tap" and
        // "Main.Play". Blank lines and lines starting with "#" do nothing.
        string[] words = line.Trim().Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0 || words[0].StartsWith("#")) return;
        string rest = words.Length > 1 ? words[1] : "";
        try
        {
            switch (words[0])
            {
                // The invariant culture makes "0.5" parse the same on every system locale.
                case "wait": Wait(float.Parse(rest, CultureInfo.InvariantCulture)); break;
                case "tap": Tap(rest); break;
                case "type": Type(rest); break;
                // Key names are matched case-insensitively against KeyCode.
                case "key": PlayerLoop.PressKey(Enum.Parse<KeyCode>(rest, true)); break;
                // The touch, drag and release commands differ only in which pointer interface of
                // VirtualJoystick they call.
                case "touch": Pointer(rest, (h, e) => ((IPointerDownHandler)h).OnPointerDown(e)); break;
                case "drag": Pointer(rest, (h, e) => ((IDragHandler)h).OnDrag(e)); break;
                case "release": Pointer(rest, (h, e) => ((IPointerUpHandler)h).OnPointerUp(e)); break;
                case "screen": Screen(); break;
                case "show": output.WriteLine(rest + " = " + Format(Show(rest))); break;
                default: output.WriteLine("unknown command: " + words[0]); break;
            }
        }
        catch (Exception e)
        {
            // Exceptions thrown inside a method called by tap come wrapped in
            // TargetInvocationException. The inner exception is reported and also added to
            // PlayerLoop.Errors. Other failures, such as a bad argument, are only printed.
            if (e is TargetInvocationException) PlayerLoop.Errors.Add(e = e.InnerException);
            output.WriteLine("cannot do '" + line.Trim() + "': " + e.Message);
        }
    }

    public static void Wait(float seconds)
    {
        // Runs round(seconds * 60) frames of 1/60 s each. 0.5 runs 30 frames, and anything under
        // about 0.0083 rounds to 0 and runs none.
        for (int i = 0; i < Math.Round(seconds * FramesPerSecond); i++) PlayerLoop.RunFrame(1f / FramesPerSecond);
    }

    /// <summary>
    /// Looks first for a type with this exact name in the assembly holding GlobalData. Failing
    /// that, it takes the first type with this simple name in the assembly holding GameObject. If
    /// neither exists, it throws.
    /// </summary>
    static System.Type ScriptType(string name) =>
        typeof(GlobalData).Assembly.GetType(name) ?? typeof(GameObject).Assembly.GetTypes().FirstOrDefault(t => t.Name == name)
        ?? throw new ArgumentException("no type " + name);

    /// <summary>
    /// FindObjectOfType only returns components on active objects, so a component on an inactive
    /// object counts as missing.
    /// </summary>
    static Component Active(System.Type type) => (Component)UnityEngine.Object.FindObjectOfType(type) ?? throw new ArgumentException("no active " + type.Name);

    /// <summary>An object of the scene by name, an active one first.</summary>
    public static GameObject Find(string name)
    {
        // Collects every object under the scene's roots in depth-first order. With duplicate
        // names, the first active match wins; if none is active, the first match wins.
        var all = SceneManager.GetActiveScene().GetRootGameObjects().SelectMany(Tree).ToList();
        return all.FirstOrDefault(go => go.name == name && go.activeInHierarchy) ?? all.FirstOrDefault(go => go.name == name)
            ?? throw new ArgumentException("no object " + name);
    }

    /// <summary>
    /// Lists the object first, then each child's subtree in child order.
    /// </summary>
    static System.Collections.Generic.IEnumerable<GameObject> Tree(GameObject go) =>
        new[] { go }.Concat(Enumerable.Range(0, go.transform.childCount).SelectMany(i => Tree(go.transform.GetChild(i).gameObject)));

    void Tap(string rest)
    {
        // "Type.Method" or "Type.Method argument"; the argument is everything after the first
        // space.
        string[] parts = rest.Split(' ', 2);
        string[] target = parts[0].Split('.');
        // The store calls it when the no-ads purchase completes; no button does, and there is no billing here.
        if (parts[0] == "Main.NoADSPurchase") throw new ArgumentException("only the store calls it, on a purchase");
        Component component = Active(ScriptType(target[0]));
        // Picks the first public method with this name that takes one parameter when an argument
        // is given, or none when it isn't. If nothing matches, First throws and the error is
        // printed.
        MethodInfo method = component.GetType().GetMethods().First(m => m.Name == target[1] && m.GetParameters().Length == (parts.Length > 1 ? 1 : 0));
        // Null arguments invoke a method without parameters.
        object[] args = parts.Length > 1 ? new[] { Argument(parts[1], method.GetParameters()[0].ParameterType) } : null;
        method.Invoke(component, args);
    }

    /// <summary>
    /// Numbers, bools and strings are parsed directly. A Vector2 is written "x,y", for example
    /// "1.5,-2". Any other type names a scene object, passed as itself or as its component of the
    /// parameter's type.
    /// </summary>
    static object Argument(string text, System.Type type)
    {
        if (type == typeof(int)) return int.Parse(text);
        if (type == typeof(float)) return float.Parse(text, CultureInfo.InvariantCulture);
        if (type == typeof(bool)) return bool.Parse(text);
        if (type == typeof(string)) return text;
        if (type == typeof(Vector2))
        {
            float[] xy = text.Split(',').Select(s => float.Parse(s, CultureInfo.InvariantCulture)).ToArray();
            return new Vector2(xy[0], xy[1]);
        }
        GameObject go = Find(text);
        return type == typeof(GameObject) ? go : go.GetComponent(type);
    }

    static void Type(string rest)
    {
        string[] parts = rest.Split(' ', 2);
        // With no text after the field name, the field is set to empty.
        Find(parts[0]).GetComponent<InputField>().text = parts.Length > 1 ? parts[1] : "";
    }

    /// <summary>x y are the finger's offset from the object's position, in the canvas' units.</summary>
    static void Pointer(string rest, Action<object, PointerEventData> send)
    {
        // "name" touches the object's position, and "name x y" offsets it. For example,
        // "MoveJoystick 50 0" is 50 units to the right of the stick.
        string[] parts = rest.Split(' ');
        GameObject go = Find(parts[0]);
        var data = new PointerEventData();
        if (parts.Length > 2)
            data.position = (Vector2)go.transform.position + new Vector2(float.Parse(parts[1], CultureInfo.InvariantCulture), float.Parse(parts[2], CultureInfo.InvariantCulture));
        else
            data.position = go.transform.position;
        send(go.GetComponent<VirtualJoystick>(), data);
    }

    /// <summary>The value at Type.field[.field]: a field or property of the active component, or of a static class; a number picks an element of a list.</summary>
    public static object Show(string path)
    {
        // The first name is a type. For a static class (abstract and sealed) members are read
        // statically; otherwise they are read from its active component.
        string[] names = path.Split('.');
        System.Type type = ScriptType(names[0]);
        object value = type.IsAbstract && type.IsSealed ? null : Active(type);
        foreach (string name in names.Skip(1))
        {
            const BindingFlags flags = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static;
            // A number indexes a list. For example, GameManager.AllLevels.9 is C2 in Game.
            if (value is IList list && int.TryParse(name, out int index))
            {
                value = list[index];
                continue;
            }
            // After the first step, type is null, so members are looked up on the runtime type of
            // the current value. Static lookup only applies to the first step.
            System.Type t = value?.GetType() ?? type;
            FieldInfo f = t.GetField(name, flags);
            // A field is tried before a property of the same name.
            value = f != null ? f.GetValue(value) : t.GetProperty(name, flags)?.GetValue(value) ?? throw new ArgumentException("no member " + name);
            type = null;
        }
        return value;
    }

    static string Format(object value)
    {
        if (value is string s) return s;
        // Unity's bool conversion reports a destroyed object as "null". Strings are checked before
        // IEnumerable because a string is itself enumerable.
        if (value is UnityEngine.Object o) return o ? o.name : "null";
        if (value is IEnumerable list) return "[" + string.Join(", ", list.Cast<object>().Select(Format)) + "]";
        return Convert.ToString(value, CultureInfo.InvariantCulture) ?? "null";
    }

    /// <summary>The scene's name, what the player sees of the canvas and the battle.</summary>
    void Screen()
    {
        output.WriteLine("scene " + SceneManager.GetActiveScene().name);
        foreach (GameObject root in SceneManager.GetActiveScene().GetRootGameObjects())
            if (root.activeInHierarchy && root.transform is RectTransform) Print(root, 0);
        var player = GameObject.FindGameObjectWithTag("Player");
        if (player != null)
        {
            var p = player.GetComponent<PlayerController>();
            var level = UnityEngine.Object.FindObjectOfType<GameManager>().currentNameLevel;
            string weapon = p.CurrentWeapon == null ? "fists" : $"{p.CurrentWeapon.name} {p.CurrentWeapon.AmmoCaseCount}+{p.CurrentWeapon.AmmoCount}";
            // A positive x scale is reported as facing left, matching the hand, fire point and hit
            // boxes placed at negative local x.
            output.WriteLine($"level {level}: player at {(Vector2)player.transform.position} facing {(player.transform.localScale.x > 0 ? "left" : "right")}, health {p.Health}, kits {p.KitCount}, {weapon}");
            // Unity's bool conversion skips bots that have been destroyed.
            foreach (var bot in UnityEngine.Object.FindObjectOfType<GameManager>().AllBots.Where(b => b))
            {
                var e = bot.GetComponent<EnemyController>();
                output.WriteLine($"  bot {e.PlayerName.text} at {(Vector2)bot.transform.position}, health {e.Health}, armor {e.Armor}, {(e.CurrentWeapon == null ? "fists" : e.CurrentWeapon.name)}");
            }
        }
    }

    /// <summary>
    /// Indents two spaces per depth. Text shows in quotes and input fields in brackets. An enabled
    /// image shows its sprite name, its fill when below 1, and its colour when alpha or red is
    /// below 1. Inactive children are skipped along with their subtrees.
    /// </summary>
    void Print(GameObject go, int depth)
    {
        string line = new string(' ', depth * 2) + go.name;
        if (go.GetComponent<Text>() is Text text) line += ": \"" + text.text + "\"";
        if (go.GetComponent<InputField>() is InputField input) line += ": [" + input.text + "]";
        if (go.GetComponent<Image>() is Image image && image.enabled)
            line += (image.sprite ? " <" + image.sprite.name + ">" : "") + (image.fillAmount < 1 ? $" fill {image.fillAmount:0.00}" : "") + (image.color.a < 1 || image.color.r < 1 ? " " + image.color : "");
        output.WriteLine(line);
        for (int i = 0; i < go.transform.childCount; i++)
            if (go.transform.GetChild(i).gameObject.activeSelf) Print(go.transform.GetChild(i).gameObject, depth + 1);
    }
}
