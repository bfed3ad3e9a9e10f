// The start: builds the scene, runs its frames and takes a player's input, one command a line on stdin.
// Debug.Log lines (stdout) are what a run shows.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

namespace Example
{
    public static class Program
    {
        /// <summary>
        /// Frame step in seconds, used for every single frame and as the step for wait, so 30
        /// frames make one simulated second.
        /// </summary>
        const float Frame = 1f / 30f;

        public static void Main()
        {
            Console.OutputEncoding = Encoding.UTF8;
            // Build leaves every Awake run; this first frame runs the Starts before any command is
            // read.
            SceneBuilder.Build();
            EngineLoop.RunFrame(Frame);
            Console.WriteLine("> scene loaded; commands: click, type, toggle, wait, show, call, send");
            string line;
            // Reads until end of input; blank lines and lines starting with "#" are skipped
            // without an echo and without running a frame.
            while ((line = Console.ReadLine()) != null)
            {
                if (line.Trim().Length == 0 || line.StartsWith("#")) continue;
                Console.WriteLine("> " + line);
                // A failing command prints "! " and a message. The inner exception is preferred
                // because an exception thrown inside a method reached through reflection arrives
                // wrapped, and its own message is the useful one.
                try { Console.WriteLine(Run(line)); }
                catch (Exception e) { Console.WriteLine("! " + (e.InnerException ?? e).Message); }
            }
        }

        /// <summary>Runs one command and then one frame; returns what it shows.</summary>
        public static string Run(string line)
        {
            // Splits on single spaces: "type Canvas/LoginUI/name hello world" gives cmd "type",
            // path "Canvas/LoginUI/name" and rest "hello world".
            var words = line.Trim().Split(' ');
            string cmd = words[0], path = words.Length > 1 ? words[1] : "", rest = string.Join(" ", words.Skip(2));
            string result = "ok";
            switch (cmd)
            {
                case "click":
                    var btn = Get(path).GetComponent<Button>();
                    var img = btn == null ? null : btn.GetComponent<Image>();
                    // The click is refused if the object has no Button, is inactive in the
                    // hierarchy, is not interactable, or has an Image that ignores raycasts; a
                    // refusal returns at once, so no frame runs.
                    if (btn == null || !btn.gameObject.activeInHierarchy || !btn.interactable || (img != null && !img.raycastTarget))
                        return "! not clickable: " + path;
                    btn.onClick.Invoke();
                    break;
                case "type":
                    Get(path).GetComponent<InputField>().text = rest;
                    break;
                case "toggle":
                    // Only the exact word "on" turns the toggle on; any other word, or none, turns
                    // it off.
                    Get(path).GetComponent<Toggle>().isOn = rest == "on";
                    break;
                case "wait":
                    // Returns directly because RunFor advances the time itself. The seconds are
                    // parsed with the invariant culture, so "0.5" works in any locale.
                    EngineLoop.RunFor(float.Parse(path, System.Globalization.CultureInfo.InvariantCulture), Frame);
                    return "ok";
                case "show":
                    var sb = new StringBuilder();
                    Show(Get(path).transform, 0, sb);
                    result = sb.ToString().TrimEnd();
                    break;
                case "call":
                    Call(Get(path), words[2], words.Skip(3).ToArray());
                    break;
                case "send":
                    // The path goes through as an object name as it is, without being looked up
                    // with Find.
                    AndroidUnity.UnitySendMessage(path, words[2], string.Join(" ", words.Skip(3)));
                    break;
                default:
                    return "! unknown command: " + cmd;
            }
            // Each handled command is followed by one frame. The text for show is built before
            // this frame, so it shows the state right after the command.
            EngineLoop.RunFrame(Frame);
            return result;
        }

        /// <summary>
        /// A path that Find cannot resolve becomes an ArgumentException, which Main prints as "! no
        /// object at …".
        /// </summary>
        static GameObject Get(string path) => SceneBuilder.Find(path) ?? throw new ArgumentException("no object at " + path);

        static void Show(Transform t, int depth, StringBuilder sb)
        {
            // An inactive object and its whole subtree are left out. Each line is indented two
            // spaces per depth, e.g. "  Start [button disabled]", or "bar 0.00" for the loading
            // bar.
            if (!t.gameObject.activeInHierarchy) return;
            var parts = new List<string> { new string(' ', depth * 2) + t.name };
            var text = t.GetComponent<Text>();
            if (text != null && !string.IsNullOrEmpty(text.text)) parts.Add("\"" + text.text + "\"");
            var input = t.GetComponent<InputField>();
            if (input != null) parts.Add("input \"" + input.text + "\"");
            var button = t.GetComponent<Button>();
            if (button != null) parts.Add(button.interactable ? "[button]" : "[button disabled]");
            var toggle = t.GetComponent<Toggle>();
            if (toggle != null) parts.Add(toggle.isOn ? "[on]" : "[off]");
            var bar = t.GetComponent<Scrollbar>();
            if (bar != null) parts.Add("bar " + bar.size.ToString("0.00"));
            var image = t.GetComponent<Image>();
            // Fill is only shown when below 1, e.g. 0.25 gives "fill 0.25"; a full image adds
            // nothing.
            if (image != null && image.fillAmount < 1f) parts.Add("fill " + image.fillAmount.ToString("0.00"));
            sb.AppendLine(string.Join(" ", parts));
            for (int i = 0; i < t.childCount; i++) Show(t.GetChild(i), depth + 1, sb);
        }

        /// <summary>Calls Script.Method on the object with the arguments converted to its parameters.</summary>
        static void Call(GameObject go, string target, string[] args)
        {
            var names = target.Split('.');
            // Matches the first component whose short type name equals the part before the dot;
            // namespaces are not compared.
            var comp = go.GetComponents<MonoBehaviour>().FirstOrDefault(c => c.GetType().Name == names[0])
                ?? throw new ArgumentException("no " + names[0] + " on " + go.name);
            // Takes the first public method with that name whose required parameters number no
            // more than the arguments and whose total parameters number at least as many. For
            // M(int a, int b = 2) called with one word, the result is [a parsed, 2].
            var method = comp.GetType().GetMethods().FirstOrDefault(m => m.Name == names[1] &&
                m.GetParameters().Count(p => !p.IsOptional) <= args.Length && m.GetParameters().Length >= args.Length)
                ?? throw new ArgumentException("no " + target + " taking " + args.Length + " arguments");
            var ps = method.GetParameters();
            var values = ps.Select((p, i) => i < args.Length ? Convert(args[i], p.ParameterType) : p.DefaultValue).ToArray();
            method.Invoke(comp, values);
        }

        static object Convert(string s, Type type)
        {
            if (type == typeof(string)) return s;
            // For object parameters, integer text becomes an int and anything else stays a string:
            // "3" gives 3 and "abc" gives "abc".
            if (type == typeof(object)) return int.TryParse(s, out int n) ? n : (object)s;
            // Enum.Parse is case-sensitive here and also accepts the numeric value as text.
            if (type.IsEnum) return Enum.Parse(type, s);
            if (type == typeof(JSONObject)) return new JSONObject(s);
            // Parsed with the invariant culture, so "1.5" to float reads a dot as the decimal
            // point in any locale.
            return System.Convert.ChangeType(s, type, System.Globalization.CultureInfo.InvariantCulture);
        }
    }
}
