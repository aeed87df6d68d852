// A stand-in for the Unity engine API, written for this project: Time, Input, Screen, Cursor, Debug,
// Application, SceneManager, Random and Mathf.
using System;
using System.Diagnostics;
using System.Linq;

namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime
        {
            get { return Engine.FrameTime; }
        }

        public static float time
        {
            get { return (float)Engine.time; }
        }

        public static int frameCount
        {
            get { return Engine.frame; }
        }
    }

    public static class Input
    {
        /// <summary>
        /// Always zero in this stub; Unity reports the pointer's position in screen pixels.
        /// </summary>
        public static Vector3 mousePosition
        {
            get { return Vector3.zero; }
        }

        /// <summary>
        /// Only button 0 can ever read as pressed here; Unity also reports buttons 1 and 2.
        /// </summary>
        public static bool GetMouseButtonDown(int button)
        {
            return button == 0 && Engine.mouseDown;
        }
    }

    public static class Screen
    {
        /// <summary>
        /// Width and height are fixed at 800 by 450 in this stub; Unity gives the real screen or
        /// window size in pixels.
        /// </summary>
        public static int width
        {
            get { return 800; }
        }

        public static int height
        {
            get { return 450; }
        }
    }

    public static class Cursor
    {
        /// <summary>
        /// Only the texture is kept; hotspot and cursorMode are ignored, unlike Unity, which
        /// applies both.
        /// </summary>
        public static void SetCursor(Texture2D texture, Vector2 hotspot, CursorMode cursorMode)
        {
            Engine.cursor = texture;
        }
    }

    public static class Debug
    {
        static string Text(object message)
        {
            return message == null ? "Null" : message.ToString();
        }

        public static void Log(object message)
        {
            Engine.Report("log: " + Text(message));
        }

        /// <summary>
        /// The context object is dropped in each of these overloads; Unity uses it to highlight
        /// that object in the editor when the logged message is selected.
        /// </summary>
        public static void Log(object message, Object context)
        {
            Log(message);
        }

        public static void LogWarning(object message)
        {
            Engine.Report("warning: " + Text(message));
        }

        public static void LogWarning(object message, Object context)
        {
            LogWarning(message);
        }

        public static void LogError(object message)
        {
            Engine.Report("error: " + Text(message));
        }

        public static void LogError(object message, Object context)
        {
            LogError(message);
        }

        public static void LogException(Exception exception)
        {
            System.Reflection.MethodBase method = null;
            foreach (StackFrame frame in new StackTrace(exception).GetFrames())
            {
                method = frame.GetMethod();
                if (method != null && method.DeclaringType != null && !method.DeclaringType.Assembly.GetName().Name.StartsWith("System"))
                {
                    break;
                }
            }
            string where = method == null ? "" : " (at " + (method.DeclaringType == null ? "" : method.DeclaringType.Name + ".") + method.Name + ")";
            Engine.Report("exception: " + exception.GetType().Name + ": " + exception.Message + where);
        }

        public static void LogException(Exception exception, Object context)
        {
            LogException(exception);
        }
    }

    public static class Application
    {
        public static string absoluteURL
        {
            get { return Engine.AbsoluteURL; }
        }

        public static string persistentDataPath
        {
            get { return Engine.PersistentDataPath; }
        }

        /// <summary>
        /// Only reports the URL, where Unity opens it; ExternalEval and ExternalCall below likewise
        /// only report the script or call instead of running it in the page.
        /// </summary>
        public static void OpenURL(string url)
        {
            Engine.Report("open url: " + url);
        }

        public static void ExternalEval(string script)
        {
            Engine.Report("page script: " + script);
        }

        public static void ExternalCall(string functionName, params object[] args)
        {
            Engine.Report("page call: " + functionName + "(" + string.Join(", ", args.Select(a => a is string ? "\"" + a + "\"" : Convert.ToString(a, System.Globalization.CultureInfo.InvariantCulture))) + ")");
        }

        public static bool CanStreamedLevelBeLoaded(int levelIndex)
        {
            return Engine.HasScene(levelIndex);
        }

        /// <summary>
        /// Gives only 1 or 0, never the fraction in between that Unity reports while a level is
        /// still streaming.
        /// </summary>
        public static float GetStreamProgressForLevel(int levelIndex)
        {
            return Engine.HasScene(levelIndex) ? 1f : 0f;
        }
    }

    public static class Random
    {
        static readonly System.Random generator = new System.Random();

        public static int Range(int min, int max)
        {
            return max <= min ? min : generator.Next(min, max);
        }

        public static float Range(float min, float max)
        {
            return min + (float)generator.NextDouble() * (max - min);
        }

        /// <summary>
        /// NextDouble never returns 1, so this value and the float Range never reach their upper
        /// end, while Unity's Random.value and float Random.Range include it.
        /// </summary>
        public static float value
        {
            get { return (float)generator.NextDouble(); }
        }
    }

    public static class Mathf
    {
        public const float PI = (float)Math.PI;

        public static int FloorToInt(float f)
        {
            return (int)Math.Floor(f);
        }

        public static int CeilToInt(float f)
        {
            return (int)Math.Ceiling(f);
        }

        public static int RoundToInt(float f)
        {
            return (int)Math.Round(f, MidpointRounding.ToEven);
        }

        public static float Floor(float f)
        {
            return (float)Math.Floor(f);
        }

        public static float Round(float f)
        {
            return (float)Math.Round(f, MidpointRounding.ToEven);
        }

        public static float Abs(float f)
        {
            return Math.Abs(f);
        }

        public static int Abs(int value)
        {
            return Math.Abs(value);
        }

        public static float Min(float a, float b)
        {
            return a < b ? a : b;
        }

        public static int Min(int a, int b)
        {
            return a < b ? a : b;
        }

        public static float Max(float a, float b)
        {
            return a > b ? a : b;
        }

        public static int Max(int a, int b)
        {
            return a > b ? a : b;
        }

        public static float Clamp(float value, float min, float max)
        {
            return value < min ? min : value > max ? max : value;
        }

        public static int Clamp(int value, int min, int max)
        {
            return value < min ? min : value > max ? max : value;
        }

        public static float Clamp01(float value)
        {
            return Clamp(value, 0f, 1f);
        }

        public static float Lerp(float a, float b, float t)
        {
            return a + (b - a) * Clamp01(t);
        }

        public static float Sqrt(float f)
        {
            return (float)Math.Sqrt(f);
        }

        public static bool Approximately(float a, float b)
        {
            return Math.Abs(b - a) < Math.Max(1E-06f * Math.Max(Math.Abs(a), Math.Abs(b)), 1E-45f * 8f);
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static void LoadScene(int sceneBuildIndex)
        {
            Engine.LoadScene(sceneBuildIndex);
        }

        public static void LoadScene(string sceneName)
        {
            Engine.LoadScene(sceneName);
        }
    }
}
