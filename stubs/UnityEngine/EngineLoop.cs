// Stand-in for the Unity engine: the frame loop (script messages, coroutines, Invoke, Destroy, scene loads).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static class EngineLoop
    {
        internal static readonly List<GameObject> s_Objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> s_Behaviours = new List<MonoBehaviour>();
        internal static readonly List<Object> s_DestroyQueue = new List<Object>();
        internal static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
        static readonly List<InvokeEntry> s_Invokes = new List<InvokeEntry>();
        static readonly List<KeyValuePair<string, Action>> s_Scenes = new List<KeyValuePair<string, Action>>();
        static readonly Dictionary<(Type, string), MethodInfo> s_Methods = new Dictionary<(Type, string), MethodInfo>();
        static int s_Deferring;
        static string s_PendingScene;
        static AsyncOperation s_PendingOp;

        sealed class InvokeEntry { public MonoBehaviour owner; public string name; public float at, rate; }

        public const float DefaultDeltaTime = 1f / 30f;
        public static bool IsQuitting { get; private set; }
        public static string ActiveScene { get; private set; } = "";

        public static void RegisterScene(string name, Action build)
        {
            s_Scenes.RemoveAll(p => p.Key == name);
            s_Scenes.Add(new KeyValuePair<string, Action>(name, build));
        }

        public static void Step() { Step(DefaultDeltaTime); }
        public static void Step(float deltaTime)
        {
            Time.Advance(deltaTime);
            RunStarts();
            Time.s_FixedAccum += Time.s_Delta;
            for (int n = 0; Time.s_FixedAccum >= Time.fixedDeltaTime && Time.fixedDeltaTime > 0f; n++)
            {
                // FixedUpdate runs at most ten times per Step, and any time left over is dropped.
                // Unity instead bounds the catch-up through Time.maximumDeltaTime.
                if (n >= 10) { Time.s_FixedAccum = 0f; break; }
                Time.s_FixedAccum -= Time.fixedDeltaTime;
                Time.s_InFixed = true;
                try { RunMessage("FixedUpdate"); } finally { Time.s_InFixed = false; }
            }
            RunStarts();
            RunMessage("Update");
            RunInvokes();
            RunCoroutines(false);
            RunMessage("LateUpdate");
            RunCoroutines(true);
            RunDestroyQueue();
            if (s_PendingScene != null) LoadPendingScene();
        }

        public static void Reset()
        {
            for (int pass = 0; pass < 4 && s_Objects.Count > 0; pass++)
                foreach (GameObject go in s_Objects.ToArray()) if (go.transform.m_Parent == null || pass > 0) go.DestroyHierarchy(true);
            foreach (GameObject go in s_Objects) { go.m_Destroyed = true; foreach (Component c in go.m_Components) c.m_Destroyed = true; }
            s_Objects.Clear(); s_Behaviours.Clear(); s_DestroyQueue.Clear(); s_Coroutines.Clear(); s_Invokes.Clear();
            s_Scenes.Clear(); s_PendingScene = null; s_PendingOp = null; s_Deferring = 0;
            ActiveScene = ""; IsQuitting = false;
            Time.ResetAll();
        }

        public static void Quit()
        {
            IsQuitting = true;
            foreach (MonoBehaviour mb in s_Behaviours.ToArray()) if (mb.m_Awoken && !mb.m_Destroyed) CallMessage(mb, "OnApplicationQuit", null);
        }

        // Turns a tree into a prefab asset: outside the scene (its scripts don't run, Find doesn't see it,
        // scene loads keep it); Instantiate makes live copies of it.
        public static GameObject MakePrefab(GameObject go)
        {
            GameObject root = go.transform.root.gameObject;
            var states = new List<KeyValuePair<Behaviour, bool>>();
            root.CollectStates(states);
            root.m_IsAsset = true;
            ApplyStateChanges(states);
            return go;
        }

        // ---- scenes ----
        internal static AsyncOperation RequestScene(string name)
        {
            s_PendingScene = name;
            return s_PendingOp = new AsyncOperation();
        }
        internal static int SceneIndex(string name) => s_Scenes.FindIndex(p => p.Key == name);

        static void LoadPendingScene()
        {
            string name = s_PendingScene;
            AsyncOperation op = s_PendingOp;
            s_PendingScene = null; s_PendingOp = null;
            foreach (GameObject go in s_Objects.ToArray())
                if (!go.m_Destroyed && go.transform.m_Parent == null && !go.m_DontDestroy && !go.m_IsAsset) go.DestroyHierarchy(true);
            ActiveScene = name;
            int i = SceneIndex(name);
            // For a name that was never registered, this stub has already destroyed the scene's
            // objects and changed ActiveScene before it writes the error. Unity keeps the loaded
            // scene as it is and only logs an error.
            if (i < 0) Console.Error.WriteLine("Scene '" + name + "' couldn't be loaded because it has not been registered (EngineLoop.RegisterScene).");
            else
            {
                // Like a scene file: every object exists before the first Awake/OnEnable runs.
                s_Deferring++;
                try { s_Scenes[i].Value(); } catch (Exception e) { LogException(e); }
                finally { s_Deferring--; }
                foreach (MonoBehaviour mb in s_Behaviours.ToArray())
                    if (!mb.m_Awoken) ApplyStateChanges(new List<KeyValuePair<Behaviour, bool>> { new KeyValuePair<Behaviour, bool>(mb, false) });
            }
            if (op != null) op.m_Done = true;
        }

        // ---- script messages ----
        internal static void LogException(Exception e)
        {
            while (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
            // Exceptions thrown by scripts and coroutines are written straight to standard error,
            // so they never reach Debug or Application.logMessageReceived. Unity reports them
            // through its log and that event.
            var sb = new System.Text.StringBuilder(e.GetType().FullName + ": " + e.Message);
            foreach (string line in (e.StackTrace ?? "").Split('\n'))
                if (!line.Contains("System.Reflection.") && !line.Contains("InvokeStub_")) sb.Append('\n').Append(line.TrimEnd('\r'));
            Console.Error.WriteLine(sb.ToString());
        }

        // The method of that name declared on the script's class or a base class (private too); prefers no parameters.
        static MethodInfo FindMethod(Type type, string name)
        {
            lock (s_Methods)
            {
                if (s_Methods.TryGetValue((type, name), out MethodInfo mi)) return mi;
                for (Type t = type; t != null && t != typeof(MonoBehaviour) && mi == null; t = t.BaseType)
                    foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (m.Name != name || m.IsGenericMethodDefinition) continue;
                        int n = m.GetParameters().Length;
                        if (n == 0) { mi = m; break; }
                        if (n == 1 && mi == null) mi = m;
                    }
                return s_Methods[(type, name)] = mi;
            }
        }

        static object CallMessage(MonoBehaviour mb, string name, object arg)
        {
            MethodInfo mi = FindMethod(mb.GetType(), name);
            if (mi == null) return null;
            try
            {
                object[] args = mi.GetParameters().Length == 0 ? null : new[] { arg };
                return mi.Invoke(mb, args);
            }
            catch (Exception e) { LogException(e); return null; }
        }

        internal static object CallByName(MonoBehaviour mb, string name, object arg, bool logMissing = false)
        {
            // A name with no matching method is passed over silently unless logMissing is set. So
            // Invoke and SendMessage of an unknown method do nothing here, where Unity logs an
            // error for each.
            if (FindMethod(mb.GetType(), name) == null)
            {
                if (logMissing) Console.Error.WriteLine("Coroutine '" + name + "' couldn't be started: no such method on " + mb.GetType().Name);
                return null;
            }
            return CallMessage(mb, name, arg);
        }

        static void RunStarts()
        {
            for (int pass = 0; pass < 10; pass++)
            {
                bool any = false;
                foreach (MonoBehaviour mb in s_Behaviours.ToArray())
                {
                    if (mb.m_Started || !mb.m_Awoken || !mb.isActiveAndEnabled) continue;
                    mb.m_Started = true; any = true;
                    if (CallMessage(mb, "Start", null) is IEnumerator e && !mb.m_Destroyed) StartCoroutine(mb, e, "Start");
                }
                if (!any) break;
            }
        }

        static void RunMessage(string name)
        {
            foreach (MonoBehaviour mb in s_Behaviours.ToArray())
                if (mb.m_Started && mb.isActiveAndEnabled && FindMethod(mb.GetType(), name) != null) CallMessage(mb, name, null);
        }

        // Calls Awake/OnEnable/OnDisable for behaviours whose live state (active and enabled) changed since 'before'.
        internal static void ApplyStateChanges(List<KeyValuePair<Behaviour, bool>> before, Behaviour dying = null)
        {
            foreach (var p in before)
            {
                if (!(p.Key is MonoBehaviour mb) || (s_Deferring > 0 && !mb.m_Awoken)) continue;
                bool goActive = mb != dying && !mb.m_Destroyed && mb.m_GameObject != null && mb.m_GameObject.activeInHierarchy;
                if (goActive && !mb.m_Awoken)
                {
                    mb.m_Awoken = true;
                    CallMessage(mb, "Awake", null);
                    goActive = !mb.m_Destroyed && mb.m_GameObject.activeInHierarchy;
                }
                bool live = goActive && mb.m_Enabled;
                if (live && !p.Value) CallMessage(mb, "OnEnable", null);
                else if (!live && p.Value)
                {
                    CallMessage(mb, "OnDisable", null);
                    if (!goActive) mb.StopAllCoroutines();
                }
            }
        }

        internal static void OnDestroyed(MonoBehaviour mb)
        {
            if (mb.m_Destroyed || !s_Behaviours.Remove(mb)) return;
            mb.StopAllCoroutines();
            if (mb.m_Awoken) CallMessage(mb, "OnDestroy", null);
            mb.StopAllCoroutines();
            s_Invokes.RemoveAll(i => i.owner == (object)mb);
        }

        static void RunDestroyQueue()
        {
            if (s_DestroyQueue.Count == 0) return;
            foreach (Object o in s_DestroyQueue.ToArray())
            {
                if (o.m_Destroyed) { s_DestroyQueue.Remove(o); continue; }
                if (o.m_DestroyAt > Time.s_Time) continue;
                s_DestroyQueue.Remove(o);
                Object.DestroyNow(o);
            }
        }

        // ---- Invoke ----
        internal static void AddInvoke(MonoBehaviour mb, string name, float time, float rate)
        {
            s_Invokes.Add(new InvokeEntry { owner = mb, name = name, at = Time.s_Time + Math.Max(0f, time), rate = rate });
        }
        internal static bool IsInvoking(MonoBehaviour mb, string name) => s_Invokes.Exists(i => i.owner == (object)mb && i.name == name);
        internal static void CancelInvoke(MonoBehaviour mb, string name) { s_Invokes.RemoveAll(i => i.owner == (object)mb && (name == null || i.name == name)); }

        static void RunInvokes()
        {
            foreach (InvokeEntry e in s_Invokes.ToArray())
            {
                for (int n = 0; n < 100 && e.at <= Time.s_Time && s_Invokes.Contains(e); n++)
                {
                    if (e.owner.m_Destroyed) { s_Invokes.Remove(e); break; }
                    if (e.rate > 0f) e.at += e.rate; else s_Invokes.Remove(e);
                    CallByName(e.owner, e.name, null);
                }
            }
        }

        // ---- coroutines ----
        internal static Coroutine StartCoroutine(MonoBehaviour mb, IEnumerator routine, string methodName)
        {
            if (routine == null) throw new NullReferenceException("routine is null");
            if (mb.m_Destroyed || mb.m_GameObject == null || !mb.m_GameObject.activeInHierarchy)
            {
                // This goes to standard error rather than through Debug.LogError, so
                // logMessageReceived does not see it as it would in Unity.
                Console.Error.WriteLine("Coroutine couldn't be started because the game object '" + mb.name + "' is inactive!");
                return null;
            }
            var c = new Coroutine(mb, routine, methodName);
            mb.m_Coroutines.Add(c);
            s_Coroutines.Add(c);
            Advance(c);
            return c;
        }

        static void Advance(Coroutine c)
        {
            bool more;
            try { more = c.m_Routine.MoveNext(); }
            catch (Exception e) { LogException(e); more = false; }
            if (c.m_Done) return;
            if (!more)
            {
                c.Stop();
                Coroutine waiter = c.m_Waiter;
                if (waiter != null && !waiter.m_Done && waiter.m_Wait == c) Advance(waiter);
                return;
            }
            object y = c.m_Routine.Current;
            c.m_Frame = Time.s_Frame;
            if (y is WaitForSeconds w) c.m_Until = Time.s_Time + w.m_Seconds;
            else if (y is IEnumerator e && !(y is CustomYieldInstruction))
            {
                y = StartCoroutine(c.m_Owner, e, null);
                if (c.m_Done) return;
            }
            if (y is Coroutine child && !child.m_Done) child.m_Waiter = c;
            c.m_Wait = y;
        }

        static bool Ready(Coroutine c, bool endOfFrame)
        {
            object y = c.m_Wait;
            if (y is WaitForEndOfFrame) return endOfFrame;
            if (endOfFrame) return false;
            if (y is WaitForSeconds) return Time.s_Frame > c.m_Frame && Time.s_Time >= c.m_Until;
            if (y is Coroutine child) return child.m_Done;
            if (y is CustomYieldInstruction cy) return !cy.keepWaiting;
            if (y is AsyncOperation op) return op.isDone;
            return Time.s_Frame > c.m_Frame;
        }

        static void RunCoroutines(bool endOfFrame)
        {
            foreach (Coroutine c in s_Coroutines.ToArray())
            {
                if (c.m_Done) continue;
                MonoBehaviour mb = c.m_Owner;
                if (mb.m_Destroyed || mb.m_GameObject == null || !mb.m_GameObject.activeInHierarchy) { c.Stop(); continue; }
                bool ready;
                try { ready = Ready(c, endOfFrame); } catch (Exception e) { LogException(e); ready = true; }
                if (ready) Advance(c);
            }
        }
    }
}
