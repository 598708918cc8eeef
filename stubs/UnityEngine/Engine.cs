// Stand-in for the Unity engine's player loop: the objects of the loaded scene and the assets, the
// life cycle (Awake, Start, Update, LateUpdate, coroutines), scene loading, Instantiate and Destroy.
// Engine itself is not Unity API: the host program drives it (Reset, RegisterScene, Frame, Run).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        private const BindingFlags AnyInstance = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        private static readonly List<GameObject> objects = new List<GameObject>();
        private static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        private static readonly List<Coroutine> coroutines = new List<Coroutine>();
        private static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
        private static string pendingScene;
        private static AsyncOperation pendingOperation;
        private static bool building;
        private static bool inFrame;
        private static int frameCount;

        /// <summary>
        /// Every exception a script threw and every Debug.LogError, in order.
        /// </summary>
        public static readonly List<string> Errors = new List<string>();

        public static TextWriter Log = Console.Out;

        public static bool QuitRequested { get; internal set; }

        internal static string CurrentSceneName { get; private set; }

        public static void Reset()
        {
            foreach (GameObject go in objects.ToList())
            {
                MarkDestroyed(go);
            }
            objects.Clear();
            scenes.Clear();
            coroutines.Clear();
            CurrentSceneName = null;
            pendingScene = null;
            pendingOperation = null;
            building = false;
            inFrame = false;
            QuitRequested = false;
            Errors.Clear();
            Time.Reset();
            Input.Reset();
            PlayerPrefs.Reset();
            Resources.Reset();
            Random.Reset();
            Application.Reset();
            LeanTween.Reset();
            Timers.TimersManager.Reset();
            Amplitude.Reset();
            Dordevel.DordevelLocator.Reset();
            Billing.Store.Reset();
        }

        public static void RegisterScene(string name, Action build)
        {
            scenes[name] = build;
        }

        public static IEnumerable<GameObject> SceneObjects()
        {
            return objects.Where(go => !go.destroyed && go.sceneName != null && go.sceneName == CurrentSceneName).ToList();
        }

        /// <summary>
        /// One frame: Start, Update, LateUpdate, coroutines, tweens, timers; a scene load asked for
        /// during the frame happens at its end.
        /// </summary>
        public static void Frame(float dt = 1f / 30)
        {
            inFrame = true;
            frameCount++;
            Time.deltaTime = dt;
            Time.time += dt;
            Input.BeginFrame();
            List<MonoBehaviour> behaviours = LiveComponents().OfType<MonoBehaviour>().ToList();
            foreach (MonoBehaviour b in behaviours)
            {
                if (IsRunning(b) && !b.started)
                {
                    b.started = true;
                    IEnumerator routine = Call(b, "Start") as IEnumerator;
                    if (routine != null)
                    {
                        b.StartCoroutine(routine);
                    }
                }
            }
            foreach (MonoBehaviour b in behaviours)
            {
                if (IsRunning(b) && b.started)
                {
                    Call(b, "Update");
                }
            }
            foreach (MonoBehaviour b in behaviours)
            {
                if (IsRunning(b) && b.started)
                {
                    Call(b, "LateUpdate");
                }
            }
            // Coroutines resume here, after LateUpdate. In Unity, coroutines waiting on null or
            // WaitForSeconds resume after Update and before LateUpdate.
            StepCoroutines();
            Guard(() => LeanTween.Step(dt));
            Guard(() => Timers.TimersManager.Step(dt));
            Input.EndFrame();
            inFrame = false;
            if (pendingScene != null)
            {
                string name = pendingScene;
                pendingScene = null;
                LoadScene(name);
            }
        }

        public static void Run(float seconds, float dt = 1f / 30)
        {
            float end = Time.time + seconds - dt / 2;
            while (Time.time < end && !QuitRequested)
            {
                Frame(dt);
            }
        }

        internal static void Track(GameObject go)
        {
            objects.Add(go);
        }

        internal static IEnumerable<Component> LiveComponents()
        {
            foreach (GameObject go in objects.ToList())
            {
                if (!go.destroyed && go.sceneName != null && go.sceneName == CurrentSceneName)
                {
                    foreach (Component c in go.components.ToList())
                    {
                        if (!c.destroyed)
                        {
                            yield return c;
                        }
                    }
                }
            }
        }

        internal static IEnumerable<Component> AllComponents()
        {
            return objects.Where(go => !go.destroyed).SelectMany(go => go.components).Where(c => !c.destroyed).ToList();
        }

        internal static AsyncOperation LoadScene(string name)
        {
            AsyncOperation operation = pendingOperation ?? new AsyncOperation();
            if (inFrame)
            {
                pendingScene = name;
                pendingOperation = operation;
                return operation;
            }
            pendingOperation = null;
            foreach (GameObject go in objects.Where(o => o.sceneName != null).ToList())
            {
                MarkDestroyed(go);
                objects.Remove(go);
            }
            CurrentSceneName = name;
            building = true;
            try
            {
                scenes[name]();
            }
            finally
            {
                building = false;
            }
            foreach (GameObject go in objects.ToList())
            {
                if (go.transform.parent == null)
                {
                    AwakeHierarchy(go);
                }
            }
            operation.isDone = true;
            return operation;
        }

        /// <summary>
        /// Runs Awake on each component of an active scene object that has not had it yet; a scene
        /// being built or a clone being made wait until they are whole.
        /// </summary>
        internal static void AwakeHierarchy(GameObject go)
        {
            if (building || go.destroyed || go.sceneName == null || go.sceneName != CurrentSceneName || !go.activeInHierarchy)
            {
                return;
            }
            foreach (Component c in go.components.ToList())
            {
                MonoBehaviour b = c as MonoBehaviour;
                if (b != null && !b.awoken && !b.destroyed)
                {
                    b.awoken = true;
                    Call(b, "Awake");
                }
            }
            foreach (Transform child in go.transform)
            {
                AwakeHierarchy(child.gameObject);
            }
        }

        private static bool IsRunning(MonoBehaviour b)
        {
            return !b.destroyed && b.awoken && b.enabled && b.gameObject.activeInHierarchy;
        }

        private static object Call(MonoBehaviour b, string name)
        {
            MethodInfo method = FindMethod(b.GetType(), name);
            if (method == null)
            {
                return null;
            }
            try
            {
                return method.Invoke(b, null);
            }
            catch (TargetInvocationException e)
            {
                Report(e.InnerException);
                return null;
            }
        }

        private static MethodInfo FindMethod(Type type, string name)
        {
            string key = type.FullName + "." + name;
            MethodInfo method;
            if (!methods.TryGetValue(key, out method))
            {
                for (Type t = type; method == null && t != typeof(MonoBehaviour); t = t.BaseType)
                {
                    method = t.GetMethod(name, AnyInstance, null, Type.EmptyTypes, null);
                }
                methods[key] = method;
            }
            return method;
        }

        private static void Guard(Action action)
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                Report(e);
            }
        }

        internal static void Report(Exception e)
        {
            Errors.Add(e.ToString());
            Log.WriteLine("Exception: " + e);
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            Coroutine co = new Coroutine { owner = owner };
            co.routines.Push(routine);
            coroutines.Add(co);
            Advance(co);
            co.frame = frameCount;
            return co;
        }

        internal static void StopCoroutines(MonoBehaviour owner)
        {
            foreach (Coroutine co in coroutines.Where(c => c.owner == owner))
            {
                co.finished = true;
            }
        }

        private static void Advance(Coroutine co)
        {
            co.waitingFor = null;
            co.resumeAt = 0;
            while (!co.finished)
            {
                IEnumerator top = co.routines.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception e)
                {
                    Report(e);
                    co.finished = true;
                    return;
                }
                if (!moved)
                {
                    co.routines.Pop();
                    co.finished = co.routines.Count == 0;
                    continue;
                }
                object yielded = top.Current;
                if (yielded is IEnumerator)
                {
                    co.routines.Push((IEnumerator)yielded);
                    continue;
                }
                if (yielded is WaitForSeconds)
                {
                    co.resumeAt = Time.time + ((WaitForSeconds)yielded).seconds;
                }
                co.waitingFor = yielded;
                return;
            }
        }

        private static void StepCoroutines()
        {
            foreach (Coroutine co in coroutines.ToList())
            {
                if (!co.finished && (co.owner == null || !co.owner.gameObject.activeInHierarchy))
                {
                    co.finished = true;
                }
                if (co.finished)
                {
                    coroutines.Remove(co);
                    continue;
                }
                if (co.frame == frameCount)
                {
                    continue;
                }
                object wait = co.waitingFor;
                // Any other yielded value, such as a number, never counts as ready, so that
                // coroutine stalls for good. Unity resumes it after one frame.
                bool ready = wait == null
                    || (wait is WaitForSeconds && Time.time >= co.resumeAt - 0.0001f)
                    || (wait is AsyncOperation && ((AsyncOperation)wait).isDone)
                    || (wait is Coroutine && ((Coroutine)wait).finished);
                if (ready)
                {
                    Advance(co);
                }
            }
        }

        /// <summary>
        /// Destruction takes effect at once, even in the middle of a frame. Unity's Object.Destroy
        /// puts off the actual destruction until after the current Update loop.
        /// </summary>
        internal static void Destroy(Object obj)
        {
            if ((object)obj == null)
            {
                return;
            }
            GameObject go = obj as GameObject;
            Component component = obj as Component;
            if (go != null)
            {
                if (go.transform.parent != null)
                {
                    go.transform.parent.children.Remove(go.transform);
                }
                MarkDestroyed(go);
            }
            else if (component != null)
            {
                component.destroyed = true;
                component.owner.components.Remove(component);
            }
            else
            {
                obj.destroyed = true;
            }
        }

        /// <summary>
        /// No OnDisable or OnDestroy runs here on the destroyed scripts. Unity calls OnDestroy on
        /// each script of the object that had been active.
        /// </summary>
        private static void MarkDestroyed(GameObject go)
        {
            go.destroyed = true;
            objects.Remove(go);
            foreach (Component c in go.components)
            {
                c.destroyed = true;
            }
            foreach (Transform child in go.transform.children.ToList())
            {
                MarkDestroyed(child.gameObject);
            }
        }

        /// <summary>
        /// Copies a whole hierarchy with its serialized fields; references into the copied hierarchy
        /// point at the copies. Awake runs once the copy is whole.
        /// </summary>
        internal static T Clone<T>(T original, Transform parent, bool worldPositionStays, Vector3? position) where T : Object
        {
            GameObject source = original as GameObject ?? ((Component)(Object)original).gameObject;
            bool wasBuilding = building;
            building = true;
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            GameObject root;
            try
            {
                root = CloneObject(source, map);
                root.name = source.name + "(Clone)";
                foreach (KeyValuePair<Object, Object> pair in map.ToList())
                {
                    if (pair.Key is Component && !(pair.Key is Transform))
                    {
                        CopyFields(pair.Key, pair.Value, map);
                    }
                }
                if (parent != null)
                {
                    root.transform.SetParent(parent, worldPositionStays);
                }
                if (position.HasValue)
                {
                    root.transform.position = position.Value;
                }
            }
            finally
            {
                building = wasBuilding;
            }
            AwakeHierarchy(root);
            return original is GameObject ? (T)(Object)root : (T)map[original];
        }

        private static GameObject CloneObject(GameObject source, Dictionary<Object, Object> map)
        {
            GameObject go = new GameObject(source.name);
            go.tag = source.tag;
            go.SetActiveQuietly(source.activeSelf);
            RectTransform from = (RectTransform)source.transform;
            RectTransform to = (RectTransform)go.transform;
            to.localPosition = from.localPosition;
            to.localScale = from.localScale;
            to.rotation = from.rotation;
            to.anchoredPosition = from.anchoredPosition;
            to.sizeDelta = from.sizeDelta;
            map[source] = go;
            map[from] = to;
            foreach (Component c in source.components.Where(c => !(c is Transform) && !c.destroyed))
            {
                Component copy = (Component)Activator.CreateInstance(c.GetType(), true);
                go.Attach(copy);
                map[c] = copy;
            }
            foreach (Transform child in source.transform.children)
            {
                CloneObject(child.gameObject, map).transform.SetParent(go.transform, false);
            }
            return go;
        }

        private static void CopyFields(Object from, Object to, Dictionary<Object, Object> map)
        {
            for (Type t = from.GetType(); t != typeof(Component) && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(AnyInstance))
                {
                    bool serialized = (f.IsPublic && !f.IsNotSerialized) || f.IsDefined(typeof(SerializeField), false);
                    if (!serialized || f.IsInitOnly)
                    {
                        continue;
                    }
                    object value;
                    if (TryRemap(f.GetValue(from), f.FieldType, map, out value))
                    {
                        f.SetValue(to, value);
                    }
                }
            }
        }

        private static bool TryRemap(object value, Type type, Dictionary<Object, Object> map, out object result)
        {
            result = value;
            if (value == null || type.IsValueType || value is string)
            {
                return true;
            }
            if (value is Object)
            {
                Object mapped;
                result = map.TryGetValue((Object)value, out mapped) ? mapped : value;
                return true;
            }
            Type element = type.IsArray ? type.GetElementType()
                : type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>) ? type.GetGenericArguments()[0] : null;
            // A field of any other reference type is not copied and keeps what the clone's
            // constructor gave it. That includes a [Serializable] class or a list or array of such
            // classes. Unity's Instantiate copies serializable classes by value.
            if (element == null || !(element.IsValueType || element == typeof(string) || typeof(Object).IsAssignableFrom(element)))
            {
                return false;
            }
            IList source = (IList)value;
            IList copy = type.IsArray ? (IList)Array.CreateInstance(element, source.Count) : (IList)Activator.CreateInstance(type);
            for (int i = 0; i < source.Count; i++)
            {
                object item;
                TryRemap(source[i], element, map, out item);
                if (type.IsArray)
                {
                    copy[i] = item;
                }
                else
                {
                    copy.Add(item);
                }
            }
            result = copy;
            return true;
        }
    }
}
