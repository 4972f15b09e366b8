// Stand-in for the keyboard, mouse and screen: the reader that runs the player loop on typed commands, and `show`, which prints the screen.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine
{
    public static partial class Engine
    {
        /// <summary>Reads one command a line until `quit` or the end of input, then quits.</summary>
        public static void Run(TextReader input)
        {
            string line;
            while ((line = input.ReadLine()) != null)
                if (!Execute(line)) break;
            Quit();
        }

        /// <summary>Runs one typed command; false when it is `quit`.</summary>
        public static bool Execute(string line)
        {
            line = line.Trim();
            if (line.Length == 0 || line.StartsWith("#")) return true;
            int space = line.IndexOf(' ');
            string command = space < 0 ? line : line.Substring(0, space), arg = space < 0 ? "" : line.Substring(space + 1).Trim();
            KeyCode key;
            GameObject target;
            float[] numbers;
            switch (command)
            {
                case "press":
                    if (!Key(arg, out key)) break;
                    Input.Press(key);
                    Frame();
                    break;
                case "hold":
                    if (Key(arg, out key)) Input.Hold(key);
                    break;
                case "release":
                    if (Key(arg, out key)) Input.Release(key);
                    break;
                case "mouse":
                    if (Numbers(arg, 2, out numbers)) Input.mousePosition = new Vector3(numbers[0], numbers[1], 0);
                    break;
                case "wheel":
                    if (!Numbers(arg, 1, out numbers)) break;
                    Input.Scroll(numbers[0]);
                    Frame();
                    Input.Scroll(0);
                    break;
                case "ui":
                    if (Named(arg, out target) && Click(target)) Frame();
                    break;
                case "hover":
                case "unhover":
                    // Enter and exit go only to the target's own handlers, while Unity's event
                    // system also sends them to the ancestors of the hovered object.
                    if (!Named(arg, out target) || (command == "hover" && Blocked(target, g => !g.blocksRaycasts, "does not take the pointer"))) break;
                    var pointer = new PointerEventData { position = Input.mousePosition };
                    EventSystem.hovered = command == "hover" ? target : null;
                    Handle(() =>
                    {
                        if (command == "hover") target.GetComponents<IPointerEnterHandler>().ToList().ForEach(h => h.OnPointerEnter(pointer));
                        else target.GetComponents<IPointerExitHandler>().ToList().ForEach(h => h.OnPointerExit(pointer));
                    });
                    Frame();
                    break;
                case "drag":
                    int cut = arg.LastIndexOf(' ', Math.Max(0, arg.LastIndexOf(' ') - 1));
                    if (cut < 0 || !Numbers(arg.Substring(cut + 1), 2, out numbers) || !Named(arg.Substring(0, cut).Trim(), out target)
                        || Blocked(target, g => !g.blocksRaycasts, "does not take the pointer")) break;
                    // A drag here is one begin, one drag by the whole offset and one end, sent
                    // only to the target's own handlers. Unity waits for the drag threshold, sends
                    // OnInitializePotentialDrag first and looks up the parents for the nearest
                    // drag handler.
                    var drag = new PointerEventData { position = Input.mousePosition };
                    Handle(() =>
                    {
                        target.GetComponents<IBeginDragHandler>().ToList().ForEach(h => h.OnBeginDrag(drag));
                        drag.position = drag.position + new Vector2(numbers[0], numbers[1]);
                        target.GetComponents<IDragHandler>().ToList().ForEach(h => h.OnDrag(drag));
                        target.GetComponents<IEndDragHandler>().ToList().ForEach(h => h.OnEndDrag(drag));
                    });
                    Frame();
                    break;
                case "wait":
                    if (Numbers(arg, 1, out numbers)) Wait(numbers[0]);
                    break;
                case "show":
                    if (arg.Length == 0) Console.WriteLine("fog " + RenderSettings.fogColor + string.Concat(Shader.globals.Select(g => ", " + g.Key + " " + g.Value)));
                    if (arg.Length == 0) objects.Where(g => g.activeInHierarchy && g.transform.parent == null).ToList().ForEach(g => Show(g, ""));
                    else if (Named(arg, out target)) Show(target, "");
                    break;
                case "quit":
                    return false;
                default:
                    Console.WriteLine("error: unknown command " + command);
                    break;
            }
            return true;
        }

        static bool Key(string name, out KeyCode key)
        {
            if (Enum.TryParse(name, true, out key) && Enum.IsDefined(typeof(KeyCode), key)) return true;
            Console.WriteLine("error: unknown key " + name);
            return false;
        }

        static bool Numbers(string text, int count, out float[] numbers)
        {
            var parts = text.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            numbers = new float[parts.Length];
            for (int i = 0; i < parts.Length; i++)
                if (!float.TryParse(parts[i], NumberStyles.Float, CultureInfo.InvariantCulture, out numbers[i])) parts = new string[0];
            if (parts.Length == count) return true;
            Console.WriteLine("error: expected " + count + " number(s), got '" + text + "'");
            return false;
        }

        static bool Named(string name, out GameObject target)
        {
            target = GameObject.Find(name);
            if (!target) Console.WriteLine("error: no active object named " + name);
            return target;
        }

        static void Handle(Action uiEvent)
        {
            try { uiEvent(); }
            catch (Exception e) { LogException(e); }
        }

        /// <summary>Clicks a Button or flips a Toggle, as a pointer click on an interactable element does.</summary>
        static bool Click(GameObject target)
        {
            // The Button or Toggle must sit on the target itself, while a Unity click goes to the
            // nearest click handler up the parents.
            var selectable = target.GetComponent<Selectable>();
            if (!selectable)
            {
                Console.WriteLine("error: " + target.name + " is not a button or a toggle");
                return false;
            }
            if (!selectable.interactable || !selectable.enabled)
            {
                Console.WriteLine("error: " + target.name + " is not interactable");
                return false;
            }
            if (Blocked(target, g => !g.interactable, "is not interactable")) return false;
            var toggle = selectable as Toggle;
            Handle(() =>
            {
                if (toggle) toggle.isOn = !toggle.isOn;
                else ((Button)selectable).onClick.Invoke();
            });
            return true;
        }

        /// <summary>Whether a CanvasGroup on the element or above it keeps the pointer from it, as said by the error line.</summary>
        static bool Blocked(GameObject target, Func<CanvasGroup, bool> blocks, string why)
        {
            // Every CanvasGroup up to the root counts here, whereas in Unity a group with
            // ignoreParentGroups set shields its children from the groups above it.
            for (var t = target.transform; t != null; t = t.parent)
                if (t.GetComponents<CanvasGroup>().Any(blocks))
                {
                    Console.WriteLine("error: " + target.name + " " + why);
                    return true;
                }
            return false;
        }

        static void Show(GameObject go, string indent)
        {
            var parts = go.components.Skip(1).Where(c => !c.destroyed).Select(c =>
            {
                string shown = c.Shown(), name = c.GetType().Name;
                if (shown != null) name += " " + shown;
                return c is Behaviour b && !b.enabled ? name + " (off)" : name;
            });
            Console.WriteLine(indent + go.name + " " + go.transform.Shown() + (go.tag == "Untagged" ? "" : " #" + go.tag) + (parts.Any() ? ": " + string.Join(", ", parts) : ""));
            foreach (Transform child in go.transform)
                if (child.gameObject.activeSelf) Show(child.gameObject, indent + "  ");
        }
    }
}
