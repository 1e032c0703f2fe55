// A plain stand-in for the Unity engine's player loop: it is not Unity. It holds the scene's objects,
// makes prefabs, sends the scripts' messages and steps frames for the start in example/. See README.md.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    /// <summary>
    /// Runs the scene for the example: Step loads a pending scene, wakes and starts behaviours,
    /// moves bodies and sends trigger entries, calls Update, advances animators and coroutines,
    /// calls LateUpdate, then removes what was destroyed. Run steps for a span of game time. Load
    /// removes the roots that are not kept, builds the new scene and wakes what was built once
    /// building ends. Clone and CopyFields make instances from prefabs.
    /// </summary>
    public static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Object> pendingDestroy = new List<Object>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static bool building;
        internal static double time;
        static HashSet<(Collider2D, Collider2D)> contacts = new HashSet<(Collider2D, Collider2D)>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        static int frameCount;

        // A GameObject outside the scene: no Find, no messages, a source for Instantiate.
        public static GameObject Prefab(string name) => new GameObject(name, true);

        // One frame: Start, physics, Update, animators, coroutines, LateUpdate, then the Destroys.
        public static void Step()
        {
            SceneManager.LoadPending();
            frameCount++;
            // Time is a fixed step times the frame count, unlike Unity, where each frame advances
            // by its real duration.
            time = frameCount * (double)Time.deltaTime;
            Input.BeginFrame();
            foreach (var behaviour in Behaviours())
            {
                if (behaviour.gameObject.activeInHierarchy && !behaviour.destroyed)
                {
                    Awake(behaviour);
                    if (behaviour.enabled && !behaviour.started)
                    {
                        behaviour.started = true;
                        Send(behaviour, "Start");
                    }
                }
            }
            Physics();
            SendToReady("Update");
            foreach (var animator in Live().Where(o => o.activeInHierarchy).SelectMany(o => o.components).OfType<Animator>())
            {
                animator.Advance();
            }
            foreach (var coroutine in coroutines.ToList())
            {
                if (!coroutine.done && coroutine.owner != null && frameCount >= coroutine.resumeFrame && time >= coroutine.resumeTime - 1e-6)
                {
                    Resume(coroutine);
                }
            }
            coroutines.RemoveAll(c => c.done || c.owner == null);
            SendToReady("LateUpdate");
            foreach (var obj in pendingDestroy.ToList())
            {
                Remove(obj);
            }
            pendingDestroy.Clear();
            Input.EndFrame();
        }

        public static void Run(float seconds)
        {
            for (int i = 0; i < Mathf.RoundToInt(seconds / Time.deltaTime) && !Application.quitRequested; i++)
            {
                Step();
            }
        }

        // Removes every object, kept ones too, and starts the clock again.
        public static void Reset()
        {
            foreach (var obj in Live())
            {
                Remove(obj);
            }
            pendingDestroy.Clear();
            coroutines.Clear();
            contacts.Clear();
            frameCount = 0;
            time = 0;
            Application.quitRequested = false;
            Input.EndFrame();
        }

        // Every object in the scene, inactive ones too.
        public static GameObject[] FindAll() => Live().ToArray();

        internal static List<GameObject> Live() => objects.Where(o => !o.destroyed).ToList();

        internal static void Load(Action build)
        {
            foreach (var obj in Live().Where(o => !o.keptOnLoad && o.transform.parent == null))
            {
                Remove(obj);
            }
            coroutines.RemoveAll(c => c.owner == null);
            int first = objects.Count;
            building = true;
            try
            {
                build();
            }
            finally
            {
                building = false;
            }
            foreach (var behaviour in objects.Skip(first).ToList().SelectMany(o => o.components.OfType<MonoBehaviour>().ToList()))
            {
                AwakeUnlessBuilding(behaviour);
            }
        }

        internal static void AwakeUnlessBuilding(MonoBehaviour behaviour)
        {
            if (!building && !behaviour.gameObject.isPrefab && behaviour.gameObject.activeInHierarchy)
            {
                Awake(behaviour);
            }
        }

        static void Awake(MonoBehaviour behaviour)
        {
            if (!behaviour.awoken)
            {
                behaviour.awoken = true;
                Send(behaviour, "Awake");
            }
        }

        static List<MonoBehaviour> Behaviours() => Live().SelectMany(o => o.components.OfType<MonoBehaviour>()).ToList();

        static void SendToReady(string method)
        {
            foreach (var behaviour in Behaviours())
            {
                if (behaviour.started && behaviour.enabled && !behaviour.destroyed && behaviour.gameObject.activeInHierarchy)
                {
                    Send(behaviour, method);
                }
            }
        }

        // Sends a message to every enabled behaviour of an object that is active in the hierarchy.
        internal static void SendMessage(GameObject target, string method, params object[] args)
        {
            foreach (var behaviour in target.components.OfType<MonoBehaviour>().ToList())
            {
                if (behaviour.enabled && target.activeInHierarchy)
                {
                    Send(behaviour, method, args);
                }
            }
        }

        static void Send(Component target, string method, params object[] args)
        {
            var key = (target.GetType(), method);
            if (!methods.TryGetValue(key, out MethodInfo info))
            {
                methods[key] = info = key.Item1.GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            }
            try
            {
                info?.Invoke(target, info.GetParameters().Length == 0 ? null : args);
            }
            catch (TargetInvocationException e)
            {
                LogException(e.InnerException);
            }
        }

        static void LogException(Exception e) => Debug.LogError(e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace?.Split('\n')[0]);

        // Runs a coroutine to its next yield: null waits a frame, WaitForSeconds waits game time.
        internal static void Resume(Coroutine coroutine)
        {
            bool more;
            try
            {
                more = coroutine.routine.MoveNext();
            }
            catch (Exception e)
            {
                LogException(e);
                more = false;
            }
            coroutine.done = !more;
            coroutine.resumeFrame = frameCount + 1;
            coroutine.resumeTime = more && coroutine.routine.Current is WaitForSeconds wait ? time + wait.seconds : 0;
        }

        // Moves the bodies, then sends OnTriggerEnter2D to both objects of each pair that starts to overlap.
        static void Physics()
        {
            var active = Live().Where(o => o.activeInHierarchy).ToList();
            foreach (var body in active.SelectMany(o => o.components).OfType<Rigidbody2D>())
            {
                body.Step();
            }
            var colliders = active.SelectMany(o => o.components).OfType<Collider2D>().Where(c => c.enabled).ToList();
            var now = new HashSet<(Collider2D, Collider2D)>();
            var entered = new List<(Collider2D, Collider2D)>();
            for (int i = 0; i < colliders.Count; i++)
            {
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider2D a = colliders[i], b = colliders[j];
                    if (a.gameObject != b.gameObject && (a.isTrigger || b.isTrigger)
                        && (a.GetComponent<Rigidbody2D>() != null || b.GetComponent<Rigidbody2D>() != null)
                        && a.bounds.Intersects(b.bounds) && now.Add((a, b)) && !contacts.Contains((a, b)))
                    {
                        entered.Add((a, b));
                    }
                }
            }
            contacts = now;
            foreach (var (a, b) in entered)
            {
                // Trigger messages reach only enabled behaviours here, while Unity sends them to
                // disabled ones too; no stay or exit messages are sent.
                SendMessage(a.gameObject, "OnTriggerEnter2D", b);
                SendMessage(b.gameObject, "OnTriggerEnter2D", a);
            }
        }

        static void Remove(Object obj)
        {
            if (obj is GameObject gameObject)
            {
                foreach (var child in gameObject.transform.children.ToList())
                {
                    Remove(child.gameObject);
                }
                gameObject.components.ForEach(c => c.destroyed = true);
                objects.Remove(gameObject);
            }
            obj.destroyed = true;
        }

        internal static GameObject Clone(GameObject original, Transform parent, Dictionary<Object, Object> copies)
        {
            // The copy keeps the original's name unchanged, unlike Unity's Instantiate, which adds
            // "(Clone)", so a click by name can match a copy.
            var copy = new GameObject(original.name) { tag = original.tag };
            copy.SetActive(original.activeSelf);
            copy.transform.position = original.transform.position;
            copy.transform.localScale = original.transform.localScale;
            copy.transform.SetParent(parent);
            copies[original] = copy;
            copies[original.transform] = copy.transform;
            foreach (var component in original.components.Skip(1))
            {
                copies[component] = copy.Attach((Component)Activator.CreateInstance(component.GetType()));
            }
            foreach (var child in original.transform.children.ToList())
            {
                Clone(child.gameObject, copy.transform, copies);
            }
            return copy;
        }

        // Copies public and [SerializeField] fields; references into the original point at the copy.
        internal static void CopyFields(Component from, Component to, Dictionary<Object, Object> copies)
        {
            for (Type type = from.GetType(); type != typeof(Component); type = type.BaseType)
            {
                foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (field.IsPublic || field.IsDefined(typeof(SerializeField)))
                    {
                        object value = field.GetValue(from);
                        field.SetValue(to, value is Object reference && copies.TryGetValue(reference, out Object copy) ? copy : value);
                    }
                }
            }
        }
    }
}
