// Host program: small helpers that build GameObjects the way a Unity scene or prefab holds them.
using System;
using System.Reflection;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Host
{
    /// <summary>
    /// Every helper that creates a GameObject goes through Obj, so each built object carries a
    /// RectTransform, whether it is a UI element or a world object.
    /// </summary>
    internal static class Build
    {
        /// <summary>
        /// DeclaredOnly limits each GetField lookup to the type being examined; Set climbs BaseType
        /// itself, so private fields declared on base classes are still found.
        /// </summary>
        private const BindingFlags AnyInstance = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        /// <summary>
        /// With a parent, x, y and z are local to that parent; with a null parent they are world
        /// coordinates. The position is assigned after parenting, so it is never shifted by the
        /// parent's transform.
        /// </summary>
        public static GameObject Obj(string name, Transform parent, float x = 0, float y = 0, float z = 0)
        {
            GameObject go = new GameObject(name, typeof(RectTransform));
            if (parent != null)
            {
                // Passing false keeps the local transform as it is instead of adjusting it to
                // preserve the world position.
                go.transform.SetParent(parent, false);
            }
            go.transform.localPosition = new Vector3(x, y, z);
            return go;
        }

        /// <summary>
        /// Returns the same object so the call can wrap a builder inline, as in stages[i - 1] =
        /// Inactive(stage).
        /// </summary>
        public static GameObject Inactive(GameObject go)
        {
            go.SetActive(false);
            return go;
        }

        /// <summary>
        /// Works like filling a serialized field. It searches the runtime type and then each base
        /// type for an instance field of any visibility, and the first match wins. If no type
        /// declares the field, it throws MissingFieldException, so a wrong field name fails while
        /// the scene is built rather than later.
        /// </summary>
        public static void Set(object target, string field, object value)
        {
            for (Type t = target.GetType(); t != null; t = t.BaseType)
            {
                FieldInfo f = t.GetField(field, AnyInstance);
                if (f != null)
                {
                    // The value goes through Resolve first; SetValue still throws if the resolved
                    // value does not fit the field type.
                    f.SetValue(target, Resolve(value, f.FieldType));
                    return;
                }
            }
            throw new MissingFieldException(target.GetType().Name, field);
        }

        /// <summary>
        /// A GameObject handed to a Component-typed field is replaced by that object's component of
        /// the field's type, much like dropping an object onto a component slot in the inspector.
        /// The result is null if the object lacks that component. Every other value, including
        /// arrays and lists, passes through unchanged.
        /// </summary>
        private static object Resolve(object value, Type type)
        {
            GameObject go = value as GameObject;
            if (go != null && typeof(Component).IsAssignableFrom(type))
            {
                // The field type is known only at runtime, so the generic GetComponent<T>() is
                // closed over it and invoked by reflection.
                return typeof(GameObject).GetMethod("GetComponent", Type.EmptyTypes).MakeGenericMethod(type).Invoke(go, null);
            }
            return value;
        }

        public static Sprite Sprite(string name)
        {
            // Resources.Load returns null when no sprite exists under that path.
            return Resources.Load<Sprite>("Sprites/UI/" + name);
        }

        public static Material Material(string name)
        {
            Material material = new Material();
            material.name = name;
            return material;
        }

        public static SpriteRenderer SpriteObj(string name, Transform parent, string sprite = null)
        {
            SpriteRenderer renderer = Obj(name, parent).AddComponent<SpriteRenderer>();
            // A null sprite name leaves the renderer empty instead of attempting a load.
            renderer.sprite = sprite == null ? null : Sprite(sprite);
            return renderer;
        }

        /// <summary>
        /// The sprite defaults to "panel"; passing null gives an Image with no sprite, as
        /// LevelUpObj does for its icon.
        /// </summary>
        public static Image Image(string name, Transform parent, string sprite = "panel", float x = 0, float y = 0)
        {
            Image image = Obj(name, parent, x, y).AddComponent<Image>();
            image.sprite = sprite == null ? null : Sprite(sprite);
            return image;
        }

        public static Text Text(string name, Transform parent, string text = "", float x = 0, float y = 0)
        {
            Text label = Obj(name, parent, x, y).AddComponent<Text>();
            label.text = text;
            return label;
        }

        /// <summary>
        /// The button sits on an Image with the "button" sprite by default. A null onClick lets the
        /// caller attach its listener later, as Toggle does once its component exists.
        /// </summary>
        public static Button Button(string name, Transform parent, UnityAction onClick, float x = 0, float y = 0, string sprite = "button")
        {
            Button button = Image(name, parent, sprite, x, y).gameObject.AddComponent<Button>();
            if (onClick != null)
            {
                button.onClick.AddListener(onClick);
            }
            return button;
        }

        /// <summary>
        /// Builds three stage children, Stage1 to Stage3, each holding an Animator plus pot and
        /// flower sprite renderers, and leaves them inactive. Only then does it add FlowerDrawer
        /// and store the filled array in its "stages" field.
        /// </summary>
        public static FlowerDrawer Drawer(GameObject go)
        {
            GameObject[] stages = new GameObject[3];
            // Object names are 1-based (Stage1..Stage3), while the array index is i - 1.
            for (int i = 1; i <= 3; i++)
            {
                GameObject stage = Obj("Stage" + i, go.transform);
                stage.AddComponent<Animator>();
                SpriteObj("pot" + i, stage.transform);
                SpriteObj("flower" + i, stage.transform);
                stages[i - 1] = Inactive(stage);
            }
            FlowerDrawer drawer = go.AddComponent<FlowerDrawer>();
            Set(drawer, "stages", stages);
            return drawer;
        }

        public static T Child<T>(string name, Transform parent) where T : Component
        {
            return Obj(name, parent).AddComponent<T>();
        }
    }
}
