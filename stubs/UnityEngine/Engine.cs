// Host side of the engine stand-in (not a Unity API): scene builders, the frame loop, coroutines,
// the input a device would give, the messages Unity's physics and renderer would send, and the
// last frame's screen as text.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        private sealed class Routine
        {
            public MonoBehaviour owner;
            public IEnumerator body;
            public float until;
        }

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<GameObject> doomed = new List<GameObject>();
        private static readonly List<Routine> routines = new List<Routine>();
        private static readonly List<Func<bool>> steps = new List<Func<bool>>();
        private static readonly List<Action> messages = new List<Action>();
        private static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        internal static readonly HttpClient http = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
        internal static string pendingScene;
        internal static bool quit;

        /// <summary>True once Application.Quit has been called.</summary>
        public static bool HasQuit { get { return quit; } }

        /// <summary>Registers what a scene file would hold: the builder makes its objects.</summary>
        public static void Scene(string name, Action build)
        {
            scenes[name] = build;
        }

        public static void Load(string name)
        {
            pendingScene = name;
            SwitchScene();
        }

        /// <summary>Takes an object and its children out of every scene: no frame reaches them, no Find finds them.</summary>
        public static GameObject Prefab(GameObject root)
        {
            Unlist(root, o => o.inScene = false);
            return root;
        }

        public static void Frames(int count)
        {
            for (var i = 0; i < count; i++)
                Frame();
        }

        public static void Tap(float x, float y)
        {
            GUI.tap = new Vector2(x, y);
        }

        public static void Key(KeyCode key)
        {
            Input.keyDown = key;
        }

        public static void Tilt(float x)
        {
            Input.acceleration = new Vector3(x, 0, 0);
        }

        public static void Axis(float x)
        {
            Input.horizontal = x;
        }

        /// <summary>One finger at (x, y) from the top left, moved up by dy for one frame.</summary>
        public static void Drag(float x, float y, float dy)
        {
            Input.touches = new[] { new Touch { position = new Vector2(x, Screen.height - y), deltaPosition = new Vector2(0, dy), phase = TouchPhase.Moved } };
        }

        /// <summary>
        /// Calls the message on each behaviour of the named object in the next frame's physics step,
        /// after Start, as Unity's physics and renderer would; false when there is no such object.
        /// </summary>
        public static bool Send(string objectName, string message)
        {
            var target = GameObject.Find(objectName);
            if (target == null) return false;
            messages.Add(() =>
            {
                foreach (var behaviour in target.components.OfType<MonoBehaviour>().ToList())
                    if (!target.destroyed) Call(behaviour, message);
            });
            return true;
        }

        public static string ScreenText()
        {
            var lines = new List<string>(GUI.drawn);
            foreach (var o in objects)
            {
                var transform = o.transform;
                var text = o.GetComponent<TextMesh>();
                var renderer = o.GetComponent<Renderer>();
                lines.Add(FormattableString.Invariant($"object {o.name} at ({transform.position.x:0.##}, {transform.position.y:0.##}) lean {transform.rotation.zAngle:0.#}")
                    + (text == null ? string.Empty : " text \"" + text.text.Replace("\n", "\\n") + "\"")
                    + (renderer == null ? string.Empty : (renderer.enabled ? " shown" : " hidden") + (renderer.material.mainTexture == null ? string.Empty : " with texture")));
            }
            return string.Join(Environment.NewLine, lines);
        }

        public static void Reset()
        {
            objects.Clear();
            behaviours.Clear();
            doomed.Clear();
            routines.Clear();
            steps.Clear();
            messages.Clear();
            scenes.Clear();
            pendingScene = null;
            quit = false;
            Time.time = 0;
            Time.frameCount = 0;
            Input.acceleration = Vector3.zero;
            Input.horizontal = 0;
            Input.keyDown = KeyCode.None;
            Input.touches = new Touch[0];
            GUI.Reset();
            PlayerPrefs.prefs = null;
        }

        /// <summary>Runs the step at the start of each frame until it returns false (plug-ins' own updates).</summary>
        internal static void EachFrame(Func<bool> step)
        {
            steps.Add(step);
        }

        /// <summary>With STAND_IN_SERVER set, a request goes there instead, keeping path and query.</summary>
        internal static Uri Redirect(Uri uri)
        {
            var server = Environment.GetEnvironmentVariable("STAND_IN_SERVER");
            return string.IsNullOrEmpty(server) ? uri : new Uri(new Uri(server), uri.PathAndQuery);
        }

        private static void Frame()
        {
            Time.frameCount++;
            Time.time += Time.deltaTime;
            foreach (var step in steps.ToList())
            {
                bool again;
                try { again = step(); }
                catch (Exception e) { Report(e); again = false; }
                if (!again) steps.Remove(step);
            }
            foreach (var behaviour in behaviours.ToList())
            {
                if (behaviour.started || behaviour.gameObject.destroyed) continue;
                behaviour.started = true;
                Call(behaviour, "Start");
            }
            // Unlike Unity, which may call FixedUpdate zero or several times a frame at a fixed
            // step, this calls it exactly once per frame.
            Each("FixedUpdate");
            foreach (var body in objects.SelectMany(o => o.components).OfType<Rigidbody2D>().ToList())
            {
                if (!body.isKinematic) body.transform.position += body.velocity * Time.deltaTime;
            }
            foreach (var send in messages.ToList())
                send();
            messages.Clear();
            Each("Update");
            foreach (var routine in routines.ToList())
            {
                if (routine.owner.gameObject != null && routine.owner.gameObject.destroyed) routines.Remove(routine);
                else if (Time.time + 0.001f >= routine.until && !Advance(routine)) routines.Remove(routine);
            }
            GUI.drawn.Clear();
            GUI.enabled = true;
            GUI.color = Color.white;
            Each("OnGUI");
            GUI.tap = null;
            Input.keyDown = KeyCode.None;
            Input.touches = new Touch[0];
            foreach (var o in doomed.ToList())
                Remove(o);
            doomed.Clear();
            if (pendingScene != null) SwitchScene();
        }

        private static void Each(string message)
        {
            foreach (var behaviour in behaviours.ToList())
            {
                if (behaviour.started && !behaviour.gameObject.destroyed) Call(behaviour, message);
            }
        }

        /// <summary>Calls a script's method by name, with default arguments; an exception is printed, as Unity's console would.</summary>
        internal static object Call(MonoBehaviour target, string method)
        {
            var info = target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (info == null) return null;
            try
            {
                // Every parameter is passed as null, where Unity would pass the collision or other
                // event data to such a message.
                return info.Invoke(target, new object[info.GetParameters().Length]);
            }
            catch (TargetInvocationException e)
            {
                Report(e.InnerException);
                return null;
            }
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator body)
        {
            var routine = new Routine { owner = owner, body = body };
            if (Advance(routine)) routines.Add(routine);
            return new Coroutine();
        }

        /// <summary>Runs a coroutine to its next yield; false once it has ended.</summary>
        private static bool Advance(Routine routine)
        {
            try
            {
                if (!routine.body.MoveNext()) return false;
            }
            catch (Exception e)
            {
                Report(e);
                return false;
            }
            var wait = routine.body.Current as WaitForSeconds;
            // Any yield other than WaitForSeconds resumes on the next frame; Unity would instead
            // wait for a yielded coroutine to end.
            routine.until = wait == null ? 0 : Time.time + wait.seconds;
            return true;
        }

        private static void Report(Exception e)
        {
            Console.WriteLine("Exception: " + e);
        }

        private static void SwitchScene()
        {
            var name = pendingScene;
            pendingScene = null;
            foreach (var o in objects.Where(o => o.transform.parent == null && !o.kept).ToList())
                Remove(o);
            Action build;
            if (scenes.TryGetValue(name, out build)) build();
            else Debug.LogError("No scene named " + name);
        }

        internal static GameObject OwnerOf(Object obj)
        {
            return obj as GameObject ?? ((Component)obj).gameObject;
        }

        internal static void Remove(GameObject root)
        {
            if (root.transform.parent != null) root.transform.parent.children.Remove(root.transform);
            Unlist(root, o => o.destroyed = true);
        }

        internal static GameObject Clone(GameObject original, Transform parent)
        {
            var copy = new GameObject(parent == null ? original.name + "(Clone)" : original.name);
            copy.transform.parent = parent;
            copy.transform.localPosition = original.transform.localPosition;
            copy.transform.rotation = original.transform.rotation;
            foreach (var component in original.components.Skip(1))
                copy.Attach(component.Copy());
            foreach (var child in original.transform.children.ToList())
                Clone(child.gameObject, copy.transform);
            return copy;
        }

        /// <summary>Takes an object and its children out of the scene's lists, marking each.</summary>
        private static void Unlist(GameObject root, Action<GameObject> mark)
        {
            objects.Remove(root);
            behaviours.RemoveAll(b => b.gameObject == root);
            mark(root);
            foreach (var child in root.transform.children)
                Unlist(child.gameObject, mark);
        }
    }
}
