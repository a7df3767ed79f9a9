// Stand-in for the Unity engine: the Player's typed commands (a person's touches and keys), read between
// frames: tap NAME (NAME#N: the N-th object of that name; tap NAME twice: a double tap), type NAME TEXT, key KEYCODE,
// drag DX DY, pinch DELTA, rotate DEGREES, wait SECONDS, look, quit, and drop (the network fails: the game-server
// stand-in drops the connection).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

namespace StandIn
{
    public static class Player
    {
        /// <summary>Runs the loaded scene, then one command a line from <paramref name="input"/> until quit or end of input.</summary>
        public static int Run(TextReader input, TextWriter output, bool echo)
        {
            Engine.Settle();
            string line;
            while (!Engine.QuitRequested && (line = input.ReadLine()) != null)
            {
                if (echo && line.Trim().Length > 0) output.WriteLine("> " + line);
                // A touch's handler that throws is logged and the game goes on, as the engine does.
                try { if (!Command(line, output)) break; }
                catch (Exception e) { Debug.LogException(e); }
                Engine.Settle();
            }
            if (!Engine.QuitRequested) Application.Quit();
            return 0;
        }

        /// <summary>One command; false when it ends the program.</summary>
        public static bool Command(string line, TextWriter output)
        {
            line = line.Trim();
            if (line.Length == 0 || line.StartsWith("#")) return true;
            string verb = FirstWord(line, out string rest);
            switch (verb.ToLowerInvariant())
            {
                case "tap":
                {
                    // "tap NAME twice": a double tap, the second a fifth of a second after the first.
                    bool twice = rest.EndsWith(" twice");
                    string name = Unquote(twice ? rest.Substring(0, rest.Length - 6).Trim() : rest);
                    for (int n = twice ? 2 : 1; n > 0; n--)
                    {
                        var target = Find<ITappable>(name, output, true);
                        if (target != null) target.Tap();
                        else TapOnScreen(name, output);
                        if (n > 1) Engine.RunFor(0.2f);
                    }
                    return true;
                }
                case "type":
                {
                    string name = FirstWord(rest, out string text);
                    var target = Find<ITypeable>(name, output);
                    target?.Type(Unquote(text));
                    return true;
                }
                case "key":
                    Engine.PressKey(rest);
                    return true;
                case "wait":
                    if (float.TryParse(rest, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out float seconds))
                        Engine.RunFor(seconds);
                    else output.WriteLine("wait: give a number of seconds");
                    return true;
                case "drag":
                case "pinch":
                case "rotate":
                    Gesture(verb.ToLowerInvariant(), rest, output);
                    return true;
                case "look":
                    Look(output);
                    return true;
                case "drop":
                    GameServer.LocalGameServer.Instance?.DropAll("network fault");
                    return true;
                case "quit":
                    Application.Quit();
                    return false;
                default:
                    output.WriteLine("commands: tap NAME | type NAME TEXT | key KEYCODE | drag DX DY | pinch DELTA | rotate DEGREES | wait SECONDS | look | drop | quit");
                    return true;
            }
        }

        static string FirstWord(string s, out string rest)
        {
            s = s.Trim();
            if (s.StartsWith("\""))
            {
                int end = s.IndexOf('"', 1);
                if (end > 0) { rest = s.Substring(end + 1).Trim(); return s.Substring(1, end - 1); }
            }
            int space = s.IndexOf(' ');
            rest = space < 0 ? "" : s.Substring(space + 1).Trim();
            return space < 0 ? s : s.Substring(0, space);
        }

        static string Unquote(string s) => s.Length >= 2 && s.StartsWith("\"") && s.EndsWith("\"") ? s.Substring(1, s.Length - 2) : s;

        static string PathOf(GameObject g) => ReferenceEquals(g.transform.parentTransform, null) ? g.name : PathOf(g.transform.parentTransform.gameObject) + "/" + g.name;

        /// <summary>The widget of that kind on the active object of that name (or path).</summary>
        static T Find<T>(string name, TextWriter output, bool quiet = false) where T : class
        {
            var named = Named(name);
            foreach (GameObject g in named)
                foreach (Component c in g.components)
                    if (c is T widget && (!(c is Behaviour b) || b.enabled)) return widget;
            if (!quiet) output.WriteLine(named.Count == 0 ? "no active object named " + name : name + " has no " + (typeof(T) == typeof(ITappable) ? "button" : "text field"));
            return null;
        }

        /// <summary>The active objects of that name or path; NAME#N is the N-th of them (rows of a list share a name).</summary>
        static List<GameObject> Named(string name)
        {
            int hash = name.LastIndexOf('#');
            if (hash > 0 && int.TryParse(name.Substring(hash + 1), out int n)) return Named(name.Substring(0, hash)).Skip(n - 1).Take(1).ToList();
            return Engine.SceneObjects().Where(g => g.activeInHierarchy && (g.name == name || PathOf(g) == name || PathOf(g).EndsWith("/" + name))).ToList();
        }

        /// <summary>A touch on the screen where the main camera shows the object (the top of its collider, if it
        /// has one): the finger goes down and up there, as the gesture library and the mouse report it.</summary>
        static void TapOnScreen(string name, TextWriter output)
        {
            GameObject g = Named(name).FirstOrDefault();
            Camera cam = Camera.main;
            if (g == null || cam == null) { output.WriteLine(g == null ? "no active object named " + name : "no camera shows " + name); return; }
            Vector3 point = g.transform.position;
            Vector3 screen = cam.WorldToScreenPoint(point);
            if (g.GetComponent<BoxCollider>() is BoxCollider box)
            {
                // The finger goes where the top of the box shows: its middle, or else the first of its
                // other points that nothing in front hides.
                Vector3 top = box.center + new Vector3(0f, box.size.y * 0.5f, 0f);
                screen = cam.WorldToScreenPoint(g.transform.TransformPoint(top));
                foreach (Vector2 f in new[] { Vector2.zero, new Vector2(0f, 0.4f), new Vector2(0.4f, 0.4f), new Vector2(-0.4f, 0.4f), new Vector2(0.4f, 0f), new Vector2(-0.4f, 0f), new Vector2(0f, -0.4f), new Vector2(0.4f, -0.4f), new Vector2(-0.4f, -0.4f) })
                {
                    Vector3 s = cam.WorldToScreenPoint(g.transform.TransformPoint(top + new Vector3(f.x * box.size.x, 0f, f.y * box.size.z)));
                    if (s.z > 0f && Physics.Raycast(cam.ScreenPointToRay(s), out RaycastHit hit) && hit.collider.gameObject == g) { screen = s; break; }
                }
            }
            if (screen.z <= 0f) { output.WriteLine(name + " is behind the camera"); return; }
            Engine.Click(0, new Vector3(screen.x, screen.y, 0f));
            FingerGestures.SimulateTap(new Vector2(screen.x, screen.y));
        }

        /// <summary>A gesture about the middle of the screen, played through the gesture library: one finger
        /// moved by DX,DY pixels; two fingers moving apart by DELTA pixels (together below 0); two fingers turning.</summary>
        static void Gesture(string verb, string rest, TextWriter output)
        {
            float[] n = rest.Split(' ', StringSplitOptions.RemoveEmptyEntries).Select(w => float.TryParse(w, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out float f) ? f : float.NaN).ToArray();
            Vector2 mid = new Vector2(Screen.width / 2f, Screen.height / 2f), apart = new Vector2(100f, 0f);
            if (n.Any(float.IsNaN) || n.Length != (verb == "drag" ? 2 : 1)) output.WriteLine(verb == "drag" ? "drag DX DY" : verb + " " + (verb == "pinch" ? "DELTA" : "DEGREES"));
            else if (verb == "drag") FingerGestures.SimulateDrag(mid, mid + new Vector2(n[0], n[1]));
            else if (verb == "pinch") FingerGestures.SimulatePinch(mid - apart, mid + apart, n[0]);
            else FingerGestures.SimulateRotation(mid - apart, mid + apart, n[0]);
        }

        /// <summary>The active objects, indented under their parents, with the text their widgets show.</summary>
        public static void Look(TextWriter output)
        {
            output.WriteLine("scene " + Engine.LoadedScene + ":");
            foreach (GameObject root in Engine.Roots())
                Look(root, 1, output);
        }

        static void Look(GameObject g, int depth, TextWriter output)
        {
            if (!g.activeInHierarchy) return;
            var line = new List<string> { new string(' ', depth * 2) + g.name };
            if (g.components.Any(c => c is ITappable)) line.Add("(tap)");
            if (g.components.Any(c => c is ITypeable)) line.Add("(type)");
            foreach (Component c in g.components)
                if (c is IShowsText shows && !string.IsNullOrEmpty(shows.ShownText)) line.Add("\"" + shows.ShownText.Replace("\n", "\\n") + "\"");
            output.WriteLine(string.Join(" ", line));
            foreach (Transform child in g.transform.children.ToArray()) Look(child.gameObject, depth + 1, output);
        }
    }
}
