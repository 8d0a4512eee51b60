// The host's part, which Unity does for a real build: it runs the engine's frames and turns typed
// commands into input, contacts, UI clicks and prints of what the screen shows.
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Keeps no state: the constructor readies prefs, layers and scene, Execute handles one typed line,
/// and Quit writes the prefs back.
/// </summary>
public class Host
{
    class HostError : Exception { public HostError(string message) : base(message) { } }

    public Host(string prefsFile)
    {
        PlayerPrefs.Load(prefsFile);
        // Register runs before LoadNow, so the layer names and scene 0's builder exist when the
        // engine loads.
        Scene.Register();
        Engine.LoadNow();
    }

    /// <summary>Runs one command; false once the run should end.</summary>
    public bool Execute(string line)
    {
        // Runs of spaces count as one separator; only click and show join later words back, with
        // single spaces.
        string[] w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (w.Length == 0) return true;
        try
        {
            // Too few words fail on the array index, which the handler below reports as bad
            // arguments.
            switch (w[0])
            {
                case "wait": Wait(Number(w[1])); break;
                case "press": Input.Press(Key(w[1])); break;
                case "release": Input.Release(Key(w[1])); break;
                case "touch": Input.TouchDown(int.Parse(w[1]), new Vector2(Number(w[2]), Number(w[3]))); break;
                case "lift": Input.Lift(int.Parse(w[1])); break;
                // Words after the target form one argument, so "click X.Y a b" passes "a b"; with
                // none the argument is null.
                case "click": Click(w[1], w.Length > 2 ? string.Join(" ", w.Skip(2)) : null); break;
                case "hit":
                    if (!Engine.Collide(Find(w[1]), Find(w[2]), Number(w[3]))) Console.WriteLine("no contact: their layers ignore each other");
                    break;
                case "enter":
                    if (!Engine.Trigger(Find(w[1]), Find(w[2]))) Console.WriteLine("no contact: their layers ignore each other");
                    break;
                case "apppause": Engine.ApplicationPause(bool.Parse(w[1])); break;
                // With words after "show" the rest is one name, so "show Main Camera" works;
                // without them the whole screen is printed.
                case "show": if (w.Length > 1) ShowObject(Find(string.Join(" ", w.Skip(1)))); else ShowScreen(); break;
                case "sounds": Sounds(); break;
                case "quit": return false;
                default: Console.WriteLine("unknown command: " + w[0]); break;
            }
        }
        catch (HostError e) { Console.WriteLine(e.Message); }
        catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException || e is OverflowException || e is InvalidCastException)
        {
            // Covers parse failures, missing words and arguments Click cannot convert; other
            // exception types leave Execute.
            Console.WriteLine("bad arguments: " + line);
        }
        return true;
    }

    public void Quit() { PlayerPrefs.Save(); }

    static float Number(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

    static KeyCode Key(string name)
    {
        // KeyCode.None parses but is refused, so "press None" reports an unknown key.
        if (Enum.TryParse(name, out KeyCode key) && key != KeyCode.None) return key;
        throw new HostError("unknown key: " + name);
    }

    static GameObject Find(string name)
    {
        // The scan of Engine.Objects finds what GameObject.Find does not return; the name must
        // match exactly.
        GameObject go = GameObject.Find(name) ?? Engine.Objects.FirstOrDefault(g => g.name == name);
        if (go == null) throw new HostError("no object named " + name);
        return go;
    }

    static void Wait(float seconds)
    {
        // The 0.1 ms slack keeps float rounding from adding a frame; "wait 0" or a negative time
        // runs none.
        float end = Time.realtimeSinceStartup + seconds;
        while (Time.realtimeSinceStartup < end - 1e-4f) Engine.Frame();
    }

    /// <summary>Calls a public method of the active component of a type, as a UI button's click list would.</summary>
    static void Click(string target, string arg)
    {
        // The target needs exactly one dot, as in "Type.Method"; "A.B.C" is reported as no script
        // named A.
        string[] parts = target.Split('.');
        // The lookup is by full name in GameMaster's assembly, which for classes without a
        // namespace is the plain class name.
        Type type = parts.Length == 2 ? typeof(GameMaster).Assembly.GetType(parts[0]) : null;
        if (type == null) throw new HostError("no script named " + parts[0]);
        // The first active object in Engine.Objects order holding the type, or a subclass of it,
        // is the one called.
        Component component = Engine.Objects.Where(g => g.activeInHierarchy).SelectMany(g => g.GetComponents<Component>()).FirstOrDefault(c => type.IsInstanceOfType(c));
        if (component == null) throw new HostError("no active " + type.Name);
        // Only public methods are searched; among same-named ones the first with at most one
        // parameter wins.
        MethodInfo method = type.GetMethods().FirstOrDefault(m => m.Name == parts[1] && m.GetParameters().Length <= 1);
        if (method == null) throw new HostError(type.Name + " has no public method " + parts[1]);
        ParameterInfo[] ps = method.GetParameters();
        if (ps.Length == 1 && arg == null && !ps[0].HasDefaultValue) throw new HostError("missing argument: " + ps[0].Name);
        // Typed text is converted with invariant culture, so "0.5" becomes 0.5 for a float
        // parameter; an unreachable type throws InvalidCastException, shown as bad arguments.
        object[] args = ps.Length == 0 ? null : new[] { arg == null ? ps[0].DefaultValue : Convert.ChangeType(arg, ps[0].ParameterType, CultureInfo.InvariantCulture) };
        // An exception thrown inside the method arrives wrapped in TargetInvocationException; only
        // its inner message is printed and the run goes on.
        try
        {
            object result = method.Invoke(component, args);
            if (method.ReturnType != typeof(void)) Console.WriteLine(type.Name + "." + method.Name + " returned: " + result);
        }
        catch (TargetInvocationException e) { Console.WriteLine("Exception: " + e.InnerException.Message); }
    }

    static string Oneline(string s) { return s.Replace("\n", " / "); }

    static void ShowScreen()
    {
        GameObject canvas = GameObject.Find("Canvas");
        // Skip(1) drops the Canvas's own transform, which GetComponentsInChildren lists first.
        Console.WriteLine("screen: " + string.Join(", ", canvas.GetComponentsInChildren<Transform>().Skip(1).Select(t => t.name)));
        foreach (GameObject go in Engine.Objects.Where(g => g.activeInHierarchy))
        {
            foreach (Text t in go.GetComponents<Text>()) if (t.text.Length > 0) Console.WriteLine("text " + go.name + ": " + Oneline(t.text));
            foreach (tk2dTextMesh t in go.GetComponents<tk2dTextMesh>()) Console.WriteLine("mesh " + go.name + ": " + Oneline(t.text));
        }
        Console.WriteLine("timeScale: " + Time.timeScale.ToString(CultureInfo.InvariantCulture));
    }

    static void ShowObject(GameObject go)
    {
        Transform t = go.transform;
        Console.WriteLine(go.name + " active=" + go.activeInHierarchy + " position=" + t.position + " rotation=" + t.rotation.eulerAngles.z.ToString("F1", CultureInfo.InvariantCulture) + " scale=" + t.localScale);
        // Fetched once so each AudioSource line starts with its index among the object's sources,
        // the index Sounds also prints.
        AudioSource[] sources = go.GetComponents<AudioSource>();
        foreach (Component c in go.GetComponents<Component>())
        {
            string line = null;
            // The first matching type decides the line; an enabled component of another kind
            // prints nothing, a disabled one prints "disabled".
            if (c is Rigidbody2D rb) line = "velocity=" + rb.velocity + " angularVelocity=" + rb.angularVelocity.ToString("F1", CultureInfo.InvariantCulture) + " gravityScale=" + rb.gravityScale + " centerOfMass=" + rb.centerOfMass;
            else if (c is HingeJoint2D j) line = "enabled=" + j.enabled + " connectedBody=" + (j.connectedBody ? j.connectedBody.name : "none");
            else if (c is SpriteRenderer sr) line = "enabled=" + sr.enabled + " color=" + sr.color;
            else if (c is ParticleSystem ps) line = "playing=" + ps.isPlaying + " emission=" + ps.enableEmission + " time=" + ps.time.ToString("F2", CultureInfo.InvariantCulture);
            else if (c is AudioSource a) line = Array.IndexOf(sources, a) + " playing=" + a.isPlaying + " mute=" + a.mute + " volume=" + a.volume.ToString("F3", CultureInfo.InvariantCulture) + " pitch=" + a.pitch.ToString("F3", CultureInfo.InvariantCulture)
                + (a.outputAudioMixerGroup != null ? " snapshot=" + (a.outputAudioMixerGroup.audioMixer.CurrentSnapshot?.name ?? "none") : "");
            else if (c is Text text) line = "\"" + Oneline(text.text) + "\" color=" + text.color + (text.Vertices.Count > 0 ? " vertices=" + string.Join(" ", text.Vertices.Select(v => v.color)) : "");
            else if (c is tk2dTextMesh m) line = "\"" + Oneline(m.text) + "\" color=" + m.color;
            else if (c is tk2dCamera cam) line = "zoom=" + cam.ZoomFactor.ToString("F3", CultureInfo.InvariantCulture);
            else if (c is Behaviour b && !b.enabled) line = "disabled";
            if (line != null) Console.WriteLine("  " + c.GetType().Name + " " + line);
        }
    }

    static void Sounds()
    {
        // Sources whose object is gone are skipped; the number tells apart the many sources one
        // object can hold.
        foreach (AudioSource a in AudioSource.Started.Where(s => s.gameObject != null))
            Console.WriteLine("sound " + a.gameObject.name + " " + Array.IndexOf(a.gameObject.GetComponents<AudioSource>(), a));
        // Clearing makes each "sounds" report only what started since the previous one.
        AudioSource.Started.Clear();
    }
}
