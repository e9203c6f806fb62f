/*
 * Extension helpers: an exact empty-string test, a character-membership test, first-index searches
 * over int and string arrays that return -1 when nothing matches, and a lazily shuffled copy of a
 * sequence.
 */
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;

static class Ext {
    public static bool IsEmpty(this string source) {
        return source.Equals(string.Empty);
    }
    public static bool In(this char needle, string haystack) {
        foreach (char c in haystack) {
            if (needle.Equals(c)) return true;
        }
        return false;
    }
    public static int Index(this int[] source, int val) {
        for (int i = 0; i < source.Length; i++) {
            if (source[i] == val) return i;
        }
        return -1;
    }
    public static int Index(this string[] source, string val) {
        for (int i = 0; i < source.Length; i++) {
            if (source[i].Equals(val)) return i;
        }
        return -1;
    }
    public static IEnumerable<T> Shuffle<T>(this IEnumerable<T> source) {
        return source.ShuffleIterator();
    }
    /// <summary>
    /// One-pass Fisher–Yates over a private copy: step i picks j from the unvisited tail [i,
    /// Count), yields it, then moves buffer[i] into slot j so every unyielded item stays in the
    /// tail.
    /// </summary>
    private static IEnumerable<T> ShuffleIterator<T>(this IEnumerable<T> source) {
        var buffer = new List<T>(source);
        for (int i = 0; i < buffer.Count; i++) {
            int j = Random.Range(i, buffer.Count);
            yield return buffer[j];
            buffer[j] = buffer[i];
        }
    }
}
