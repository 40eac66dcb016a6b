using System;

// Starts the game as Unity would and reads the player's touches, one command a line, from stdin.
public static class Program
{
    public static int Main(string[] args)
    {
        GameHost.Start();
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            string output = GameHost.Run(line);
            if (output != null)
            {
                Console.Write(output);
            }
            if (GameHost.Quit)
            {
                break;
            }
        }
        return 0;
    }
}
