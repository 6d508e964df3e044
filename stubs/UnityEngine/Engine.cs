/*
 * Stand-in for the Unity engine's player loop, not part of Unity's API: it keeps every live
 * GameObject, wakes components, runs Start / Update / LateUpdate, coroutines, Invoke and the
 * Animators' clips each frame, destroys objects at the end of the frame and loads the scenes that
 * the host describes (scene name -> root component types). An exception thrown by game code is
 * logged and the frame goes on, as in the engine.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        internal const string DontDestroyScene = "DontDestroyOnLoad";

        /// <summary>The scene table: each scene's root components, in the order they wake.</summary>
        public static readonly Dictionary<string, Type[]> Scenes = new Dictionary<string, Type[]>();
        /// <summary>Called for each root component of a loading scene after its placeholders, before Awake.</summary>
        public static Action<string, Component> SceneComponentCreated;

        static readonly List<GameObject> s_Objects = new List<GameObject>();
        static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
        static readonly List<InvokeItem> s_Invokes = new List<InvokeItem>();
        static readonly List<KeyValuePair<Object, float>> s_DestroyQueue = new List<KeyValuePair<Object, float>>();
        static readonly List<KeyValuePair<string, AsyncOperation>> s_PendingLoads = new List<KeyValuePair<string, AsyncOperation>>();
        static readonly List<string> s_LoadedScenes = new List<string>();
        static string s_ActiveScene = "";
        static string s_BuildingScene;

        internal static string CurrentScene { get { return s_BuildingScene ?? s_ActiveScene; } }
        public static IList<string> LoadedScenes { get { return s_LoadedScenes.AsReadOnly(); } }
        public static string ActiveScene { get { return s_ActiveScene; } }

        class InvokeItem { public MonoBehaviour Target; public string Method; public float Time; }

        internal static void Register(GameObject go) { s_Objects.Add(go); }
        public static IEnumerable<GameObject> AllObjects() { return s_Objects.Where(g => !g.m_Destroyed && !g.InPrefab).ToList(); }

        internal static IEnumerable<Component> LiveComponents(Type type)
        {
            foreach (var go in s_Objects.ToList())
                if (!go.m_Destroyed && go.activeInHierarchy)
                    foreach (var c in go.m_Components.ToList())
                        if (!c.m_Destroyed && type.IsInstanceOfType(c)) yield return c;
        }

        // ---- lifecycle calls ----
        static readonly Dictionary<string, MethodInfo> s_Methods = new Dictionary<string, MethodInfo>();
        internal static MethodInfo FindMethod(Type type, string name, int args)
        {
            string key = type.FullName + "|" + name + "|" + args;
            MethodInfo m;
            if (s_Methods.TryGetValue(key, out m)) return m;
            for (var t = type; t != null && m == null; t = t.BaseType)
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                     .FirstOrDefault(x => x.Name == name && x.GetParameters().Length == args);
            return s_Methods[key] = m;
        }

        public static object Call(Component c, string method, params object[] args)
        {
            if (!(c is MonoBehaviour)) return null;
            var m = FindMethod(c.GetType(), method, args.Length);
            if (m == null) return null;
            try { return m.Invoke(c, args); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
            catch (Exception e) { Debug.LogException(e); }
            return null;
        }

        internal static void Wake(Component c)
        {
            if (c.m_Destroyed || c.m_Awoken) return;
            c.m_Awoken = true;
            Call(c, "Awake");
            var b = c as Behaviour;
            if (b != null && b.m_Enabled && !c.m_Destroyed && c.gameObject.activeInHierarchy) Call(c, "OnEnable");
        }

        internal static void Activate(GameObject go)
        {
            if (!go.activeInHierarchy) return;
            // The children active now: one that an Awake here switches on has been enabled by that.
            var children = go.transform.m_Children.Where(child => child.m_GameObject.m_ActiveSelf).ToList();
            foreach (var c in go.m_Components.ToList())
            {
                if (c.m_Destroyed || !go.activeInHierarchy) continue;
                if (!c.m_Awoken) Wake(c);
                else if (c is Behaviour && ((Behaviour)c).m_Enabled) Call(c, "OnEnable");
            }
            foreach (var child in children)
                if (child.m_GameObject.m_ActiveSelf) Activate(child.m_GameObject);
        }

        internal static void Deactivate(GameObject go, bool stillActiveSelf = false)
        {
            foreach (var child in go.transform.m_Children.ToList())
                if (child.m_GameObject.m_ActiveSelf) Deactivate(child.m_GameObject);
            foreach (var c in go.m_Components.ToList())
                if (c.m_Awoken && !c.m_Destroyed && c is Behaviour && ((Behaviour)c).m_Enabled) Call(c, "OnDisable");
            StopCoroutines(go);
        }

        // ---- destruction ----
        internal static void ScheduleDestroy(Object obj, float t) { s_DestroyQueue.Add(new KeyValuePair<Object, float>(obj, Time.time + t)); }

        internal static void DestroyNow(Object obj)
        {
            if (obj.m_Destroyed) return;
            var go = obj as GameObject;
            if (go != null)
            {
                if (go.activeInHierarchy) Deactivate(go);
                DestroyTree(go);
                if (go.transform.m_Parent != null) go.transform.m_Parent.m_Children.Remove(go.transform);
                return;
            }
            var c = obj as Component;
            if (c is Transform) { DestroyNow(c.gameObject); return; }
            if (c != null)
            {
                if (c.m_Awoken && c is Behaviour && ((Behaviour)c).m_Enabled && c.gameObject.activeInHierarchy) Call(c, "OnDisable");
                if (c.m_Awoken) Call(c, "OnDestroy");
                c.m_Destroyed = true;
                c.gameObject.m_Components.Remove(c);
                StopCoroutines(c as MonoBehaviour, x => true);
                CancelInvoke(c as MonoBehaviour, null);
                return;
            }
            obj.m_Destroyed = true;
        }

        static void DestroyTree(GameObject go)
        {
            foreach (var child in go.transform.m_Children.ToList()) DestroyTree(child.m_GameObject);
            foreach (var c in go.m_Components.ToList())
            {
                if (c.m_Awoken && !c.m_Destroyed) Call(c, "OnDestroy");
                c.m_Destroyed = true;
                CancelInvoke(c as MonoBehaviour, null);
            }
            StopCoroutines(go);
            go.m_Destroyed = true;
            s_Objects.Remove(go);
        }

        // ---- coroutines ----
        internal static void StartCoroutine(Coroutine c)
        {
            c.m_ResumeFrame = Time.frameCount;
            Step(c);
            if (!c.m_Done) s_Coroutines.Add(c);
        }

        internal static void StopCoroutines(MonoBehaviour owner, Func<Coroutine, bool> which)
        {
            if (owner == null) return;
            foreach (var c in s_Coroutines) if (c.m_Owner == owner && which(c)) c.m_Done = true;
        }
        static void StopCoroutines(GameObject go)
        {
            foreach (var c in s_Coroutines) if (c.m_Owner.m_GameObject == go) c.m_Done = true;
        }

        static bool Waiting(Coroutine c)
        {
            var w = c.m_Wait;
            if (w == null || w is WaitForEndOfFrame || w is WaitForFixedUpdate) return Time.frameCount <= c.m_ResumeFrame;
            if (w is WaitForSeconds) return Time.time < c.m_WaitUntil;
            var co = w as Coroutine;
            if (co != null) return !co.m_Done;
            var cy = w as CustomYieldInstruction;
            if (cy != null) return cy.keepWaiting;
            var ao = w as AsyncOperation;
            if (ao != null) return !ao.isDone;
            return Time.frameCount <= c.m_ResumeFrame;
        }

        static void Step(Coroutine c)
        {
            while (!c.m_Done)
            {
                var top = c.m_Stack.Peek();
                bool moved;
                try { moved = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); c.m_Done = true; return; }
                if (!moved)
                {
                    c.m_Stack.Pop();
                    if (c.m_Stack.Count == 0) c.m_Done = true;
                    continue;
                }
                var y = top.Current;
                var nested = y as IEnumerator;
                if (nested != null && !(y is CustomYieldInstruction)) { c.m_Stack.Push(nested); continue; }
                c.m_Wait = y;
                c.m_ResumeFrame = Time.frameCount;
                var ws = y as WaitForSeconds;
                if (ws != null) c.m_WaitUntil = Time.time + ws.m_Seconds;
                return;
            }
        }

        // ---- Invoke ----
        internal static void AddInvoke(MonoBehaviour target, string method, float time)
        {
            s_Invokes.Add(new InvokeItem { Target = target, Method = method, Time = Time.time + time });
        }
        internal static void CancelInvoke(MonoBehaviour target, string method)
        {
            if (target == null) return;
            s_Invokes.RemoveAll(i => i.Target == (object)target && (method == null || i.Method == method));
        }
        internal static bool IsInvoking(MonoBehaviour target, string method)
        {
            return s_Invokes.Any(i => i.Target == (object)target && (method == null || i.Method == method));
        }

        // ---- the frame ----
        /// <summary>Runs one frame of dt real seconds.</summary>
        public static void Frame(float dt)
        {
            Time.Advance(dt);
            var behaviours = s_Objects.ToList().Where(g => !g.m_Destroyed && g.activeInHierarchy)
                .SelectMany(g => g.m_Components.ToList()).OfType<MonoBehaviour>().ToList();
            foreach (var b in behaviours)
                if (Runs(b) && !b.m_Started) { b.m_Started = true; StartMessage(b); }
            foreach (var b in behaviours) if (Runs(b) && b.m_Started) Call(b, "Update");
            foreach (var c in s_Coroutines.ToList())
                if (!c.m_Done && !Waiting(c)) Step(c);
            s_Coroutines.RemoveAll(c => c.m_Done || c.m_Owner.m_Destroyed);
            foreach (var i in s_Invokes.ToList())
            {
                if (i.Time > Time.time || !s_Invokes.Contains(i)) continue;
                if (i.Target.m_Destroyed) { s_Invokes.Remove(i); continue; }
                s_Invokes.Remove(i);
                Call(i.Target, i.Method);
            }
            foreach (Animator a in LiveComponents(typeof(Animator))) if (a.m_Enabled) a.Advance(Time.deltaTime);
            foreach (var b in behaviours) if (Runs(b) && b.m_Started) Call(b, "LateUpdate");
            Physics2D.Separate();
            EndOfFrame();
        }

        static bool Runs(MonoBehaviour b) { return !b.m_Destroyed && b.m_Awoken && b.m_Enabled && b.gameObject.activeInHierarchy; }

        static void StartMessage(MonoBehaviour b)
        {
            var r = Call(b, "Start") as IEnumerator;
            if (r != null) Engine.StartCoroutine(new Coroutine(b, r));
        }

        static void EndOfFrame()
        {
            foreach (var d in s_DestroyQueue.ToList())
                if (d.Value <= Time.time) { s_DestroyQueue.Remove(d); DestroyNow(d.Key); }
            foreach (var p in s_PendingLoads.ToList())
            {
                var op = p.Value;
                if (op != null)
                {
                    if (op.m_Progress < 0.9f) { op.m_Progress = Math.Min(0.9f, op.m_Progress + 0.3f); continue; }
                    if (!op.allowSceneActivation) continue;
                }
                s_PendingLoads.Remove(p);
                LoadNow(p.Key, op == null ? p.Key.StartsWith("+") : op.m_Additive);
                if (op != null) { op.m_Progress = 1f; op.isDone = true; }
            }
        }

        // ---- scenes ----
        internal static void QueueLoad(string name, bool additive, AsyncOperation op)
        {
            s_PendingLoads.Add(new KeyValuePair<string, AsyncOperation>(op == null && additive ? "+" + name : name, op));
        }

        internal static void LoadNow(string name, bool additive)
        {
            name = name.TrimStart('+');
            Type[] roots;
            if (!Scenes.TryGetValue(name, out roots))
            {
                Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings.");
                return;
            }
            if (!additive)
            {
                foreach (var go in s_Objects.ToList())
                    if (!go.m_Destroyed && go.transform.m_Parent == null && go.m_Scene != DontDestroyScene) DestroyNow(go);
                s_LoadedScenes.Clear();
                s_ActiveScene = name;
            }
            s_LoadedScenes.Add(name);
            s_BuildingScene = name;
            var created = new List<GameObject>();
            try
            {
                foreach (var type in roots)
                {
                    // The scene's object is not shipped either: like a blank prefab it holds what its scripts look for.
                    var go = new GameObject(type.Name, true) { m_Blank = true };
                    go.AddComponentInternal(type, false);
                    created.Add(go);
                }
                for (int i = 0; i < created.Count; i++)
                {
                    foreach (var comp in created[i].m_Components.ToList()) FillSerialized(comp);
                    if (SceneComponentCreated != null) SceneComponentCreated(name, created[i].GetComponent(roots[i]));
                }
            }
            finally { s_BuildingScene = null; }
            foreach (var go in created) Activate(go);
        }

        /// <summary>Gives each serialized reference that a scene would set a blank placeholder.</summary>
        static int s_FillDepth;
        static void FillSerialized(Component c)
        {
            foreach (var f in Object.SerializedFields(c.GetType()))
            {
                if (f.DeclaringType.Assembly == typeof(Object).Assembly && c.GetType().Assembly != typeof(Object).Assembly) continue;
                if (f.GetValue(c) != null) continue;
                var ft = f.FieldType;
                bool engine = ft.Assembly == typeof(Object).Assembly;
                object v = null;
                if (ft == typeof(string)) v = "";
                else if (ft.IsArray && ft.GetArrayRank() == 1) v = Array.CreateInstance(ft.GetElementType(), 0);
                else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>)) v = Activator.CreateInstance(ft);
                // The game names its own object and transform thisGobj and thisTrans.
                else if (ft == typeof(GameObject)) v = f.Name == "thisGobj" ? c.gameObject : Placeholder(c, f.Name);
                else if (typeof(Transform).IsAssignableFrom(ft)) v = f.Name == "thisTrans" ? c.transform : Placeholder(c, f.Name).transform;
                // The physics parts that a script names are its object's own: one it has, or one added to it.
                else if (typeof(Collider2D).IsAssignableFrom(ft) || ft == typeof(Rigidbody2D))
                    v = c.gameObject.m_Components.FirstOrDefault(x => !x.m_Destroyed && ft.IsInstanceOfType(x)) ?? c.gameObject.AddComponentInternal(ft, false);
                // Any other engine part is its object's own when the object has one (an Animator whose clip events reach the script).
                else if (typeof(Component).IsAssignableFrom(ft) && engine && !ft.IsAbstract)
                    v = c.gameObject.m_Components.FirstOrDefault(x => !x.m_Destroyed && ft.IsInstanceOfType(x)) ?? Placeholder(c, f.Name).AddComponentInternal(ft, false);
                else if (typeof(Component).IsAssignableFrom(ft) && !ft.IsAbstract && !ft.ContainsGenericParameters && s_FillDepth < 3 && !Kin(f.DeclaringType, ft))
                    v = GameReference(c, f.Name, ft);
                else if (typeof(Object).IsAssignableFrom(ft) && engine && !ft.IsAbstract)
                    v = Activator.CreateInstance(ft, true);
                else if (ft.IsClass && !typeof(Object).IsAssignableFrom(ft) && ft.IsSerializable && ft.GetConstructor(Type.EmptyTypes) != null)
                    v = Activator.CreateInstance(ft);
                if (v != null) f.SetValue(c, v);
            }
        }

        /// <summary>
        /// A reference to one of the game's own components: the one on the same object, else the
        /// scene's single instance of a singleton, else a blank placeholder that grows it.
        /// </summary>
        static Component GameReference(Component owner, string name, Type type)
        {
            var own = owner.gameObject.m_Components.FirstOrDefault(x => !x.m_Destroyed && type.IsInstanceOfType(x));
            if (own != null) return own;
            if (IsSingleton(type))
            {
                var live = s_Objects.Where(g => !g.m_Destroyed).SelectMany(g => g.m_Components)
                    .FirstOrDefault(x => !x.m_Destroyed && type.IsInstanceOfType(x));
                if (live != null) return live;
            }
            s_FillDepth++;
            try { return Grow(Placeholder(owner, name), type); }
            finally { s_FillDepth--; }
        }

        /// <summary>
        /// A reference to one of the owner's own kind (itself, a target, a linked door), or to the
        /// unit that requires the owner as its part, is set at run time, never a part that the
        /// prefab holds: it stays empty.
        /// </summary>
        static bool Kin(Type owner, Type field)
        {
            for (var k = owner; k != null && k.Assembly != typeof(Object).Assembly; k = k.BaseType)
                if (k.IsAssignableFrom(field)) return true;
            foreach (RequireComponent req in field.GetCustomAttributes(typeof(RequireComponent), true))
                if (new[] { req.m_Type0, req.m_Type1, req.m_Type2 }.Any(t => t != null && t.IsAssignableFrom(owner))) return true;
            return false;
        }

        static bool IsSingleton(Type t)
        {
            for (var k = t; k != null; k = k.BaseType)
                if (k.IsGenericType && k.Name.StartsWith("MonoSingleton") || k.GetField("instance", BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic) != null) return true;
            return false;
        }

        /// <summary>
        /// A blank placeholder for a scene reference or prefab that is not shipped, kept under its owner.
        /// A blank object (and its copies) grows, when asked for one, the component its users look
        /// for, with placeholders in that component's own references, as the missing prefab would hold.
        /// </summary>
        public static GameObject Placeholder(Component owner, string name)
        {
            var go = new GameObject(name, true) { m_Blank = true };
            // One named as a prefab is a prefab: out of the running scene until instantiated.
            go.m_Prefab = name.IndexOf("prefab", StringComparison.OrdinalIgnoreCase) >= 0;
            if (owner != null) go.transform.SetParent(owner.transform, false);
            return go;
        }

        /// <summary>Keeps an object that scene values hold out of the running scene, as a prefab: only its copies live.</summary>
        public static void MakePrefab(GameObject go)
        {
            if (go.activeInHierarchy) Deactivate(go);
            go.m_Prefab = true;
        }

        /// <summary>Whether the component's object, or an object above it, is destroyed by now (gone from physics queries).</summary>
        internal static bool Doomed(Component c)
        {
            foreach (var d in s_DestroyQueue)
                if (d.Value <= Time.time && (ReferenceEquals(d.Key, c) || d.Key is GameObject && c.transform.IsChildOf(((GameObject)d.Key).transform))) return true;
            return false;
        }

        internal static Component Grow(GameObject go, Type type)
        {
            if (!typeof(Component).IsAssignableFrom(type) || type.IsAbstract || type.ContainsGenericParameters) return null;
            var c = go.AddComponentInternal(type, false);
            foreach (var comp in go.m_Components.ToList()) if (!comp.m_Awoken) FillSerialized(comp);
            if (go.activeInHierarchy) foreach (var comp in go.m_Components.ToList()) Wake(comp);
            return c;
        }

        // ---- host helpers ----
        /// <summary>Delivers a key press and release that Input reports during the next frame.</summary>
        public static void PressKey(KeyCode key) { Input.Press(key); }

        /// <summary>Ends the application: OnApplicationQuit everywhere and the PlayerPrefs written out.</summary>
        public static void Quit()
        {
            foreach (var go in s_Objects.ToList())
                foreach (var c in go.m_Components.ToList()) if (!c.m_Destroyed) Call(c, "OnApplicationQuit");
            PlayerPrefs.Save();
        }

        /// <summary>Destroys everything and clears the loop's state, as a fresh start of the player.</summary>
        public static void Reset()
        {
            Quit();
            foreach (var go in s_Objects.ToList()) if (!go.m_Destroyed) DestroyNow(go);
            s_Objects.Clear(); s_Coroutines.Clear(); s_Invokes.Clear(); s_DestroyQueue.Clear(); s_PendingLoads.Clear();
            s_LoadedScenes.Clear(); s_ActiveScene = ""; s_BuildingScene = null;
            Time.Reset();
            Input.Reset();
        }
    }
}
