using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Host
{
    /// <summary>Runs the start program's commands, one a line, against the engine stand-in.</summary>
    public class Driver
    {
        readonly TextWriter output;

        public Driver(TextWriter output) { this.output = output; }

        public void Run(string line)
        {
            var words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0 || words[0].StartsWith("#")) return;
            switch (words[0])
            {
                case "frames": Engine.Frames(int.Parse(words[1])); break;
                case "down": Input.SetMouseButton(true); break;
                case "up": Input.SetMouseButton(false); break;
                case "tap": Tap(Find(words[1])); break;
                case "hold": Hold(Find(words[1]), int.Parse(words[2])); break;
                case "key" when words.Length > 1 && words[1] == "escape": Input.PressKey(KeyCode.Escape); Engine.Frame(); break;
                case "dialog": if (!AndroidJavaObject.PressDialogButton(words[1] == "yes")) output.WriteLine("no dialog is showing"); break;
                case "screen": Screen(); break;
                default: output.WriteLine("unknown command: " + line); break;
            }
        }

        /// <summary>Active in the hierarchy, and every CanvasGroup on it or above it has alpha above 0.</summary>
        public static bool IsVisible(GameObject go)
        {
            if (!go.activeInHierarchy) return false;
            for (var t = go.transform; t != null; t = t.parent)
                if (t.GetComponent<CanvasGroup>() is CanvasGroup g && g.alpha <= 0) return false;
            return true;
        }

        /// <summary>NAME, or NAME#k for the k-th (from 0) visible object of that name.</summary>
        public GameObject Find(string name)
        {
            int index = 0, hash = name.LastIndexOf('#');
            if (hash > 0) { index = int.Parse(name.Substring(hash + 1)); name = name.Substring(0, hash); }
            var go = Engine.SceneObjects().Where(o => o.name == name && IsVisible(o)).Skip(index).FirstOrDefault();
            if (go == null) output.WriteLine("nothing visible is named " + name);
            return go;
        }

        /// <summary>Sent to the handler on the object, or on the nearest parent that has one.</summary>
        static void Pointer<T>(GameObject go, Action<T> send)
        {
            for (var t = go.transform; t != null; t = t.parent)
            {
                var handler = t.GetComponent<T>();
                if (handler == null) continue;
                Reporting(() => send(handler));
                return;
            }
        }

        /// <summary>As the engine's event system: a handler's exception is reported, and the program goes on.</summary>
        static void Reporting(Action handle)
        {
            try { handle(); }
            catch (Exception e) { Engine.Report(e); }
        }

        public static void Tap(GameObject go)
        {
            if (go == null) return;
            Pointer<IPointerDownHandler>(go, h => h.OnPointerDown(new PointerEventData()));
            Pointer<IPointerUpHandler>(go, h => h.OnPointerUp(new PointerEventData()));
            var button = go.GetComponent<Button>();
            if (button != null && button.enabled && button.IsInteractable()) Reporting(button.onClick.Invoke);
        }

        public static void Hold(GameObject go, int frames)
        {
            if (go == null) return;
            Pointer<IPointerDownHandler>(go, h => h.OnPointerDown(new PointerEventData()));
            Engine.Frames(frames);
            Pointer<IPointerUpHandler>(go, h => h.OnPointerUp(new PointerEventData()));
        }

        void Screen()
        {
            foreach (var go in Engine.SceneObjects().Where(IsVisible))
            {
                if (go.GetComponent<Text>() is Text t && t.enabled && t.color.a > 0) output.WriteLine($"{go.name}: {t.text.Replace("\n", " / ")}");
                if (go.GetComponent<Button>() is Button b && b.enabled) output.WriteLine($"[{go.name}]");
                if (go.name.EndsWith("Gauge") && go.GetComponent<Image>() is Image i && i.enabled) output.WriteLine($"{go.name}: {i.fillAmount:0.00}");
                if (go.name == "RewardLoadingIcon" && go.GetComponent<Image>().enabled) output.WriteLine($"{go.name}: turned {go.transform.eulerAngles.z:0}°");
            }
            var player = UnityEngine.Object.FindObjectOfType<Player>();
            if (player != null) output.WriteLine("Player at " + (Vector2)player.transform.position);
        }
    }
}
