using System;

// Loads the splash screen, then runs one typed command a line until the input ends, `quit`, or
// the game quits.
public static class Program
{
    public static void Main()
    {
        Host.Start();
        string line;
        while (!Host.Quit && (line = Console.ReadLine()) != null)
        {
            Console.WriteLine("> " + line);
            Host.Execute(line);
        }
    }
}
