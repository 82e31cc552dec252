// Stand-in for the Unity player: builds scene "Game" (or "StageMaker") as the scene would hold it, runs
// frames in real time and takes a person's commands on standard input, one a line (see README.md).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using UnityEngine;

namespace Player
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            string scene = "Game";
            for (int i = 0; i + 1 < args.Length; i++)
            {
                switch (args[i])
                {
                    case "--account": Social.AccountSocialBridge.AccountName = args[i + 1]; break;
                    case "--prefs": Engine.PrefsPath = Path.GetFullPath(args[i + 1]); break;
                    case "--scene": scene = args[i + 1]; break;
                }
            }

            Engine.LoadLevelHandler = (name) => Scenes.Build(name);
            bool quit = false;
            Engine.QuitHandler = () => quit = true;
            Application.LoadLevel(scene);
            Frames.Run(0.2f);

            string line;
            while (!quit && (line = Console.ReadLine()) != null)
            {
                line = line.Trim();
                if (line.Length == 0 || line.StartsWith("#"))
                    continue;
                if (line == "quit")
                    break;
                try
                {
                    Commands.Run(line);
                }
                catch (Exception e)
                {
                    Console.WriteLine("! " + e.Message);
                }
                Frames.Run(0.1f);
            }
            return 0;
        }
    }

    /// <summary>Frames paced by the wall clock, so replies from the server arrive while the game waits.</summary>
    public static class Frames
    {
        public const float Frame = 1f / 60f;

        public static void Run(float seconds)
        {
            var watch = System.Diagnostics.Stopwatch.StartNew();
            float done = 0f;
            while (done < seconds)
            {
                Engine.Step(Frame);
                done += Frame;
                int ahead = (int)(done * 1000f - watch.ElapsedMilliseconds);
                if (ahead > 0)
                    Thread.Sleep(ahead);
            }
        }

        public static void Step(int count = 1)
        {
            for (int i = 0; i < count; i++)
            {
                Engine.Step(Frame);
                Thread.Sleep(1);
            }
        }
    }
}
