// Stand-in for the Unity engine (not Unity): time, input, application, logging, random numbers
// and scene loading, as the game's scripts and the example call them.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime { get; internal set; }

        public static float time { get; internal set; }

        public static float timeScale { get; set; } = 1f;
    }

    public enum KeyCode
    {
        A, D, K, L, O, P, Space, Return, Escape
    }

    /// <summary>
    /// Keys, buttons and the mouse share one set of names ("Return", "XButton", "Mouse0"). The host
    /// sets them between frames; Down and Up hold for the one frame in which the change is seen.
    /// </summary>
    public static class Input
    {
        static readonly HashSet<string> pending = new HashSet<string>();
        static HashSet<string> now = new HashSet<string>();
        static HashSet<string> before = new HashSet<string>();
        static readonly Dictionary<string, float> axes = new Dictionary<string, float>();

        public static void Set(string name, bool down)
        {
            if (down)
            {
                pending.Add(name);
            }
            else
            {
                pending.Remove(name);
            }
        }

        public static void SetAxis(string name, float value)
        {
            axes[name] = value;
        }

        internal static void Clear()
        {
            pending.Clear();
            now.Clear();
            before.Clear();
            axes.Clear();
        }

        internal static void NextFrame()
        {
            before = now;
            now = new HashSet<string>(pending);
        }

        static bool Held(string name)
        {
            return now.Contains(name);
        }

        static bool Down(string name)
        {
            return now.Contains(name) && !before.Contains(name);
        }

        static bool Up(string name)
        {
            return !now.Contains(name) && before.Contains(name);
        }

        public static bool GetKey(KeyCode key)
        {
            return Held(key.ToString());
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return Down(key.ToString());
        }

        public static bool GetButton(string buttonName)
        {
            return Held(buttonName);
        }

        public static bool GetButtonDown(string buttonName)
        {
            return Down(buttonName);
        }

        public static bool GetButtonUp(string buttonName)
        {
            return Up(buttonName);
        }

        public static bool GetMouseButton(int button)
        {
            return Held("Mouse" + button);
        }

        public static bool GetMouseButtonUp(int button)
        {
            return Up("Mouse" + button);
        }

        public static float GetAxis(string axisName)
        {
            return axes.TryGetValue(axisName, out float value) ? value : 0f;
        }

        public static float GetAxisRaw(string axisName)
        {
            // This stub returns the same value as GetAxis, so neither method smooths; in Unity
            // GetAxis smooths keyboard and joystick input over time while GetAxisRaw does not.
            return GetAxis(axisName);
        }
    }

    public static class Application
    {
        public static int targetFrameRate { get; set; }

        /// <summary>Sends OnApplicationQuit to the scene's scripts, then tells the host to end.</summary>
        public static void Quit()
        {
            foreach (GameObject go in new List<GameObject>(Engine.objects))
            {
                go.components.FindAll(c => c is MonoBehaviour).ForEach(b => Engine.Send((MonoBehaviour)b, "OnApplicationQuit"));
            }
            Engine.Quit = true;
        }
    }

    public static class QualitySettings
    {
        public static int vSyncCount { get; set; }
    }

    public static class Cursor
    {
        public static bool visible { get; set; }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }

        public static void LogWarning(object message)
        {
            Console.WriteLine("Warning: " + message);
        }

        public static void LogException(Exception exception)
        {
            // Only the exception's type, its message and the first line of its stack trace are
            // written, whereas Unity's console keeps the full trace.
            string where = (exception.StackTrace ?? string.Empty).Split('\n')[0].Trim();
            Console.WriteLine("Exception: " + exception.GetType().Name + ": " + exception.Message + " " + where);
        }
    }

    public static class Random
    {
        /// <summary>
        /// Starts from a fixed seed of 1, so unless it is reseeded, runs repeat the same numbers;
        /// Unity starts from a different seed on each launch.
        /// </summary>
        internal static System.Random state = new System.Random(1);

        /// <summary>Whole numbers from min up to, not including, max.</summary>
        public static int Range(int min, int max)
        {
            return max > min ? state.Next(min, max) : min;
        }

        public static float Range(float min, float max)
        {
            return min + (float)state.NextDouble() * (max - min);
        }
    }

    public static class Mathf
    {
        public static float Abs(float f)
        {
            return Math.Abs(f);
        }

        public static float Floor(float f)
        {
            return (float)Math.Floor(f);
        }

        public static float Clamp(float value, float min, float max)
        {
            return value < min ? min : value > max ? max : value;
        }

        /// <summary>Moves current towards target like a critically damped spring over about smoothTime.</summary>
        public static float SmoothDamp(float current, float target, ref float currentVelocity, float smoothTime)
        {
            float dt = Time.deltaTime;
            if (dt <= 0f)
            {
                return current;
            }
            float omega = 2f / Math.Max(0.0001f, smoothTime);
            float x = omega * dt;
            float decay = 1f / (1f + x + 0.48f * x * x + 0.235f * x * x * x);
            float change = current - target;
            float temp = (currentVelocity + omega * change) * dt;
            currentVelocity = (currentVelocity - omega * temp) * decay;
            float output = target + (change + temp) * decay;
            if (target - current > 0f == output > target)
            {
                output = target;
                currentVelocity = 0f;
            }
            return output;
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>At the end of the frame the scene's objects go and the host builds the named scene.</summary>
        public static void LoadScene(string sceneName)
        {
            Engine.LoadLater(sceneName);
        }
    }
}
