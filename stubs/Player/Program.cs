// Stand-in for the Unity player: runs the game's frames in real time and takes commands from standard input.
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Globalization;
using System.Threading;
using UnityEngine;
using UnityEngine.StandIn;

namespace StandInPlayer
{
    public static class Program
    {
        private const float FrameTime = 1f / 30f;

        private static readonly Stopwatch _clock = Stopwatch.StartNew();
        private static double _nextFrameAt;

        public static void Main()
        {
            var commands = new BlockingCollection<string>();
            new Thread(() =>
            {
                string line;
                while ((line = Console.ReadLine()) != null)
                {
                    commands.Add(line);
                }

                commands.CompleteAdding();
            }) { IsBackground = true }.Start();

            Scenes.Boot(NextFrame);

            while (true)
            {
                if (commands.TryTake(out var command))
                {
                    if (!Run(command.Trim()))
                    {
                        break;
                    }
                }
                else if (commands.IsCompleted)
                {
                    break;
                }

                NextFrame();
            }

            Engine.Quit();
        }

        /// <summary>
        /// Runs one command; false ends the program.
        /// </summary>
        private static bool Run(string command)
        {
            var words = command.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0)
            {
                return true;
            }

            switch (words[0])
            {
                case "wait":
                    Wait(Number(words[1]));
                    break;
                case "click":
                    if (!Screen.Click(words[1]))
                    {
                        Console.WriteLine($"No button to press at {words[1]}");
                    }
                    break;
                case "hold":
                    if (!Screen.Hold(words[1], () => Wait(Number(words[2]))))
                    {
                        Console.WriteLine($"No button to press at {words[1]}");
                    }
                    break;
                case "key":
                    if (Enum.TryParse<KeyCode>(words[1], true, out var key))
                    {
                        Engine.PressKey(key);
                    }
                    else
                    {
                        Console.WriteLine($"No key {words[1]} (the game reads {string.Join(", ", Enum.GetNames<KeyCode>())})");
                    }
                    break;
                case "drag":
                    Gestures.Drag(new Vector2(Number(words[1]), Number(words[2])), new Vector2(Number(words[3]), Number(words[4])), NextFrame);
                    break;
                case "pinch":
                    Gestures.Pinch(Number(words[1]), NextFrame);
                    break;
                case "twist":
                    Gestures.Twist(Number(words[1]), NextFrame);
                    break;
                case "focus":
                    Engine.Focus(words[1] == "on");
                    break;
                case "show":
                    Console.Write(Screen.Show());
                    break;
                case "quit":
                    return false;
                default:
                    Console.WriteLine($"Unknown command: {command}");
                    break;
            }

            return true;
        }

        private static void Wait(float seconds)
        {
            var until = _clock.Elapsed.TotalSeconds + seconds;
            while (_clock.Elapsed.TotalSeconds < until)
            {
                NextFrame();
            }
        }

        private static float Number(string text)
        {
            return float.Parse(text, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Waits for the next frame's time, then runs it.
        /// </summary>
        private static void NextFrame()
        {
            var wait = _nextFrameAt - _clock.Elapsed.TotalSeconds;
            if (wait > 0)
            {
                Thread.Sleep(TimeSpan.FromSeconds(wait));
            }

            _nextFrameAt = Math.Max(_nextFrameAt, _clock.Elapsed.TotalSeconds - FrameTime) + FrameTime;
            // Every frame is told that 1/30 s has passed even when it ran late, unlike Unity,
            // whose deltaTime is the measured time since the previous frame.
            Engine.Frame(FrameTime);
        }
    }
}
