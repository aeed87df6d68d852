// A stand-in for the Unity engine API, written for this project: the host side (frames, wake order, scenes,
// pointer input, reports) that the player and the tests drive.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine
{
    public static partial class Engine
    {
        public static string ResourcesFolder = Path.Combine(AppContext.BaseDirectory, "Resources");
        public static string PersistentDataPath = Path.Combine(AppContext.BaseDirectory, "SaveData");
        public static float FrameTime = 0.02f;
        public static string AbsoluteURL = "";

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Behaviour> behaviours = new List<Behaviour>();
        internal static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
        static readonly List<KeyValuePair<Object, double>> pendingDestroy = new List<KeyValuePair<Object, double>>();
        static readonly Dictionary<int, KeyValuePair<string, Action>> scenes = new Dictionary<int, KeyValuePair<string, Action>>();
        static readonly List<string> reports = new List<string>();
        internal static int frame;
        internal static double time;
        internal static bool mouseDown;
        internal static Texture2D cursor;
        internal static int suspended;
        static bool loading;
        static int activeScene = -1;
        static int pendingScene = -1;

        public static void RegisterScene(int buildIndex, string name, Action build)
        {
            scenes[buildIndex] = new KeyValuePair<string, Action>(name, build);
        }

        public static void RegisterPrefab(GameObject prefab)
        {
            prefab.transform.Attach(null);
            prefab.asset = true;
            RefreshTree(prefab);
            prefabs[prefab.name] = prefab;
        }

        public static void Reset()
        {
            loading = false;
            suspended = 0;
            foreach (GameObject go in objects.ToArray())
            {
                if (!go.destroyed && go.transform.parentTransform == null)
                {
                    DestroyNow(go);
                }
            }
            pendingScene = -1;
            objects.Clear();
            behaviours.Clear();
            prefabs.Clear();
            pendingDestroy.Clear();
            scenes.Clear();
            Coroutines.running.Clear();
            iTween.Clear();
            Resources.Clear();
            PlayerPrefs.Clear();
            EventSystem.current = null;
            frame = 0;
            time = 0;
            mouseDown = false;
            cursor = null;
            activeScene = -1;
            reports.Clear();
        }

        public static int ActiveSceneIndex
        {
            get { return activeScene; }
        }

        public static float TimeNow
        {
            get { return (float)time; }
        }

        public static Texture2D CurrentCursor
        {
            get { return cursor; }
        }

        public static IEnumerable<GameObject> RootObjects
        {
            get { return objects.Where(go => !go.destroyed && !go.asset && go.transform.parentTransform == null).ToList(); }
        }

        public static void Report(string line)
        {
            reports.Add(line);
        }

        public static List<string> TakeReports()
        {
            List<string> taken = new List<string>(reports);
            reports.Clear();
            return taken;
        }

        public static void Step()
        {
            frame++;
            time += FrameTime;
            StartPending();
            foreach (Behaviour b in behaviours.ToArray())
            {
                if (b.enabledCalled && b.started && !b.destroyed)
                {
                    b.EngineUpdate();
                }
            }
            iTween.Step();
            Coroutines.StepFrame();
            foreach (Behaviour b in behaviours.ToArray())
            {
                if (b.enabledCalled && b.started && !b.destroyed)
                {
                    b.EngineLateUpdate();
                }
            }
            Coroutines.StepEndOfFrame();
            EndOfFrame();
            mouseDown = false;
        }

        // As in Unity, Start runs before the frame's input reaches any object, so pointer input
        // given between frames first starts the objects made in the last one.
        static void StartPending()
        {
            foreach (Behaviour b in behaviours.ToArray())
            {
                if (b.enabledCalled && !b.started && !b.destroyed)
                {
                    b.started = true;
                    b.EngineStart();
                }
            }
        }

        public static void Run(float seconds)
        {
            double end = time + seconds;
            while (time < end - 1e-6)
            {
                Step();
            }
        }

        /// <summary>
        /// Invokes only the target's own Button, at once and without a raycast, so an object drawn
        /// over it does not block the click; only a CanvasGroup on it or a parent can. In Unity the
        /// event system raycasts, needs the press and the release on the same object, and passes
        /// the click up to the nearest parent that handles it.
        /// </summary>
        public static void Click(GameObject target)
        {
            mouseDown = true;
            StartPending();
            if (Reachable(target, true))
            {
                Button button = target.GetComponent<Button>();
                if (button != null && button.isActiveAndEnabled && button.interactable)
                {
                    button.onClick.Invoke();
                }
            }
            Step();
        }

        /// <summary>
        /// Only the target's own components get the event, unlike Unity, which also sends enter and
        /// exit to the parents the pointer newly enters or leaves.
        /// </summary>
        public static void PointerEnter(GameObject target)
        {
            StartPending();
            if (Reachable(target, false))
            {
                PointerEventData data = new PointerEventData(EventSystem.current);
                foreach (Component c in target.components.ToArray())
                {
                    if (c is IPointerEnterHandler handler && (!(c is Behaviour b) || b.isActiveAndEnabled))
                    {
                        Guard(() => handler.OnPointerEnter(data));
                    }
                }
            }
        }

        public static void PointerExit(GameObject target)
        {
            StartPending();
            if (Reachable(target, false))
            {
                PointerEventData data = new PointerEventData(EventSystem.current);
                foreach (Component c in target.components.ToArray())
                {
                    if (c is IPointerExitHandler handler && (!(c is Behaviour b) || b.isActiveAndEnabled))
                    {
                        Guard(() => handler.OnPointerExit(data));
                    }
                }
            }
        }

        static bool Reachable(GameObject target, bool needInteractable)
        {
            if (Object.IsNull(target) || !target.activeInHierarchy)
            {
                return false;
            }
            for (Transform t = target.transform; t != null; t = t.parentTransform)
            {
                foreach (Component c in t.gameObject.components)
                {
                    if (c is CanvasGroup g && g.enabled && (!g.blocksRaycasts || (needInteractable && !g.interactable)))
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        static void EndOfFrame()
        {
            List<KeyValuePair<Object, double>> due = pendingDestroy.Where(p => p.Value <= time + 1e-6).ToList();
            pendingDestroy.RemoveAll(p => p.Value <= time + 1e-6);
            foreach (KeyValuePair<Object, double> p in due)
            {
                DestroyNow(p.Key);
            }
            if (pendingScene >= 0)
            {
                int index = pendingScene;
                pendingScene = -1;
                LoadNow(index);
            }
            objects.RemoveAll(go => go.destroyed);
            behaviours.RemoveAll(b => b.destroyed);
        }

        internal static bool HasScene(int index)
        {
            return scenes.ContainsKey(index);
        }

        internal static void LoadScene(int index)
        {
            if (scenes.ContainsKey(index))
            {
                pendingScene = index;
            }
            else
            {
                Debug.LogError("Scene with build index " + index + " couldn't be loaded because it has not been added to the build settings");
            }
        }

        internal static void LoadScene(string name)
        {
            foreach (KeyValuePair<int, KeyValuePair<string, Action>> scene in scenes)
            {
                if (scene.Value.Key == name)
                {
                    pendingScene = scene.Key;
                    return;
                }
            }
            Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings");
        }

        static void LoadNow(int index)
        {
            foreach (GameObject go in objects.ToArray())
            {
                if (!go.destroyed && !go.asset && !go.keepOnLoad && go.transform.parentTransform == null)
                {
                    DestroyNow(go);
                }
            }
            KeyValuePair<string, Action> scene = scenes[index];
            activeScene = index;
            Report("scene: " + scene.Key);
            loading = true;
            try
            {
                scene.Value();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
            finally
            {
                loading = false;
            }
            foreach (GameObject go in objects.ToArray())
            {
                if (!go.destroyed && go.activeInHierarchy)
                {
                    foreach (Component c in go.components.ToArray())
                    {
                        Refresh(c);
                    }
                }
            }
        }

        internal static GameObject Prefab(string name)
        {
            GameObject prefab;
            return prefabs.TryGetValue(name, out prefab) && !prefab.destroyed ? prefab : null;
        }
    }
}
