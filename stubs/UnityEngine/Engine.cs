// Stand-in for the engine player's loop: object lifetimes, messages, coroutines, Invoke, scenes and the
// fixed frame (ENGINE.md, "One frame"). EngineHost is the start program's handle on it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    internal sealed class SceneData
    {
        public string name;
        public bool isAsset, keepAlive;
    }

    /// <summary>What the start program (Player) and tests use to drive the engine stand-in.</summary>
    public static class EngineHost
    {
        public const float FrameTime = 1f / 60f;

        /// <summary>Registers the builder that creates what the scene file named `name` would hold.</summary>
        public static void RegisterScene(string name, Action build) => Engine.builders[name] = build;

        /// <summary>Resets all engine state and starts a run: data folder, seed and platform.</summary>
        public static void Start(string dataPath, int seed, RuntimePlatform platform)
        {
            Engine.Reset();
            Application.persistentDataPath = dataPath;
            Application.platform = platform;
            PlayerPrefs.Load();
            Random.InitState(seed);
        }

        /// <summary>Loads the first scene of the build at once, as the player does at launch.</summary>
        public static void LoadFirstScene(string name) => Engine.LoadNow(name, LoadSceneMode.Single);

        public static void RunFrame() => Engine.Frame();
        public static void RunSeconds(float seconds)
        {
            int frames = Mathf.Max(1, Mathf.RoundToInt(seconds / FrameTime));
            for (int i = 0; i < frames && !Application.quitRequested; i++) Engine.Frame();
        }

        /// <summary>Creates a prefab (an asset held outside every scene): `fill` adds its children and components.</summary>
        public static GameObject Prefab(string name, Action<GameObject> fill = null)
        {
            bool was = Engine.creatingAsset;
            Engine.creatingAsset = true;
            try
            {
                var go = new GameObject(name);
                fill?.Invoke(go);
                return go;
            }
            finally { Engine.creatingAsset = was; }
        }

        public static bool QuitRequested => Application.quitRequested;
        public static IEnumerable<string> LoadedScenes => Engine.scenes.Where(s => !s.keepAlive).Select(s => s.name);
        public static IEnumerable<GameObject> LiveObjects => Engine.objects.Where(Engine.IsLive).ToArray();
        public static IReadOnlyList<(Vector3 start, Vector3 end, Color color)> DebugLines => Debug.lastFrameLines;
    }

    internal static class Engine
    {
        internal static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
        internal static readonly List<SceneData> scenes = new List<SceneData>();
        internal static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<Behaviour> behaviours = new List<Behaviour>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<(MonoBehaviour owner, string method, float due)> invokes = new List<(MonoBehaviour, string, float)>();
        static readonly List<(Object obj, float due)> pendingDestroy = new List<(Object, float)>();
        static readonly List<(string name, LoadSceneMode mode, AsyncOperation op)> pendingLoads = new List<(string, LoadSceneMode, AsyncOperation)>();
        static readonly Dictionary<(Type, string), MethodInfo> messageCache = new Dictionary<(Type, string), MethodInfo>();
        static SceneData activeScene, buildingScene;
        static readonly SceneData assetScene = new SceneData { name = "(asset)", isAsset = true };
        static readonly SceneData keptScene = new SceneData { name = "DontDestroyOnLoad", keepAlive = true };
        internal static bool creatingAsset;
        static bool deferAwake;
        internal static long frame;
        static double levelLoadTime;

        internal static void Reset()
        {
            // The previous run ends as the player quits: every object is destroyed with its callbacks.
            foreach (var go in objects.ToArray())
                if (!go.destroyed && go.transform.parent == null) DestroyNow(go);
            objects.Clear(); behaviours.Clear(); coroutines.Clear(); invokes.Clear();
            pendingDestroy.Clear(); pendingLoads.Clear(); scenes.Clear();
            scenes.Add(keptScene);
            activeScene = buildingScene = null;
            creatingAsset = deferAwake = false;
            frame = 0;
            levelLoadTime = 0;
            Time.Set(0, 0, 0);
            Input.Reset();
            Application.quitRequested = false;
            Resources.ClearCache();
            Debug.lastFrameLines.Clear();
        }

        internal static SceneData SceneForNewObject()
        {
            if (creatingAsset) return assetScene;
            if (buildingScene != null) return buildingScene;
            if (activeScene == null) { activeScene = new SceneData { name = "Untitled" }; scenes.Add(activeScene); }
            return activeScene;
        }

        internal static void Register(GameObject go) => objects.Add(go);
        internal static void Register(Component c) { if (c is Behaviour b) behaviours.Add(b); }

        internal static bool IsLive(GameObject go) => !go.destroyed && !go.transform.root.gameObject.homeScene.isAsset;

        internal static void MoveToScene(GameObject go, SceneData scene)
        {
            go.homeScene = scene;
            foreach (Transform child in go.transform) MoveToScene(child.gameObject, scene);
        }

        internal static void KeepAcrossLoads(Object target)
        {
            var go = target is Component c ? c.gameObject : target as GameObject;
            if (go == null) return;
            var root = go.transform.root.gameObject;
            if (!root.homeScene.isAsset) MoveToScene(root, keptScene);
        }

        internal static void MakeRectTransform(GameObject go)
        {
            if (go.transformComponent is RectTransform) return;
            var old = go.transformComponent;
            var rt = new RectTransform { owner = go };
            rt.localPositionValue = old.localPositionValue;
            rt.localRotationValue = old.localRotationValue;
            rt.localScaleValue = old.localScaleValue;
            rt.parentTransform = old.parentTransform;
            rt.children.AddRange(old.children);
            foreach (var child in old.children) child.parentTransform = rt;
            if (old.parentTransform != null)
            {
                var siblings = old.parentTransform.children;
                siblings[siblings.IndexOf(old)] = rt;
            }
            go.components[go.components.IndexOf(old)] = rt;
            go.transformComponent = rt;
            old.destroyed = true;
        }

        // ---- lifecycle ----

        /// <summary>Brings every component under go in line with its state: Awake once it is live and active,
        /// OnEnable / OnDisable as its behaviours turn on and off.</summary>
        internal static void Refresh(GameObject go)
        {
            if (deferAwake || go.destroyed) return;
            bool live = IsLive(go), active = live && go.activeInHierarchy;
            foreach (var c in go.components.ToArray())
            {
                if (c.destroyed) continue;
                if (active && !c.awoken)
                {
                    c.awoken = true;
                    if (c is MonoBehaviour mb) Send(mb, "Awake", null);
                    if (go.destroyed || !go.activeInHierarchy) return;
                }
                if (c is Behaviour b && !b.destroyed)
                {
                    bool on = active && c.awoken && b.enabledFlag;
                    if (on != b.enabledState)
                    {
                        b.enabledState = on;
                        if (b is MonoBehaviour m) Send(m, on ? "OnEnable" : "OnDisable", null);
                        if (on && b is AudioSource source && source.playOnAwake) source.Play();
                        if (!on && b is MonoBehaviour stopped && !go.activeInHierarchy) StopCoroutine(stopped, null);
                    }
                }
            }
            foreach (Transform child in go.transform) Refresh(child.gameObject);
        }

        internal static void ScheduleDestroy(Object obj, float delay)
        {
            if (!pendingDestroy.Any(p => ReferenceEquals(p.obj, obj))) pendingDestroy.Add((obj, Time.time + delay));
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            switch (obj)
            {
                case GameObject go:
                    foreach (Transform child in go.transform) DestroyNow(child.gameObject);
                    foreach (var c in go.components.ToArray()) DestroyComponent(c);
                    if (go.transform.parentTransform != null) go.transform.parentTransform.children.Remove(go.transform);
                    go.destroyed = true;
                    objects.Remove(go);
                    break;
                case Transform t:
                    DestroyNow(t.gameObject);
                    break;
                case Component c:
                    DestroyComponent(c);
                    c.gameObject.components.Remove(c);
                    break;
                default:
                    obj.destroyed = true;
                    break;
            }
        }

        static void DestroyComponent(Component c)
        {
            if (c.destroyed) return;
            if (c is Behaviour b && b.enabledState)
            {
                b.enabledState = false;
                if (b is MonoBehaviour m) Send(m, "OnDisable", null);
            }
            if (c is MonoBehaviour mb)
            {
                if (c.awoken) Send(mb, "OnDestroy", null);
                StopCoroutine(mb, null);
                CancelInvoke(mb, null);
            }
            c.destroyed = true;
            if (c is Behaviour beh) behaviours.Remove(beh);
        }

        // ---- messages ----

        internal static MethodInfo FindMethod(Type type, string name)
        {
            if (messageCache.TryGetValue((type, name), out var cached)) return cached;
            MethodInfo found = null;
            for (var t = type; t != null && t != typeof(MonoBehaviour) && found == null; t = t.BaseType)
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .Where(m => m.Name == name && m.GetParameters().Length <= 1)
                    .OrderBy(m => m.GetParameters().Length).FirstOrDefault();
            messageCache[(type, name)] = found;
            return found;
        }

        /// <summary>Calls a message by name, with or without its one parameter; false when there is none.</summary>
        internal static bool Send(MonoBehaviour target, string name, object arg)
        {
            var m = FindMethod(target.GetType(), name);
            if (m == null) return false;
            var ps = m.GetParameters();
            Call(target, m, ps.Length == 0 ? null : new[] { arg });
            return true;
        }

        internal static object CallByName(MonoBehaviour target, string name)
        {
            var m = FindMethod(target.GetType(), name);
            if (m == null) { Debug.LogError("Method " + name + " not found on " + target.GetType().Name); return null; }
            return Call(target, m, m.GetParameters().Length == 0 ? null : new object[] { null });
        }

        static object Call(object target, MethodInfo m, object[] args)
        {
            try { return m.Invoke(target, args); }
            catch (TargetInvocationException e) { ReportException(e.InnerException); return null; }
        }

        internal static void ReportException(Exception e)
        {
            if (e is TargetInvocationException t && t.InnerException != null) e = t.InnerException;
            Debug.LogException(e);
        }

        static void Broadcast(string message)
        {
            foreach (var b in behaviours.ToArray())
                if (b is MonoBehaviour mb && !mb.destroyed && mb.enabledState) Send(mb, message, null);
        }

        // ---- the frame ----

        internal static void Frame()
        {
            frame++;
            // Unity's deltaTime follows real elapsed time, but here each frame advances time by
            // exactly 1/60 s. For example, frame 120 gives time 2.0.
            double now = frame * (double)EngineHost.FrameTime;
            Time.Set((float)now, EngineHost.FrameTime, (float)(now - levelLoadTime));

            foreach (var b in behaviours.ToArray())
                if (b is MonoBehaviour mb && !mb.destroyed && mb.enabledState && !mb.started)
                {
                    mb.started = true;
                    Send(mb, "Start", null);
                }

            // FixedUpdate runs once per frame at the same 1/60 s step, unlike Unity, which runs it
            // zero or more times per frame on its own fixed timestep.
            Broadcast("FixedUpdate");
            Physics.SendTriggerStay();

            Broadcast("Update");
            RunCoroutines(false);
            RunInvokes();

            Broadcast("LateUpdate");

            Broadcast("OnRenderObject");
            foreach (var cam in Camera.allCameras)
                foreach (var mb in cam.gameObject.GetComponents<MonoBehaviour>())
                {
                    var onRenderImage = FindMethod(mb.GetType(), "OnRenderImage");
                    if (!mb.enabledState || onRenderImage == null) continue;
                    // Nothing is rendered here. The source texture passed to OnRenderImage holds
                    // only the camera's background colour, where Unity passes the rendered image.
                    var src = RenderTexture.GetTemporary(Screen.width, Screen.height, 24);
                    src.Fill(cam.backgroundColor);
                    Call(mb, onRenderImage, new object[] { src, RenderTexture.GetTemporary(Screen.width, Screen.height, 24) });
                }

            RunCoroutines(true);
            foreach (var (obj, due) in pendingDestroy.ToArray())
                if (due <= Time.time)
                {
                    pendingDestroy.RemoveAll(p => ReferenceEquals(p.obj, obj));
                    DestroyNow(obj);
                }
            var loads = pendingLoads.ToArray();
            pendingLoads.Clear();
            foreach (var (name, mode, op) in loads)
            {
                LoadNow(name, mode);
                if (op != null) op.isDone = true;
            }
            Debug.EndFrame();
            Input.EndFrame();
        }

        // ---- scenes ----

        internal static void QueueLoad(string name, LoadSceneMode mode, AsyncOperation op) => pendingLoads.Add((name, mode, op));

        internal static void LoadNow(string name, LoadSceneMode mode)
        {
            if (!builders.TryGetValue(name, out var build))
            {
                Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings or the AssetBundle has not been loaded.");
                return;
            }
            if (mode == LoadSceneMode.Single)
            {
                foreach (var go in objects.ToArray())
                    if (!go.destroyed && go.transform.parent == null && !go.homeScene.isAsset && !go.homeScene.keepAlive)
                        DestroyNow(go);
                scenes.RemoveAll(s => !s.keepAlive);
                levelLoadTime = frame * (double)EngineHost.FrameTime;
                Time.Set(Time.time, Time.deltaTime, 0);
            }
            var scene = new SceneData { name = name };
            scenes.Add(scene);
            if (mode == LoadSceneMode.Single || activeScene == null) activeScene = scene;
            var before = objects.Count;
            buildingScene = scene;
            deferAwake = true;
            try { build(); }
            finally { deferAwake = false; buildingScene = null; }
            foreach (var go in objects.ToArray())
                if (go.homeScene == scene && go.transform.parent == null) Refresh(go);
        }

        // ---- finding ----

        internal static IEnumerable<Object> FindObjects(Type type)
        {
            foreach (var go in objects.ToArray())
            {
                if (!IsLive(go) || !go.activeInHierarchy) continue;
                if (type.IsInstanceOfType(go)) yield return go;
                foreach (var c in go.components)
                    if (!c.destroyed && type.IsInstanceOfType(c)) yield return c;
            }
        }

        internal static GameObject FindGameObject(string name)
        {
            if (name.Contains('/'))
            {
                var parts = name.TrimStart('/').Split(new[] { '/' }, 2);
                foreach (var go in objects.ToArray())
                    if (IsLive(go) && go.activeInHierarchy && go.transform.parent == null && go.name == parts[0])
                    {
                        var t = go.transform.Find(parts[1]);
                        if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
                    }
                return null;
            }
            return objects.FirstOrDefault(go => IsLive(go) && go.activeInHierarchy && go.name == name);
        }

        // ---- coroutines and Invoke ----

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var co = new Coroutine { owner = owner };
            if (routine == null) { co.done = true; return co; }
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                co.done = true;
                return co;
            }
            co.stack.Push(routine);
            coroutines.Add(co);
            Advance(co);
            return co;
        }

        internal static void StopCoroutine(MonoBehaviour owner, Coroutine which)
        {
            foreach (var co in coroutines.ToArray())
                if (co.owner == (object)owner && (which == null || co == which)) { co.done = true; coroutines.Remove(co); }
        }

        static void Advance(Coroutine co)
        {
            while (true)
            {
                var top = co.stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { ReportException(e); co.done = true; coroutines.Remove(co); return; }
                if (!more)
                {
                    co.stack.Pop();
                    if (co.stack.Count == 0) { co.done = true; coroutines.Remove(co); return; }
                    continue;
                }
                var y = top.Current;
                if (y is IEnumerator nested) { co.stack.Push(nested); continue; }
                co.waitingFor = y;
                co.yieldFrame = frame;
                if (y is WaitForSeconds w) co.resumeTime = Time.time + w.seconds;
                return;
            }
        }

        static void RunCoroutines(bool endOfFrame)
        {
            foreach (var co in coroutines.ToArray())
            {
                if (co.done) continue;
                if (co.owner.destroyed) { coroutines.Remove(co); continue; }
                var w = co.waitingFor;
                bool ready = w switch
                {
                    WaitForEndOfFrame _ => endOfFrame,
                    WaitForSeconds _ => !endOfFrame && Time.time >= co.resumeTime - 1e-5f,
                    AsyncOperation op => !endOfFrame && op.isDone,
                    Coroutine other => !endOfFrame && other.done,
                    _ => !endOfFrame && frame > co.yieldFrame
                };
                if (ready) Advance(co);
            }
        }

        internal static void Invoke(MonoBehaviour owner, string method, float delay) => invokes.Add((owner, method, Time.time + delay));
        internal static void CancelInvoke(MonoBehaviour owner, string method) => invokes.RemoveAll(i => i.owner == (object)owner && (method == null || i.method == method));

        static void RunInvokes()
        {
            foreach (var inv in invokes.ToArray())
            {
                if (inv.due > Time.time + 1e-5f) continue;
                invokes.Remove(inv);
                if (!inv.owner.destroyed) CallByName(inv.owner, inv.method);
            }
        }

        // ---- serialized fields ----

        static bool IsEngineType(Type t) => t.Assembly == typeof(Engine).Assembly;

        internal static bool IsSerialized(FieldInfo f)
        {
            if (f.IsStatic || f.IsInitOnly || f.IsNotSerialized || f.IsDefined(typeof(NonSerializedAttribute))) return false;
            if (!f.IsPublic && !f.IsDefined(typeof(SerializeField))) return false;
            return IsSerializableType(f.FieldType);
        }

        internal static bool IsSerializableType(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            if (typeof(UnityEventBase).IsAssignableFrom(t)) return true;
            if (t.IsArray) return t.GetArrayRank() == 1 && IsSerializableType(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return IsSerializableType(t.GetGenericArguments()[0]);
            if (IsEngineType(t) && t.IsValueType) return true;
            if (typeof(Delegate).IsAssignableFrom(t) || t.IsAbstract || t.IsInterface || t.IsGenericType) return false;
            return t.IsDefined(typeof(SerializableAttribute), false);
        }

        internal static IEnumerable<FieldInfo> SerializedFields(Type type)
        {
            for (var t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(Object) && t != typeof(object); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (IsEngineType(t) ? !f.IsNotSerialized : IsSerialized(f)) yield return f;
        }

        /// <summary>Gives serialized fields the values a loaded scene gives them: "", empty arrays and lists, new
        /// [Serializable] instances.</summary>
        internal static void InitSerializedFields(object target, int depth = 0)
        {
            if (depth > 6 || IsEngineType(target.GetType())) return;
            foreach (var f in SerializedFields(target.GetType()))
            {
                if (f.GetValue(target) != null || f.FieldType.IsValueType) continue;
                var value = DefaultFor(f.FieldType, depth);
                if (value != null) f.SetValue(target, value);
            }
        }

        static object DefaultFor(Type t, int depth)
        {
            if (t == typeof(string)) return "";
            if (t.IsArray) return Array.CreateInstance(t.GetElementType(), 0);
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Activator.CreateInstance(t);
            if (typeof(Object).IsAssignableFrom(t)) return null;
            if (t.IsClass && t.GetConstructor(Type.EmptyTypes) != null)
            {
                var value = Activator.CreateInstance(t);
                InitSerializedFields(value, depth + 1);
                return value;
            }
            return null;
        }

        // ---- Instantiate ----

        internal static Object Instantiate(Object original, Transform parent, bool worldPositionStays, Action<Transform> place)
        {
            GameObject source = original is Component oc ? oc.gameObject : original as GameObject;
            if (source == null) throw new ArgumentException("The Object you want to instantiate is null.");
            var map = new Dictionary<Object, Object>();
            bool was = creatingAsset;
            creatingAsset = false;
            bool wasDeferred = deferAwake;
            deferAwake = true;
            GameObject copy;
            try
            {
                copy = CloneTree(source, map);
                copy.name = source.name + "(Clone)";
                foreach (var pair in map.ToArray())
                    if (pair.Key is Component from && !(from is Transform))
                        CopyFields(from, (Component)pair.Value, map);
            }
            finally { deferAwake = wasDeferred; creatingAsset = was; }
            if (parent != null) copy.transform.SetParent(parent, worldPositionStays);
            place?.Invoke(copy.transform);
            Refresh(copy);
            return original is Component ? map[original] : copy;
        }

        static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(source.name) { layer = source.layer, tag = source.tag, isStatic = source.isStatic };
            copy.activeFlag = source.activeFlag;
            if (source.transform is RectTransform srt)
            {
                MakeRectTransform(copy);
                var rt = (RectTransform)copy.transform;
                rt.anchorMin = srt.anchorMin; rt.anchorMax = srt.anchorMax; rt.pivot = srt.pivot;
                rt.sizeDelta = srt.sizeDelta;
            }
            var t = copy.transform;
            t.localPositionValue = source.transform.localPositionValue;
            t.localRotationValue = source.transform.localRotationValue;
            t.localScaleValue = source.transform.localScaleValue;
            map[source] = copy;
            map[source.transform] = t;
            foreach (var c in source.components)
            {
                if (c is Transform || c.destroyed) continue;
                var nc = (Component)Activator.CreateInstance(c.GetType(), true);
                nc.owner = copy;
                copy.components.Add(nc);
                Register(nc);
                if (c is Behaviour b) ((Behaviour)nc).enabledFlag = b.enabledFlag;
                map[c] = nc;
            }
            foreach (var child in source.transform.children)
            {
                var cc = CloneTree(child.gameObject, map);
                cc.transform.parentTransform = t;
                t.children.Add(cc.transform);
                cc.homeScene = copy.homeScene;
            }
            return copy;
        }

        static void CopyFields(object from, object to, Dictionary<Object, Object> map, int depth = 0)
        {
            foreach (var f in SerializedFields(from.GetType()))
                f.SetValue(to, CopyValue(f.GetValue(from), map, depth));
        }

        static object CopyValue(object v, Dictionary<Object, Object> map, int depth)
        {
            switch (v)
            {
                case null: return null;
                case Object o: return map.TryGetValue(o, out var mapped) ? mapped : o;
                case string _: return v;
                case UnityEventBase e: return e.CloneWith(o => map.TryGetValue(o, out var m) ? m : o);
                case Array a:
                    var arr = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                    for (int i = 0; i < a.Length; i++) arr.SetValue(CopyValue(a.GetValue(i), map, depth), i);
                    return arr;
                case IList list when v.GetType().IsGenericType && v.GetType().GetGenericTypeDefinition() == typeof(List<>):
                    var nl = (IList)Activator.CreateInstance(v.GetType());
                    foreach (var item in list) nl.Add(CopyValue(item, map, depth));
                    return nl;
            }
            var type = v.GetType();
            if (type.IsValueType || depth > 6 || IsEngineType(type) || type.GetConstructor(Type.EmptyTypes) == null) return v;
            var copy = Activator.CreateInstance(type);
            CopyFields(v, copy, map, depth + 1);
            return copy;
        }
    }
}
