using System;

/// <summary>
/// The start: builds the main scene and runs it, reading one command a line from standard input
/// (see GameHost) until "quit" or the end of input.
/// </summary>
public static class Program
{
    public static void Main(string[] args)
    {
        GameHost.Boot();
        string line;
        while (!GameHost.quit && (line = Console.ReadLine()) != null)
            GameHost.Command(line);
    }
}
