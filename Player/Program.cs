using System;

namespace Chopin.Player
{
    // The start: the engine's part of starting the game (see README).
    public static class Program
    {
        public static int Main(string[] args)
        {
            Console.WriteLine("Chopin player: the game assembly is " + typeof(SELLEVIK.Chopin.Core.CpCrc32).Assembly.GetName().Name);
            return 0;
        }
    }
}
