using System;
using System.Globalization;
using UnityEngine;

namespace Play
{
    /// <summary>
    /// The console host: plays the engine's part by running frames at 1/60 s and reading commands.
    /// </summary>
    public static class Program
    {
        private const float FRAME = 1f / 60f;

        public static void Main(string[] args)
        {
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                string[] parts = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
                if (parts.Length == 0) continue;
                if (parts[0] == "quit") break;
                if (parts[0] == "wait" && parts.Length > 1)
                {
                    float seconds = float.Parse(parts[1], CultureInfo.InvariantCulture);
                    for (float t = 0; t < seconds; t += FRAME) FrameLoop.RunFrame(FRAME);
                }
                else
                {
                    Console.WriteLine("Error: unknown command: " + line);
                }
            }
        }
    }
}
