// Stand-in for the Unity engine: Engine, the host's entry points and the frame loop (not Unity API).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Engine
    {
        // Frame length in seconds; the fixed step is Time.fixedDeltaTime.
        public static float FrameTime = 0.02f;

        sealed class InvokeEntry
        {
            internal MonoBehaviour owner;
            internal string methodName;
            internal double due;
            internal bool done;
        }

        sealed class DestroyEntry
        {
            internal Object target;
            internal double due;
        }

        static readonly List<Object> all = new List<Object>();
        static readonly List<GameObject> gameObjects = new List<GameObject>();
        static readonly List<Component> components = new List<Component>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<InvokeEntry> invokes = new List<InvokeEntry>();
        static readonly List<DestroyEntry> destroyQueue = new List<DestroyEntry>();
        static readonly SortedDictionary<int, KeyValuePair<string, Action>> scenes = new SortedDictionary<int, KeyValuePair<string, Action>>();
        static Dictionary<(int, int), (Collider, Collider)> triggerPairs = new Dictionary<(int, int), (Collider, Collider)>();
        static int pendingLevel = -1;
        static int deferAwake;

        internal static double time;
        internal static double timeSinceLevelLoad;
        internal static double realtime;
        internal static double fixedTime;
        internal static float deltaTime;
        internal static int frameCount;
        internal static int loadedLevel;
        internal static string loadedLevelName = "";

        internal static bool AwakeDeferred { get { return deferAwake > 0; } }

        public static void RegisterScene(int index, string name, Action build)
        {
            scenes[index] = new KeyValuePair<string, Action>(name, build);
        }

        // Runs one frame in the contract's order.
        public static void Step()
        {
            if (pendingLevel >= 0)
            {
                DoLoad();
            }
            frameCount++;
            double frame = Exact(FrameTime);
            // No Time.maximumDeltaTime cap: however long FrameTime is, all of it is added and as
            // many fixed steps as fit are run, where Unity clamps the frame's deltaTime to that
            // maximum.
            double dt = frame * Time.timeScale;
            time += dt;
            timeSinceLevelLoad += dt;
            realtime += frame;
            deltaTime = (float)dt;
            Input.BeginFrame();
            RunStarts();
            double fixedStep = Exact(Time.fixedDeltaTime);
            while (fixedStep > 0 && fixedTime + fixedStep <= time + 1e-7)
            {
                fixedTime += fixedStep;
                deltaTime = Time.fixedDeltaTime;
                SendToAll("FixedUpdate");
                RunTriggers();
            }
            deltaTime = (float)dt;
            SendToAll("Update");
            RunInvokes();
            RunCoroutines();
            AdvanceDevices((float)dt);
            SendToAll("LateUpdate");
            ProcessDestroyQueue();
            if (pendingLevel >= 0)
            {
                DoLoad();
            }
        }

        // Steps until that much game time has passed (at timeScale 1; the number of frames is seconds / FrameTime).
        public static void Run(float seconds)
        {
            int frames = (int)Math.Ceiling(Exact(seconds) / Exact(FrameTime) - 1e-6);
            for (int i = 0; i < frames; i++)
            {
                Step();
            }
        }

        // Forgets every object (they then compare == null), the scenes, coroutines, invokes, time, input, in-memory PlayerPrefs, Debug.Lines.
        public static void Reset()
        {
            // As at quitting, live objects get OnDisable and OnDestroy first.
            foreach (GameObject g in gameObjects.ToArray())
            {
                if (!g.destroyed && ReferenceEquals(g.transform.parent, null))
                {
                    DestroyGameObject(g);
                }
            }
            foreach (Object o in all)
            {
                if (o is GameObject || o is Component)
                {
                    o.destroyed = true;
                }
            }
            all.Clear();
            gameObjects.Clear();
            components.Clear();
            coroutines.Clear();
            invokes.Clear();
            destroyQueue.Clear();
            scenes.Clear();
            triggerPairs.Clear();
            pendingLevel = -1;
            deferAwake = 0;
            time = 0;
            timeSinceLevelLoad = 0;
            realtime = 0;
            fixedTime = 0;
            deltaTime = 0f;
            frameCount = 0;
            loadedLevel = 0;
            loadedLevelName = "";
            Time.timeScale = 1f;
            Time.fixedDeltaTime = 0.02f;
            Input.Reset();
            PlayerPrefs.Reset();
            Physics.ResetLayerCollisions();
            Debug.Lines.Clear();
            Shader.ResetGlobals();
            Random.Reset();
            Screen.width = 800;
            Screen.height = 480;
        }

        // A prefab: out of the scene (no messages, not found), survives scene loads. Its root is made active
        // (silently), so Instantiate gives an active copy even of a prefab built inactive to keep Awake off it.
        public static void MakeAsset(GameObject root)
        {
            root.transform.Detach();
            MarkAsset(root.transform);
            root.activeFlag = true;
        }

        static void MarkAsset(Transform t)
        {
            t.gameObject.isAsset = true;
            foreach (Transform c in t.children)
            {
                MarkAsset(c);
            }
        }

        static double Exact(float f)
        {
            return (double)(decimal)f;
        }

        // ---- registry ----

        internal static void Track(Object o)
        {
            all.Add(o);
        }

        internal static void AddGameObject(GameObject g)
        {
            gameObjects.Add(g);
        }

        internal static void AddComponent(Component c)
        {
            components.Add(c);
        }

        internal static IEnumerable<GameObject> SceneObjects()
        {
            for (int i = 0; i < gameObjects.Count; i++)
            {
                GameObject g = gameObjects[i];
                if (!g.destroyed && !g.isAsset)
                {
                    yield return g;
                }
            }
        }

        internal static IEnumerable<Component> SceneComponents()
        {
            for (int i = 0; i < components.Count; i++)
            {
                Component c = components[i];
                if (!c.destroyed && !c.gameObject.isAsset)
                {
                    yield return c;
                }
            }
        }

        internal static Object[] AllObjects(Type type)
        {
            List<Object> found = new List<Object>();
            foreach (Object o in all)
            {
                if (!o.destroyed && type.IsInstanceOfType(o))
                {
                    found.Add(o);
                }
            }
            return TypedArray(found, type);
        }

        internal static Object[] TypedArray(List<Object> found, Type type)
        {
            Array array = Array.CreateInstance(typeof(Object).IsAssignableFrom(type) ? type : typeof(Object), found.Count);
            for (int i = 0; i < found.Count; i++)
            {
                array.SetValue(found[i], i);
            }
            return (Object[])array;
        }

        // ---- life cycle ----

        internal static void Activate(MonoBehaviour mb)
        {
            if (mb.awoken)
            {
                return;
            }
            mb.awoken = true;
            Messages.Send(mb, "Awake", null);
            if (!mb.destroyed && mb.enabled && mb.gameObject.activeInHierarchy)
            {
                Messages.Send(mb, "OnEnable", null);
            }
        }

        internal static void ActivatePending(IEnumerable<Component> list)
        {
            foreach (Component c in new List<Component>(list))
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb != null && !mb.awoken && !mb.destroyed && !mb.gameObject.isAsset && mb.gameObject.activeInHierarchy)
                {
                    Activate(mb);
                }
            }
        }

        internal static void BeginDefer()
        {
            deferAwake++;
        }

        internal static void EndDefer()
        {
            deferAwake--;
        }

        // After an Instantiate outside a scene build: Awake for the copy's components, in order.
        internal static void EndDeferActivate(GameObject root)
        {
            if (deferAwake == 0 && !root.isAsset)
            {
                ActivatePending(root.GetComponentsInChildren<Component>(true));
            }
        }

        internal static void ChangeActive(GameObject g, Action change)
        {
            if (g.isAsset)
            {
                change();
                return;
            }
            List<KeyValuePair<MonoBehaviour, bool>> before = new List<KeyValuePair<MonoBehaviour, bool>>();
            foreach (MonoBehaviour mb in g.GetComponentsInChildren<MonoBehaviour>(true))
            {
                before.Add(new KeyValuePair<MonoBehaviour, bool>(mb, mb.gameObject.activeInHierarchy));
            }
            change();
            foreach (var pair in before)
            {
                MonoBehaviour mb = pair.Key;
                if (mb.destroyed)
                {
                    continue;
                }
                bool now = mb.gameObject.activeInHierarchy;
                if (pair.Value && !now)
                {
                    if (mb.awoken && mb.enabled)
                    {
                        Messages.Send(mb, "OnDisable", null);
                    }
                    StopCoroutines(mb, c => true);
                }
                else if (!pair.Value && now)
                {
                    if (!mb.awoken)
                    {
                        if (!AwakeDeferred)
                        {
                            Activate(mb);
                        }
                    }
                    else if (mb.enabled)
                    {
                        Messages.Send(mb, "OnEnable", null);
                    }
                }
            }
        }

        static bool Runs(MonoBehaviour mb)
        {
            return !mb.destroyed && mb.awoken && mb.enabled && !mb.gameObject.isAsset && mb.gameObject.activeInHierarchy;
        }

        static void RunStarts()
        {
            bool again = true;
            while (again)
            {
                again = false;
                foreach (Component c in components.ToArray())
                {
                    MonoBehaviour mb = c as MonoBehaviour;
                    if (mb != null && !mb.started && Runs(mb))
                    {
                        mb.started = true;
                        again = true;
                        Messages.Send(mb, "Start", null);
                    }
                }
            }
        }

        static void SendToAll(string message)
        {
            foreach (Component c in components.ToArray())
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb != null && mb.started && Runs(mb) && Messages.Has(mb, message))
                {
                    Messages.Send(mb, message, null);
                }
            }
        }

        // ---- Invoke ----

        internal static void AddInvoke(MonoBehaviour owner, string methodName, float delay)
        {
            invokes.Add(new InvokeEntry { owner = owner, methodName = methodName, due = time + Exact(delay) });
        }

        internal static void CancelInvoke(MonoBehaviour owner, string methodName)
        {
            foreach (InvokeEntry e in invokes)
            {
                if (ReferenceEquals(e.owner, owner) && (methodName == null || e.methodName == methodName))
                {
                    e.done = true;
                }
            }
            invokes.RemoveAll(e => e.done);
        }

        static void RunInvokes()
        {
            foreach (InvokeEntry e in invokes.ToArray())
            {
                if (e.done)
                {
                    continue;
                }
                if (e.owner.destroyed || e.owner.gameObject.isAsset)
                {
                    e.done = true;
                    continue;
                }
                if (time + 1e-6 < e.due)
                {
                    continue;
                }
                e.done = true;
                if (!Messages.Send(e.owner, e.methodName, null))
                {
                    Debug.LogError("Trying to Invoke method: " + e.owner.GetType().Name + "." + e.methodName + " couldn't be called.");
                }
            }
            invokes.RemoveAll(e => e.done);
        }

        // ---- coroutines ----

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            if (owner.destroyed || !owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                return null;
            }
            Coroutine c = new Coroutine();
            c.owner = owner;
            c.routine = routine;
            c.methodName = methodName;
            coroutines.Add(c);
            AdvanceCoroutine(c);
            return c;
        }

        internal static void StopCoroutines(MonoBehaviour owner, Predicate<Coroutine> which)
        {
            foreach (Coroutine c in coroutines)
            {
                if (ReferenceEquals(c.owner, owner) && which(c))
                {
                    c.done = true;
                }
            }
        }

        static void AdvanceCoroutine(Coroutine c)
        {
            c.lastFrame = frameCount;
            bool more;
            try
            {
                more = c.routine.MoveNext();
            }
            catch (Exception e)
            {
                Messages.LogException(e);
                more = false;
            }
            if (!more || c.done)
            {
                c.done = true;
                return;
            }
            object yielded = c.routine.Current;
            c.waitFor = null;
            c.resumeTime = double.NegativeInfinity;
            // Only WaitForSeconds and an unfinished Coroutine are waited on; anything else,
            // including WaitForFixedUpdate, WaitForEndOfFrame or a yielded IEnumerator, resumes on
            // the next frame, where Unity waits for that instruction or runs the IEnumerator as a
            // nested coroutine.
            WaitForSeconds wait = yielded as WaitForSeconds;
            Coroutine other = yielded as Coroutine;
            if (wait != null)
            {
                c.resumeTime = time + Exact(wait.seconds);
            }
            else if (other != null && !other.done)
            {
                c.waitFor = other;
            }
        }

        static void RunCoroutines()
        {
            foreach (Coroutine c in coroutines.ToArray())
            {
                if (c.done)
                {
                    continue;
                }
                if (c.owner.destroyed || c.owner.gameObject.isAsset || !c.owner.gameObject.activeInHierarchy)
                {
                    c.done = true;
                    continue;
                }
                if (c.lastFrame == frameCount || (c.waitFor != null && !c.waitFor.done) || time + 1e-6 < c.resumeTime)
                {
                    continue;
                }
                AdvanceCoroutine(c);
            }
            coroutines.RemoveAll(c => c.done);
        }

        // ---- animation and audio ----

        static void AdvanceDevices(float dt)
        {
            foreach (Component c in components.ToArray())
            {
                Behaviour b = c as Behaviour;
                // A disabled or inactive AudioSource is only skipped, so its play time stops
                // running but isPlaying keeps its value; in Unity, disabling an AudioSource stops
                // its playback.
                if (b == null || b.destroyed || !b.enabled || b.gameObject.isAsset || !b.gameObject.activeInHierarchy)
                {
                    continue;
                }
                Animation anim = b as Animation;
                if (anim != null)
                {
                    anim.Advance(dt);
                }
                AudioSource source = b as AudioSource;
                if (source != null)
                {
                    source.Advance(dt);
                }
            }
        }

        // ---- triggers ----

        static void RunTriggers()
        {
            var bodyOf = new Dictionary<object, Rigidbody>(ReferenceEqualityComparer.Instance);
            foreach (Component c in components)
            {
                Rigidbody rb = c as Rigidbody;
                if (rb != null && !rb.destroyed && !rb.gameObject.isAsset && !bodyOf.ContainsKey(rb.gameObject))
                {
                    bodyOf[rb.gameObject] = rb;
                }
            }
            if (bodyOf.Count == 0 && triggerPairs.Count == 0)
            {
                return;
            }
            List<Collider> colliders = new List<Collider>();
            List<Rigidbody> bodies = new List<Rigidbody>();
            List<Vector3> mins = new List<Vector3>();
            List<Vector3> maxs = new List<Vector3>();
            foreach (Component c in components)
            {
                Collider col = c as Collider;
                if (col != null && !col.destroyed && col.enabled && !col.gameObject.isAsset && col.gameObject.activeInHierarchy)
                {
                    Rigidbody body = null;
                    for (Transform t = col.transform; !ReferenceEquals(t, null) && body == null; t = t.parent)
                    {
                        bodyOf.TryGetValue(t.gameObject, out body);
                    }
                    // Pairs are found from overlapping world bounding boxes, so rotated boxes and
                    // capsules can pair where Unity's exact shapes would not touch.
                    Bounds b = col.bounds;
                    colliders.Add(col);
                    bodies.Add(body);
                    mins.Add(b.min);
                    maxs.Add(b.max);
                }
            }
            // Only colliders that reach the box around all the moving (Rigidbody) ones can pair.
            bool anyBody = false;
            Vector3 umin = Vector3.zero, umax = Vector3.zero;
            for (int i = 0; i < colliders.Count; i++)
            {
                if (!ReferenceEquals(bodies[i], null))
                {
                    umin = anyBody ? Vector3.Min(umin, mins[i]) : mins[i];
                    umax = anyBody ? Vector3.Max(umax, maxs[i]) : maxs[i];
                    anyBody = true;
                }
            }
            List<int> near = new List<int>();
            for (int j = 0; anyBody && j < colliders.Count; j++)
            {
                if (Overlap(umin, umax, mins[j], maxs[j]))
                {
                    near.Add(j);
                }
            }
            var now = new Dictionary<(int, int), (Collider, Collider)>();
            foreach (int i in near)
            {
                if (ReferenceEquals(bodies[i], null))
                {
                    continue;
                }
                foreach (int j in near)
                {
                    if (j == i || (j < i && !ReferenceEquals(bodies[j], null)) || ReferenceEquals(bodies[i], bodies[j]))
                    {
                        continue;
                    }
                    Collider a = colliders[i];
                    Collider b = colliders[j];
                    if ((!a.isTrigger && !b.isTrigger) || Physics.LayersIgnored(a.gameObject.layer, b.gameObject.layer) || !Overlap(mins[i], maxs[i], mins[j], maxs[j]))
                    {
                        continue;
                    }
                    int ia = a.GetInstanceID();
                    int ib = b.GetInstanceID();
                    var key = ia < ib ? (ia, ib) : (ib, ia);
                    if (!now.ContainsKey(key))
                    {
                        now[key] = ia < ib ? (a, b) : (b, a);
                    }
                }
            }
            var old = triggerPairs;
            triggerPairs = now;
            foreach (var pair in now)
            {
                SendTrigger(old.ContainsKey(pair.Key) ? "OnTriggerStay" : "OnTriggerEnter", pair.Value.Item1, pair.Value.Item2);
            }
            foreach (var pair in old)
            {
                Collider a = pair.Value.Item1;
                Collider b = pair.Value.Item2;
                // As Unity does, a pair that ends because a collider was disabled, deactivated or destroyed sends no exit.
                if (!now.ContainsKey(pair.Key) && Usable(a) && Usable(b))
                {
                    SendTrigger("OnTriggerExit", a, b);
                }
            }
        }

        static bool Usable(Collider c)
        {
            return !c.destroyed && c.enabled && !c.gameObject.isAsset && c.gameObject.activeInHierarchy;
        }

        static bool Overlap(Vector3 amin, Vector3 amax, Vector3 bmin, Vector3 bmax)
        {
            return amin.x < bmax.x && bmin.x < amax.x && amin.y < bmax.y && bmin.y < amax.y && amin.z < bmax.z && bmin.z < amax.z;
        }

        static void SendTrigger(string message, Collider a, Collider b)
        {
            SendTo(a, message, b);
            SendTo(b, message, a);
        }

        // As Unity does, to the collider's object and also to its attached Rigidbody's object.
        static void SendTo(Collider c, string message, Collider other)
        {
            SendTo(c.gameObject, message, other);
            Rigidbody body = c.attachedRigidbody;
            if (body != null && body.gameObject != c.gameObject)
            {
                SendTo(body.gameObject, message, other);
            }
        }

        static void SendTo(GameObject g, string message, Collider other)
        {
            if (g.destroyed || other.destroyed)
            {
                return;
            }
            foreach (Component c in g.components.ToArray())
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb != null && !mb.destroyed && mb.awoken)
                {
                    Messages.Send(mb, message, other);
                }
            }
        }

        // ---- destroy ----

        internal static void QueueDestroy(Object o, float delay)
        {
            destroyQueue.Add(new DestroyEntry { target = o, due = time + Exact(delay) });
        }

        static void ProcessDestroyQueue()
        {
            bool any = false;
            while (true)
            {
                List<DestroyEntry> due = destroyQueue.FindAll(e => time + 1e-6 >= e.due);
                if (due.Count == 0)
                {
                    break;
                }
                destroyQueue.RemoveAll(e => due.Contains(e));
                foreach (DestroyEntry e in due)
                {
                    if (Object.Alive(e.target))
                    {
                        DestroyNow(e.target);
                        any = true;
                    }
                }
            }
            if (any)
            {
                Compact();
            }
        }

        static void Compact()
        {
            all.RemoveAll(o => o.destroyed);
            gameObjects.RemoveAll(o => o.destroyed);
            components.RemoveAll(o => o.destroyed);
        }

        internal static void DestroyNow(Object o)
        {
            GameObject g = o as GameObject;
            Component c = o as Component;
            if (g != null)
            {
                DestroyGameObject(g);
            }
            else if (c is Transform)
            {
                Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
            }
            else if (c != null)
            {
                DestroyComponent(c);
            }
            else
            {
                o.destroyed = true;
            }
        }

        static void DestroyGameObject(GameObject g)
        {
            if (g.destroyed)
            {
                return;
            }
            List<GameObject> tree = new List<GameObject>();
            CollectTree(g.transform, tree);
            List<bool> wasActive = tree.ConvertAll(x => x.activeInHierarchy && !x.isAsset);
            for (int i = 0; i < tree.Count; i++)
            {
                foreach (Component c in tree[i].components.ToArray())
                {
                    MonoBehaviour mb = c as MonoBehaviour;
                    if (mb != null && wasActive[i] && mb.awoken && mb.enabled && !mb.destroyed)
                    {
                        Messages.Send(mb, "OnDisable", null);
                    }
                }
            }
            for (int i = 0; i < tree.Count; i++)
            {
                foreach (Component c in tree[i].components.ToArray())
                {
                    MonoBehaviour mb = c as MonoBehaviour;
                    if (mb != null && mb.awoken && !mb.destroyed && !tree[i].isAsset)
                    {
                        Messages.Send(mb, "OnDestroy", null);
                    }
                }
            }
            foreach (GameObject x in tree)
            {
                x.destroyed = true;
                foreach (Component c in x.components)
                {
                    c.destroyed = true;
                }
            }
            g.transform.Detach();
        }

        static void CollectTree(Transform t, List<GameObject> tree)
        {
            tree.Add(t.gameObject);
            foreach (Transform c in t.children.ToArray())
            {
                CollectTree(c, tree);
            }
        }

        static void DestroyComponent(Component c)
        {
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb != null && mb.awoken && !c.gameObject.isAsset)
            {
                if (mb.enabled && c.gameObject.activeInHierarchy)
                {
                    Messages.Send(mb, "OnDisable", null);
                }
                Messages.Send(mb, "OnDestroy", null);
            }
            c.destroyed = true;
            c.gameObject.components.Remove(c);
        }

        // ---- scenes ----

        internal static void LoadLevel(int index)
        {
            if (!scenes.ContainsKey(index))
            {
                Debug.LogError("Level '" + index + "' couldn't be loaded because it has not been added to the build settings.");
                return;
            }
            pendingLevel = index;
        }

        internal static void LoadLevel(string name)
        {
            foreach (var scene in scenes)
            {
                if (scene.Value.Key == name)
                {
                    pendingLevel = scene.Key;
                    return;
                }
            }
            Debug.LogError("Level '" + name + "' couldn't be loaded because it has not been added to the build settings.");
        }

        static void DoLoad()
        {
            int index = pendingLevel;
            pendingLevel = -1;
            foreach (GameObject g in gameObjects.ToArray())
            {
                if (!g.destroyed && !g.isAsset && !g.dontDestroy && ReferenceEquals(g.transform.parent, null))
                {
                    DestroyGameObject(g);
                }
            }
            Compact();
            loadedLevel = index;
            loadedLevelName = scenes[index].Key;
            timeSinceLevelLoad = 0;
            deferAwake++;
            try
            {
                scenes[index].Value();
            }
            finally
            {
                deferAwake--;
            }
            if (deferAwake == 0)
            {
                ActivatePending(components);
            }
            ProcessDestroyQueue();
        }
    }
}
