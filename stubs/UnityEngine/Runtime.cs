// Stand-in for the Unity engine (not the real engine): time, screen, camera, input, logging,
// the application, and loading assets from the Resources folder beside the program.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;

namespace UnityEngine
{
    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
    }

    public static class Screen
    {
        /// <summary>
        /// The screen size is fixed at 1920×1080 in this stub, while Unity returns the current
        /// window or display size.
        /// </summary>
        public static int width => 1920;
        public static int height => 1080;
    }

    public static class Input
    {
        /// <summary>Set by the host as the pointer moves.</summary>
        public static Vector3 mousePosition { get; set; }
    }

    public static class Application
    {
        /// <summary>Set by Quit: the host ends on it.</summary>
        public static bool quitRequested { get; internal set; }
        /// <summary>
        /// This path can be set here, and it defaults to a folder under the local application data,
        /// while Unity's persistentDataPath is read-only and chosen per platform.
        /// </summary>
        public static string persistentDataPath { get; set; } =
            Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "HotfixGame");
        public static void Quit() => quitRequested = true;
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);

        public static void LogException(Exception exception)
        {
            EngineHost.errors.Add(exception);
            Console.Error.WriteLine(exception);
        }
    }

    public class Camera : MonoBehaviour
    {
        public float orthographicSize = 5;
        /// <summary>
        /// Any live object tagged MainCamera that has a Camera counts, even a disabled one, while
        /// Unity returns only an enabled camera with that tag.
        /// </summary>
        public static Camera main => GameObject.live.Where(g => g.tag == "MainCamera").Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c != null);
    }

    public class BoxCollider2D : Behaviour
    {
        public Vector2 size = Vector2.one;
        public Vector2 offset;
        /// <summary>
        /// The bounds use only the offset and the transform's position, ignoring scale and
        /// rotation, while Unity gives world-space bounds that include them.
        /// </summary>
        public Bounds bounds => new Bounds((Vector3)offset + transform.position, size);
    }

    public static class RectTransformUtility
    {
        /// <summary>The screen's centre is the GUI root's origin; the point comes back in rect's space.</summary>
        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            // The camera argument and the rect's scale, rotation and pivot are ignored here, and
            // the result is always true, while Unity projects the point through the camera onto
            // the rect's plane.
            localPoint = screenPoint - new Vector2(Screen.width / 2f, Screen.height / 2f) - (Vector2)rect.position;
            return true;
        }
    }

    public class AsyncOperation : YieldInstruction
    {
        public virtual bool isDone { get; internal set; }
        public virtual float progress { get; internal set; }
    }

    public class TextAsset : Object
    {
        public string text { get; }
        public TextAsset(string text) => this.text = text;
    }

    public class Sprite : Object { }

    public class WWWForm
    {
        internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
        public void AddField(string fieldName, string value) => fields.Add(new KeyValuePair<string, string>(fieldName, value));
        public void AddField(string fieldName, int i) => AddField(fieldName, i.ToString());
    }

    /// <summary>
    /// Loads from the Resources folder beside the program: a .prefab as a GameObject (the text format
    /// of one object a line, two spaces of indent a level: "Name: Component Component @x,y"), a .txt
    /// as a TextAsset, a .png as a Sprite.
    /// </summary>
    public static class Resources
    {
        static readonly Regex line = new Regex(@"^(?<indent> *)(?<name>[^:@]+?)\s*(:(?<components>[^@]*))?(@(?<x>-?[\d.]+),(?<y>-?[\d.]+))?\s*$");
        static readonly Dictionary<string, Type> types = new Dictionary<string, Type>();

        public static T Load<T>(string path) where T : Object
        {
            string file = Path.Combine(AppContext.BaseDirectory, "Resources", path);
            if (typeof(T) == typeof(GameObject) && File.Exists(file + ".prefab")) return (T)(Object)Parse(File.ReadAllLines(file + ".prefab"));
            if (typeof(T) == typeof(TextAsset) && File.Exists(file + ".txt")) return (T)(Object)new TextAsset(File.ReadAllText(file + ".txt")) { name = Path.GetFileName(path) };
            // The sprite carries only a name and no image data, while Unity's Sprite holds the
            // texture and its rect.
            if (typeof(T) == typeof(Sprite) && File.Exists(file + ".png")) return (T)(Object)new Sprite { name = Path.GetFileName(path) };
            return null;
        }

        static GameObject Parse(string[] lines)
        {
            var parents = new List<GameObject>();
            foreach (var text in lines.Where(l => l.Trim().Length > 0))
            {
                var m = line.Match(text.TrimEnd());
                int depth = m.Groups["indent"].Length / 2;
                var go = new GameObject(m.Groups["name"].Value, true, true);
                if (m.Groups["x"].Success) go.transform.localPosition = new Vector3(float.Parse(m.Groups["x"].Value), float.Parse(m.Groups["y"].Value), 0);
                foreach (var component in m.Groups["components"].Value.Split(' ', StringSplitOptions.RemoveEmptyEntries)) go.Add(FindType(component));
                if (depth > 0) go.transform.SetParent(parents[depth - 1].transform);
                parents.RemoveRange(depth, parents.Count - depth);
                parents.Add(go);
            }
            return parents[0];
        }

        static Type FindType(string name)
        {
            if (!types.TryGetValue(name, out var type))
            {
                type = AppDomain.CurrentDomain.GetAssemblies().Where(a => !a.IsDynamic).SelectMany(a => a.GetExportedTypes())
                    .First(t => t.Name == name && typeof(Component).IsAssignableFrom(t));
                types[name] = type;
            }
            return type;
        }
    }
}
