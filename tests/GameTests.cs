using System;
using System.IO;
using System.Runtime.Loader;
using FileHandling;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class GameTests
{
    public GameTests()
    {
        Environment.SetEnvironmentVariable("GAME_SAVE_DIR", Directory.CreateTempSubdirectory().FullName);
    }

    [Fact]
    public void SavedValueComesBackInANewRunAndAKeyNeverSavedGivesTheDefault()
    {
        FileIO.SetInt("Level", 4);
        FileIO.Flush();
        var newRun = new AssemblyLoadContext("new run", true).LoadFromAssemblyPath(typeof(FileIO).Assembly.Location);
        var getInt = newRun.GetType("FileHandling.FileIO").GetMethod("GetInt");
        Assert.Equal(4, getInt.Invoke(null, new object[] { "Level", 1 }));
        Assert.Equal(7, getInt.Invoke(null, new object[] { "never saved", 7 }));
    }
}
