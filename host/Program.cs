// The host program: boots the game and runs its frame loop as typed commands ask, from standard input or
// from the file named on the command line.
using System;
using System.IO;

namespace Host
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            Game.Boot();
            var input = args.Length > 0 ? File.OpenText(args[0]) : Console.In;
            string line;
            while ((line = input.ReadLine()) != null)
                if (!Commands.Run(line)) break;
            if (!UnityEngine.Engine.QuitRequested) UnityEngine.Application.Quit();
            return 0;
        }
    }
}
