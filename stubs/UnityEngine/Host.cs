// Stand-in for the Unity engine: the frame loop, messages, Instantiate and Destroy, coroutines and
// scenes, plus the few members by which a host program (the example, the tests) plays the engine's
// part: registering scene builders, building prefab assets, setting serialized fields, running
// frames. Not the engine's own code.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static partial class Host
    {
        const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        static readonly List<GameObject> s_live = new List<GameObject>();
        static readonly Dictionary<string, Action> s_scenes = new Dictionary<string, Action>();
        internal static readonly List<string> s_loaded = new List<string>();
        internal static readonly List<(string name, LoadSceneMode mode)> s_loads = new List<(string, LoadSceneMode)>();
        internal static string s_active;
        static readonly List<(Object obj, float time)> s_destroys = new List<(Object, float)>();
        static readonly List<(MonoBehaviour owner, IEnumerator routine, float time)> s_routines = new List<(MonoBehaviour, IEnumerator, float)>();
        static readonly Dictionary<(Type, string), MethodInfo> s_methods = new Dictionary<(Type, string), MethodInfo>();
        static List<MonoBehaviour> s_waking;
        static bool s_makingAsset;

        /// <summary>Every live GameObject, children included, in the order they were made.</summary>
        public static IReadOnlyList<GameObject> Objects => s_live;

        public static void RegisterScene(string name, Action build) => s_scenes[name] = build;

        /// <summary>Builds a prefab: its objects stay out of the scene and get no messages until cloned.</summary>
        public static T Asset<T>(Func<T> build)
        {
            s_makingAsset = true;
            try { return build(); }
            finally { s_makingAsset = false; }
        }

        /// <summary>Sets a serialized field by name, as a scene file would.</summary>
        public static void Set(object target, string field, object value)
        {
            for (var type = target.GetType(); type != null; type = type.BaseType)
            {
                var info = type.GetField(field, Fields);
                if (info != null)
                {
                    info.SetValue(target, value);
                    return;
                }
            }
            throw new MissingFieldException(target.GetType().Name, field);
        }

        /// <summary>One frame, in the engine's order.</summary>
        public static void Frame()
        {
            // Time advances by a fixed 0.02 seconds per frame, so Time.time is the frame count
            // times 0.02, and 50 frames always read as one second. In Unity it follows the real
            // clock.
            Time.s_frame++;
            // FixedUpdate runs exactly once before each Update here, whereas Unity may run it zero
            // or several times per frame, depending on elapsed time.
            Each("FixedUpdate");
            Simulate();
            Each("Update");
            foreach (var r in s_routines.ToList())
                if (r.time <= Time.time + 1e-4f)
                {
                    s_routines.Remove(r);
                    if (r.owner)
                        Resume(r.owner, r.routine);
                }
            // Every awake behaviour gets OnWillRenderObject once per live camera, whether or not
            // it has a renderer or is in view. Unity sends it only to objects with a visible
            // renderer.
            foreach (var camera in Live<Camera>().ToList())
            {
                Camera.current = camera;
                Each("OnWillRenderObject");
            }
            foreach (var d in s_destroys.ToList())
                if (d.time <= Time.time + 1e-4f)
                {
                    s_destroys.Remove(d);
                    Kill(d.obj);
                }
            while (s_loads.Count > 0)
            {
                var load = s_loads[0];
                s_loads.RemoveAt(0);
                Load(load.name, load.mode);
            }
            Input.s_wasHeld = Input.mouseHeld;
        }

        /// <summary>Clears all state, for tests: scene objects are destroyed, persistent ones dropped.</summary>
        public static void Reset()
        {
            KillScenes();
            foreach (var g in s_live)
            {
                g.dead = true;
                g.components.ForEach(c => c.dead = true);
            }
            s_live.Clear();
            s_scenes.Clear();
            s_loaded.Clear();
            s_loads.Clear();
            s_destroys.Clear();
            s_routines.Clear();
            s_active = null;
            Time.s_frame = 0;
            PlayerPrefs.s_values.Clear();
            Input.Clear();
            Application.isEditor = true;
            Application.platform = RuntimePlatform.WindowsEditor;
            Random.s_random = new System.Random(0);
        }

        internal static IEnumerable<T> Live<T>() =>
            s_live.ToList().SelectMany(g => g.components.ToList()).OfType<T>().Where(c => (c as Object));

        internal static void Register(GameObject g)
        {
            if (!s_makingAsset)
                s_live.Add(g);
        }

        internal static void Wake(MonoBehaviour behaviour)
        {
            if (s_waking != null)
                s_waking.Add(behaviour);
            else if (s_live.Contains(behaviour.gameObject))
            {
                behaviour.awake = true;
                Send(behaviour, "Awake");
            }
        }

        static void Each(string message)
        {
            foreach (var behaviour in Live<MonoBehaviour>())
            {
                if (!behaviour.awake || !behaviour)
                    continue;
                if (!behaviour.started)
                {
                    behaviour.started = true;
                    Send(behaviour, "Start");
                }
                Send(behaviour, message);
            }
        }

        /// <summary>Calls a script's method by name, private or not; a missing one is no error.</summary>
        internal static void Send(object target, string name, params object[] args)
        {
            var key = (target.GetType(), name);
            if (!s_methods.TryGetValue(key, out var method))
            {
                for (var type = target.GetType(); method == null && type != null; type = type.BaseType)
                    method = type.GetMethod(name, Fields);
                s_methods[key] = method;
            }
            try
            {
                method?.Invoke(target, method.GetParameters().Length == 0 ? null : args);
            }
            catch (TargetInvocationException e)
            {
                // The engine logs a script's exception and carries on with the frame.
                Console.Error.WriteLine("error: " + e.InnerException);
            }
        }

        internal static void Resume(MonoBehaviour owner, IEnumerator routine)
        {
            // Only a yielded WaitForSeconds delays the next step. Anything else, including a
            // nested IEnumerator, counts as no delay in this stub, whereas Unity runs a yielded
            // IEnumerator as a nested coroutine and waits for it.
            if (routine.MoveNext())
                s_routines.Add((owner, routine, Time.time + ((routine.Current as WaitForSeconds)?.seconds ?? 0)));
        }

        internal static void Destroy(Object obj, float delay)
        {
            if (obj)
                s_destroys.Add((obj, Time.time + delay));
        }

        static void Kill(Object obj)
        {
            if (!obj)
                return;
            if (obj is GameObject g)
            {
                foreach (var child in g.transform.children.ToList())
                    Kill(child.gameObject);
                foreach (var component in g.components.ToList())
                    Kill(component);
                g.transform._parent?.children.Remove(g.transform);
                s_live.Remove(g);
            }
            else if (obj is Component c)
            {
                if (c is MonoBehaviour b && b.awake)
                    Send(b, "OnDestroy");
                c.gameObject.components.Remove(c);
            }
            obj.dead = true;
        }

        // Destroys every root but those kept across loads, with their children.
        static void KillScenes()
        {
            foreach (var g in s_live.Where(g => g.transform._parent == null && !g.keep).ToList())
                Kill(g);
        }

        static void Load(string name, LoadSceneMode mode)
        {
            if (mode == LoadSceneMode.Single)
            {
                KillScenes();
                s_loaded.Clear();
                s_active = name;
            }
            s_loaded.Add(name);
            s_waking = new List<MonoBehaviour>();
            try { s_scenes[name](); }
            finally
            {
                var waking = s_waking;
                s_waking = null;
                foreach (var behaviour in waking)
                    Wake(behaviour);
            }
        }

        static IEnumerable<GameObject> Tree(GameObject g) =>
            new[] { g }.Concat(g.transform.children.SelectMany(child => Tree(child.gameObject)));

        /// <summary>
        /// Clones a GameObject with its children and components, copies the serialized fields with
        /// references into the clone remapped, makes the clone live and wakes it.
        /// </summary>
        internal static T Clone<T>(T original, Transform parent, bool worldPositionStays, Vector3? position, Quaternion rotation) where T : Object
        {
            var root = original as GameObject ?? ((Component)(Object)original).gameObject;
            var map = new Dictionary<object, object>();
            var wasMakingAsset = s_makingAsset;
            s_makingAsset = false;
            var copy = CloneTree(root, map);
            s_makingAsset = wasMakingAsset;
            copy.name = root.name + "(Clone)";
            foreach (var pair in map.Where(p => p.Key is Component))
                CopyFields(pair.Key, pair.Value, map);
            if (parent != null)
                copy.transform.SetParent(parent, worldPositionStays);
            if (position.HasValue)
            {
                copy.transform.position = position.Value;
                copy.transform.rotation = rotation;
            }
            foreach (var behaviour in Tree(copy).SelectMany(g => g.components).OfType<MonoBehaviour>().ToList())
                Wake(behaviour);
            return (T)map[original];
        }

        static GameObject CloneTree(GameObject original, Dictionary<object, object> map)
        {
            var copy = new GameObject(original.name);
            map[original] = copy;
            map[original.transform] = copy.transform;
            foreach (var component in original.components.Where(c => !(c is Transform)))
                map[component] = copy.Attach((Component)Activator.CreateInstance(component.GetType(), true));
            foreach (var child in original.transform.children)
            {
                var childCopy = CloneTree(child.gameObject, map);
                childCopy.transform._parent = copy.transform;
                copy.transform.children.Add(childCopy.transform);
            }
            return copy;
        }

        static void CopyFields(object from, object to, Dictionary<object, object> map)
        {
            for (var type = from.GetType(); type != typeof(Object) && type != null; type = type.BaseType)
                foreach (var field in type.GetFields(Fields))
                    if (!field.IsInitOnly && (field.IsPublic || field.IsDefined(typeof(SerializeField))))
                        field.SetValue(to, Copy(field.GetValue(from), map));
        }

        static object Copy(object value, Dictionary<object, object> map)
        {
            switch (value)
            {
                case null:
                    return null;
                case Object obj:
                    return map.TryGetValue(obj, out var mapped) ? mapped : obj;
                case UnityEventBase e:
                    var copy = (UnityEventBase)Activator.CreateInstance(e.GetType());
                    foreach (var (target, method) in e.calls)
                        copy.calls.Add(((Object)Copy(target, map), method));
                    return copy;
                case Array array:
                    var items = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                    for (int i = 0; i < array.Length; i++)
                        items.SetValue(Copy(array.GetValue(i), map), i);
                    return items;
            }
            var t = value.GetType();
            if (t.IsValueType || value is string || !t.IsDefined(typeof(SerializableAttribute), false))
                return value;
            var instance = RuntimeHelpers.GetUninitializedObject(t);
            CopyFields(value, instance, map);
            return instance;
        }
    }

    public static class Time
    {
        internal const float step = 0.02f;
        internal static int s_frame;

        public static float time => s_frame * step;
    }

    public enum RuntimePlatform
    {
        WindowsEditor,
        WindowsPlayer,
        OSXPlayer,
        LinuxPlayer,
        WebGLPlayer,
        Android,
    }

    /// <summary>What the host says the device is: a desktop editor with a mouse, or a touch device.</summary>
    public static class Application
    {
        public static bool isEditor = true;
        public static RuntimePlatform platform = RuntimePlatform.WindowsEditor;
    }

    /// <summary>Values are kept for the run.</summary>
    public static class PlayerPrefs
    {
        internal static readonly Dictionary<string, int> s_values = new Dictionary<string, int>();

        public static int GetInt(string key, int defaultValue = 0) => s_values.TryGetValue(key, out var v) ? v : defaultValue;
        public static void SetInt(string key, int value) => s_values[key] = value;
    }

    public enum TouchPhase
    {
        Began,
        Moved,
        Stationary,
        Ended,
        Canceled,
    }

    public struct Touch
    {
        public int fingerId;
        public Vector2 position;
        public TouchPhase phase;
    }

    /// <summary>The host feeds the pointer, the touches and the axes; button down and up last one frame.</summary>
    public static class Input
    {
        public static bool mouseHeld;
        internal static bool s_wasHeld;
        public static Vector3 mousePosition;
        public static Touch[] touches = new Touch[0];
        public static readonly Dictionary<string, float> axes = new Dictionary<string, float>();

        /// <summary>
        /// An axis the host did not set reads 0 here; Unity throws ArgumentException for an axis
        /// name that is not configured.
        /// </summary>
        public static float GetAxis(string axisName) => axes.TryGetValue(axisName, out var v) ? v : 0;
        /// <summary>
        /// The button number is ignored, and all three queries read the one held flag, unlike
        /// Unity, which tracks each mouse button separately. Down and up come from comparing that
        /// flag with the value saved at the end of the previous Frame.
        /// </summary>
        public static bool GetMouseButtonDown(int button) => mouseHeld && !s_wasHeld;
        public static bool GetMouseButton(int button) => mouseHeld;
        public static bool GetMouseButtonUp(int button) => !mouseHeld && s_wasHeld;

        internal static void Clear()
        {
            mouseHeld = s_wasHeld = false;
            touches = new Touch[0];
            axes.Clear();
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single,
        Additive,
    }

    public struct Scene
    {
        public string name { get; internal set; }

        public static bool operator ==(Scene a, Scene b) => a.name == b.name;
        public static bool operator !=(Scene a, Scene b) => !(a == b);
    }

    /// <summary>Scenes are built by the builders the host registers; a load takes effect at the end of the frame.</summary>
    public static class SceneManager
    {
        public static void LoadScene(string sceneName, LoadSceneMode mode) => Host.s_loads.Add((sceneName, mode));
        public static Scene GetActiveScene() => new Scene { name = Host.s_active };
        public static Scene GetSceneByName(string name) => Host.s_loaded.Contains(name) ? new Scene { name = name } : default;
    }
}
