// Starts the program as the Unity player would: scene 0, then one command a line from standard
// input or from the file given as the argument (see README.md for the commands).
using System;
using System.IO;

namespace ChemPlayer
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            TextReader input = args.Length > 0 ? File.OpenText(args[0]) : Console.In;
            var player = new Player();
            player.Start();
            string line;
            while ((line = input.ReadLine()) != null)
                if (!player.Execute(line)) break;
            return 0;
        }
    }
}
