using System;
using UnityEngine;

namespace Host
{
    /// <summary>
    /// Does what Unity's player does for the game: registers the scenes and prefabs, loads MainMenu and runs frames,
    /// reading one command a line from standard input and printing each Debug line.
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            Scenes.RegisterAll();
            Driver.LoadScene("MainMenu");
            Driver.RunSeconds(Commands.SettleSeconds);
            Console.WriteLine("Ready. Commands: " + Commands.Help);
            string line;
            while (!Driver.QuitRequested && (line = Console.ReadLine()) != null)
            {
                if (!Commands.Execute(line, Console.Out))
                {
                    break;
                }
            }
            return 0;
        }
    }
}
