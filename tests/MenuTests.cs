/*
 * Checks the main menu in two ways. The first runs the game host as separate dotnet processes that
 * share one data directory, showing that options persist between starts and that the rate prompt
 * appears only from the second start. The second drives the in-process host through Driver to
 * check panel sliding, platform-dependent store links and the back button. Start writes the
 * commands one per line to the host's standard input, adds "quit" and returns everything the host
 * printed to standard output.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class MenuTests
{
    /// <summary>
    /// One start of the host as its own process, with the commands on its standard input.
    /// </summary>
    static string Start(string dataDir, params string[] commands)
    {
        // Host.dll is expected in the test assembly's output directory.
        var info = new ProcessStartInfo("dotnet", Path.Combine(AppContext.BaseDirectory, "Host.dll"))
        {
            RedirectStandardInput = true,
            RedirectStandardOutput = true,
            RedirectStandardError = true,
        };
        // Each start gets the same GAME_DATA_DIR, which is the only way state carries from one
        // start to the next.
        info.Environment["GAME_DATA_DIR"] = dataDir;
        info.Environment["GAME_SERVER_URL"] = "ws://127.0.0.1:9/";
        using (Process host = Process.Start(info))
        {
            // Standard error is drained asynchronously and discarded, so the host cannot stall on
            // a full error pipe while standard output is read to the end.
            host.ErrorDataReceived += (sender, e) => { };
            host.BeginErrorReadLine();
            host.StandardInput.Write(string.Join("\n", commands.Append("quit")) + "\n");
            // Closing input after the trailing "quit" lets the host reach end of input; ReadToEnd
            // returns only when the host closes its output.
            host.StandardInput.Close();
            string output = host.StandardOutput.ReadToEnd();
            host.WaitForExit();
            return output;
        }
    }

    [Fact]
    public void OptionsAreKeptAndAppliedAndTheRatePromptComesFromTheSecondStart()
    {
        string dataDir = Directory.CreateTempSubdirectory().FullName;
        // On the first start the options change (western skin on, sound off, vi on) and ok
        // confirms them; no rate prompt appears yet.
        string first = Start(dataDir, "show", "click options", "toggle skin_western", "untoggle sound", "toggle vi", "click ok", "wait 0.2");
        Assert.Contains("banner shown", first);
        Assert.Contains("analytics: screen menu", first);
        Assert.DoesNotContain("button rate_yes", first);

        // The second start reopens options only to print the saved toggle states, then begins a
        // single-player game on easy and prints the board.
        string second = Start(dataDir, "show", "click options", "show", "click ok", "wait 0.2",
            "click single", "wait 0.1", "click easy", "show");
        Assert.Contains("button rate_yes", second);
        Assert.Contains("toggle skin_western on", second);
        Assert.Contains("toggle sound off", second);
        Assert.Contains("toggle vi on", second);
        // With skin_western on, pieces print as letters: uppercase on row 0 and lowercase on row
        // 9.
        Assert.Contains("0 R H E A K A E H R", second);
        Assert.Contains("9 r h e a k a e h r", second);
        Assert.Contains("text msg_text: Chiến đấu!", second);
        // Because sound was turned off on the first start, the battle-start sound is not reported.
        Assert.DoesNotContain("sound: Battle_Start", second);

        // A third start chooses rate_never, and the fourth start shows that the prompt stays gone.
        Start(dataDir, "click rate_never");
        Assert.DoesNotContain("button rate_yes", Start(dataDir, "show"));
    }

    [Fact]
    public void MenuPanelsSlideAboutLinksFollowThePlatformAndBackQuitsOnPhones()
    {
        Driver.ToMenu();
        // Both panels are looked up by name before any click so their left offsets can be read
        // afterwards.
        StackEffect main = UnityEngine.Object.FindObjectsOfType<StackEffect>().First(panel => panel.name == "MAIN");
        StackEffect about = UnityEngine.Object.FindObjectsOfType<StackEffect>().First(panel => panel.name == "about");
        try
        {
            Driver.Run("click about");
            Assert.Equal(-2000, main.left);
            Assert.Equal(0, about.left);
            // The platform is Android here, as the finally block restores it, so the rate and game
            // links open the android store pages.
            string android = Driver.Run("click rate", "click games_tab", "click magic_line", "click leaderboard");
            Assert.Contains("open: https://store.example/android/chinese-chess", android);
            Assert.Contains("open: https://store.example/android/magic-line", android);
            Assert.Contains("leaderboard", android);

            Application.platform = RuntimePlatform.IPhonePlayer;
            Assert.Contains("open: https://store.example/ios/magic-line", Driver.Run("click magic_line"));
            // On a desktop platform the store links open nothing, but the fan page still does.
            Application.platform = RuntimePlatform.LinuxPlayer;
            string other = Driver.Run("click magic_line", "click info_tab", "click rate", "click fan_page");
            Assert.DoesNotContain("store.example", other);
            Assert.Contains("open: https://social.example/fanpage", other);

            Driver.Run("click about_back");
            Assert.Equal(0, main.left);
            Assert.Equal(2000, about.left);
            // Back requests quit only on a phone platform: not on LinuxPlayer, but yes on Android.
            Driver.Run("click back");
            Assert.False(Application.quitRequested);
            Application.platform = RuntimePlatform.Android;
            Driver.Run("click back");
            Assert.True(Application.quitRequested);
        }
        finally
        {
            // Platform and quit flag are static state shared with the other Driver tests, so both
            // are reset even when an assertion fails.
            Application.platform = RuntimePlatform.Android;
            Application.quitRequested = false;
        }
    }
}
