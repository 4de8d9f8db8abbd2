// Stand-in for the Unity engine (UnityEngine): the host's handle on it (frames, input, scenes, prefabs) and its life cycle.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.UI;

namespace UnityEngine
{
    /// <summary>Stand-in only: what the Unity player does around the scripts. Nothing in the game calls it.</summary>
    public static class Host
    {
        public static float FrameTime = 0.02f;
        public static bool Echo;
        public static readonly List<string> Printed = new List<string>();
        public static bool QuitRequested;

        internal static int screenWidth = 1920, screenHeight = 1080, frame;
        internal static double time;
        internal static float deltaTime;
        internal static string pendingScene;
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<(MonoBehaviour owner, string method, double due)> invokes = new List<(MonoBehaviour, string, double)>();
        internal static readonly List<Object> pendingDestroy = new List<Object>();
        internal static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
        internal static readonly Dictionary<string, Object> placeholders = new Dictionary<string, Object>();
        internal static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> keysPressed = new HashSet<KeyCode>();
        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();
        const double Epsilon = 1e-5;

        /// <summary>Live root objects of the scene, kept ones included, in creation order.</summary>
        public static IEnumerable<GameObject> Roots => objects.Where(go => !go.destroyed && go.transform.parentT is null && go.InScene).ToList();

        public static void Print(string line)
        {
            Printed.Add(line);
            if (Echo)
                Console.WriteLine(line);
        }

        public static void SetScreen(int width, int height)
        {
            screenWidth = width;
            screenHeight = height;
        }

        /// <summary>Makes the tree an asset: no life cycle, not in the scene. A tree built active
        /// before this call has already had its Awake/OnEnable, so build it inactive or register first.</summary>
        public static void RegisterPrefab(string path, GameObject prefab)
        {
            prefab.asset = true;
            prefabs[path] = prefab;
        }

        public static void RegisterScene(string name, Action build) => scenes[name] = build;

        /// <summary>Destroys every scene object not kept by DontDestroyOnLoad, then builds the scene.</summary>
        public static void LoadScene(string name)
        {
            foreach (GameObject go in objects.ToArray())
                if (!go.destroyed && go.transform.parentT is null && go.InScene && !go.keep)
                    DestroyNow(go);
            if (scenes.TryGetValue(name, out Action build))
                build();
            else
                Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings");
        }

        public static void PressKey(KeyCode key) => keysPressed.Add(key);

        /// <summary>A persistent onClick listener as the Inspector stores it.</summary>
        public static void Wire(Button button, Object target, string method) => button.onClick.persistent.Add((target, method));

        public static bool Click(Button button)
        {
            if (button == null || !button.gameObject.activeInHierarchy || !button.gameObject.InScene || !button.interactable)
                return false;
            try
            {
                button.onClick.Invoke();
            }
            catch (Exception e)
            {
                Report(e);
            }
            return true;
        }

        /// <summary>Calls the method (by name and argument count) on every active MonoBehaviour of the scene.</summary>
        public static void Send(string method, params object[] args)
        {
            foreach (MonoBehaviour b in behaviours.ToArray())
            {
                MethodInfo m = Live(b) ? FindMethod(b.GetType(), method, args.Length) : null;
                if (m != null)
                    Call(b, m, args);
            }
        }

        public static void RunSeconds(float seconds)
        {
            int frames = (int)Math.Ceiling(seconds / FrameTime - 1e-4);
            for (int i = 0; i < frames; i++)
                Frame();
        }

        public static void Frame()
        {
            if (pendingScene != null)
            {
                string scene = pendingScene;
                pendingScene = null;
                LoadScene(scene);
            }
            frame++;
            // Time moves by the fixed FrameTime scaled by Time.timeScale, where Unity uses the
            // measured frame time. With the default 0.02 and timeScale 0, as the win panel sets
            // it, deltaTime and the time step are 0. WaitForSeconds, Invoke due times and Animator
            // states then stop until the scale changes.
            deltaTime = FrameTime * Time.timeScale;
            time += deltaTime;
            keysDown.Clear();
            keysDown.UnionWith(keysPressed);
            keysPressed.Clear();
            foreach (MonoBehaviour b in behaviours.ToArray())
            {
                if (!b.started && b.awoken && Live(b))
                {
                    b.started = true;
                    if (Call(b, "Start") is IEnumerator routine)
                        b.StartCoroutine(routine);
                }
            }
            Each("Update");
            // Repeated so that a coroutine waiting for one that ends in this frame resumes in it too.
            HashSet<Coroutine> stepped = new HashSet<Coroutine>();
            for (bool again = true; again;)
            {
                again = false;
                foreach (Coroutine co in coroutines.ToArray())
                {
                    if (!co.done && !Live(co.owner))
                        co.done = true;
                    if (!co.done && frame >= co.resumeFrame && time + Epsilon >= co.resumeTime && (co.waitFor is null || co.waitFor.done) && stepped.Add(co))
                    {
                        Step(co);
                        again |= co.done;
                    }
                }
            }
            coroutines.RemoveAll(co => co.done);
            foreach (var invoke in invokes.ToArray())
            {
                if (time + Epsilon >= invoke.due && invokes.Remove(invoke))
                {
                    MethodInfo m = FindMethod(invoke.owner.GetType(), invoke.method, 0);
                    if (m != null)
                        Call(invoke.owner, m, null);
                    else
                        Debug.LogError("Trying to Invoke method: " + invoke.owner.GetType().Name + "." + invoke.method + " couldn't be called.");
                }
            }
            foreach (GameObject go in objects.ToArray())
                if (!go.destroyed && go.activeInHierarchy && go.InScene && go.GetComponent<Animator>() is Animator animator)
                    animator.Advance(deltaTime);
            Each("LateUpdate");
            while (pendingDestroy.Count > 0)
            {
                Object[] batch = pendingDestroy.ToArray();
                pendingDestroy.Clear();
                foreach (Object o in batch)
                    DestroyNow(o);
            }
            keysDown.Clear();
        }

        /// <summary>A clean world: every object destroyed, registries, time, input and output cleared.</summary>
        public static void Reset()
        {
            pendingScene = null;
            foreach (GameObject go in objects.ToArray())
                if (!go.destroyed && go.transform.parentT is null && go.InScene)
                    DestroyNow(go);
            // Objects made by an OnDisable/OnDestroy above are dropped too.
            foreach (GameObject go in objects.Where(g => g.InScene))
                go.components.Cast<Object>().Append(go).ToList().ForEach(o => o.destroyed = true);
            objects.Clear();
            behaviours.Clear();
            coroutines.Clear();
            invokes.Clear();
            pendingDestroy.Clear();
            prefabs.Clear();
            scenes.Clear();
            placeholders.Clear();
            keysDown.Clear();
            keysPressed.Clear();
            Time.timeScale = 1f;
            FrameTime = 0.02f;
            frame = 0;
            time = 0;
            deltaTime = 0f;
            screenWidth = 1920;
            screenHeight = 1080;
            Printed.Clear();
            QuitRequested = false;
        }

        static bool Live(Component c) => !c.destroyed && c.go.activeInHierarchy && c.go.InScene;

        static void Each(string method)
        {
            foreach (MonoBehaviour b in behaviours.ToArray())
                if (b.started && Live(b))
                    Call(b, method);
        }

        /// <summary>Awake once, then OnEnable if the object is (still) active.</summary>
        internal static void Wake(MonoBehaviour mb)
        {
            if (!mb.awoken)
            {
                mb.awoken = true;
                Call(mb, "Awake");
            }
            if (!mb.enabledCalled && !mb.destroyed && mb.go.activeInHierarchy)
            {
                mb.enabledCalled = true;
                Call(mb, "OnEnable");
            }
        }

        internal static void ActiveChanged(GameObject go, bool was)
        {
            if (go.destroyed || !go.InScene)
                return;
            bool now = go.activeInHierarchy;
            if (now && !was)
                Activate(go);
            else if (was && !now)
                Deactivate(go);
        }

        static void Activate(GameObject go)
        {
            foreach (Component c in go.components.ToArray())
                if (c is MonoBehaviour mb && !mb.destroyed && go.activeInHierarchy)
                    Wake(mb);
            foreach (Transform child in go.transform.children.ToArray())
                if (child.gameObject.activeSelf && go.activeInHierarchy)
                    Activate(child.gameObject);
        }

        /// <summary>Walks the whole tree: an OnDisable may deactivate children before they are reached.</summary>
        static void Deactivate(GameObject go)
        {
            foreach (Component c in go.components.ToArray())
            {
                if (c is MonoBehaviour mb)
                    Disable(mb);
                else if (c is Animator animator)
                    animator.ResetState();
            }
            foreach (Transform child in go.transform.children.ToArray())
                Deactivate(child.gameObject);
        }

        /// <summary>Its coroutines stop, then OnDisable if OnEnable ran.</summary>
        static void Disable(MonoBehaviour mb)
        {
            coroutines.ForEach(co => co.done |= ReferenceEquals(co.owner, mb));
            if (mb.enabledCalled)
            {
                mb.enabledCalled = false;
                Call(mb, "OnDisable");
            }
        }

        internal static void DestroyNow(Object o)
        {
            if (o is null || o.destroyed)
                return;
            if (o is GameObject go)
            {
                GameObject[] tree = go.Tree(true).ToArray();
                foreach (Component c in tree.SelectMany(g => g.components).ToArray())
                    DestroyComponent(c);
                foreach (GameObject g in tree)
                    g.destroyed = true;
                go.transform.parentT?.children.Remove(go.transform);
                objects.RemoveAll(g => g.destroyed);
            }
            else if (o is Component c)
            {
                // Destroying a Transform does nothing here and prints nothing. Unity refuses it
                // and logs an error that says to destroy the GameObject instead.
                if (c is not Transform)
                {
                    DestroyComponent(c);
                    c.go.components.Remove(c);
                }
            }
            else
                o.destroyed = true;
        }

        static void DestroyComponent(Component c)
        {
            if (c is MonoBehaviour mb)
            {
                Disable(mb);
                invokes.RemoveAll(i => ReferenceEquals(i.owner, mb));
                if (mb.awoken)
                    Call(mb, "OnDestroy");
                behaviours.Remove(mb);
            }
            c.destroyed = true;
        }

        /// <summary>Instantiate: the whole tree is copied first, then Awake/OnEnable run for the active copies.</summary>
        internal static Object Copy(Object original, Transform parent)
        {
            GameObject source = original as GameObject ?? ((Component)original).gameObject;
            Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            List<(Component from, Component to)> pairs = new List<(Component, Component)>();
            GameObject root = CopyTree(source, parent, map, pairs);
            root.name = source.name + "(Clone)";
            foreach (var (from, to) in pairs)
                to.CopyFrom(from, map);
            if (root.activeInHierarchy && root.InScene)
                Activate(root);
            return map[original];
        }

        static GameObject CopyTree(GameObject source, Transform parent, Dictionary<Object, Object> map, List<(Component, Component)> pairs)
        {
            GameObject copy = new GameObject(source.name) { active = source.active };
            if (parent is not null)
            {
                copy.transform.parentT = parent;
                parent.children.Add(copy.transform);
            }
            map[source] = copy;
            foreach (Component c in source.components)
            {
                Component to = copy.transform;
                if (c is not Transform)
                {
                    to = (Component)Activator.CreateInstance(c.GetType(), true);
                    copy.Attach(to);
                }
                map[c] = to;
                pairs.Add((c, to));
            }
            foreach (Transform child in source.transform.children)
                CopyTree(child.gameObject, copy.transform, map, pairs);
            return copy;
        }

        /// <summary>Runs a coroutine to its next yield (nested IEnumerators run inside it).</summary>
        internal static void Step(Coroutine co)
        {
            while (!co.done)
            {
                IEnumerator routine = co.stack.Peek();
                bool more = false;
                try
                {
                    more = routine.MoveNext();
                }
                catch (Exception e)
                {
                    Report(e);
                    co.done = true;
                }
                if (co.done)
                    return;
                if (!more)
                {
                    co.stack.Pop();
                    co.done = co.stack.Count == 0;
                    continue;
                }
                object yielded = routine.Current;
                if (yielded is IEnumerator nested)
                {
                    co.stack.Push(nested);
                    continue;
                }
                // null, WWW and the rest: the next frame; WaitForSeconds: also that much scaled time.
                co.resumeFrame = frame + 1;
                co.resumeTime = yielded is WaitForSeconds wait ? time + wait.seconds : 0;
                co.waitFor = yielded as Coroutine;
                return;
            }
        }

        internal static MethodInfo FindMethod(Type type, string name, int argCount)
        {
            if (!methods.TryGetValue((type, name, argCount), out MethodInfo found))
            {
                const BindingFlags flags = BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
                for (Type t = type; t != null && found == null; t = t.BaseType)
                    found = t.GetMethods(flags).FirstOrDefault(m => m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length == argCount);
                methods[(type, name, argCount)] = found;
            }
            return found;
        }

        static object Call(object target, string method)
        {
            MethodInfo m = FindMethod(target.GetType(), method, 0);
            return m == null ? null : Call(target, m, null);
        }

        /// <summary>An exception is printed as Unity's console shows it, and the frame goes on.</summary>
        internal static object Call(object target, MethodInfo method, object[] args)
        {
            try
            {
                return method.Invoke(target, args);
            }
            catch (Exception e)
            {
                Report(e);
                return null;
            }
        }

        static void Report(Exception e)
        {
            if (e is TargetInvocationException wrapped && wrapped.InnerException != null)
                e = wrapped.InnerException;
            Print(e.GetType().Name + ": " + e.Message + Environment.NewLine + e.StackTrace);
        }
    }
}
