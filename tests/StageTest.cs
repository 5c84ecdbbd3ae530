using System;
using System.Globalization;
using System.IO;
using CommonLibrary;
using Example;
using UnityEngine;

// Each test gets English texts and its printed output (ads, bridge, URLs) in Out; both are put
// back afterwards, with any save file it made.
public abstract class StageTest : IDisposable
{
    readonly CultureInfo culture = CultureInfo.CurrentUICulture;
    readonly TextWriter console = Console.Out;
    protected readonly StringWriter Out = new StringWriter();
    protected readonly string PrefsFile = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".prefs.json");

    protected StageTest()
    {
        CultureInfo.CurrentUICulture = new CultureInfo("en-US");
        Console.SetOut(Out);
    }

    public void Dispose()
    {
        CultureInfo.CurrentUICulture = culture;
        Console.SetOut(console);
        PlayerPrefs.FilePath = null;
        File.Delete(PrefsFile);
    }

    protected static void Run(params string[] lines)
    {
        foreach (var line in lines)
        {
            Commands.Execute(line);
        }
    }

    // What the screen shows for the named text, or null when it shows nothing there.
    protected static string Shown(string name)
    {
        foreach (var part in Commands.Screen().Split(" | "))
        {
            if (part.StartsWith(name + ": "))
            {
                return part.Substring(name.Length + 2);
            }
        }
        return null;
    }

    // Starts the stage from a save holding this player info, as a second run would.
    protected void StartWith(PlayerInfo info)
    {
        Host.Reset();
        PlayerPrefs.FilePath = PrefsFile;
        PlayerPrefsUtils.SaveClass(Define.PLAYERPREFS_KEY_PLAYERINFO, info);
        SceneBuilder.Start(PrefsFile);
    }

    // Frames until the condition holds (at most the given seconds).
    protected static void Until(Func<bool> done, float seconds = 10f)
    {
        for (int i = 0; i < seconds * 30 && !done(); i++)
        {
            Host.Frame();
        }
        Xunit.Assert.True(done(), "timed out");
    }

    // Lines printed since the last call.
    protected string Printed()
    {
        var text = Out.ToString();
        Out.GetStringBuilder().Clear();
        return text;
    }

    protected static SettingsScriptableObject Settings => SettingsScriptableObject.Instance;

    protected static PlayerInfo Info => GameManager.Instance.PlayerInfo;
}
