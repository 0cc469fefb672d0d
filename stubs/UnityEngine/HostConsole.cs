// Stand-in for the screen, mouse and event system: the host console reads commands and drives the UI objects by path.
using System;
using System.Collections.Concurrent;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using SimpleFileBrowser;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine
{
    /// <summary>
    /// Drives the UI from text commands in place of a screen and mouse. A background thread reads
    /// input lines into a blocking queue, while the main thread runs engine frames through
    /// EngineLoop.RunUntil until a line arrives or the input ends, then executes each queued line
    /// with one frame after it. Each line splits into at most three parts (command, path, and the
    /// remaining text with its spaces kept), so "type Form/Name two words" sets the field to "two
    /// words". Paths resolve through Find from a root object by child name, where "name[1]" is the
    /// second live child of that name. Handlers, control changes and scene-bound methods run
    /// through EngineLoop.Call, and results or failures are written to standard output.
    /// </summary>
    public static class HostConsole
    {
        /// <summary>Runs the frame loop and, between frames, the commands read from the input, until quit or the input ends.</summary>
        public static void Run(TextReader input)
        {
            BlockingCollection<string> lines = new BlockingCollection<string>();
            Thread reader = new Thread(() =>
            {
                string line;
                while ((line = input.ReadLine()) != null)
                {
                    lines.Add(line);
                }
                lines.CompleteAdding();
            });
            reader.IsBackground = true;
            reader.Start();
            while (!Application.quitRequested && !lines.IsCompleted)
            {
                EngineLoop.RunUntil(() => lines.Count > 0 || lines.IsCompleted, 0.1f);
                while (!Application.quitRequested && lines.TryTake(out string line))
                {
                    Execute(line);
                    EngineLoop.Frame();
                }
            }
        }

        /// <summary>Carries out one command line; tells what it did on standard output.</summary>
        public static void Execute(string line)
        {
            string[] words = line.Trim().Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0 || words[0].StartsWith("#"))
            {
                return;
            }
            string command = words[0];
            string path = words.Length > 1 ? words[1] : "";
            string rest = words.Length > 2 ? words[2] : "";
            switch (command)
            {
                case "click":
                case "rclick":
                    if (rest == "ctrl")
                    {
                        Input.PressKey(KeyCode.LeftControl);
                    }
                    Click(path, command == "click" ? PointerEventData.InputButton.Left : PointerEventData.InputButton.Right);
                    break;
                case "drag":
                    Drag(path, rest);
                    break;
                case "type":
                    With<InputField>(path, field =>
                    {
                        field.text = rest;
                        field.onEndEdit.Invoke(field.text);
                    });
                    break;
                case "toggle":
                    With<Toggle>(path, toggle => toggle.isOn = rest == "on");
                    break;
                case "pick":
                    With<Dropdown>(path, dropdown => dropdown.value = int.Parse(rest, CultureInfo.InvariantCulture));
                    break;
                case "call":
                    Call(path, rest);
                    break;
                case "key":
                    Input.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), path, true));
                    break;
                case "show":
                    Show(path);
                    break;
                case "file":
                    if (path == "cancel")
                    {
                        FileBrowser.Cancel();
                    }
                    else
                    {
                        FileBrowser.Answer(line.Trim().Substring(5).Trim());
                    }
                    break;
                case "wait":
                    EngineLoop.Run(float.Parse(path, CultureInfo.InvariantCulture));
                    break;
                case "quit":
                    Application.Quit();
                    break;
                default:
                    Console.WriteLine("unknown command: " + command);
                    break;
            }
        }

        /// <summary>The object at a path of names from a root object, joined by '/'; "name[i]" is the i-th child of that name.</summary>
        public static GameObject Find(string path)
        {
            string[] parts = path.Split('/');
            GameObject current = EngineLoop.FindRoot(parts[0]);
            for (int i = 1; i < parts.Length && current != null; i++)
            {
                string name = parts[i];
                int index = 0;
                int bracket = name.LastIndexOf('[');
                if (name.EndsWith("]") && bracket > 0 && int.TryParse(name.Substring(bracket + 1, name.Length - bracket - 2), out index))
                {
                    name = name.Substring(0, bracket);
                }
                current = current.transform.children.Where(c => !c.destroyed && c.name == name).Skip(index).FirstOrDefault()?.gameObject;
            }
            return current;
        }

        private static void With<T>(string path, Action<T> action) where T : Component
        {
            GameObject go = Find(path);
            T component = go == null ? null : go.GetComponent<T>();
            if (component == null)
            {
                Console.WriteLine("no " + typeof(T).Name + " at " + path);
                return;
            }
            // The mouse and keyboard cannot reach a control that is not interactable, or sits under a group that is not.
            if (component is Selectable selectable && !selectable.IsInteractable())
            {
                Console.WriteLine(typeof(T).Name + " not interactable at " + path);
                return;
            }
            EngineLoop.Call(() =>
            {
                action(component);
                return null;
            });
        }

        /// <summary>A button of the scene file bound to a public method: calls the method on the object's component that has it.</summary>
        private static void Call(string path, string method)
        {
            GameObject go = Find(path);
            Component target = go == null ? null : go.components.FirstOrDefault(c => c.GetType().GetMethod(method, Type.EmptyTypes) != null);
            if (target == null)
            {
                Console.WriteLine("no method " + method + " at " + path);
                return;
            }
            EngineLoop.Call(() => target.GetType().GetMethod(method, Type.EmptyTypes).Invoke(target, null));
        }

        private static void Click(string path, PointerEventData.InputButton button)
        {
            GameObject go = Find(path);
            // Unlike Unity's event system, which passes a click up to the nearest parent that
            // handles it, a click here reaches only handlers on the named object itself, and an
            // inactive object gets none.
            IPointerClickHandler[] handlers = go == null || !go.activeInHierarchy ? new IPointerClickHandler[0] : go.GetComponents<IPointerClickHandler>();
            if (handlers.Length == 0)
            {
                Console.WriteLine("nothing to click at " + path);
                return;
            }
            PointerEventData data = new PointerEventData { button = button };
            Send<IPointerClickHandler>(go, handler => handler.OnPointerClick(data));
        }

        /// <summary>Hands the event to each handler of that kind on the object, as the event system does.</summary>
        private static void Send<T>(GameObject go, Action<T> send)
        {
            foreach (T handler in go.GetComponents<T>())
            {
                EngineLoop.Call(() =>
                {
                    send(handler);
                    return null;
                });
            }
        }

        /// <summary>
        /// Drags FROM onto TO: begin-drag on FROM, drop on TO or the nearest parent that takes a drop, with FROM as
        /// the dragged object, then end-drag on FROM.
        /// </summary>
        private static void Drag(string from, string to)
        {
            GameObject dragged = Find(from);
            Transform target = Find(to)?.transform;
            while (target != null && target.GetComponents<IDropHandler>().Length == 0)
            {
                target = target.parent;
            }
            if (dragged == null || !dragged.activeInHierarchy || target == null)
            {
                Console.WriteLine("nothing to drag from " + from + " to " + to);
                return;
            }
            PointerEventData data = new PointerEventData { button = PointerEventData.InputButton.Left, pointerDrag = dragged };
            Send<IBeginDragHandler>(dragged, handler => handler.OnBeginDrag(data));
            Send<IDropHandler>(target.gameObject, handler => handler.OnDrop(data));
            Send<IEndDragHandler>(dragged, handler => handler.OnEndDrag(data));
        }

        private static void Show(string path)
        {
            StringBuilder text = new StringBuilder();
            if (path.Length == 0)
            {
                foreach (GameObject root in EngineLoop.AllGameObjects().Where(g => g.transform.parent == null && g.activeSelf))
                {
                    Describe(root, 0, text);
                }
            }
            else
            {
                GameObject go = Find(path);
                if (go == null)
                {
                    Console.WriteLine("nothing at " + path);
                    return;
                }
                Describe(go, 0, text);
            }
            Console.Write(text.ToString());
        }

        private static void Describe(GameObject go, int depth, StringBuilder text)
        {
            text.Append(' ', depth * 2).Append(go.name);
            foreach (Component component in go.components.Where(c => !c.destroyed))
            {
                switch (component)
                {
                    case Text label:
                        text.Append(" text=\"").Append(label.text).Append('"');
                        break;
                    case InputField field:
                        text.Append(" input=\"").Append(field.text).Append('"');
                        break;
                    case Toggle toggle:
                        text.Append(" toggle=").Append(toggle.isOn ? "on" : "off");
                        break;
                    case Slider slider:
                        text.Append(" slider=").Append(slider.value.ToString(CultureInfo.InvariantCulture));
                        break;
                    case Dropdown dropdown:
                        text.Append(" pick=").Append(dropdown.value);
                        if (dropdown.value >= 0 && dropdown.value < dropdown.options.Count)
                        {
                            text.Append(" \"").Append(dropdown.options[dropdown.value].text).Append('"');
                        }
                        break;
                    case AudioSource source:
                        text.Append(" sound=\"").Append(source.shownClip?.name).Append(source.isPlaying ? "\" playing" : "\" stopped");
                        break;
                    case Button button:
                        text.Append(button.interactable ? " [button]" : " [button off]");
                        break;
                }
            }
            text.Append('\n');
            foreach (Transform child in go.transform.children.Where(c => !c.destroyed && c.gameObject.activeSelf))
            {
                Describe(child.gameObject, depth + 1, text);
            }
        }
    }
}
