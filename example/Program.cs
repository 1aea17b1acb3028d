// The start: the game in a console, the host program standing in for Unity. Commands come one a line.
using System;

public static class Program
{
    public static void Main()
    {
        Console.WriteLine("Commands: " + GameHost.Commands);
        Console.WriteLine(GameHost.Start());
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            var screen = GameHost.Run(line);
            if (screen == null)
            {
                break;
            }
            Console.WriteLine(screen);
        }
    }
}
