// The host's start: registers the three scenes, loads "Main" and plays the typed lines of standard
// input, one command a line, until the input ends. See Commands for the commands.
using System;

public static class Program
{
    public static void Main()
    {
        var commands = new Commands(Console.Out);
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            commands.Execute(line);
        }
    }
}
