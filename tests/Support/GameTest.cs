using System;
using System.IO;
using DalleMex.Common;
using Game.Model;
using Game.Presentation;
using StandInPlayer;
using TMPro;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

// The engine stand-in is global state: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests.Support
{
    /// <summary>
    /// Every test starts from a reset engine and an empty save folder.
    /// </summary>
    public abstract class EngineTest
    {
        protected const float FrameTime = 1f / 30f;

        protected static readonly string SaveFolder = Path.Combine(Path.GetTempPath(), "afktrain-tests");

        protected EngineTest()
        {
            if (Directory.Exists(SaveFolder))
            {
                Directory.Delete(SaveFolder, true);
            }

            Directory.CreateDirectory(SaveFolder);
            Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", SaveFolder);
            Engine.Reset();
        }

        /// <summary>
        /// What the action writes to the console.
        /// </summary>
        protected static string Logged(Action action)
        {
            var log = new StringWriter();
            var console = Console.Out;
            Console.SetOut(log);
            try
            {
                action();
            }
            finally
            {
                Console.SetOut(console);
            }

            return log.ToString();
        }

        protected static void Frames(int count)
        {
            for (var i = 0; i < count; i++)
            {
                Engine.Frame(FrameTime);
            }
        }
    }

    /// <summary>
    /// The whole game as the Player starts it: the boot scene, the application and its scenes.
    /// </summary>
    public abstract class GameTest : EngineTest
    {
        protected static PresentationContext Context => ApplicationContextComponent.Current.GetContext<PresentationContext>();

        protected static IGameModelContext Model => Context.GameModel;

        protected static void StartGame()
        {
            Scenes.Boot(() => Engine.Frame(FrameTime));
        }

        /// <summary>
        /// The floating notice shown now, if any.
        /// </summary>
        protected static string Notification => GameObject.Find("FloatingNotification")?.GetComponent<TMP_Text>().text;

        /// <summary>
        /// Presses a button as the Player's click does, then lets a frame pass.
        /// </summary>
        protected static void Click(string path)
        {
            Assert.True(StandInPlayer.Screen.Click(path), "no button to press at " + path);
            Frames(1);
        }
    }
}
