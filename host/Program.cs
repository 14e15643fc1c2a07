using System;
using System.Collections.Generic;

namespace Host
{
    /// <summary>
    /// `dotnet run --project host`: starts the game, then reads typed commands (see README) and
    /// prints what they show, until `quit`, the game's own quit or the end of the input. In piped
    /// input, `server` and `google` commands before any other command apply before the start.
    /// </summary>
    public static class Program
    {
        public static void Main(string[] args)
        {
            UnityEngine.Debug.Out = null;
            Queue<string> piped = new Queue<string>();
            if (Console.IsInputRedirected)
            {
                string l;
                while ((l = Console.ReadLine()) != null) piped.Enqueue(l);
            }
            GameHost.Server = new GameServer(null, System.IO.Path.Combine(UnityEngine.Application.persistentDataPath, "server-state.json"));
            UnityEngine.WWW.Server = GameHost.Server.Handle;
            while (piped.Count > 0 && (piped.Peek().StartsWith("server ") || piped.Peek().StartsWith("google ")))
            {
                Console.WriteLine("> " + piped.Peek());
                GameHost.Execute(piped.Dequeue());
            }
            Console.Write(GameHost.Boot(null, GameHost.Server, UnityEngine.WWW.Server != null));
            string line;
            while (!UnityEngine.Application.quitRequested && (line = piped.Count > 0 ? piped.Dequeue() : (Console.IsInputRedirected ? null : Console.ReadLine())) != null && line.Trim() != "quit")
            {
                Console.WriteLine("> " + line);
                Console.Write(GameHost.Execute(line));
            }
            if (UnityEngine.Application.quitRequested) Console.WriteLine("The game quit (Application.Quit): the run ends.");
        }
    }
}
