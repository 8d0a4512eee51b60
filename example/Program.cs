// Starts the game: loads the saved PlayerPrefs, builds scene 0 and reads one command a line.
using System;

public static class Program
{
    public static void Main(string[] args)
    {
        Host host = new Host(args.Length > 0 ? args[0] : "PlayerPrefs.txt");
        string line;
        while ((line = Console.ReadLine()) != null && host.Execute(line)) { }
        host.Quit();
    }
}
