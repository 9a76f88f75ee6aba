/*
 * Checks whole play sessions by running the built host as a separate process. Run feeds it a list
 * of commands on standard input and splits what it prints into screens. Each test then checks
 * texts, cars, sounds and the beam at chosen screen indices. Every run gets a fresh temporary
 * config folder so that stored highscores start empty, and reusing one folder shows that the best
 * score persists across processes.
 */
using System.Diagnostics;
using System.IO;
using System.Linq;
using Xunit;

/// <summary>
/// Each job through the start: the built host in a fresh process with its own empty config folder.
/// </summary>
public class JobTests
{
    /// <summary>
    /// Eleven presses each way, one for each of the eleven lanes in the level.
    /// </summary>
    private static readonly string[] Lefts = Enumerable.Repeat("left", 11).ToArray();
    private static readonly string[] Rights = Enumerable.Repeat("right", 11).ToArray();

    /// <summary>
    /// Returns the whole output and, one a command, the screens printed after the start and each command.
    /// </summary>
    private static (string, string[]) Run(string _config, params string[] _commands)
    {
        // Seed 11 makes the spawns the same on every run. On Linux, .NET resolves ApplicationData
        // from XDG_CONFIG_HOME, so the PlayerPrefs file lands in the given folder.
        ProcessStartInfo start = new ProcessStartInfo("dotnet", typeof(Program).Assembly.Location + " 11") { RedirectStandardInput = true, RedirectStandardOutput = true };
        start.Environment["XDG_CONFIG_HOME"] = _config;
        using Process host = Process.Start(start);
        host.StandardInput.Write(string.Join("\n", _commands) + "\n");
        // Closing input makes the host's ReadLine return null after the last command, which ends
        // the process.
        host.StandardInput.Close();
        string output = host.StandardOutput.ReadToEnd();
        host.WaitForExit();
        // Splitting on "time " drops the text before the first screen. That makes screens[0] the
        // start screen and screens[k] the screen after the k-th accepted command. Sound lines land
        // in the chunk of the screen printed just before them.
        return (output, output.Split("time ").Skip(1).ToArray());
    }

    [Fact]
    public void MenuPlaySpawnSteerLaunchParkAndScore()
    {
        (string output, string[] screens) = Run(Directory.CreateTempSubdirectory().FullName,
            new[] { "play", "wait 16" }.Concat(Lefts).Append("wait 1").Concat(Rights).Concat(new[] { "wait 1", "up", "wait 8", "wait 3" }).ToArray());
        Assert.Contains("state Menu\n  [Menu] HIGHSCORE: $0\n", screens[0]);
        Assert.Contains("sound: menu", output);
        Assert.Contains("state Playing\n  [HUD] $0\n  beam none", screens[1]);
        Assert.Contains("car x -5.00 z -7.98 timer 10 steered", screens[2]);
        Assert.Contains("sound: move", output);
        // Index 0 is the start, 1 is play, 2 is wait 16, and 3 to 13 are the lefts. So 14 follows
        // "wait 1", 26 follows the second "wait 1", 28 follows "wait 8" and 29 follows "wait 3".
        Assert.Contains("car x -5.00", screens[14]);
        Assert.Contains("car x 5.00", screens[26]);
        Assert.Contains("sound: drive", output);
        Assert.Matches("car x 5.00 z 5.8. timer \\d+ parked", screens[28]);
        Assert.Contains("[HUD] $5", screens[29]);
    }

    [Fact]
    public void CrashEndsTheRoundThenMenuPlayAgainQuitAndTheBestIsKept()
    {
        string config = Directory.CreateTempSubdirectory().FullName;
        (string output, string[] screens) = Run(config,
            new[] { "play", "wait 16" }.Concat(Lefts).Append("wait 15").Concat(Lefts).Concat(new[] { "up", "wait 10", "menu", "play", "quit", "menu" }).ToArray());
        // Index 27 follows "wait 10", which comes after the second run of lefts and "up".
        Assert.Matches("state GameOver\n  \\[GameOver\\] SCORE: \\$8\n  \\[GameOver\\] HIGHSCORE: \\$8\n(.*\n)*  explosion at", screens[27]);
        Assert.Contains("[Menu] HIGHSCORE: $8", screens[28]);
        Assert.Contains("state Playing\n  [HUD] $0\n  car x 5.00 z -9.00 timer  steered double\n  beam none", screens.Last());
        // The 30 screens are the start plus 29 commands. The "quit" returns before printing, and
        // the "menu" after it is never read.
        Assert.Equal(30, screens.Length);
        // A second process on the same folder, given no commands, starts with the stored best.
        Assert.Contains("[Menu] HIGHSCORE: $8", Run(config).Item2[0]);
    }

    [Fact]
    public void BeamTogglesEveryThirtySecondsFromItsStart()
    {
        string[] screens = Run(Directory.CreateTempSubdirectory().FullName, "wait 40", "play", "wait 29", "wait 2", "wait 30").Item2;
        // Index 3 follows "wait 29", 4 follows "wait 2" and 5 follows "wait 30", all counted from
        // "play".
        Assert.Contains("beam none", screens[3]);
        Assert.Contains("beam Open", screens[4]);
        Assert.Contains("beam Close", screens[5]);
    }
}
