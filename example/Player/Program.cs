/*
 * Runs a Player over the console, echoing input only when standard input is redirected.
 */
using System;

namespace RobinHood.Player
{
    public static class Program
    {
        public static void Main()
        {
            var player = new Player();
            player.Run(Console.In, Console.Out, echo: Console.IsInputRedirected);
        }
    }
}
