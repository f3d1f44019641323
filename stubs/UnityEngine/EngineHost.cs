// Stand-in for the Unity engine (not the real engine): what Unity's player loop, event system and
// screen do, offered to the host program and the tests.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace UnityEngine
{
    public static class EngineHost
    {
        /// <summary>Exceptions that scripts threw; Unity logs them and plays on.</summary>
        public static readonly List<Exception> errors = new List<Exception>();

        /// <summary>Runs one frame: scene loads, Start, Update, coroutines, LateUpdate.</summary>
        public static void RunFrame(float deltaTime)
        {
            Time.deltaTime = deltaTime;
            Time.time += deltaTime;
            SceneManager.Tick();
            foreach (var b in Active())
            {
                if (b.started) continue;
                b.started = true;
                MonoBehaviour.Call(b, "Start");
            }
            foreach (var b in Active().Where(b => b.started)) MonoBehaviour.Call(b, "Update");
            Coroutine.Tick();
            foreach (var b in Active().Where(b => b.started)) MonoBehaviour.Call(b, "LateUpdate");
        }

        static IEnumerable<MonoBehaviour> Active() => MonoBehaviour.all.ToArray().Where(b => !b.destroyed && b.isActiveAndEnabled);

        public static void SendFocus(bool focus)
        {
            foreach (var b in Active()) MonoBehaviour.Call(b, "OnApplicationFocus", focus);
        }

        /// <summary>The screen point at the centre of an object (the GUI root's origin is the screen's centre).</summary>
        public static Vector2 ScreenPoint(GameObject go) => (Vector2)go.transform.position + new Vector2(Screen.width / 2f, Screen.height / 2f);

        public static void PointerDown(GameObject go) => Send<IPointerDownHandler>(go, (h, e) => h.OnPointerDown(e));
        public static void PointerUp(GameObject go) => Send<IPointerUpHandler>(go, (h, e) => h.OnPointerUp(e));

        public static void Click(GameObject go)
        {
            PointerDown(go);
            PointerUp(go);
            Send<IPointerClickHandler>(go, (h, e) => h.OnPointerClick(e));
        }

        /// <summary>Picks the object up, moves the pointer to a screen point and drops it there.</summary>
        public static void Drag(GameObject go, Vector2 screenPoint)
        {
            Input.mousePosition = ScreenPoint(go);
            Send<IBeginDragHandler>(go, (h, e) => h.OnBeginDrag(e));
            Input.mousePosition = screenPoint;
            Send<IDragHandler>(go, (h, e) => h.OnDrag(e));
            Send<IEndDragHandler>(go, (h, e) => h.OnEndDrag(e));
        }

        // As Unity's event system does, the event goes to the nearest object, upwards from go, that handles it.
        static void Send<T>(GameObject go, Action<T, PointerEventData> handle)
        {
            var eventData = new PointerEventData { position = Input.mousePosition };
            for (var t = go.transform; t != null; t = t.parent)
            {
                var handlers = t.gameObject.components.OfType<T>().Where(h => !(h is Behaviour b) || b.isActiveAndEnabled).ToList();
                if (handlers.Count == 0) continue;
                foreach (var h in handlers)
                {
                    try
                    {
                        handle(h, eventData);
                    }
                    catch (Exception e)
                    {
                        Debug.LogException(e);
                    }
                }
                return;
            }
        }

        /// <summary>
        /// The active objects under root, one a line, indented by level, with what each Text,
        /// InputField, Toggle and Image shows; a name repeated among siblings gets #2, #3...
        /// </summary>
        public static string Dump(Transform root)
        {
            var text = new StringBuilder();
            foreach (var (name, child) in Children(root)) Dump(child, name, 0, text);
            return text.ToString();
        }

        static void Dump(Transform t, string name, int depth, StringBuilder text)
        {
            text.Append(' ', depth * 2).Append(name);
            foreach (var c in t.gameObject.components)
            {
                if (c is Text label) text.Append(" \"").Append(Show(label.text)).Append('"');
                if (c is InputField input) text.Append(" [").Append(input.text).Append(']');
                if (c is Toggle toggle) text.Append(toggle.isOn ? " [x]" : " [ ]");
                if (c is Image image && image.sprite != null) text.Append(" (").Append(image.sprite.name).Append($", alpha {image.color.a:0.00})");
            }
            text.Append('\n');
            foreach (var (childName, child) in Children(t)) Dump(child, childName, depth + 1, text);
        }

        /// <summary>Rich text as the player sees it: tags off, line breaks as " | ".</summary>
        public static string Show(string richText) => Regex.Replace(richText ?? "", "<[^>]*>", "").Replace("\n", " | ");

        /// <summary>The active children of t with the names that Dump gives them.</summary>
        public static IEnumerable<(string, Transform)> Children(Transform t)
        {
            var seen = new Dictionary<string, int>();
            foreach (Transform child in t)
            {
                if (!child.gameObject.activeSelf) continue;
                seen[child.name] = seen.TryGetValue(child.name, out var n) ? n + 1 : 1;
                yield return (seen[child.name] == 1 ? child.name : child.name + "#" + seen[child.name], child);
            }
        }

        /// <summary>Destroys every object and clears the engine's state, as a new start would.</summary>
        public static void Reset()
        {
            foreach (var go in GameObject.live.ToArray()) go.DestroyTree();
            Coroutine.running.Clear();
            SceneManager.loading.Clear();
            errors.Clear();
            Time.time = 0;
            Application.quitRequested = false;
        }
    }
}
