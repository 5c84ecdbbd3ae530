// The start of the game: loads Stage01, runs the commands read from standard input and prints
// the screen after each; at the end of input the app is paused (so the save is written).
using System;
using UnityEngine;

namespace Example
{
    public static class Program
    {
        public const string PrefsFile = "stage01.prefs.json";

        public static void Main()
        {
            SceneBuilder.Start(PrefsFile);
            Console.WriteLine(Commands.Screen());
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                if (line.Trim().Length == 0)
                {
                    continue;
                }
                Console.WriteLine("> " + line.Trim());
                try
                {
                    Commands.Execute(line);
                }
                catch (ArgumentException e)
                {
                    Console.WriteLine(e.Message);
                    continue;
                }
                Console.WriteLine(Commands.Screen());
            }
            Host.Pause(true);
        }
    }
}
