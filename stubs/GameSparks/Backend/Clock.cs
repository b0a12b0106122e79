// Stand-in helper for the game's cloud backend scripts (GameSparks cloud code not available here): the times it stores and sends.
using System;
using System.Globalization;

namespace GameSparks.Backend {
    /// <summary>
    /// Times are written in the round-trip form with the local offset, which the game's DateTime.Parse
    /// reads back as local time; an empty text is now.
    /// </summary>
    internal static class Clock {
        public static string Stamp(DateTime time) {
            return time.ToString("o", CultureInfo.InvariantCulture);
        }

        public static DateTime Time(string text) {
            return string.IsNullOrEmpty(text) ? DateTime.Now : DateTime.Parse(text, CultureInfo.InvariantCulture);
        }
    }
}
