using UnityEngine;

/// <summary>
/// The player's A/B test stream, drawn once and kept, and the reports of what the player does in
/// it. The analytics service is not part of the game: each report is one log line.
/// </summary>
public class AB {

    private static readonly string[] streams = new string[] { "A", "B", "C", "D" };

    public static string stream;

    /// <summary>
    /// Must run after SaveData.Load, which stores "X" for saves from before version 1.3.
    /// </summary>
    public static void Load() {
        if (PlayerPrefs.HasKey("STREAM")) {
            stream = PlayerPrefs.GetString("STREAM");
        } else {
            stream = streams[Random.Range(0, streams.Length)];
            PlayerPrefs.SetString("STREAM", stream);
            PlayerPrefs.Save();
        }
    }

    public static void Hint() {
        Report("Hint");
    }

    public static void Bomb() {
        Report("Bomb");
    }

    public static void Completion() {
        Report("Completion");
    }

    public static void Purchase(string item, string price) {
        Report("Purchase " + item + " " + price);
    }

    private static void Report(string evt) {
        Debug.Log("AB " + stream + ": " + evt + " at level " + SaveData.current.level);
    }
}
