using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Runs the game as the player does: the same scene table on the engine stand-in, driven by taps,
/// keys and waits, read from what the last frame drew and what the engine logged. Each test starts
/// from a new player with its own preferences file.
/// </summary>
public abstract class Session : IDisposable
{
    static bool launched;
    static string prefs;

    protected Session() { NewPlayer(); }

    /// <summary>Forgets the running game and starts a new preferences file, as a new install would.</summary>
    protected static void NewPlayer()
    {
        if (prefs != null)
            File.Delete(prefs);
        prefs = Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid() + ".txt");
        Environment.SetEnvironmentVariable("PLAYERPREFS", prefs);
        Host.Reset();
        UnityPurchasing.SwitchToPay(false);
        // Statics that a new process starts with and that the game itself never resets.
        Popup.open = Sharer.open = false;
        Store.offer = 2;
        typeof(Main).GetField("run", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, 0);
        typeof(Main).GetField("mentioned", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, false);
    }

    public void Dispose()
    {
        Assert.DoesNotContain(Host.log, line => line.StartsWith("Exception"));
    }

    /// <summary>Starts the game at the title, as a launch does: Title.Start loads the game's classes once a process.</summary>
    protected static void Launch()
    {
        Scenes.Start();
        if (launched)
            Title.LoadClasses();
        launched = true;
        Host.Wait(1);
    }

    /// <summary>From the title, plays the given level.</summary>
    protected static void Play(int level)
    {
        SaveData.current.level = level;
        Challenge.current = Challenge.list[level];
        Tap("Title.style[0].normal");
        Host.Wait(1);
    }

    protected static Host.Drawing Find(string name) { return Host.drawn.Find(d => d.name == name); }

    protected static bool Shows(string name) { return Find(name) != null; }

    protected static void Tap(string name)
    {
        Host.Drawing d = Find(name);
        Assert.True(d != null, name + " is not on the screen");
        Tap(d);
    }

    protected static void Tap(Host.Drawing d) { Host.Tap(d.rect.x + d.rect.width / 2, d.rect.y + d.rect.height / 2); }

    /// <summary>Leaves the puzzle with its home button.</summary>
    protected static void Home()
    {
        Tap("Effects.style[0].normal");
        Host.Wait(1);
    }

    protected static bool Logged(string text) { return Host.log.Exists(line => line.Contains(text)); }

    /// <summary>The letter tiles still in the bank.</summary>
    protected static List<Host.Drawing> Tiles()
    {
        List<Host.Drawing> tiles = Host.drawn.FindAll(d => d.name == "Effects.tex[11]" || d.name == "Effects.tex[12]");
        return Host.drawn.FindAll(d => d.kind == "label" && tiles.Exists(t => Inside(d, t)));
    }

    /// <summary>The letters shown in the answer boxes, in order, gaps left out.</summary>
    protected static string Answer()
    {
        List<Host.Drawing> boxes = Host.drawn.FindAll(d => d.kind == "box" && d.name.StartsWith("Effects.style"));
        return string.Concat(Host.drawn.Where(d => d.kind == "label" && boxes.Exists(b => Inside(d, b))).Select(d => d.name)).Replace(" ", "");
    }

    static bool Inside(Host.Drawing a, Host.Drawing b)
    {
        return b.rect.Contains(new Vector2(a.rect.x + a.rect.width / 2, a.rect.y + a.rect.height / 2));
    }

    /// <summary>Taps the tiles that spell the letters.</summary>
    protected static void Spell(string letters)
    {
        foreach (char c in letters)
            Tap(Tiles().First(t => t.name == c.ToString()));
    }

    /// <summary>The current puzzle's answer as the tiles spell it.</summary>
    protected static string Solution() { return Challenge.current.answer.Replace("+", "").Replace(" ", "").ToUpper(); }

    /// <summary>Solves the puzzle, waits for the win sequence and taps Continue.</summary>
    protected static void Win()
    {
        Spell(Solution());
        Host.Wait(8);
        Tap("Effects.style[6].normal");
        Host.Wait(1);
    }
}
