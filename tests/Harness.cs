using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Host;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>Starts a scene of the start program from empty prefs and drives it with its commands.</summary>
    public static class H
    {
        static readonly StringWriter output = new StringWriter();
        public static readonly Driver Driver = new Driver(output);

        public static void Start(string scene = "Main", Action prefs = null)
        {
            Engine.Reset();
            Game.CurrentLevel = 0;
            Game.IsNewLogin = false;
            typeof(Game).GetField("ContinuousFailed", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, 0);
            GameDecider.NextGame = GameType.Home;
            EasyMobile.InAppPurchasing.Paid = false;
            EasyMobile.RuntimeManager.Init();
            prefs?.Invoke();
            Program.RegisterScenes();
            Engine.LoadScene(scene);
        }

        /// <summary>From the title, with the tutorial done, into a running game.</summary>
        public static void Play(Action prefs = null)
        {
            Start("Main", () => { PlayerPrefs.SetInt("TutorialCompleted", 1); prefs?.Invoke(); });
            Run("frames 20", "tap TapToStartArea", "tap TapDetector");
        }

        public static void Run(params string[] lines)
        {
            foreach (var line in lines) Driver.Run(line);
        }

        public static string Screen()
        {
            output.GetStringBuilder().Clear();
            Driver.Run("screen");
            return output.ToString();
        }

        public static GameObject Find(string name) => Engine.SceneObjects().FirstOrDefault(o => o.name == name && Driver.IsVisible(o));
        public static bool Visible(string name) => Find(name) != null;
        public static string Text(string name) => Find(name)?.GetComponent<Text>().text;
        public static T Get<T>() where T : UnityEngine.Object => UnityEngine.Object.FindObjectOfType<T>();
        public static Player ThePlayer => Get<Player>();

        /// <summary>Lets the running player fall onto the goal, which is how a run ends in a clear.</summary>
        public static void DropOnGoal()
        {
            ThePlayer.transform.position = Singletons.Instance.Goal.transform.position + new Vector3(0, 1.5f);
            ThePlayer.GetComponent<Rigidbody2D>().velocity = Vector2.zero;
            Engine.Frames(150);
        }

        /// <summary>Lets the running player fall to the ground (about a second) and waits there.</summary>
        public static void Fall(int frames = 200)
        {
            ThePlayer.transform.position = new Vector3(1, -3);
            ThePlayer.GetComponent<Rigidbody2D>().velocity = Vector2.zero;
            Engine.Frames(frames);
        }

        public static object Field(object target, string name) =>
            target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(target);
    }
}
