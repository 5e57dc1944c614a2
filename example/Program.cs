using System;

// The start: builds the first scene (Title, or the one named as first argument) and plays typed commands, one a line.
public static class Program
{
    public static void Main(string[] args)
    {
        Host host = new Host(args.Length > 0 ? args[0] : "Title", Console.Out);
        string line;
        while (!host.Done && (line = Console.ReadLine()) != null)
        {
            host.Do(line);
        }
    }
}
