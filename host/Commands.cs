// The host's commands, one a line: what a player's time, clicks, typing, keys, pointer and touches do, and
// the inspector settings and the values the screen would show.
using System;
using System.Collections;
using TypeDescriptor = System.ComponentModel.TypeDescriptor;
using System.Globalization;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace Host
{
    /// <summary>
    /// Run splits a line and dispatches it. Resolve, Set and Click find types by simple name and
    /// find their instances among the scene's objects. The mouse commands share the static pressed,
    /// hovered and dragging fields across calls, and Forget clears those fields.
    /// </summary>
    public static class Commands
    {
        /// <summary>
        /// Instance and static members, public or not, so a path can reach a script's private
        /// fields as well as static ones.
        /// </summary>
        const BindingFlags Members = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;

        /// <summary>Runs one command line; returns false for quit.</summary>
        public static bool Run(string line)
        {
            line = line.Trim();
            // Blank lines and lines that start with # are skipped without being echoed and return
            // true, so a command script can hold comments and gaps.
            if (line.Length == 0 || line.StartsWith("#")) return true;
            Console.WriteLine("> " + line);
            // Splits into at most three parts: the command, its first argument, and the rest kept
            // whole. For example, "type Form.field two words" gives rest "two words" with its
            // inner space intact.
            var parts = line.Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
            var arg1 = parts.Length > 1 ? parts[1] : null;
            var rest = parts.Length > 2 ? parts[2] : null;
            try
            {
                switch (parts[0])
                {
                    // The time is parsed with the invariant culture, so "0.5" reads the same on
                    // any machine locale.
                    case "wait": Engine.Run(float.Parse(arg1, CultureInfo.InvariantCulture)); break;
                    case "click": Click(arg1, rest); break;
                    case "type": ((InputField)Resolve(arg1)).Type(rest ?? ""); break;
                    // key runs one Engine.Step after the press so the game sees it at once. hold
                    // calls Press with false and runs no step. release lets a held key go.
                    case "key": Input.Press(Key(arg1)); Engine.Step(); break;
                    case "hold": Input.Press(Key(arg1), false); break;
                    case "release": Input.Release(Key(arg1)); break;
                    case "mouse": Mouse(arg1, rest); break;
                    case "touch": Touch(arg1, rest); break;
                    case "set": Set(arg1, rest); break;
                    case "show": Console.WriteLine(Show(Resolve(arg1))); break;
                    // quit returns false at once. Every other command falls through to the
                    // QuitRequested check below.
                    case "quit": Application.Quit(); return false;
                    default: Console.WriteLine("unknown command: " + parts[0]); break;
                }
            }
            catch (Exception e) when (!(e is OutOfMemoryException))
            {
                // A method called through reflection throws its own exception wrapped in
                // TargetInvocationException, so the inner message is printed. The failed command
                // is reported, and the run goes on like after any other command.
                Console.WriteLine("error: " + (e is TargetInvocationException && e.InnerException != null ? e.InnerException : e).Message);
            }
            // The game itself can ask to quit during a command, for example while frames pass in
            // wait; then Run also returns false.
            return !Engine.QuitRequested;
        }

        /// <summary>
        /// Key names ignore case, so "space" and "Space" both parse. An unknown name throws, and
        /// Run reports it.
        /// </summary>
        static KeyCode Key(string name) { return (KeyCode)Enum.Parse(typeof(KeyCode), name, true); }

        /// <summary>The game's type, or the engine's or a plug-in's, by its simple name.</summary>
        public static Type FindType(string name)
        {
            // The game's assembly is searched before the engine's, so a game type wins over an
            // engine type with the same simple name. Namespaces are ignored and the first match is
            // taken.
            foreach (var asm in new[] { typeof(Main).Assembly, typeof(GameObject).Assembly })
            {
                var t = asm.GetTypes().FirstOrDefault(x => x.Name == name);
                if (t != null) return t;
            }
            throw new ArgumentException("no type " + name);
        }

        /// <summary>The active instance of a script type; else a hidden one, as a scene holds it.</summary>
        public static Object Instance(Type type)
        {
            // Components on every object, active or hidden, are searched. One active in the
            // hierarchy is preferred, then any hidden one. The result is null when none exists.
            var all = Engine.AllObjects.SelectMany(g => g.GetComponents<Component>()).Where(type.IsInstanceOfType).ToList();
            return all.FirstOrDefault(c => c.gameObject.activeInHierarchy) ?? all.FirstOrDefault();
        }

        static object Member(object target, Type type, string name)
        {
            // A numeric name on a list indexes it, so "Type.items.0" reads the first element. An
            // index out of range throws.
            if (target is IList list && int.TryParse(name, out var index)) return list[index];
            // A field is looked up before a property with the same name. Static members are read
            // with a null target.
            var f = type.GetField(name, Members);
            if (f != null) return f.GetValue(f.IsStatic ? null : target);
            var p = type.GetProperty(name, Members);
            if (p != null) return p.GetValue(p.GetMethod.IsStatic ? null : target);
            throw new ArgumentException(type.Name + " has no member " + name);
        }

        /// <summary>The type that a path starts with, by its simple name or by its full name (a namespace's parts first).</summary>
        static Type PathType(ref string[] names)
        {
            // The longest dotted prefix is tried first, down to two parts. For "A.B.C.x", "A.B.C"
            // is tried, then "A.B". A match swaps those parts for the type's simple name, so the
            // rest of the path is indexed as in the simple form.
            for (var n = names.Length - 1; n > 1; n--)
            {
                var full = string.Join(".", names.Take(n));
                var t = new[] { typeof(Main).Assembly, typeof(GameObject).Assembly }.Select(a => a.GetType(full)).FirstOrDefault(x => x != null);
                if (t != null) { names = new[] { t.Name }.Concat(names.Skip(n)).ToArray(); return t; }
            }
            return FindType(names[0]);
        }

        /// <summary>Type.member[.member...]: a static member, or one of the type's instance in the scene.</summary>
        public static object Resolve(string path)
        {
            var names = path.Split('.');
            var type = PathType(ref names);
            object value = null;
            for (var i = 1; i < names.Length; i++)
            {
                // The first member is read off the type when static, otherwise off the scene
                // instance. Each later member is read off the value before it.
                var owner = value ?? (IsStatic(type, names[i]) ? null : Instance(type));
                if (owner == null && !IsStatic(type, names[i])) throw new ArgumentException("no " + type.Name + " in the scene");
                value = Member(owner, owner == null ? type : owner.GetType(), names[i]);
                // A null part way along stops with the path up to it. A null as the last value is
                // returned as it is.
                if (value == null && i < names.Length - 1) throw new ArgumentException(string.Join(".", names.Take(i + 1)) + " is null");
                // The next member is looked up on the value's runtime type, not on the declared
                // type of the member that held it.
                type = value == null ? null : value.GetType();
            }
            // A bare type name returns its scene instance.
            return names.Length == 1 ? Instance(type) : value;
        }

        /// <summary>
        /// Uses the same field-then-property order as Member. A name with no member counts as an
        /// instance member, so Member then reports it as missing.
        /// </summary>
        static bool IsStatic(Type type, string name)
        {
            var f = type.GetField(name, Members);
            if (f != null) return f.IsStatic;
            var p = type.GetProperty(name, Members);
            return p != null && p.GetMethod.IsStatic;
        }

        static void Set(string path, string text)
        {
            var dot = path.LastIndexOf('.');
            var ownerPath = path.Substring(0, dot);
            var name = path.Substring(dot + 1);
            // "Type.member" sets a static member or one on the scene instance. A longer path such
            // as "Type.a.b" resolves "Type.a" first and sets b on that value's runtime type.
            object owner = ownerPath.Contains(".") ? Resolve(ownerPath) : null;
            var type = owner == null ? FindType(ownerPath) : owner.GetType();
            if (owner == null && !IsStatic(type, name)) owner = Instance(type);
            var f = type.GetField(name, Members);
            if (f != null) { f.SetValue(owner, Convert(text, f.FieldType)); return; }
            var p = type.GetProperty(name, Members);
            if (p == null) throw new ArgumentException(type.Name + " has no member " + name);
            p.SetValue(owner, Convert(text, p.PropertyType));
        }

        static object Convert(string text, Type type)
        {
            // A missing value sets an empty string.
            if (type == typeof(string)) return text ?? "";
            // Enum names ignore case.
            if (type.IsEnum) return Enum.Parse(type, text, true);
            if (typeof(Component).IsAssignableFrom(type))
            {
                // A component is found by its object's name, an active object preferred. The
                // result is null when no object has that name or the object lacks the component.
                var g = Engine.AllObjects.Where(o => o.name == text).OrderBy(o => o.activeInHierarchy ? 0 : 1).FirstOrDefault();
                return g == null ? null : g.GetComponent(type);
            }
            // A GameObject is the first one with that name, active or hidden.
            if (type == typeof(GameObject)) return Engine.AllObjects.FirstOrDefault(o => o.name == text);
            // Other types parse through their TypeDescriptor converter with invariant text, e.g.
            // "1.5" or "true".
            return TypeDescriptor.GetConverter(type).ConvertFromInvariantString(text);
        }

        static bool InputBlocked()
        {
            var events = EventSystem.current;
            // Input counts as blocked while any pointer input module on the current event system
            // is disabled.
            return events.GetComponents<PointerInputModule>().Any(m => !m.enabled);
        }

        /// <summary>
        /// A click on the control wired to Type.Method: a button or toggle in the scene that calls it is pressed (not while the
        /// game blocks input, nor when the control is disabled); a handler whose controls are all hidden is not reached, and one
        /// that no control calls is called on the active instance.
        /// </summary>
        static void Click(string handler, string arg)
        {
            if (!handler.Contains("."))
            {
                // A name without a dot is an object name or a board cell "c,r". The object is
                // pressed through its Selectable or its tk2dUIItem.
                var named = Target(handler);
                Press((Component)named.GetComponent<Selectable>() ?? named.GetComponent<tk2dUIItem>(), handler);
                return;
            }
            var dot = handler.LastIndexOf('.');
            var type = FindType(handler.Substring(0, dot));
            var method = handler.Substring(dot + 1);
            // Every component, active or hidden, whose persistent listeners call the method on an
            // instance of the type.
            var wired = Engine.AllObjects.SelectMany(g => g.GetComponents<Component>()).Where(c => Calls(c, type, method)).ToList();
            // Only active controls are candidates. The ordering below ranks controls by their
            // dialog's index in Dialogs.Modals, and a control outside any listed dialog gets -1
            // and comes last.
            var controls = wired.Where(c => c.gameObject.activeInHierarchy).ToList();
            // Where several controls call the handler, the one on the topmost open dialog is the one a player sees.
            controls = controls.OrderByDescending(c => { var d = c.GetComponentInParent<Dialog>(); return d == null ? -1 : Dialogs.Modals.IndexOf(d); }).ToList();
            // An enabled control is preferred. Otherwise the first is pressed anyway, so Press
            // reports it as disabled.
            var control = controls.FirstOrDefault(Enabled) ?? controls.FirstOrDefault();
            if (control != null) { Press(control, handler); return; }
            // Every wired control is hidden, so nothing is called and the first one's name is
            // reported.
            if (wired.Count > 0) { Console.WriteLine("hidden: " + wired[0].name); return; }
            // The blocked check here only matters when no control calls the handler.
            if (InputBlocked()) { Console.WriteLine("input blocked"); return; }
            var target = Instance(type);
            if (target == null || !((Component)target).gameObject.activeInHierarchy) throw new ArgumentException("no active " + type.Name + " in the scene");
            // The overload whose parameter count fits is preferred: one parameter with an
            // argument, none without. Otherwise the first found is used.
            var m = type.GetMethods(Members).Where(x => x.Name == method).OrderBy(x => x.GetParameters().Length == (arg == null ? 0 : 1) ? 0 : 1).FirstOrDefault();
            if (m == null) throw new ArgumentException(type.Name + " has no method " + method);
            var ps = m.GetParameters();
            // The first parameter gets the converted argument. The others get their default value
            // or null. For example, "click Menu.Load 3" passes 3 to Load(int).
            var args = ps.Select((p, i) => i == 0 && arg != null ? Convert(arg, p.ParameterType) : p.HasDefaultValue ? p.DefaultValue : null).ToArray();
            var result = m.Invoke(target, args);
            // A method that returns IEnumerator is run as a coroutine on the target.
            if (result is IEnumerator e && target is MonoBehaviour mb) mb.StartCoroutine(e);
        }

        static bool Under(Transform t, Transform dialog)
        {
            // Walks up from t itself, so a dialog counts as under itself.
            for (; t != null; t = t.parent) if (t == dialog) return true;
            return false;
        }

        static bool Enabled(Component control)
        {
            // Selectables count as enabled when interactable, 2D Toolkit items when their
            // component is enabled. Any other component counts as disabled.
            return control is Selectable s ? s.interactable : control is tk2dUIItem item && item.enabled;
        }

        /// <summary>
        /// A press on a control: a button fires, a toggle flips (one that is on in its group stays on), a 2D Toolkit item is clicked.
        /// A UI control outside the topmost open dialog is under that dialog's full-screen Black image, which catches the click.
        /// </summary>
        static void Press(Component control, string name)
        {
            if (control == null) throw new ArgumentException(name + " is no button or toggle");
            // 2D Toolkit items are gated by tk2dUIManager's enabled flag, UI controls by the event
            // system's input modules.
            if (control is tk2dUIItem ? !tk2dUIManager.Instance.enabled : InputBlocked()) { Console.WriteLine("input blocked"); return; }
            var top = Dialogs.Modals.LastOrDefault();
            // 2D Toolkit items skip the dialog check.
            if (!(control is tk2dUIItem) && top != null && !Under(control.transform, top.transform)) { Console.WriteLine("blocked by " + top.name); return; }
            if (!Enabled(control)) { Console.WriteLine("disabled: " + control.name); return; }
            // The checks run in order: blocked input, covering dialog, disabled. The first that
            // applies is printed and nothing fires.
            if (control is Button b) b.onClick.Invoke();
            else if (control is Toggle t) { if (!t.isOn || t.group == null || t.group.allowSwitchOff) t.isOn = !t.isOn; }
            else if (control is tk2dUIItem item) item.Click();
        }

        static bool Calls(Component c, Type type, string method)
        {
            var events = new System.Collections.Generic.List<UnityEngine.Events.UnityEventBase>();
            // Only persistent listeners count: the button's click, toggle and slider changes, and
            // 2D Toolkit click and toggle messages. Listeners added at runtime are not seen.
            if (c is Button b) events.Add(b.onClick);
            if (c is Toggle t) events.Add(t.onValueChanged);
            if (c is Slider sl) events.Add(sl.onValueChanged);
            if (c is tk2dUIItem item) events.Add(item.sendMessageOnClick);
            if (c is tk2dUIToggleButton tb) events.Add(tb.sendMessageOnToggle);
            foreach (var ev in events)
                for (var i = 0; i < ev.GetPersistentEventCount(); i++)
                    if (ev.GetPersistentMethodName(i) == method && type.IsInstanceOfType(ev.GetPersistentTarget(i))) return true;
            return false;
        }

        static GameObject Target(string name)
        {
            var cell = name.Split(',');
            int c, r;
            // Two integers mean a board cell, e.g. "2,3" is Board.board.Tabs[2, 3].
            if (cell.Length == 2 && int.TryParse(cell[0], out c) && int.TryParse(cell[1], out r))
            {
                var tab = Board.board.Tabs[c, r];
                var collider = tab.Token != null ? tab.Token.GetComponent<Collider>() : null;
                // The cell's token is chosen while its collider is enabled; otherwise the tab
                // itself.
                return collider != null && collider.enabled ? tab.Token.gameObject : tab.gameObject;
            }
            // Hidden objects are never matched by name.
            var g = Engine.AllObjects.FirstOrDefault(o => o.name == name && o.activeInHierarchy);
            if (g == null) throw new ArgumentException("no active object " + name);
            return g;
        }

        /// <summary>
        /// pressed is the object of the last mouse down, kept until up. hovered is the object the
        /// pointer is over. dragging records that begin-drag was sent for this press.
        /// </summary>
        static GameObject pressed, hovered;
        static bool dragging;

        /// <summary>Forgets the pointer's state, for a new start.</summary>
        public static void Forget() { pressed = hovered = null; dragging = false; }

        /// <summary>
        /// The pointer on an object, with the messages and UI events that Unity sends: down presses on it; drag moves the
        /// pressed object's drag onto the target (entering it); up lets go, ending a drag, with OnMouseUp to the pressed object.
        /// </summary>
        static void Mouse(string action, string target)
        {
            // The target is found before the action is checked, so even an unknown action needs a
            // valid target. pointerPress holds the object pressed before this command.
            var g = Target(target);
            var data = new PointerEventData(EventSystem.current) { pointerEnter = g, position = g.transform.position, pointerPress = pressed };
            switch (action)
            {
                case "down":
                    // Entering first makes OnMouseEnter come before OnMouseDown. Mouse0 is held
                    // and not released.
                    Enter(g, data);
                    Input.Press(KeyCode.Mouse0, false);
                    pressed = g;
                    Send(g, "OnMouseDown");
                    Ui<IPointerDownHandler>(g, h => h.OnPointerDown(data));
                    break;
                case "enter": Enter(g, data); break;
                case "over": Send(g, "OnMouseOver"); break;
                case "exit": Exit(data); break;
                case "drag":
                    if (pressed == null) throw new ArgumentException("mouse down on something first");
                    // Begin-drag is sent once per press, on the first drag.
                    if (!dragging) { dragging = true; Ui<IBeginDragHandler>(pressed, h => h.OnBeginDrag(data)); }
                    Enter(g, data);
                    // Drag events go to the pressed object, not to the object the pointer moves
                    // onto.
                    Ui<IDragHandler>(pressed, h => h.OnDrag(data));
                    Send(pressed, "OnMouseDrag");
                    break;
                case "up":
                    Input.Release(KeyCode.Mouse0);
                    // Up without an earlier down acts on the target itself.
                    var from = pressed ?? g;
                    if (dragging) Ui<IEndDragHandler>(from, h => h.OnEndDrag(data));
                    Send(from, "OnMouseUp");
                    // OnMouseUpAsButton is sent only when released over the pressed object.
                    if (from == g) Send(g, "OnMouseUpAsButton");
                    Ui<IPointerUpHandler>(from, h => h.OnPointerUp(data));
                    pressed = null;
                    dragging = false;
                    break;
                default: throw new ArgumentException("mouse down|enter|over|up|exit|drag");
            }
            // Each mouse command runs one engine step after its messages.
            Engine.Step();
        }

        static void Enter(GameObject g, PointerEventData data)
        {
            // Entering the hovered object again sends nothing.
            if (hovered == g) return;
            if (hovered != null) Exit(data);
            hovered = g;
            // pointerOver is set only for objects with a RectTransform, and cleared for others.
            EventSystem.pointerOver = g.GetComponent<RectTransform>() != null ? g : null;
            Send(g, "OnMouseEnter");
            Ui<IPointerEnterHandler>(g, h => h.OnPointerEnter(data));
        }

        static void Exit(PointerEventData data)
        {
            if (hovered == null) return;
            var g = hovered;
            // hovered is cleared before the exit messages go out.
            hovered = null;
            EventSystem.pointerOver = null;
            if (g == null) return;
            Send(g, "OnMouseExit");
            Ui<IPointerExitHandler>(g, h => h.OnPointerExit(data));
        }

        static void Send(GameObject g, string message)
        {
            if (g == null) return;
            // Only behaviours that are active and enabled get the message.
            foreach (var b in g.GetComponents<MonoBehaviour>().Where(b => b.isActiveAndEnabled)) Messages.Send(b, message);
        }

        static void Ui<T>(GameObject g, Action<T> call)
        {
            if (g == null) return;
            // Every component on that object implementing T is called; parents are not searched.
            foreach (var h in g.GetComponents<T>()) call(h);
        }

        static void Touch(string gesture, string values)
        {
            // Values are space-separated invariant floats, "0" when none are given. For example,
            // "touch swipe 10" swipes (10, 0).
            var v = (values ?? "0").Split(' ').Select(x => float.Parse(x, CultureInfo.InvariantCulture)).ToArray();
            if (gesture == "pinch") EasyTouch.Pinch(v[0]);
            else if (gesture == "swipe") EasyTouch.Swipe2Fingers(new Vector2(v[0], v.Length > 1 ? v[1] : 0));
            else throw new ArgumentException("touch pinch DELTA | touch swipe X Y");
            Engine.Step();
        }

        class ObjectName : JsonConverter
        {
            /// <summary>
            /// Unity objects inside a shown value are written as their name. Reading back is not
            /// supported.
            /// </summary>
            public override bool CanConvert(Type t) { return typeof(Object).IsAssignableFrom(t); }
            public override void WriteJson(JsonWriter w, object value, JsonSerializer s) { w.WriteValue(((Object)value).name); }
            public override object ReadJson(JsonReader r, Type t, object e, JsonSerializer s) { throw new NotSupportedException(); }
        }

        /// <summary>A value as text: plain values as they are, objects as JSON (scene objects by name).</summary>
        public static string Show(object value)
        {
            if (value == null) return "null";
            // Invariant culture, so 1.5 prints as "1.5" on any locale.
            if (value is string || value.GetType().IsPrimitive || value.GetType().IsEnum) return System.Convert.ToString(value, CultureInfo.InvariantCulture);
            // Assets such as sprites show their name.
            if (value is Object o && !(value is GameObject) && !(value is Component)) return o.name;
            if (value is GameObject g) return g.name + (g.activeInHierarchy ? " (active)" : " (hidden)");
            // Engine components such as Image show their object's name and state. Game scripts
            // fall through to JSON with their fields.
            if (value is Component c && !(value is MonoBehaviour)) return c.name + (c.gameObject.activeInHierarchy ? " (active)" : " (hidden)");
            // Reference loops are skipped. An error on one member is marked handled, so a throwing
            // property does not fail the whole value.
            return JsonConvert.SerializeObject(value, new JsonSerializerSettings
            {
                Converters = { new ObjectName() },
                ReferenceLoopHandling = ReferenceLoopHandling.Ignore,
                Error = (s, e) => e.ErrorContext.Handled = true,
                MaxDepth = 4
            });
        }
    }
}
