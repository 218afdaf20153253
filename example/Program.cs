using System;
using EngineHost;

namespace HoneyClicker.Example
{
    /// <summary>
    /// The start: builds the scene and hands it to the host, which reads a player's commands.
    /// </summary>
    public static class Program
    {
        public static void Main()
        {
            GameScene.Build();
            Host.Run(Console.In, Console.Out);
        }
    }
}
