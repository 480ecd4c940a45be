// The host's building blocks for scenes and prefabs: objects, UI objects, wired buttons and dialogs, and the
// one generic filler that gives a script blank placeholders for the art and labels it only sets or shows.
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    public static class Build
    {
        static readonly Assembly stubs = typeof(GameObject).Assembly;

        public static GameObject Obj(string name, Transform parent = null, bool active = true)
        {
            var g = new GameObject(name);
            if (parent != null) g.transform.SetParent(parent, false);
            g.SetActive(active);
            return g;
        }

        public static GameObject UIObj(string name, Transform parent = null, bool active = true)
        {
            var g = Obj(name, parent, active);
            g.AddComponent<RectTransform>();
            return g;
        }

        /// <summary>A UI canvas, the root that the scene's UI objects hang under.</summary>
        public static Canvas Canvas(string name, Transform parent = null)
        {
            return UIObj(name, parent).AddComponent<Canvas>();
        }

        public static T Add<T>(string name, Transform parent = null, bool active = true) where T : Component
        {
            var ui = typeof(Graphic).IsAssignableFrom(typeof(T)) || typeof(Selectable).IsAssignableFrom(typeof(T)) || typeof(T) == typeof(RectTransform)
                || typeof(T) == typeof(CanvasGroup) || (parent != null && parent is RectTransform);
            var g = ui ? UIObj(name, parent, active) : Obj(name, parent, active);
            return typeof(T) == typeof(RectTransform) ? (T)(Component)g.GetComponent<RectTransform>() : g.AddComponent<T>();
        }

        /// <summary>A button under parent whose click calls target's method, as a scene's persistent listener does.</summary>
        public static Button Button(string name, Transform parent, UnityEngine.Object target, string method, object argument = null)
        {
            var b = Add<Button>(name, parent);
            b.gameObject.AddComponent<Image>();
            if (target != null) b.onClick.AddPersistentListener(target, method, argument);
            return b;
        }

        /// <summary>A toggle whose change sends its state (or nothing, for a method without a parameter) to target's method.</summary>
        public static Toggle Toggle(string name, Transform parent, UnityEngine.Object target, string method, ToggleGroup group = null)
        {
            var t = Add<Toggle>(name, parent);
            t.group = group;
            if (target != null) t.onValueChanged.AddPersistentValueListener(target, method);
            return t;
        }

        /// <summary>A dialog: hidden, with its Dialog, its Black image (with the CanvasGroup that fades it) and the script that handles it, on one object.</summary>
        public static T Dialog<T>(string name, Transform parent) where T : Component
        {
            var g = UIObj(name, parent, false);
            var d = g.AddComponent<Dialog>();
            d.Black = Add<Image>("Black", g.transform);
            d.Black.color = new Color(0, 0, 0, 0);
            d.BlackCanvasGroup = d.Black.gameObject.AddComponent<CanvasGroup>();
            return typeof(T) == typeof(Dialog) ? (T)(Component)d : g.AddComponent<T>();
        }

        /// <summary>Blank placeholder sprites under the names that the scripts look them up by.</summary>
        public static Sprite[] Sprites(System.Collections.Generic.IEnumerable<string> names)
        {
            return names.Select(n => new Sprite { name = n }).ToArray();
        }

        /// <summary>Gives every empty art or label field of a script a blank placeholder child named after the field.</summary>
        public static T Fill<T>(T script) where T : Component
        {
            for (var type = script.GetType(); type != null && type.Assembly != stubs; type = type.BaseType)
                foreach (var f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!f.IsPublic && !f.IsDefined(typeof(SerializeField))) continue;
                    if (f.GetValue(script) == null && f.FieldType.IsClass && f.FieldType.IsDefined(typeof(SerializableAttribute), false)
                        && !typeof(UnityEngine.Object).IsAssignableFrom(f.FieldType) && f.FieldType.GetConstructor(Type.EmptyTypes) != null)
                    {
                        // A serialized field of a plain serializable class is never null in a scene.
                        f.SetValue(script, Activator.CreateInstance(f.FieldType));
                        continue;
                    }
                    var current = f.GetValue(script) as UnityEngine.Object;
                    if (current != null) continue;
                    var value = Placeholder(f.FieldType, f.Name, script.transform);
                    if (value != null) f.SetValue(script, value);
                }
            return script;
        }

        static UnityEngine.Object Placeholder(Type type, string name, Transform parent)
        {
            if (type == typeof(Sprite)) return new Sprite { name = name };
            if (type == typeof(GameObject)) return (parent is RectTransform ? UIObj(name, parent) : Obj(name, parent));
            if (!typeof(Component).IsAssignableFrom(type) || type.Assembly != stubs || type.IsAbstract) return null;
            var ui = type == typeof(RectTransform) || typeof(Graphic).IsAssignableFrom(type) || typeof(Selectable).IsAssignableFrom(type)
                || type == typeof(CanvasGroup) || type == typeof(ToggleGroup) || type == typeof(ScrollRect) || parent is RectTransform;
            var g = ui ? UIObj(name, parent) : Obj(name, parent);
            if (type == typeof(RectTransform)) { g.AddComponent<Image>(); return g.transform; }
            if (type == typeof(Transform)) return g.transform;
            if (typeof(Button).IsAssignableFrom(type) || typeof(Toggle).IsAssignableFrom(type)) g.AddComponent<Image>();
            if (typeof(tk2dBaseSprite).IsAssignableFrom(type) || type == typeof(TMPro.TextMeshPro)) g.AddComponent<MeshRenderer>();
            return g.AddComponent(type);
        }
    }
}
