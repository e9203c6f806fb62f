// Stand-in for the Unity engine (UnityEngine): the player loop that Unity would run. The host (the
// console player or a test) registers the scenes, starts the first, and feeds frames, touches
// and keys; it reads what the last frame drew and what the engine logged.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static class Host
    {
        /// <summary>One draw of the last Repaint: kind (texture, label, button, box), texture name or text, screen rect.</summary>
        public class Drawing
        {
            public string kind, name;
            public Rect rect;

            public override string ToString() { return kind + " " + name.Replace("\n", "\\n") + " " + rect; }
        }

        class Routine
        {
            public MonoBehaviour owner;
            public string name;
            public IEnumerator body;
            public double at;
            public bool stopped;
        }

        static readonly List<(string name, Action build)> scenes = new List<(string, Action)>();
        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<Routine> routines = new List<Routine>();
        static readonly List<Routine> invokes = new List<Routine>();
        static long frames;
        internal static string pending;

        public static readonly List<Drawing> drawn = new List<Drawing>();
        public static readonly List<string> log = new List<string>();
        public static event Action<string> Logged;

        /// <summary>True once the game called Application.Quit.</summary>
        public static bool quit { get; internal set; }

        static double time { get { return frames * (double)Time.FRAME; } }

        /// <summary>Adds a scene in build order; its index is Application.loadedLevel.</summary>
        public static void Register(string name, Action build) { scenes.Add((name, build)); }

        /// <summary>Sets the screen and loads the first registered scene.</summary>
        public static void Start(int width, int height)
        {
            Screen.width = width;
            Screen.height = height;
            Load(scenes[0].name);
        }

        /// <summary>Forgets every object, scene, routine, input and log line, and the preferences in memory.</summary>
        public static void Reset()
        {
            foreach (GameObject go in objects)
                Destroy(go);
            objects.Clear();
            routines.Clear();
            invokes.Clear();
            scenes.Clear();
            drawn.Clear();
            log.Clear();
            frames = 0;
            pending = null;
            quit = false;
            Input.held = Input.down = Input.up = false;
            Input.key = null;
            Application.loadedLevel = -1;
            Application.loadedLevelName = null;
            PlayerPrefs.Unload();
        }

        public static void Tap(float x, float y)
        {
            Press(x, y);
            Release();
        }

        public static void Press(float x, float y)
        {
            Input.pressPoint = Input.point = new Vector2(x, y);
            Input.held = Input.down = true;
            Frame();
        }

        public static void Move(float x, float y)
        {
            Input.point = new Vector2(x, y);
            Frame();
        }

        public static void Release()
        {
            Input.held = false;
            Input.up = true;
            Frame();
        }

        public static void Key(KeyCode key)
        {
            Input.key = key;
            Frame();
        }

        public static void Wait(float seconds)
        {
            // Simulated time moves in fixed steps of Time.FRAME, so the seconds are rounded to
            // whole frames, with at least one frame; in Unity the time of a frame is measured.
            for (int i = Mathf.Max(1, (int)Math.Round(seconds / Time.FRAME)); i > 0 && !quit; i--)
                Frame();
        }

        /// <summary>
        /// One frame: Start what is new, Update, coroutines and Invokes whose time has come, OnGUI for
        /// the input event, Layout and Repaint, then a pending scene load.
        /// </summary>
        static void Frame()
        {
            frames++;
            for (bool any = true; any; )
            {
                any = false;
                foreach (MonoBehaviour b in Live())
                    if (!b.started)
                    {
                        b.started = any = true;
                        // A Start that returns IEnumerator is called, but its body never runs
                        // here, whereas Unity runs such a Start as a coroutine.
                        Send(b, "Start");
                    }
            }
            foreach (MonoBehaviour b in Live())
                if (b.started)
                    Send(b, "Update");
            // Here a coroutine stops only when its owner is destroyed; Unity also stops coroutines
            // when their GameObject is deactivated.
            foreach (Routine r in routines.ToArray())
                if (!r.stopped && !r.owner.destroyed && time >= r.at - 1e-6)
                    Advance(r);
            foreach (Routine r in invokes.ToArray())
                if (!r.stopped && !r.owner.destroyed && time >= r.at - 1e-6)
                {
                    invokes.Remove(r);
                    Send(r.owner, r.name);
                }
            // At most one mouse event reaches OnGUI in a frame, and key presses reach it as no
            // event at all; Unity can send several events in a frame, including keyboard events.
            if (Input.down || Input.up)
                Gui(Input.down ? EventType.MouseDown : EventType.MouseUp);
            Gui(EventType.Layout);
            drawn.Clear();
            Gui(EventType.Repaint);
            Input.down = Input.up = false;
            Input.key = null;
            if (pending != null)
            {
                string name = pending;
                pending = null;
                Load(name);
            }
        }

        static void Gui(EventType type)
        {
            Event.current = new Event { type = type };
            foreach (MonoBehaviour b in Live())
                if (b.started)
                {
                    GUI.matrix = Matrix4x4.identity;
                    GUI.color = Color.white;
                    Send(b, "OnGUI");
                }
        }

        static List<MonoBehaviour> Live()
        {
            List<MonoBehaviour> live = new List<MonoBehaviour>();
            foreach (GameObject go in objects.ToArray())
                if (go.active && !go.destroyed)
                    foreach (Component c in go.components.ToArray())
                        if (c is MonoBehaviour b && b.enabled)
                            live.Add(b);
            return live;
        }

        static void Load(string name)
        {
            int index = scenes.FindIndex(s => s.name == name);
            if (index < 0)
            {
                Log("Error: Level '" + name + "' couldn't be loaded");
                return;
            }
            foreach (GameObject go in objects.ToArray())
                if (!go.kept)
                {
                    Destroy(go);
                    objects.Remove(go);
                }
            routines.RemoveAll(r => r.owner.destroyed);
            invokes.RemoveAll(r => r.owner.destroyed);
            Log("LoadLevel: " + name);
            scenes[index].build();
            Application.loadedLevel = index;
            Application.loadedLevelName = name;
        }

        static void Destroy(GameObject go)
        {
            go.destroyed = true;
            foreach (Component c in go.components)
                c.destroyed = true;
        }

        internal static void Add(GameObject go) { objects.Add(go); }

        internal static GameObject Find(string name)
        {
            return objects.Find(go => go.active && !go.destroyed && go.name == name);
        }

        /// <summary>Calls a message by name, private or not; false when the component has no such method.</summary>
        internal static bool Send(Component target, string message) { return Call(target, message, out _); }

        static bool Call(Component target, string message, out object result)
        {
            result = null;
            MethodInfo method = target.GetType().GetMethod(message,
                BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
            if (method == null)
                return false;
            try
            {
                result = method.Invoke(target, BindingFlags.DoNotWrapExceptions, null, null, null);
            }
            catch (Exception e)
            {
                Log("Exception: " + e);
            }
            return true;
        }

        internal static void StartCoroutine(MonoBehaviour owner, string name)
        {
            if (Call(owner, name, out object body) && body is IEnumerator e)
            {
                Routine r = new Routine { owner = owner, name = name, body = e };
                routines.Add(r);
                Advance(r);
            }
        }

        /// <summary>Runs a coroutine to its next yield; WaitForSeconds waits simulated time, anything else a frame.</summary>
        static void Advance(Routine r)
        {
            bool more;
            try
            {
                more = r.body.MoveNext();
            }
            catch (Exception e)
            {
                Log("Exception: " + e);
                more = false;
            }
            if (!more)
            {
                routines.Remove(r);
                return;
            }
            WaitForSeconds wait = r.body.Current as WaitForSeconds;
            // A yielded Coroutine or WaitForEndOfFrame waits only one frame here, whereas Unity
            // waits for the nested coroutine to finish, or for the end of the same frame.
            r.at = time + (wait != null ? wait.seconds : Time.FRAME / 2f);
        }

        /// <summary>Stops the owner's coroutines of that name, or all of them for a null name.</summary>
        internal static void StopCoroutines(MonoBehaviour owner, string name)
        {
            foreach (Routine r in routines.ToArray())
                if (r.owner == owner && (name == null || r.name == name))
                {
                    r.stopped = true;
                    routines.Remove(r);
                }
        }

        internal static void Invoke(MonoBehaviour owner, string name, float delay)
        {
            invokes.Add(new Routine { owner = owner, name = name, at = time + delay });
        }

        internal static void CancelInvoke(MonoBehaviour owner, string name)
        {
            foreach (Routine r in invokes.ToArray())
                if (r.owner == owner && r.name == name)
                {
                    r.stopped = true;
                    invokes.Remove(r);
                }
        }

        internal static void DrawTexture(Texture texture, Rect rect)
        {
            if (texture != null)
                Draw("texture", texture.name, rect);
            else if (Event.current.type == EventType.Repaint)
                Log("Warning: a null texture was not drawn");
        }

        internal static void Draw(string kind, string name, Rect rect)
        {
            if (Event.current.type == EventType.Repaint)
                drawn.Add(new Drawing { kind = kind, name = name ?? string.Empty, rect = GUI.matrix.Map(rect) });
        }

        internal static void Log(string line)
        {
            log.Add(line);
            Logged?.Invoke(line);
        }
    }
}
