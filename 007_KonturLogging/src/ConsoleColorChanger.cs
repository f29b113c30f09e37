/*
 * Sets the console foreground color on construction and restores the earlier color on Dispose, for
 * use in a using block.
 */
using System;

namespace Kontur.Logging
{
    internal class ConsoleColorChanger : IDisposable
    {
        private readonly ConsoleColor originalColor;

        public ConsoleColorChanger(ConsoleColor newColor)
        {
            originalColor = Console.ForegroundColor;
            Console.ForegroundColor = newColor;
        }

        public void Dispose()
        {
            Console.ForegroundColor = originalColor;
        }
    }
}
