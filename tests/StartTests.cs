using System;
using System.Diagnostics;
using System.IO;
using System.Text.Json.Nodes;
using Xunit;

/// <summary>The start: the example host boots the game and plays a wave; a second run goes on; a run
/// from just before a boss wave ends on its summary or lose tips.</summary>
public class StartTests
{
    static string Run(string profile)
    {
        ProcessStartInfo info = new ProcessStartInfo("dotnet", "\"" + Path.Combine(AppContext.BaseDirectory, "Example.dll") + "\"");
        info.RedirectStandardOutput = true;
        info.Environment["GAME_DATA_PATH"] = profile;
        Process host = Process.Start(info);
        string trace = host.StandardOutput.ReadToEnd();
        host.WaitForExit();
        Assert.True(host.ExitCode == 0, trace);
        return trace;
    }

    [Fact]
    public void TheHostPlaysTheFirstWaveAndTheNextRunTheSecond()
    {
        string profile = Path.Combine(Path.GetTempPath(), "game-start-" + Guid.NewGuid().ToString("N"));
        string first = Run(profile);
        Assert.Contains("[scene] 1 loaded", first);
        Assert.Contains("[battle] wave 1 begins", first);
        Assert.Contains("[end] won; last passed wave 100101", first);

        string second = Run(profile);
        Assert.Contains("[battle] wave 2 begins", second);
        Assert.Contains("[end] won; last passed wave 100102", second);

        // A profile just before the first boss wave: the boss summary or the lose tips open.
        string prefs = Path.Combine(profile, "PlayerPrefs.json");
        JsonNode saved = JsonNode.Parse(File.ReadAllText(prefs));
        foreach (string key in new[] { "LastPassWaveID", "PassMaxWaveID" }) saved["ints"][key] = 100109;
        File.WriteAllText(prefs, saved.ToJsonString());
        string boss = Run(profile);
        Assert.Contains("[battle] wave 10 begins", boss);
        Assert.Matches(@"\[popup\] (SummaryUIController|LoseTipsController) opens", boss);
        Directory.Delete(profile, true);
    }
}
