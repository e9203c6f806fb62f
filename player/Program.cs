// The game's host: plays the engine's part on the engine stand-in. It loads the scenes, then reads
// one command a line from standard input and prints the engine's log as it comes.
using System;
using System.Globalization;
using UnityEngine;

Host.Logged += Console.WriteLine;
Scenes.Start();

string line;
while (!Host.quit && (line = Console.ReadLine()) != null && line.Trim() != "quit")
{
    string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
    if (words.Length == 0)
        continue;
    try
    {
        switch (words[0])
        {
            case "tap": Host.Tap(Number(words[1]), Number(words[2])); break;
            case "press": Host.Press(Number(words[1]), Number(words[2])); break;
            case "move": Host.Move(Number(words[1]), Number(words[2])); break;
            case "release": Host.Release(); break;
            case "key": Host.Key(Enum.Parse<KeyCode>(words[1])); break;
            case "wait": Host.Wait(Number(words[1])); break;
            case "screen":
                foreach (Host.Drawing d in Host.drawn)
                    Console.WriteLine(d);
                break;
            default: throw new FormatException();
        }
    }
    catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException || e is ArgumentException)
    {
        Console.WriteLine("commands: tap X Y | press X Y | move X Y | release | key Escape | wait S | screen | quit");
    }
}
// As Unity does when the application quits, the preferences are written.
PlayerPrefs.Save();

static float Number(string word)
{
    return float.Parse(word, CultureInfo.InvariantCulture);
}
