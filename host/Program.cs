using System;
using UnityEngine;

namespace Host
{
    /// <summary>
    /// Does the Unity player's part: builds the scene, runs the frames and reads commands from
    /// standard input.
    /// </summary>
    public static class Program
    {
        public static void Main(string[] args)
        {
            if (args.Length > 0 && args[0] == "Test")
            {
                Scenes.BuildTest();
            }
            else
            {
                Scenes.BuildMain();
            }
            Engine.Frame();
            var commands = new Commands(Console.Out);
            string line;
            while ((line = Console.ReadLine()) != null && commands.Execute(line))
            {
            }
        }
    }
}
