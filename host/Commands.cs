/*
 * Reads the player's commands one line at a time and acts them out on the scene. Objects are named
 * by slash-separated paths: Find resolves a path and PathOf writes one. Execute splits a line into
 * words and Run picks the command. Path then consumes the words that name an object, so the words
 * after it are arguments. Pointer, Drag, toggle, slide and type either build a PointerEventData or
 * set a control's value, then call the named object's handlers directly. send calls a public
 * method by reflection and show prints every visible Text; every message goes to one TextWriter.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Host
{
    /// <summary>
    /// The player's typed input: one command a line, passed on to the scene as Unity's event
    /// system would.
    /// </summary>
    public class Commands
    {
        /// <summary>
        /// Every report goes here, including unknown commands, bad paths, missing components and
        /// the values that send and show print.
        /// </summary>
        readonly TextWriter output;

        public Commands(TextWriter output)
        {
            this.output = output;
        }

        // False after quit. Every command but wait is followed by one frame so its effects settle.
        public bool Execute(string line)
        {
            // Runs of spaces count as one separator, so "click  Canvas" and "click Canvas" are the
            // same and no word is empty.
            var w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            // Blank lines and lines whose first word starts with '#' are skipped without running a
            // frame.
            if (w.Length == 0 || w[0].StartsWith("#"))
            {
                return true;
            }
            if (w[0] == "quit")
            {
                return false;
            }
            try
            {
                // A missing word (such as w[1] past the end) raises IndexOutOfRangeException, and
                // a number that won't parse raises FormatException or OverflowException. Only
                // these three become a message; anything else thrown leaves Execute.
                Run(w);
            }
            catch (Exception e) when (e is FormatException || e is OverflowException || e is IndexOutOfRangeException)
            {
                output.WriteLine("bad arguments: " + line.Trim());
            }
            // The frame still runs after a bad or unknown command. wait moves time itself through
            // Advance, and a wait with bad arguments moves neither.
            if (w[0] != "wait")
            {
                Engine.Frame();
            }
            return true;
        }

        void Run(string[] w)
        {
            // Index of the first word after the command; Path moves it past the path so that w[i]
            // is the next argument.
            int i = 1;
            GameObject go;
            switch (w[0])
            {
                case "wait":
                    Engine.Advance(float.Parse(w[1]));
                    break;
                case "show":
                    Show(new List<GameObject>(Engine.Roots), "");
                    break;
                case "click":
                    Pointer<IPointerClickHandler>(w, (h, e) => h.OnPointerClick(e));
                    break;
                case "enter":
                    Pointer<IPointerEnterHandler>(w, (h, e) => h.OnPointerEnter(e));
                    break;
                case "press":
                    Pointer<IPointerDownHandler>(w, (h, e) => h.OnPointerDown(e));
                    break;
                case "release":
                    Pointer<IPointerUpHandler>(w, (h, e) => h.OnPointerUp(e));
                    break;
                case "toggle":
                    // Nothing is checked here because Unity's Toggle.OnPointerClick ignores the
                    // click itself when the toggle is inactive or not interactable, or when the
                    // button isn't left. A new PointerEventData's button is left.
                    if ((go = Path(w, ref i)) != null && Need(go, out Toggle toggle))
                    {
                        Engine.Guard(() => toggle.OnPointerClick(Event(go, go)));
                    }
                    break;
                case "slide":
                    // Setting value skips the pointer handlers, so the checks an event system
                    // would make are done first. The Slider clamps v to its range and raises
                    // onValueChanged only when the value changes, e.g. "slide
                    // Canvas/SettingPanel/VolumeSlider 0.5".
                    if ((go = Path(w, ref i)) != null && Need(go, out Slider slider) && Active(go) && Interactable(slider))
                    {
                        float v = float.Parse(w[i]);
                        Engine.Guard(() => slider.value = v);
                    }
                    break;
                case "type":
                    if ((go = Path(w, ref i)) != null && Need(go, out InputField input))
                    {
                        // Everything after the path is the text, rejoined with single spaces; with
                        // no words left it is empty. The onEndEdit call acts as the user leaving
                        // the field.
                        string text = string.Join(" ", w, i, w.Length - i);
                        Engine.Guard(() =>
                        {
                            input.text = text;
                            input.onEndEdit.Invoke(text);
                        });
                    }
                    break;
                case "drag":
                    // Both paths are read from the same words in turn, so in "drag A B" the second
                    // path starts at the word after A.
                    GameObject to = null;
                    if ((go = Path(w, ref i)) != null && (to = Path(w, ref i)) != null && Active(go) && Active(to))
                    {
                        Drag(go, to);
                    }
                    break;
                case "send":
                    if ((go = Path(w, ref i)) != null)
                    {
                        // w[i] is the method name and the rest are its arguments. A missing name
                        // raises IndexOutOfRangeException, which Execute reports.
                        Send(go, w[i], w[(i + 1)..]);
                    }
                    break;
                default:
                    output.WriteLine("unknown command: " + w[0]);
                    break;
            }
        }

        // Objects by path: names joined by '/', from a root; Name[2] is the second of that name
        // under one parent.
        public static GameObject Find(string path)
        {
            IEnumerable<GameObject> level = new List<GameObject>(Engine.Roots);
            GameObject found = null;
            // Example: "Canvas/ShelfPanel[3]/Grids" takes the root Canvas, then the third child
            // named ShelfPanel under it, then that panel's child Grids. The first part that
            // matches nothing gives null.
            foreach (var part in path.Split('/'))
            {
                found = null;
                foreach (var (go, name) in Named(level))
                {
                    // "Name" and "Name[1]" both mean the first object of that name, since Named
                    // writes the first one without an index.
                    if (name == part || name + "[1]" == part)
                    {
                        found = go;
                        break;
                    }
                }
                if (found == null)
                {
                    return null;
                }
                level = Children(found);
            }
            return found;
        }

        public static string PathOf(GameObject go)
        {
            var parent = go.transform.parent;
            // This is the same level Find searches, so the part computed here is the one Find
            // accepts back.
            var level = parent == null ? new List<GameObject>(Engine.Roots) : Children(parent.gameObject);
            foreach (var (s, name) in Named(level))
            {
                if (s == go)
                {
                    return parent == null ? name : PathOf(parent.gameObject) + "/" + name;
                }
            }
            // Reached when go is not among its parent's children or the roots. The bare name is
            // then returned, and Find may not resolve it.
            return go.name;
        }

        static IEnumerable<GameObject> Children(GameObject go)
        {
            var t = go.transform;
            for (int i = 0; i < t.childCount; i++)
            {
                yield return t.GetChild(i).gameObject;
            }
        }

        // Each object with its path part: the name, with [n] from the second of that name on.
        static IEnumerable<(GameObject, string)> Named(IEnumerable<GameObject> level)
        {
            // Counts only siblings already seen, so an index depends on the children before it.
            // Three siblings named ShelfButton come out as ShelfButton, ShelfButton[2] and
            // ShelfButton[3].
            var counts = new Dictionary<string, int>();
            foreach (var go in level)
            {
                counts[go.name] = counts.TryGetValue(go.name, out int n) ? n + 1 : 1;
                yield return (go, counts[go.name] > 1 ? go.name + "[" + counts[go.name] + "]" : go.name);
            }
        }

        // Takes the path starting at word i. A path may hold spaces ("Main Camera"), so the shortest
        // run of words that names an object wins.
        GameObject Path(string[] w, ref int i)
        {
            // k is one past the last word tried: for "click Main Camera", "Main" is tried first,
            // then "Main Camera". A shorter name that exists wins over a longer one, and on
            // failure i stays unchanged.
            for (int k = i + 1; k <= w.Length; k++)
            {
                var go = Find(string.Join(" ", w, i, k - i));
                if (go != null)
                {
                    i = k;
                    return go;
                }
            }
            // Only the first word of the failed path is reported.
            output.WriteLine(i < w.Length ? "unknown path: " + w[i] : "missing path");
            return null;
        }

        bool Need<T>(GameObject go, out T component) where T : Component
        {
            component = go.GetComponent<T>();
            if (component == null)
            {
                output.WriteLine("no " + typeof(T).Name + " on " + PathOf(go));
                return false;
            }
            return true;
        }

        // Unity's event system reaches only objects active in the hierarchy.
        bool Active(GameObject go)
        {
            // activeInHierarchy is false when the object or any parent is inactive, such as
            // everything under a panel that is not shown.
            if (!go.activeInHierarchy)
            {
                output.WriteLine("not active: " + PathOf(go));
            }
            return go.activeInHierarchy;
        }

        bool Interactable(Selectable selectable)
        {
            if (!selectable.interactable)
            {
                output.WriteLine("not interactable: " + PathOf(selectable.gameObject));
            }
            return selectable.interactable;
        }

        static PointerEventData Event(GameObject at, GameObject hit)
        {
            // The button is left by default and the position is the object's transform position.
            // The raycast hit is what handlers read as the object under the pointer.
            var e = new PointerEventData(EventSystem.current);
            e.position = at.transform.position;
            e.pointerCurrentRaycast = new RaycastResult { gameObject = hit };
            return e;
        }

        void Pointer<T>(string[] w, Action<T, PointerEventData> call) where T : class
        {
            int i = 1;
            var go = Path(w, ref i);
            if (go == null || !Active(go))
            {
                return;
            }
            // Only components on the object itself are called, all of them in component order with
            // the same event, and nothing bubbles to parents. Interactable isn't checked here, so
            // Selectable handlers decide that for themselves.
            var handlers = go.GetComponents<T>();
            if (handlers.Length == 0)
            {
                output.WriteLine("no " + typeof(T).Name + " on " + PathOf(go));
                return;
            }
            var e = Event(go, go);
            foreach (var h in handlers)
            {
                Engine.Guard(() => call(h, e));
            }
        }

        void Drag(GameObject from, GameObject to)
        {
            if (from.GetComponent<IBeginDragHandler>() == null && from.GetComponent<IDragHandler>() == null
                && from.GetComponent<IEndDragHandler>() == null)
            {
                output.WriteLine("no drag handler on " + PathOf(from));
                return;
            }
            // The hit is the target for the whole drag, so a handler looking for what lies under
            // the pointer finds to; no drop event is sent to to itself.
            var e = Event(from, to);
            foreach (var h in from.GetComponents<IBeginDragHandler>())
            {
                Engine.Guard(() => h.OnBeginDrag(e));
            }
            // Begin sees the start position; drag and end see the target's.
            e.position = to.transform.position;
            foreach (var h in from.GetComponents<IDragHandler>())
            {
                Engine.Guard(() => h.OnDrag(e));
            }
            foreach (var h in from.GetComponents<IEndDragHandler>())
            {
                Engine.Guard(() => h.OnEndDrag(e));
            }
        }

        // A public method of a component on go, by name and argument count, as other code would
        // call it; an object argument is written as JSON without spaces.
        void Send(GameObject go, string method, string[] args)
        {
            foreach (var c in go.GetComponents<Component>())
            {
                // Searches public instance methods, inherited ones included, component by
                // component. The first with the right name and count whose arguments all convert
                // is called; a failed conversion moves on to the next candidate.
                foreach (var m in c.GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance))
                {
                    var ps = m.GetParameters();
                    if (m.Name != method || ps.Length != args.Length)
                    {
                        continue;
                    }
                    var values = new object[args.Length];
                    try
                    {
                        for (int i = 0; i < args.Length; i++)
                        {
                            var t = ps[i].ParameterType;
                            // Strings pass as written, and enums take a name (case ignored) or a
                            // number. Class types come from JSON, and other types such as int,
                            // float or bool go through Convert.ChangeType; struct types like
                            // Vector3 fail there and are skipped.
                            values[i] = t == typeof(string) ? args[i]
                                : t.IsEnum ? Enum.Parse(t, args[i], true)
                                : t.IsClass ? JsonUtility.FromJson(args[i], t) : Convert.ChangeType(args[i], t);
                        }
                    }
                    catch (Exception e) when (e is FormatException || e is ArgumentException || e is InvalidCastException
                        || e is OverflowException || e is NotSupportedException || e is System.Text.Json.JsonException)
                    {
                        continue;
                    }
                    object result = null;
                    bool done = false;
                    Engine.Guard(() =>
                    {
                        // DoNotWrapExceptions lets an exception from the method come out as
                        // itself, not as a TargetInvocationException; done stays false if the call
                        // does not finish.
                        result = m.Invoke(c, BindingFlags.DoNotWrapExceptions, null, values, null);
                        done = true;
                    });
                    if (done && m.ReturnType != typeof(void))
                    {
                        output.WriteLine(result == null ? "null" : result.ToString());
                    }
                    // The search ends at the first match, even when its call did not finish.
                    return;
                }
            }
            output.WriteLine("no method " + method + " with " + args.Length + " arguments on " + PathOf(go));
        }

        // The screen: every Text active in the hierarchy, with its path.
        void Show(IEnumerable<GameObject> level, string prefix)
        {
            foreach (var (go, name) in Named(level))
            {
                // An inactive object is skipped with its whole subtree, which is inactive in the
                // hierarchy too. Named has already counted it, so the printed indices still match
                // what Find expects.
                if (!go.activeInHierarchy)
                {
                    continue;
                }
                var text = go.GetComponent<Text>();
                if (text != null)
                {
                    // Each line starts with a path a command can use. Newlines in the text are
                    // written as \n, so one Text stays on one output line.
                    output.WriteLine(prefix + name + ": " + (text.text ?? "").Replace("\n", "\\n"));
                }
                Show(Children(go), prefix + name + "/");
            }
        }
    }
}
