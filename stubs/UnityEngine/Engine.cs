// Stand-in for the Unity player loop. Not a Unity API: the host and the tests drive it. It keeps the
// live objects, calls the lifecycle messages by name (private ones too) like Unity, runs coroutines,
// copies prefabs on Instantiate, destroys at frame end, loads the host's numbered scenes and steps
// the 2D physics with a fixed step.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Engine
    {
        public const float FrameTime = 0.02f;

        static readonly List<GameObject> s_objects = new List<GameObject>();
        static readonly List<Coroutine> s_coroutines = new List<Coroutine>();
        static readonly List<Object> s_toDestroy = new List<Object>();
        static readonly List<(float time, Component owner, Action action)> s_timers = new List<(float, Component, Action)>();
        static readonly Dictionary<int, (string name, Action build)> s_scenes = new Dictionary<int, (string, Action)>();
        static readonly List<AsyncOperation> s_loads = new List<AsyncOperation>();
        static readonly List<int> s_loadedScenes = new List<int>();
        static readonly Dictionary<(Type, string), MethodInfo> s_methods = new Dictionary<(Type, string), MethodInfo>();
        static int s_suspend;
        static int s_prefabDepth;
        static int s_buildingScene = -1;
        static int s_frame;

        /// <summary>URLs passed to Application.OpenURL, in order.</summary>
        public static readonly List<string> OpenedUrls = new List<string>();

        /// <summary>Exceptions thrown by game code that the loop logged and went past, as Unity does.</summary>
        public static readonly List<Exception> Exceptions = new List<Exception>();

        public static IEnumerable<GameObject> Objects { get { return s_objects.ToArray(); } }

        public static int FrameCount { get { return s_frame; } }

        /// <summary>
        /// Ends every object as quitting does (OnDisable, OnDestroy), forgets the scenes, timers
        /// and saved state held in memory, and points the persistent data folder at a_dataPath
        /// (null keeps the setting's folder).
        /// </summary>
        public static void Reset(string a_dataPath = null)
        {
            foreach (GameObject t_object in s_objects.ToArray())
            {
                if (t_object.transform.m_parent == null)
                {
                    DestroyNow(t_object);
                }
            }
            s_objects.Clear();
            s_coroutines.Clear();
            s_toDestroy.Clear();
            s_timers.Clear();
            s_scenes.Clear();
            s_loads.Clear();
            s_loadedScenes.Clear();
            OpenedUrls.Clear();
            Exceptions.Clear();
            s_suspend = 0;
            s_prefabDepth = 0;
            s_buildingScene = -1;
            s_frame = 0;
            Time.Reset();
            Input.Reset();
            Physics2D.Reset();
            Application.SetDataPath(a_dataPath);
            PlayerPrefs.Reset();
            Resources.Reset();
            Random.InitState(Environment.TickCount);
        }

        /// <summary>Registers the builder of a numbered scene, as the build settings list them.</summary>
        public static void AddScene(int a_buildIndex, string a_name, Action a_build)
        {
            s_scenes[a_buildIndex] = (a_name, a_build);
        }

        /// <summary>Loads scene 0, as the player does on launch.</summary>
        public static void Start()
        {
            ActivateScene(0, LoadSceneMode.Single);
        }

        /// <summary>
        /// Builds a prefab: the objects made inside a_build belong to it and get no lifecycle calls.
        /// </summary>
        public static GameObject Prefab(string a_name, Action<GameObject> a_build = null)
        {
            s_prefabDepth++;
            try
            {
                var t_root = new GameObject(a_name);
                if (a_build != null)
                {
                    a_build(t_root);
                }
                return t_root;
            }
            finally
            {
                s_prefabDepth--;
            }
        }

        /// <summary>Runs frames for a_seconds of game time.</summary>
        public static void Run(float a_seconds)
        {
            int t_frames = Mathf.Max(1, Mathf.RoundToInt(a_seconds / FrameTime));
            for (int t_i = 0; t_i < t_frames; t_i++)
            {
                Step();
            }
        }

        /// <summary>One frame: scene loads, Start, FixedUpdate and physics, Update, timers and coroutines, LateUpdate, end of frame, destroys.</summary>
        public static void Step()
        {
            s_frame++;
            // Every frame lasts exactly FrameTime of game time in this stub, so deltaTime never
            // varies, whereas in Unity it is the measured length of the previous frame.
            Time.deltaTime = FrameTime;
            ProcessLoads();
            CallStarts();
            // FixedUpdate and the physics step run exactly once per frame here, each with the same
            // 0.02 seconds as the frame itself; Unity instead runs them zero or more times per
            // frame to keep pace with its fixed timestep, apart from how long the frame took.
            CallAll("FixedUpdate");
            Physics2D.Step(FrameTime);
            CallAll("Update");
            RunTimers();
            ResumeCoroutines(false);
            CallAll("LateUpdate");
            ResumeCoroutines(true);
            ProcessDestroys();
            Time.time += FrameTime;
            // Frames take no real time here, while downloads and task continuations run on the
            // thread pool: a frame gives the pool the CPU while work is queued.
            if (System.Threading.ThreadPool.PendingWorkItemCount > 0)
            {
                System.Threading.Thread.Sleep(1);
            }
        }

        /// <summary>Runs a_action after a_delay seconds of game time while a_owner lives.</summary>
        public static void Schedule(float a_delay, Component a_owner, Action a_action)
        {
            s_timers.Add((Time.time + a_delay, a_owner, a_action));
        }

        public static IEnumerable<T> FindAll<T>()
        {
            foreach (GameObject t_object in s_objects.ToArray())
            {
                if (t_object.m_destroyed || !t_object.activeInHierarchy)
                {
                    continue;
                }
                foreach (T t_component in t_object.GetComponents<T>())
                {
                    yield return t_component;
                }
            }
        }

        #region Objects

        internal static void Register(GameObject a_object)
        {
            if (s_prefabDepth > 0)
            {
                a_object.m_isPrefab = true;
                return;
            }
            a_object.m_sceneIndex = s_buildingScene >= 0 ? s_buildingScene : (s_loadedScenes.Count > 0 ? s_loadedScenes[s_loadedScenes.Count - 1] : -1);
            s_objects.Add(a_object);
        }

        internal static Scene SceneOf(GameObject a_object)
        {
            int t_index = a_object.transform.root.gameObject.m_sceneIndex;
            return new Scene(t_index, s_scenes.TryGetValue(t_index, out var t_scene) ? t_scene.name : "");
        }

        internal static void ComponentAdded(Component a_component)
        {
            if (a_component is Behaviour t_behaviour && s_suspend == 0 && !a_component.gameObject.m_isPrefab && a_component.gameObject.activeInHierarchy)
            {
                Wake(t_behaviour);
            }
        }

        static void Wake(Behaviour a_behaviour)
        {
            if (!a_behaviour.m_awoken)
            {
                a_behaviour.m_awoken = true;
                Call(a_behaviour, "Awake");
            }
            if (a_behaviour.enabled && !a_behaviour.m_enableCalled && !a_behaviour.m_destroyed && a_behaviour.gameObject.activeInHierarchy)
            {
                a_behaviour.m_enableCalled = true;
                Call(a_behaviour, "OnEnable");
            }
        }

        static void Sleep(Behaviour a_behaviour)
        {
            if (a_behaviour.m_enableCalled)
            {
                a_behaviour.m_enableCalled = false;
                Call(a_behaviour, "OnDisable");
            }
        }

        static IEnumerable<GameObject> Subtree(GameObject a_root)
        {
            yield return a_root;
            foreach (Transform t_child in a_root.transform.m_children.ToArray())
            {
                foreach (GameObject t_object in Subtree(t_child.gameObject))
                {
                    yield return t_object;
                }
            }
        }

        static void WakeSubtree(GameObject a_root)
        {
            foreach (GameObject t_object in Subtree(a_root).ToArray())
            {
                if (!t_object.activeInHierarchy)
                {
                    continue;
                }
                foreach (Component t_component in t_object.m_components.ToArray())
                {
                    if (t_component is Behaviour t_behaviour)
                    {
                        Wake(t_behaviour);
                    }
                }
            }
        }

        static void SleepSubtree(GameObject a_root)
        {
            foreach (GameObject t_object in Subtree(a_root).ToArray())
            {
                foreach (Component t_component in t_object.m_components.ToArray())
                {
                    if (t_component is Behaviour t_behaviour)
                    {
                        Sleep(t_behaviour);
                        s_coroutines.RemoveAll(t_co => t_co.m_owner == t_behaviour);
                    }
                }
            }
        }

        internal static void ActiveChanged(GameObject a_object, bool a_wasActive)
        {
            if (a_object.m_isPrefab || s_suspend > 0)
            {
                return;
            }
            if (!a_wasActive && a_object.activeInHierarchy)
            {
                WakeSubtree(a_object);
            }
            else if (a_wasActive && !a_object.activeInHierarchy)
            {
                SleepSubtree(a_object);
            }
        }

        internal static void EnabledChanged(Behaviour a_behaviour)
        {
            if (s_suspend > 0 || a_behaviour.gameObject.m_isPrefab || !a_behaviour.m_awoken || !a_behaviour.gameObject.activeInHierarchy)
            {
                return;
            }
            if (a_behaviour.enabled)
            {
                Wake(a_behaviour);
            }
            else
            {
                Sleep(a_behaviour);
            }
        }

        internal static void DontDestroyOnLoad(Object a_object)
        {
            GameObject t_object = a_object as GameObject ?? (a_object as Component)?.gameObject;
            if (t_object != null)
            {
                t_object.transform.root.gameObject.m_dontDestroy = true;
            }
        }

        internal static void Destroy(Object a_object)
        {
            if (!ReferenceEquals(a_object, null) && !s_toDestroy.Contains(a_object))
            {
                s_toDestroy.Add(a_object);
            }
        }

        static void ProcessDestroys()
        {
            while (s_toDestroy.Count > 0)
            {
                Object[] t_batch = s_toDestroy.ToArray();
                s_toDestroy.Clear();
                foreach (Object t_object in t_batch)
                {
                    DestroyNow(t_object);
                }
            }
        }

        static void DestroyNow(Object a_object)
        {
            if (a_object.m_destroyed)
            {
                return;
            }
            if (a_object is GameObject t_gameObject)
            {
                SleepSubtree(t_gameObject);
                foreach (GameObject t_object in Subtree(t_gameObject).ToArray())
                {
                    foreach (Component t_component in t_object.m_components.ToArray())
                    {
                        if (t_component is Behaviour t_behaviour && t_behaviour.m_awoken)
                        {
                            Call(t_behaviour, "OnDestroy");
                        }
                    }
                }
                t_gameObject.transform.SetParent(null, true);
                MarkDestroyed(t_gameObject);
            }
            else if (a_object is Component t_component)
            {
                if (t_component is Behaviour t_behaviour)
                {
                    Sleep(t_behaviour);
                    s_coroutines.RemoveAll(t_co => t_co.m_owner == t_behaviour);
                    if (t_behaviour.m_awoken)
                    {
                        Call(t_behaviour, "OnDestroy");
                    }
                }
                t_component.gameObject.m_components.Remove(t_component);
                t_component.m_destroyed = true;
            }
            else
            {
                a_object.m_destroyed = true;
            }
        }

        static void MarkDestroyed(GameObject a_root)
        {
            foreach (GameObject t_object in Subtree(a_root).ToArray())
            {
                t_object.m_destroyed = true;
                foreach (Component t_component in t_object.m_components)
                {
                    t_component.m_destroyed = true;
                }
                s_objects.Remove(t_object);
            }
        }

        #endregion

        #region Messages

        static MethodInfo FindMethod(Type a_type, string a_name, int a_parameterCount)
        {
            var t_key = (a_type, a_name + a_parameterCount);
            if (!s_methods.TryGetValue(t_key, out MethodInfo t_method))
            {
                for (Type t_at = a_type; t_at != null && t_method == null; t_at = t_at.BaseType)
                {
                    t_method = t_at.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(t_m => t_m.Name == a_name && t_m.GetParameters().Length == a_parameterCount);
                }
                s_methods[t_key] = t_method;
            }
            return t_method;
        }

        /// <summary>
        /// Calls a message by name with no argument, or with a_value when the method takes one. An
        /// exception is logged and recorded, and the loop goes on.
        /// </summary>
        internal static void Call(Behaviour a_target, string a_name, object a_value = null)
        {
            MethodInfo t_method = FindMethod(a_target.GetType(), a_name, 0);
            object[] t_arguments = null;
            if (t_method == null || a_value != null)
            {
                MethodInfo t_withValue = FindMethod(a_target.GetType(), a_name, 1);
                if (t_withValue != null)
                {
                    t_method = t_withValue;
                    t_arguments = new[] { a_value };
                }
            }
            if (t_method == null)
            {
                return;
            }
            try
            {
                object t_result = t_method.Invoke(a_target, t_arguments);
                if (t_result is IEnumerator t_routine && a_target is MonoBehaviour t_mono)
                {
                    StartCoroutine(t_mono, t_routine);
                }
            }
            catch (TargetInvocationException t_exception)
            {
                Report(t_exception.InnerException);
            }
        }

        /// <summary>Logs an exception from game code and keeps it for the tests.</summary>
        public static void Report(Exception a_exception)
        {
            Exceptions.Add(a_exception);
            Debug.LogException(a_exception);
        }

        static List<Behaviour> LiveBehaviours()
        {
            var t_result = new List<Behaviour>();
            foreach (GameObject t_object in s_objects.ToArray())
            {
                if (t_object.m_destroyed || !t_object.activeInHierarchy)
                {
                    continue;
                }
                foreach (Component t_component in t_object.m_components)
                {
                    if (t_component is Behaviour t_behaviour && t_behaviour.enabled && t_behaviour.m_awoken)
                    {
                        t_result.Add(t_behaviour);
                    }
                }
            }
            return t_result;
        }

        static void CallStarts()
        {
            foreach (Behaviour t_behaviour in LiveBehaviours())
            {
                if (!t_behaviour.m_started && t_behaviour.isActiveAndEnabled)
                {
                    t_behaviour.m_started = true;
                    Call(t_behaviour, "Start");
                }
            }
        }

        static void CallAll(string a_name)
        {
            foreach (Behaviour t_behaviour in LiveBehaviours())
            {
                if (t_behaviour.m_started && t_behaviour.isActiveAndEnabled)
                {
                    Call(t_behaviour, a_name);
                }
            }
        }

        static void RunTimers()
        {
            foreach (var t_timer in s_timers.ToArray())
            {
                if (t_timer.time <= Time.time + 1e-4f)
                {
                    s_timers.Remove(t_timer);
                    if (ReferenceEquals(t_timer.owner, null) || t_timer.owner != null)
                    {
                        try
                        {
                            t_timer.action();
                        }
                        catch (Exception t_exception)
                        {
                            Report(t_exception);
                        }
                    }
                }
            }
        }

        #endregion

        #region Coroutines

        internal static Coroutine StartCoroutine(MonoBehaviour a_owner, IEnumerator a_routine)
        {
            var t_coroutine = new Coroutine(a_owner, a_routine);
            s_coroutines.Add(t_coroutine);
            Advance(t_coroutine);
            return t_coroutine;
        }

        /// <summary>
        /// Runs the coroutine until its next wait: null, false or any other value waits one frame,
        /// WaitForEndOfFrame waits for this frame's end, a nested IEnumerator runs in place, and a
        /// Coroutine, WWW or AsyncOperation is waited on until done.
        /// </summary>
        static void Advance(Coroutine a_coroutine)
        {
            a_coroutine.m_lastFrame = s_frame;
            a_coroutine.m_wait = null;
            a_coroutine.m_endOfFrame = false;
            while (a_coroutine.m_stack.Count > 0)
            {
                IEnumerator t_top = a_coroutine.m_stack.Peek();
                bool t_more;
                try
                {
                    t_more = t_top.MoveNext();
                }
                catch (Exception t_exception)
                {
                    Report(t_exception);
                    a_coroutine.m_stack.Clear();
                    break;
                }
                if (!t_more)
                {
                    a_coroutine.m_stack.Pop();
                    continue;
                }
                object t_yielded = t_top.Current;
                if (t_yielded is IEnumerator t_nested)
                {
                    a_coroutine.m_stack.Push(t_nested);
                    continue;
                }
                if (t_yielded is WaitForEndOfFrame)
                {
                    a_coroutine.m_endOfFrame = true;
                }
                else if (t_yielded is WaitForSeconds t_seconds)
                {
                    a_coroutine.m_resumeTime = Time.time + t_seconds.m_seconds;
                }
                else if (t_yielded is Coroutine || t_yielded is CustomYieldInstruction || t_yielded is AsyncOperation)
                {
                    a_coroutine.m_wait = t_yielded;
                }
                return;
            }
            a_coroutine.m_done = true;
            s_coroutines.Remove(a_coroutine);
        }

        static bool IsWaiting(object a_wait)
        {
            switch (a_wait)
            {
                case Coroutine t_coroutine: return !t_coroutine.m_done;
                case CustomYieldInstruction t_custom: return t_custom.keepWaiting;
                case AsyncOperation t_operation: return !t_operation.isDone;
                default: return false;
            }
        }

        static void ResumeCoroutines(bool a_endOfFrame)
        {
            foreach (Coroutine t_coroutine in s_coroutines.ToArray())
            {
                if (t_coroutine.m_done || !s_coroutines.Contains(t_coroutine) || t_coroutine.m_endOfFrame != a_endOfFrame)
                {
                    continue;
                }
                if (!a_endOfFrame && t_coroutine.m_lastFrame == s_frame)
                {
                    continue;
                }
                if (t_coroutine.m_owner == null || !t_coroutine.m_owner.gameObject.activeInHierarchy)
                {
                    s_coroutines.Remove(t_coroutine);
                    continue;
                }
                if (IsWaiting(t_coroutine.m_wait) || Time.time + 1e-4f < t_coroutine.m_resumeTime)
                {
                    continue;
                }
                Advance(t_coroutine);
            }
        }

        #endregion

        #region Instantiate

        /// <summary>
        /// Copies the original's GameObject with its children, components and serialized fields.
        /// References to objects inside the copied hierarchy point at the copies; others are kept.
        /// </summary>
        internal static Object Clone(Object a_original, Transform a_parent)
        {
            if (a_original is ScriptableObject)
            {
                // A ScriptableObject comes back as the very same instance here, unlike Unity's
                // Instantiate, which returns a new copy of it.
                return a_original;
            }
            GameObject t_source = a_original as GameObject ?? ((Component)a_original).gameObject;
            var t_map = new Dictionary<Object, Object>();
            s_suspend++;
            int t_scene = s_buildingScene;
            if (a_parent != null)
            {
                s_buildingScene = a_parent.root.gameObject.m_sceneIndex;
            }
            GameObject t_copy;
            try
            {
                t_copy = CopyObject(t_source, a_parent, t_map);
                foreach (var t_pair in t_map.ToArray())
                {
                    if (t_pair.Key is Component t_component && !(t_component is Transform))
                    {
                        CopyFields(t_component, (Component)t_pair.Value, t_map);
                    }
                }
            }
            finally
            {
                s_suspend--;
                s_buildingScene = t_scene;
            }
            t_copy.name = t_source.name + "(Clone)";
            if (!t_copy.m_isPrefab)
            {
                WakeSubtree(t_copy);
            }
            return t_map[a_original];
        }

        static GameObject CopyObject(GameObject a_source, Transform a_parent, Dictionary<Object, Object> a_map)
        {
            var t_copy = new GameObject(a_source.name);
            t_copy.tag = a_source.tag;
            t_copy.layer = a_source.layer;
            t_copy.m_activeSelf = a_source.m_activeSelf;
            a_map[a_source] = t_copy;
            if (a_source.transform is RectTransform)
            {
                t_copy.AddComponent<RectTransform>();
            }
            CopyFields(a_source.transform, t_copy.transform, a_map);
            t_copy.transform.localPosition = a_source.transform.localPosition;
            a_map[a_source.transform] = t_copy.transform;
            if (a_parent != null)
            {
                t_copy.transform.SetParent(a_parent, false);
            }
            foreach (Component t_component in a_source.m_components)
            {
                if (!(t_component is Transform) && !t_component.m_destroyed)
                {
                    a_map[t_component] = t_copy.AddComponent(t_component.GetType());
                }
            }
            foreach (Transform t_child in a_source.transform.m_children.ToArray())
            {
                CopyObject(t_child.gameObject, t_copy.transform, a_map);
            }
            return t_copy;
        }

        static bool IsEngineType(Type a_type)
        {
            return a_type.Assembly == typeof(Engine).Assembly;
        }

        /// <summary>
        /// The fields Unity would serialize: public or [SerializeField], not static, readonly or
        /// [NonSerialized]. Engine components copy all their own state but the lifecycle flags.
        /// </summary>
        static IEnumerable<FieldInfo> SerializedFields(Type a_type)
        {
            for (Type t_at = a_type; t_at != null && t_at != typeof(Object) && t_at != typeof(object); t_at = t_at.BaseType)
            {
                foreach (FieldInfo t_field in t_at.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (t_field.IsNotSerialized || t_field.IsInitOnly || typeof(Delegate).IsAssignableFrom(t_field.FieldType))
                    {
                        continue;
                    }
                    if (IsEngineType(t_at) || t_field.IsPublic || t_field.IsDefined(typeof(SerializeField), false))
                    {
                        yield return t_field;
                    }
                }
            }
        }

        static void CopyFields(object a_source, object a_target, Dictionary<Object, Object> a_map)
        {
            foreach (FieldInfo t_field in SerializedFields(a_source.GetType()))
            {
                t_field.SetValue(a_target, CopyValue(t_field.GetValue(a_source), a_map));
            }
        }

        static object CopyValue(object a_value, Dictionary<Object, Object> a_map)
        {
            switch (a_value)
            {
                case null:
                    return null;
                case Object t_object:
                    return a_map.TryGetValue(t_object, out Object t_copy) ? t_copy : t_object;
                case string _:
                    return a_value;
                case Array t_array:
                    var t_newArray = Array.CreateInstance(t_array.GetType().GetElementType(), t_array.Length);
                    for (int t_i = 0; t_i < t_array.Length; t_i++)
                    {
                        t_newArray.SetValue(CopyValue(t_array.GetValue(t_i), a_map), t_i);
                    }
                    return t_newArray;
                case IList t_list when a_value.GetType().IsGenericType:
                    var t_newList = (IList)Activator.CreateInstance(a_value.GetType());
                    foreach (object t_item in t_list)
                    {
                        t_newList.Add(CopyValue(t_item, a_map));
                    }
                    return t_newList;
            }
            Type t_type = a_value.GetType();
            if (t_type.IsValueType || !t_type.IsSerializable)
            {
                // An instance of a class not marked [Serializable] is shared with the original by
                // reference here, while Unity does not serialize such a field, so its clone does
                // not receive the original's object.
                return a_value;
            }
            object t_instance = Activator.CreateInstance(t_type, true);
            CopyFields(a_value, t_instance, a_map);
            return t_instance;
        }

        #endregion

        #region Scenes

        internal static AsyncOperation LoadAsync(int a_buildIndex, LoadSceneMode a_mode, bool a_immediate)
        {
            var t_operation = new AsyncOperation(a_buildIndex, a_mode, a_immediate);
            s_loads.Add(t_operation);
            return t_operation;
        }

        /// <summary>
        /// A load runs over a few frames; a held one stops at 0.9 until allowSceneActivation.
        /// LoadScene finishes on the next frame.
        /// </summary>
        static void ProcessLoads()
        {
            foreach (AsyncOperation t_operation in s_loads.ToArray())
            {
                // Progress climbs by a fixed 0.3 a frame (0.3, 0.6, then capped at 0.9 on the
                // third), not with real loading work as in Unity, and a LoadScene jumps straight
                // to 0.9 on the first frame that processes it.
                t_operation.m_progress = t_operation.m_immediate ? 0.9f : Mathf.Min(0.9f, t_operation.m_progress + 0.3f);
                if (t_operation.m_progress >= 0.9f && t_operation.allowSceneActivation)
                {
                    s_loads.Remove(t_operation);
                    ActivateScene(t_operation.m_buildIndex, t_operation.m_mode);
                    t_operation.m_progress = 1f;
                }
            }
        }

        static void ActivateScene(int a_buildIndex, LoadSceneMode a_mode)
        {
            if (!s_scenes.TryGetValue(a_buildIndex, out var t_scene))
            {
                throw new ArgumentException("Scene with build index " + a_buildIndex + " is not in the build");
            }
            if (a_mode == LoadSceneMode.Single)
            {
                foreach (GameObject t_object in s_objects.ToArray())
                {
                    if (t_object.transform.m_parent == null && !t_object.m_dontDestroy)
                    {
                        DestroyNow(t_object);
                    }
                }
                s_loadedScenes.Clear();
            }
            s_loadedScenes.Add(a_buildIndex);
            // Each load writes a log line in this stub, whereas Unity logs nothing when a scene
            // loads.
            Debug.Log("Scene loaded: " + t_scene.name);
            int t_first = s_objects.Count;
            s_suspend++;
            s_buildingScene = a_buildIndex;
            try
            {
                t_scene.build();
            }
            finally
            {
                s_suspend--;
                s_buildingScene = -1;
            }
            foreach (GameObject t_object in s_objects.Skip(t_first).ToArray())
            {
                if (t_object.transform.m_parent == null)
                {
                    WakeSubtree(t_object);
                }
            }
        }

        #endregion
    }

    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour m_owner;
        internal readonly Stack<IEnumerator> m_stack = new Stack<IEnumerator>();
        internal object m_wait;
        internal bool m_endOfFrame;
        internal bool m_done;
        internal int m_lastFrame;
        internal float m_resumeTime;

        internal Coroutine(MonoBehaviour a_owner, IEnumerator a_routine)
        {
            m_owner = a_owner;
            m_stack.Push(a_routine);
        }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float m_seconds;

        public WaitForSeconds(float a_seconds) { m_seconds = a_seconds; }
    }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }

        public object Current { get { return null; } }

        public bool MoveNext() { return keepWaiting; }

        public void Reset() { }
    }

    /// <summary>
    /// This AsyncOperation has only progress, isDone and allowSceneActivation; Unity's also offers
    /// members such as the completed event and priority.
    /// </summary>
    public class AsyncOperation : YieldInstruction
    {
        internal readonly int m_buildIndex;
        internal readonly LoadSceneMode m_mode;
        internal readonly bool m_immediate;
        internal float m_progress;

        internal AsyncOperation(int a_buildIndex, LoadSceneMode a_mode, bool a_immediate)
        {
            m_buildIndex = a_buildIndex;
            m_mode = a_mode;
            m_immediate = a_immediate;
        }

        public bool allowSceneActivation = true;

        public float progress { get { return m_progress; } }

        public bool isDone { get { return m_progress >= 1f; } }
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    /// <summary>
    /// This Scene carries only a build index and a name, while Unity's also reports things such as
    /// its path, whether it is loaded and its root objects.
    /// </summary>
    public struct Scene
    {
        public Scene(int a_buildIndex, string a_name)
        {
            buildIndex = a_buildIndex;
            name = a_name;
        }

        public int buildIndex { get; }

        public string name { get; }
    }

    public static class SceneManager
    {
        /// <summary>
        /// Scenes load only by build index in this stub; Unity's LoadScene and LoadSceneAsync also
        /// accept a scene name or path.
        /// </summary>
        public static void LoadScene(int a_buildIndex, LoadSceneMode a_mode = LoadSceneMode.Single)
        {
            Engine.LoadAsync(a_buildIndex, a_mode, true);
        }

        public static AsyncOperation LoadSceneAsync(int a_buildIndex, LoadSceneMode a_mode = LoadSceneMode.Single)
        {
            return Engine.LoadAsync(a_buildIndex, a_mode, false);
        }
    }
}
