// The start: loads a scene (build index or name, default 1, the map) and runs typed commands.
using System;

public static class Program
{
    public static int Main(string[] args)
    {
        PlayerCommands.Boot(args.Length > 0 ? args[0] : "1");
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            if (!PlayerCommands.Execute(line, Console.Out))
                break;
        }
        return 0;
    }
}
