using System;

/// <summary>
/// The console start: sets up the game (see GameHost.Start for the options), then runs one command
/// a line from standard input and prints the screen after each, until end of input or quit.
/// </summary>
public static class Program
{
    public static void Main(string[] args)
    {
        GameHost.Start(args);
        Console.Write(GameHost.ScreenPrint());
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            Console.WriteLine("> " + line);
            bool goOn = GameHost.Execute(line);
            Console.Write(GameHost.ScreenPrint());
            if (!goOn)
                break;
        }
    }
}
