// Runs the player in-process on a fresh data folder, as `dotnet run --project player` would.
using System;
using System.IO;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public sealed class Session
{
    public readonly string DataDir;

    /// save, when given, fills a new save that is written before the scene loads (as the map would).
    public Session(string scene, string dataDir = null, Action<GameProgress.MainData> save = null)
    {
        DataDir = dataDir ?? Directory.CreateTempSubdirectory("game-test-").FullName;
        Environment.SetEnvironmentVariable("GAME_DATA_DIR", DataDir);
        // The game's save singletons live for the whole process and fix their paths once.
        GameProgress.Instance.SaveFilePath = Path.Combine(DataDir, UnityEngine.Application.productName + ".bin");
        GameProgress.Instance.Data = null;
        if (save != null)
        {
            GameProgress.Instance.Data = new GameProgress.MainData();
            save(GameProgress.Instance.Data);
            GameProgress.Instance.Save(false);
            GameProgress.Instance.Data = null;
        }
        GameDataSerialization.Instance.SaveFilePath = Path.Combine(DataDir, Path.GetFileName(GameDataSerialization.Instance.SaveFilePath));
        GameDataSerialization.Instance.LogFilePath = Path.ChangeExtension(GameProgress.Instance.SaveFilePath, ".log");
        PlayerCommands.Boot(scene);
    }

    /// Runs the commands and returns what the player printed.
    public string Run(params string[] commands)
    {
        StringWriter output = new StringWriter();
        TextWriter console = Console.Out;
        Console.SetOut(output);
        try
        {
            foreach (string command in commands)
                PlayerCommands.Execute(command, output);
        }
        finally
        {
            Console.SetOut(console);
        }
        return output.ToString();
    }
}
