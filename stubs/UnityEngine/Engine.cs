// Stand-in for the Unity engine's player loop: the clock, the frame (Start, Update, coroutines, Invoke,
// tweens, destroys), work queued from other threads, cloning, and the rules that stand in for the scene,
// which is not written (README, Stand-ins).
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Threading.Tasks;

namespace UnityEngine
{
    public static class Engine
    {
        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly ConcurrentQueue<Action> mainThreadWork = new ConcurrentQueue<Action>();
        static readonly List<(MonoBehaviour target, string method, float at)> invokes = new List<(MonoBehaviour, string, float)>();
        static readonly List<(Object target, float at)> destroys = new List<(Object, float)>();
        static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();
        static int mainThread;

        /// <summary>The engine's clock, in seconds, advanced only by <see cref="Step"/>.</summary>
        public static float time { get; private set; }
        public static float deltaTime { get; private set; }
        /// <summary>Run once a frame after the coroutines (LeanTween hooks in here).</summary>
        public static event Action<float> LateTick;
        public static event Action Resetting;

        public static IReadOnlyList<GameObject> AllObjects { get { return objects.ToList(); } }
        internal static void Register(GameObject go) { objects.Add(go); }
        internal static bool IsEngineType(Type type) { return type.Assembly == typeof(Engine).Assembly; }

        /// <summary>Queues work from another thread to run at the start of the next frame.</summary>
        public static void Post(Action work) { mainThreadWork.Enqueue(work); }

        /// <summary>As in Unity, the scene's objects may be used on the main thread only (the one that builds the scene).</summary>
        internal static void CheckMainThread(string member)
        {
            if (Environment.CurrentManagedThreadId != mainThread) throw new InvalidOperationException(member + " can only be called from the main thread.");
        }

        /// <summary>Drops the whole scene and restarts the clock (each test builds its own scene).</summary>
        public static void Reset()
        {
            mainThread = Environment.CurrentManagedThreadId;
            foreach (GameObject go in objects.ToList())
            {
                go.destroyed = true;
                foreach (Component c in go.components) c.destroyed = true;
            }
            objects.Clear(); invokes.Clear(); destroys.Clear();
            while (mainThreadWork.TryDequeue(out _)) { }
            Resetting?.Invoke();
            time = 0f;
            EventSystems.EventSystem.current = null;
            Input.pressedKeys.Clear();
        }

        /// <summary>Runs the frame's work on the calling thread.</summary>
        sealed class FrameScheduler : TaskScheduler
        {
            protected override void QueueTask(Task task) { Post(() => TryExecuteTask(task)); }
            protected override bool TryExecuteTaskInline(Task task, bool taskWasPreviouslyQueued) { return !taskWasPreviouslyQueued && TryExecuteTask(task); }
            protected override IEnumerable<Task> GetScheduledTasks() { return Enumerable.Empty<Task>(); }
        }
        static readonly FrameScheduler frameScheduler = new FrameScheduler();

        /// <summary>Runs work as part of the frame loop (the host's commands run so); its exception is thrown on.</summary>
        public static void Execute(Action work)
        {
            // As on Unity's main thread, tasks and continuations started by frame code go to the thread pool.
            Task task = new Task(work, TaskCreationOptions.HideScheduler);
            task.RunSynchronously(frameScheduler);
            if (task.IsFaulted) ExceptionDispatchInfo.Capture(task.Exception.InnerException).Throw();
        }

        /// <summary>One frame: queued work, Start, Update, coroutines, Invoke, tweens, then destroys.</summary>
        public static void Step(float dt) { Execute(() => Frame(dt)); }

        static void Frame(float dt)
        {
            deltaTime = dt;
            time += dt;
            while (mainThreadWork.TryDequeue(out Action work)) Guard(work);
            List<MonoBehaviour> live = objects.ToList().Where(g => !g.destroyed && g.activeInHierarchy)
                .SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList();
            foreach (MonoBehaviour mb in live)
                if (!mb.destroyed && mb.awoken && !mb.started && mb.enabled && mb.gameObject.activeInHierarchy)
                {
                    mb.started = true;
                    object result = Send(mb, "Start");
                    if (result is IEnumerator routine) mb.StartCoroutine(routine);
                }
            // Only Start and Update are sent in the frame; LateUpdate and FixedUpdate, which Unity
            // also calls on its behaviours, are never sent by this loop.
            foreach (MonoBehaviour mb in live)
                if (!mb.destroyed && mb.started && mb.enabled && mb.gameObject.activeInHierarchy) Send(mb, "Update");
            foreach (MonoBehaviour mb in live)
                foreach (Coroutine c in mb.coroutines.ToList()) Guard(c.Step);
            foreach (var call in invokes.Where(i => i.at <= time).ToList())
            {
                invokes.Remove(call);
                if (call.target != null) Send(call.target, call.method);
            }
            LateTick?.Invoke(dt);
            foreach (var d in destroys.Where(d => d.at <= time).ToList())
            {
                destroys.Remove(d);
                DestroyNow(d.target);
            }
            Input.pressedKeys.Clear();
        }

        /// <summary>Runs frames of the given length until the clock has moved on by <paramref name="seconds"/>.</summary>
        public static void Run(float seconds, float frame = 0.02f)
        {
            float end = time + seconds;
            do Step(frame); while (time < end - 0.0001f);
        }

        public static void Quit()
        {
            foreach (GameObject go in objects.ToList())
                foreach (MonoBehaviour mb in go.components.OfType<MonoBehaviour>().ToList()) Send(mb, "OnApplicationQuit");
        }

        static void Guard(Action work)
        {
            try { work(); }
            catch (Exception e) { Debug.LogError(e); }
        }

        /// <summary>Calls a message method (public or private, parameterless) if the behaviour has one.</summary>
        public static object Send(MonoBehaviour mb, string message)
        {
            Type type = mb.GetType();
            if (!messages.TryGetValue((type, message), out MethodInfo method))
            {
                for (Type t = type; method == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                    method = t.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                messages[(type, message)] = method;
            }
            if (method == null) return null;
            try { return method.Invoke(mb, null); }
            catch (TargetInvocationException e) { Debug.LogError(e.InnerException); return null; }
        }

        internal static void Invoke(MonoBehaviour mb, string method, float delay) { invokes.Add((mb, method, time + delay)); }
        internal static void CancelInvoke(MonoBehaviour mb, string method) { invokes.RemoveAll(i => ReferenceEquals(i.target, mb) && (method == null || i.method == method)); }
        internal static bool IsInvoking(MonoBehaviour mb, string method) { return invokes.Any(i => ReferenceEquals(i.target, mb) && i.method == method); }

        internal static void ComponentAdded(Component c)
        {
            if (!(c is MonoBehaviour mb)) return;
            if (!IsEngineType(mb.GetType())) FillSerializedFields(mb);
            if (mb.gameObject.activeInHierarchy) Wake(mb);
        }

        static void Wake(MonoBehaviour mb)
        {
            if (!mb.awoken) { mb.awoken = true; Send(mb, "Awake"); }
            if (mb.enabled && !mb.destroyed && mb.gameObject.activeInHierarchy) Send(mb, "OnEnable");
        }

        internal static void HierarchyActiveChanged(GameObject go, bool nowActive)
        {
            foreach (MonoBehaviour mb in go.components.OfType<MonoBehaviour>().ToList())
            {
                if (nowActive) Wake(mb);
                else
                {
                    if (mb.awoken && mb.enabled) Send(mb, "OnDisable");
                    mb.StopAllCoroutines();
                }
            }
            foreach (Transform child in go.transform.children.ToList())
                if (child.gameObject.activeSelf) HierarchyActiveChanged(child.gameObject, nowActive);
        }

        /// <summary>The scene is not written: a serialized reference field that the unwritten scene would have set gets a
        /// blank object named after the field (a panel GameObject is made inactive).</summary>
        static void FillSerializedFields(MonoBehaviour mb)
        {
            for (Type t = mb.GetType(); t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    bool serialized = (f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.IsDefined(typeof(NonSerializedAttribute));
                    if (!serialized || f.IsInitOnly || f.GetValue(mb) != null) continue;
                    // A hidden field is still serialized, but nobody could have set a reference in it.
                    object blank = f.IsDefined(typeof(HideInInspector)) ? BlankData(f.FieldType) : MakeBlank(f.FieldType, f.Name, mb.gameObject);
                    if (blank != null) f.SetValue(mb, blank);
                }
        }

        static object MakeBlank(Type type, string name, GameObject owner)
        {
            if (type == typeof(GameObject))
            {
                GameObject panel = new GameObject(name, false);
                panel.transform.SetParent(owner.transform, false);
                return panel;
            }
            if (typeof(Component).IsAssignableFrom(type) && !type.IsAbstract)
            {
                GameObject holder = new GameObject(name);
                holder.transform.SetParent(owner.transform, false);
                return typeof(Transform).IsAssignableFrom(type) ? holder.transform : holder.GetComponent(type) ?? holder.AddComponent(type);
            }
            if (typeof(Object).IsAssignableFrom(type) && !type.IsAbstract && type.GetConstructor(Type.EmptyTypes) != null)
            {
                Object asset = (Object)Activator.CreateInstance(type);
                asset.name = name;
                return asset;
            }
            return BlankData(type);
        }

        /// <summary>What Unity's serializer gives a serialized field of plain data: "" for a string, an empty
        /// list or array, a [Serializable] class with its own fields so made.</summary>
        internal static object BlankData(Type type)
        {
            if (type == typeof(string)) return "";
            if (type.IsArray) return Array.CreateInstance(type.GetElementType(), 0);
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)) return Activator.CreateInstance(type);
            if (!type.IsClass || type.IsAbstract || !type.IsSerializable || typeof(Object).IsAssignableFrom(type) || IsEngineType(type)) return null;
            object data = System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(type);
            foreach (FieldInfo f in type.GetFields(BindingFlags.Instance | BindingFlags.Public))
                if (f.GetValue(data) == null && !f.IsDefined(typeof(NonSerializedAttribute))) f.SetValue(data, BlankData(f.FieldType));
            return data;
        }

        internal static Object Clone(Object original, Transform parent)
        {
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            // Anything other than a GameObject or a component comes back as the same instance,
            // whereas Unity's Instantiate clones any Object, a ScriptableObject for one.
            if (source == null) return original;
            var map = new Dictionary<Object, Object>();
            GameObject copy = CloneTree(source, map);
            copy.name = source.name + "(Clone)";
            foreach (var pair in map.ToList()) if (pair.Value is Component c && !(c is Transform)) Remap(c, map);
            copy.transform.SetParent(parent, false);
            if (copy.activeInHierarchy) HierarchyActiveChanged(copy, true);
            return original is Component ? map[original] : copy;
        }

        static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map)
        {
            GameObject copy = new GameObject(source.name, false);
            map[source] = copy;
            map[source.transform] = copy.transform;
            Transform from = source.transform, to = copy.transform;
            to.localPosition = from.localPosition; to.localScale = from.localScale; to.localRotation = from.localRotation;
            foreach (Component c in source.components)
            {
                if (c is Transform || c.destroyed) continue;
                // MemberwiseClone copies every field, non-serialized ones included, and leaves the
                // clone sharing the original's plain lists and objects (Remap later replaces only
                // engine-object references, UnityEvents and lists or arrays of objects), where
                // Unity copies serialized fields only, as deep copies, and gives the rest their
                // initial values.
                Component clone = c.ShallowCopy();
                clone.Attach(copy);
                if (clone is MonoBehaviour mb) mb.ResetState();
                copy.components.Add(clone);
                map[c] = clone;
            }
            foreach (Transform child in source.transform.children)
                CloneTree(child.gameObject, map).transform.SetParent(copy.transform, false);
            copy.ActivateQuietly(source.activeSelf);
            return copy;
        }

        static void Remap(Component c, Dictionary<Object, Object> map)
        {
            for (Type t = c.GetType(); t != null && t != typeof(Component); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    object value = f.GetValue(c);
                    if (value is Object o && map.TryGetValue(o, out Object mapped)) f.SetValue(c, mapped);
                    else if (value is Events.UnityEventBase) f.SetValue(c, Activator.CreateInstance(value.GetType()));
                    else if (value is IList list && f.FieldType.IsGenericType && typeof(Object).IsAssignableFrom(f.FieldType.GetGenericArguments()[0]))
                    {
                        IList fresh = (IList)Activator.CreateInstance(f.FieldType);
                        foreach (object item in list) fresh.Add(item is Object io && map.TryGetValue(io, out Object m) ? m : item);
                        f.SetValue(c, fresh);
                    }
                    else if (value is Array array && typeof(Object).IsAssignableFrom(f.FieldType.GetElementType()))
                    {
                        Array fresh = (Array)array.Clone();
                        for (int i = 0; i < fresh.Length; i++)
                            if (fresh.GetValue(i) is Object io && map.TryGetValue(io, out Object m)) fresh.SetValue(m, i);
                        f.SetValue(c, fresh);
                    }
                }
        }

        internal static void Destroy(Object obj, float delay)
        {
            if ((object)obj == null) return;
            destroys.Add((obj, time + delay));
        }

        internal static void DestroyNow(Object obj)
        {
            if ((object)obj == null || obj.destroyed) return;
            if (obj is GameObject go)
            {
                foreach (Transform child in go.transform.children.ToList()) DestroyNow(child.gameObject);
                foreach (Component c in go.components.ToList()) if (!(c is Transform)) DestroyNow(c);
                go.transform.SetParent(null, false);
                go.transform.destroyed = true;
                objects.Remove(go);
            }
            else if (obj is Component comp && !(comp is Transform))
            {
                if (comp is MonoBehaviour mb)
                {
                    mb.StopAllCoroutines();
                    CancelInvoke(mb, null);
                    // Only OnDestroy is sent; Unity first sends OnDisable to an enabled behaviour
                    // on an active object that is being destroyed.
                    if (mb.awoken) Send(mb, "OnDestroy");
                }
                comp.gameObject.components.Remove(comp);
            }
            else if (obj is Transform t) { DestroyNow(t.gameObject); return; }
            obj.destroyed = true;
        }
    }
}
