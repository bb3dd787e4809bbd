using System;
using System.IO;
using UnityEngine;

namespace Host
{
    /// <summary>
    /// The host's part: builds the scenes in code, starts one (Main unless named), reads one command a
    /// line and saves the prefs at the end of input or when the game quits.
    /// </summary>
    public static class Program
    {
        public static void RegisterScenes()
        {
            Engine.RegisterScene("Main", MainScene.Build);
            Engine.RegisterScene("Skins", ExampleScenes.BuildSkins);
            Engine.RegisterScene("Promo", ExampleScenes.BuildPromo);
        }

        public static int Main(string[] args)
        {
            string scene = args.Length > 0 ? args[0] : "Main";
            PlayerPrefs.Open(Environment.GetEnvironmentVariable("PREFS_FILE") ?? Path.Combine(AppContext.BaseDirectory, "PlayerPrefs.prefs"));
            RegisterScenes();
            Engine.LoadScene(scene);
            var driver = new Driver(Console.Out);
            string line;
            while (!Engine.QuitRequested && (line = Console.ReadLine()) != null) driver.Run(line);
            PlayerPrefs.Save();
            ExampleScenes.Server?.Stop();
            return 0;
        }
    }
}
