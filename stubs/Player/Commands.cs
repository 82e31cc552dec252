// Stand-in for the Unity player: a person's commands (what a finger, a prefab-wired button or the back key
// would do) turned into calls on the live objects and into Input.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using ProjectN.Game;

namespace Player
{
    public static class Commands
    {
        public static void Run(string line)
        {
            var words = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            switch (words[0])
            {
                case "click": Click(words[1], words[2], words.Length > 3 ? string.Join(" ", words.Skip(3)) : null); break;
                case "tap": UICamera.Click(Named(words[1])); break;
                case "type": Type(words[1], string.Join(" ", words.Skip(2))); break;
                case "drag": Drag(words.Skip(1).Select(w => int.Parse(w, CultureInfo.InvariantCulture)).ToArray()); break;
                case "touch": Drag(new[] { int.Parse(words[1]), int.Parse(words[2]) }); break;
                case "back": Input.PressKey(KeyCode.Escape); break;
                case "wait": Frames.Run(float.Parse(words[1], CultureInfo.InvariantCulture)); break;
                case "screen": Console.Write(ScreenPrinter.Print()); break;
                default: throw new ArgumentException("unknown command: " + words[0]);
            }
        }

        static IEnumerable<GameObject> Live()
        {
            return Engine.Objects.Where(o => o != null && o.activeInHierarchy);
        }

        static GameObject Named(string name)
        {
            var found = Live().LastOrDefault(o => o.name == name)
                ?? Live().LastOrDefault(o => o.GetComponent<UIButton>() != null && o.GetComponentsInChildren<UILabel>().Any(l => l.text == name));
            if (found == null)
                throw new ArgumentException("no active object or button labelled " + name);
            return found;
        }

        /// <summary>Calls the public handler on the open window or component of that type, as a wired button does.</summary>
        static void Click(string typeName, string handler, string arg)
        {
            var target = Live().SelectMany(o => o.GetComponents<MonoBehaviour>())
                .LastOrDefault(c => c != null && c.enabled && c.GetType().Name == typeName);
            if (target == null)
                throw new ArgumentException("no open " + typeName);

            var method = target.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public)
                .FirstOrDefault(m => m.Name == handler && m.GetParameters().Length == (arg == null ? 0 : 1))
                ?? target.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public)
                .FirstOrDefault(m => m.Name == handler && m.GetParameters().All(p => p.IsOptional));
            if (method == null)
                throw new ArgumentException(typeName + " has no handler " + handler);

            var parameters = method.GetParameters();
            if (arg != null && parameters.Length == 0)
            {
                // A handler shared by many buttons: ARG names the pressed one ("row/child" reaches a child), made
                // OUIButton.current as its wired click would; the handler runs on the row of that type holding it.
                var path = arg.Split(new[] { '/' }, 2);
                var pressed = path.Length > 1 ? Named(path[0]).transform.Find(path[1]).gameObject : Named(arg);
                for (var t = pressed.transform; t != null; t = t.parent)
                {
                    var holder = t.GetComponents<MonoBehaviour>().FirstOrDefault(c => c.GetType().Name == typeName);
                    if (holder != null)
                    {
                        target = holder;
                        break;
                    }
                }
                var previous = OUIButton.current;
                OUIButton.current = pressed.GetComponent<OUIButton>() ?? pressed.AddComponent<OUIButton>();
                try
                {
                    method.Invoke(target, null);
                }
                finally
                {
                    OUIButton.current = previous;
                }
                return;
            }
            var values = new object[parameters.Length];
            for (int i = 0; i < values.Length; i++)
                values[i] = (i == 0 && arg != null) ? ConvertArg(arg, parameters[0].ParameterType) : parameters[i].DefaultValue;
            method.Invoke(target, values);
        }

        static object ConvertArg(string arg, System.Type type)
        {
            if (type == typeof(string))
                return arg;
            if (type.IsEnum)
                return Enum.Parse(type, arg, true);
            if (type == typeof(GameObject))
                return Named(arg);
            if (typeof(Component).IsAssignableFrom(type))
                return Named(arg).GetComponent(type);
            return Convert.ChangeType(arg, type, CultureInfo.InvariantCulture);
        }

        static void Type(string name, string text)
        {
            var input = Named(name).GetComponent<UIInput>();
            if (input == null)
                throw new ArgumentException(name + " is no input");
            input.value = text;
        }

        /// <summary>A touch that presses on the first cell, moves through the others and lifts.</summary>
        static void Drag(int[] cells)
        {
            var receiver = Live().Select(o => o.GetComponent<InputReceiver>()).LastOrDefault(r => r != null && r.enabled);
            if (receiver == null)
                throw new ArgumentException("no board on screen");
            var camera = UnityEngine.Object.FindObjectOfType<tk2dCamera>().camera;

            for (int i = 0; i + 1 < cells.Length; i += 2)
            {
                var world = receiver.transform.TransformPoint(BlockUtil.Unit2Pos(cells[i], cells[i + 1]));
                Vector2 screen = camera.WorldToScreenPoint(world);
                if (i == 0)
                    Input.BeginTouch(0, screen);
                else
                    Input.MoveTouch(0, screen);
                Frames.Step(3);
                if (i + 2 >= cells.Length)
                {
                    Input.EndTouch(0, screen);
                    Frames.Step(1);
                }
            }
        }
    }
}
