// Stand-in for the Unity engine (no registry serves it): the host-facing side. It keeps the scene,
// sends the messages (Awake, Start, Update, ...) by reflection, runs frames, destroys at the end
// of a frame, loads scenes and resets all engine state.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Host
    {
        internal enum Msg
        {
            Awake, OnEnable, OnDisable, Start, FixedUpdate, Update, LateUpdate, OnDestroy,
            OnApplicationPause, OnTriggerEnter, OnTriggerStay, OnTriggerExit, OnControllerColliderHit,
        }

        internal static readonly List<GameObject> scene = new List<GameObject>();
        static readonly List<GameObject> assets = new List<GameObject>();
        static readonly List<Object> pendingDestroy = new List<Object>();
        static readonly Dictionary<Type, MethodInfo[]> methodCache = new Dictionary<Type, MethodInfo[]>();
        static bool inFrame, initializersRun;
        static string pendingScene;

        // Destroys everything (no messages), then clears every static engine state.
        public static void Reset()
        {
            PlayerPrefs.Reset();
            foreach (var g in scene.Concat(assets).ToArray())
            {
                g.destroyed = true;
                foreach (var c in g.components)
                {
                    c.destroyed = true;
                }
            }
            scene.Clear();
            assets.Clear();
            pendingDestroy.Clear();
            inFrame = initializersRun = false;
            pendingScene = null;
            SceneManager.Reset();
            Resources.Clear();
            Input.Reset();
            Time.Reset();
            PhysicsWorld.Reset();
            Application.targetFrameRate = -1;
            AudioListener.volume = 1f;
            DG.Tweening.DOTween.Reset();
        }

        public static void Frame()
        {
            if (inFrame)
            {
                throw new InvalidOperationException("Host.Frame called during a frame.");
            }
            inFrame = true;
            try
            {
                Time.Advance();
                RunStarts();
                // FixedUpdate and the physics step run exactly once per frame here, whatever the
                // time step, whereas Unity runs them on a fixed timestep, so zero or several times
                // in one frame.
                Broadcast(Msg.FixedUpdate);
                PhysicsWorld.Step();
                Broadcast(Msg.Update);
                DG.Tweening.DOTween.Step(Time.deltaTime, Time.unscaledDeltaTime);
                EngineUpdates();
                Broadcast(Msg.LateUpdate);
                DestroyPending();
                if (pendingScene != null)
                {
                    var name = pendingScene;
                    pendingScene = null;
                    LoadNow(name);
                }
                Input.EndFrame();
            }
            finally
            {
                inFrame = false;
            }
        }

        // Frames until that much unscaled time has passed.
        public static void Run(float seconds)
        {
            double end = Time.UnscaledExact + seconds - 1e-6;
            while (Time.UnscaledExact < end)
            {
                Frame();
            }
        }

        public static void Pause(bool paused)
        {
            foreach (var g in scene.ToArray())
            {
                if (g.activeInHierarchy)
                {
                    SendToObject(g, Msg.OnApplicationPause, paused);
                }
            }
        }

        // A prefab asset: never in the scene, never gets messages.
        public static GameObject CreatePrefab(string name)
        {
            var g = new GameObject(name, false);
            Register(g, true);
            return g;
        }

        public static void AddResource(Object asset)
        {
            Resources.Add(asset);
        }

        internal static void Register(GameObject g, bool asset)
        {
            g.isAsset = asset;
            (asset ? assets : scene).Add(g);
        }

        internal static void MakeAsset(List<GameObject> subtree)
        {
            foreach (var g in subtree)
            {
                if (!g.isAsset && scene.Remove(g))
                {
                    Register(g, true);
                }
            }
        }

        internal static void RequestLoad(string name)
        {
            pendingScene = name;
            if (!inFrame)
            {
                pendingScene = null;
                LoadNow(name);
            }
        }

        /// <summary>
        /// No objects of the named scene are built: old root objects not marked dontDestroy are
        /// destroyed and SceneManager.RaiseLoaded is called, whereas Unity also creates the
        /// contents of the loaded scene.
        /// </summary>
        static void LoadNow(string name)
        {
            DestroyPending();
            foreach (var g in scene.ToArray())
            {
                if (!g.destroyed && g.tr.parentTr == null && !g.dontDestroy)
                {
                    DestroyNow(g);
                }
            }
            DestroyPending();
            if (!initializersRun)
            {
                initializersRun = true;
                // The attribute's load type is not read: every such method runs once, at the first
                // scene load and before RaiseLoaded, whereas Unity picks the moment from
                // RuntimeInitializeLoadType, after the scene's Awake calls by default.
                RunInitializers();
            }
            SceneManager.RaiseLoaded(name);
        }

        // Static [RuntimeInitializeOnLoadMethod] methods of the loaded assemblies that use the engine.
        static void RunInitializers()
        {
            var engine = typeof(Host).Assembly;
            foreach (var asm in AppDomain.CurrentDomain.GetAssemblies())
            {
                if (asm != engine && !asm.GetReferencedAssemblies().Any(r => r.Name == engine.GetName().Name))
                {
                    continue;
                }
                Type[] types;
                try
                {
                    types = asm.GetTypes();
                }
                catch (ReflectionTypeLoadException e)
                {
                    types = e.Types.Where(t => t != null).ToArray();
                }
                foreach (var t in types.Where(t => !t.ContainsGenericParameters))
                {
                    foreach (var m in t.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (m.IsDefined(typeof(RuntimeInitializeOnLoadMethodAttribute), false))
                        {
                            Invoke(m, null, null);
                        }
                    }
                }
            }
        }

        internal static void Destroy(Object obj)
        {
            if (!(obj is null) && !obj.destroyed && !pendingDestroy.Contains(obj))
            {
                pendingDestroy.Add(obj);
            }
        }

        static void DestroyPending()
        {
            while (pendingDestroy.Count > 0)
            {
                var list = pendingDestroy.ToArray();
                pendingDestroy.Clear();
                foreach (var o in list)
                {
                    DestroyNow(o);
                }
            }
        }

        // OnDisable then OnDestroy; a GameObject takes its whole hierarchy with it.
        static void DestroyNow(Object obj)
        {
            // Destroying a Transform is silently ignored here; Unity refuses it and logs an error.
            if (obj.destroyed || obj is Transform)
            {
                return;
            }
            if (obj is Component c)
            {
                Deactivate(c);
                if (c.awoken && !c.go.isAsset)
                {
                    Send(c, Msg.OnDestroy, null);
                }
                c.go.components.Remove(c);
                c.destroyed = true;
                return;
            }
            if (obj is GameObject g)
            {
                var sub = g.Subtree();
                foreach (var x in sub)
                {
                    foreach (var comp in x.components.ToArray())
                    {
                        Deactivate(comp);
                    }
                }
                foreach (var x in sub)
                {
                    foreach (var comp in x.components.ToArray())
                    {
                        if (comp.awoken && !x.isAsset)
                        {
                            Send(comp, Msg.OnDestroy, null);
                        }
                    }
                }
                g.tr.Attach(null);
                foreach (var x in sub)
                {
                    x.destroyed = true;
                    foreach (var comp in x.components)
                    {
                        comp.destroyed = true;
                    }
                    scene.Remove(x);
                    assets.Remove(x);
                }
                return;
            }
            obj.destroyed = true;
        }

        // Awake (once) and OnEnable for a component whose object is active in the scene.
        internal static void Activate(Component c)
        {
            if (c.destroyed || c.go.isAsset || !c.go.activeInHierarchy)
            {
                return;
            }
            if (!c.awoken)
            {
                c.awoken = true;
                Send(c, Msg.Awake, null);
            }
            if (!c.enableSent && IsEnabled(c) && !c.destroyed && c.go.activeInHierarchy)
            {
                c.enableSent = true;
                Send(c, Msg.OnEnable, null);
            }
        }

        internal static void Deactivate(Component c)
        {
            if (c.enableSent)
            {
                c.enableSent = false;
                Send(c, Msg.OnDisable, null);
            }
        }

        internal static bool[] ActiveStates(List<GameObject> subtree) => subtree.Select(g => g.activeInHierarchy).ToArray();

        // After an activation change: OnEnable (and a first Awake) or OnDisable where it changed.
        internal static void ApplyActivation(List<GameObject> subtree, bool[] before)
        {
            for (int i = 0; i < subtree.Count; i++)
            {
                bool now = subtree[i].activeInHierarchy;
                if (now != before[i])
                {
                    foreach (var c in subtree[i].components.ToArray())
                    {
                        if (now)
                        {
                            Activate(c);
                        }
                        else
                        {
                            Deactivate(c);
                        }
                    }
                }
            }
        }

        static bool IsEnabled(Component c) => !(c is Behaviour b) || b.enabledFlag;

        // Start before the first Update; components added during Start also start this frame.
        static void RunStarts()
        {
            bool any = true;
            while (any)
            {
                any = false;
                foreach (var g in scene.ToArray())
                {
                    foreach (var c in g.components.ToArray())
                    {
                        if (!c.started && c.awoken && !c.destroyed && IsEnabled(c) && g.activeInHierarchy)
                        {
                            c.started = any = true;
                            Send(c, Msg.Start, null);
                        }
                    }
                }
            }
        }

        static void Broadcast(Msg msg)
        {
            foreach (var g in scene.ToArray())
            {
                foreach (var c in g.components.ToArray())
                {
                    if (c.started && !c.destroyed && IsEnabled(c) && g.activeInHierarchy)
                    {
                        Send(c, msg, null);
                    }
                }
            }
        }

        static void EngineUpdates()
        {
            foreach (var g in scene.ToArray())
            {
                foreach (var c in g.components.ToArray())
                {
                    if (!c.destroyed && IsEnabled(c) && g.activeInHierarchy)
                    {
                        try
                        {
                            c.EngineUpdate(Time.deltaTime, Time.unscaledDeltaTime);
                        }
                        catch (Exception e)
                        {
                            Debug.LogError(e);
                        }
                    }
                }
            }
        }

        // To every (awoken) component of the object, disabled ones included.
        internal static void SendToObject(GameObject g, Msg msg, object arg)
        {
            foreach (var c in g.components.ToArray())
            {
                if (c.awoken && !c.destroyed)
                {
                    Send(c, msg, arg);
                }
            }
        }

        // An exception in a message is printed and the frame goes on, as in the engine.
        static void Send(Component c, Msg msg, object arg)
        {
            // Messages are plain reflection calls, so a Start declared to return IEnumerator only
            // creates an iterator whose body never runs, whereas Unity runs such a Start as a
            // coroutine.
            var m = Methods(c.GetType())[(int)msg];
            if (m != null)
            {
                Invoke(m, c, msg >= Msg.OnApplicationPause ? new[] { arg } : null);
            }
        }

        static void Invoke(MethodInfo m, object target, object[] args)
        {
            try
            {
                m.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogError(e.InnerException);
            }
        }

        // The message methods a type declares (public or not, inherited included), found once.
        static MethodInfo[] Methods(Type type)
        {
            if (methodCache.TryGetValue(type, out var found))
            {
                return found;
            }
            var names = (Msg[])Enum.GetValues(typeof(Msg));
            found = new MethodInfo[names.Length];
            foreach (var msg in names)
            {
                int argc = msg >= Msg.OnApplicationPause ? 1 : 0;
                for (var t = type; t != null && found[(int)msg] == null; t = t.BaseType)
                {
                    found[(int)msg] = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(m => m.Name == msg.ToString() && !m.IsGenericMethodDefinition && m.GetParameters().Length == argc);
                }
            }
            methodCache[type] = found;
            return found;
        }
    }
}
