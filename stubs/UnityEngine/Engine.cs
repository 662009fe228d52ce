// Stand-in for the Unity engine's player loop, coroutines, Time and Input. The host runs one frame
// per RunFrame call: Start, FixedUpdate, 2D trigger calls, Update, coroutines, end of frame, destruction.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<Object> destroyQueue = new List<Object>();
        internal static int frameCount;
        static List<(Collider2D, Collider2D)> touching = new List<(Collider2D, Collider2D)>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        public static void RunFrame()
        {
            frameCount++;
            // Time advances a fixed 0.02 seconds per frame in this stub, unlike Unity, where
            // deltaTime is the measured length of each frame.
            Time.time += Time.deltaTime;
            // Behaviours that a Start adds are started in the same pass.
            for (int i = 0; i < behaviours.Count; i++)
            {
                if (!behaviours[i].started && Runs(behaviours[i]))
                {
                    behaviours[i].started = true;
                    Call(behaviours[i], "Start");
                }
            }
            // FixedUpdate runs exactly once per frame here, unlike Unity, which runs it zero or
            // more times per frame to keep its fixed step.
            CallStarted("FixedUpdate");
            Triggers();
            CallStarted("Update");
            foreach (Coroutine each in coroutines.ToArray().Where(each => each.Due(false)))
            {
                each.Step();
            }
            foreach (Coroutine each in coroutines.ToArray().Where(each => each.Due(true)))
            {
                each.Step();
            }
            Input.EndFrame();
            foreach (Object each in destroyQueue.ToArray())
            {
                if (each is GameObject gameObject)
                {
                    Remove(gameObject);
                }
                else if (each is Component component)
                {
                    component.gameObject.components.Remove(component);
                    behaviours.Remove(component as MonoBehaviour);
                }
            }
            destroyQueue.Clear();
        }

        /// <summary>
        /// Empties the scene and sets the clock back to zero.
        /// </summary>
        public static void Reset()
        {
            objects.Clear();
            behaviours.Clear();
            coroutines.Clear();
            destroyQueue.Clear();
            touching.Clear();
            frameCount = 0;
            Time.time = 0f;
        }

        static bool Runs(MonoBehaviour behaviour)
        {
            return behaviour.enabled && behaviour.gameObject.activeInHierarchy;
        }

        static void CallStarted(string methodName)
        {
            foreach (MonoBehaviour each in behaviours.ToArray())
            {
                if (each.started && Runs(each))
                {
                    Call(each, methodName);
                }
            }
        }

        /// <summary>
        /// OnTriggerExit2D when a pair stops overlapping or one side goes away, then OnTriggerStay2D for
        /// every two overlapping boxes.
        /// </summary>
        static void Triggers()
        {
            BoxCollider2D[] colliders = objects.Where(each => each.activeInHierarchy)
                .SelectMany(each => each.components.OfType<BoxCollider2D>()).ToArray();
            var now = new List<(Collider2D, Collider2D)>();
            for (int i = 0; i < colliders.Length; i++)
            {
                for (int j = i + 1; j < colliders.Length; j++)
                {
                    Bounds a = colliders[i].bounds, b = colliders[j].bounds;
                    // Any two overlapping active boxes count here, with no Rigidbody2D or
                    // isTrigger needed, and no OnTriggerEnter2D is ever sent. Unity, by contrast,
                    // needs a rigidbody and a trigger collider, and calls OnTriggerEnter2D when a
                    // pair starts touching.
                    if (a.min.x < b.max.x && b.min.x < a.max.x && a.min.y < b.max.y && b.min.y < a.max.y)
                    {
                        now.Add((colliders[i], colliders[j]));
                    }
                }
            }
            foreach (var (a, b) in touching.Except(now))
            {
                if (!a.gameObject.destroyed)
                {
                    a.gameObject.SendMessage("OnTriggerExit2D", b);
                }
                if (!b.gameObject.destroyed)
                {
                    b.gameObject.SendMessage("OnTriggerExit2D", a);
                }
            }
            foreach (var (a, b) in now)
            {
                a.gameObject.SendMessage("OnTriggerStay2D", b);
                b.gameObject.SendMessage("OnTriggerStay2D", a);
            }
            touching = now;
        }

        static void Remove(GameObject gameObject)
        {
            foreach (Transform child in gameObject.transform)
            {
                Remove(child.gameObject);
            }
            gameObject.transform.SetParent(null, false);
            gameObject.destroyed = true;
            objects.Remove(gameObject);
            behaviours.RemoveAll(each => each.gameObject == gameObject);
        }

        /// <summary>
        /// Calls a method by name, private ones too; a behaviour without it is skipped.
        /// </summary>
        internal static void Call(MonoBehaviour target, string methodName, params object[] args)
        {
            Type type = target.GetType();
            if (!methods.TryGetValue((type, methodName), out MethodInfo method))
            {
                method = type.GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                methods[(type, methodName)] = method;
            }
            method?.Invoke(target, BindingFlags.DoNotWrapExceptions, null,
                method.GetParameters().Length == 0 ? null : args, null);
        }
    }

    public class Coroutine
    {
        readonly IEnumerator routine;
        readonly List<Coroutine> waiting = new List<Coroutine>();
        object current;
        float resumeTime;
        int frame;
        bool done;

        internal Coroutine(IEnumerator routine)
        {
            this.routine = routine;
        }

        /// <summary>
        /// Runs the routine to its next yield; a yielded Coroutine resumes this one when it ends.
        /// </summary>
        internal void Step()
        {
            Engine.coroutines.Remove(this);
            if (!routine.MoveNext())
            {
                done = true;
                waiting.ForEach(each => each.Step());
                return;
            }
            current = routine.Current;
            if (current is Coroutine other)
            {
                if (other.done)
                {
                    Step();
                }
                else
                {
                    other.waiting.Add(this);
                }
                return;
            }
            frame = Engine.frameCount;
            resumeTime = Time.time + (current is WaitForSeconds wait ? wait.seconds : 0f);
            Engine.coroutines.Add(this);
        }

        internal bool Due(bool endOfFrame)
        {
            if (current is WaitForEndOfFrame)
            {
                return endOfFrame;
            }
            return !endOfFrame && Engine.frameCount > frame && Time.time >= resumeTime;
        }
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public class WaitForEndOfFrame
    {
    }

    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime => 0.02f;
    }

    /// <summary>
    /// The host sets the mouse; a press or release shows for the one frame that follows.
    /// </summary>
    public static class Input
    {
        static bool down, up;

        public static Vector3 mousePosition { get; set; }

        public static void SetMouseButton(bool pressed)
        {
            down = pressed;
            up = !pressed;
        }

        public static bool GetMouseButtonDown(int button)
        {
            return button == 0 && down;
        }

        public static bool GetMouseButtonUp(int button)
        {
            return button == 0 && up;
        }

        internal static void EndFrame()
        {
            down = up = false;
        }
    }
}
