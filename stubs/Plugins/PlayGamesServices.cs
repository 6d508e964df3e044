/*
 * Plain stand-in for the Google Play Games services behind GooglePlayManager: sign-in,
 * achievements, leaderboards and saved games in the cloud. The services are not rebuilt. There is
 * no account behind the sign-in: it succeeds at once as this machine's local player, and signing
 * out ends it. While signed out every other call fails. Achievement steps and best scores are kept
 * in memory for the session, and showing one of their screens writes it to the log. The cloud keeps
 * each saved game as a file under Application.persistentDataPath/cloud, so a save and a later load
 * on this machine give back the same bytes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

namespace PlayGamesServices
{
    public static class PlayGames
    {
        static readonly Dictionary<string, int> steps = new Dictionary<string, int>();
        static readonly Dictionary<string, long> scores = new Dictionary<string, long>();

        public static bool IsSignedIn { get; private set; }

        public static void SignIn(Action<bool> onDone)
        {
            IsSignedIn = true;
            onDone(true);
        }

        public static void SignOut() { IsSignedIn = false; }

        public static bool IncrementAchievement(string id, int step)
        {
            if (!IsSignedIn) return false;
            int now;
            steps.TryGetValue(id, out now);
            steps[id] = now + step;
            return true;
        }

        public static void ShowAchievements()
        {
            if (!IsSignedIn) return;
            Debug.Log("[achievements] " + string.Join(", ", steps.Select(s => s.Key + " " + s.Value)));
        }

        /// <summary>Keeps the best score of each board; false while signed out.</summary>
        public static bool ReportScore(string board, long score)
        {
            if (!IsSignedIn) return false;
            long best;
            if (!scores.TryGetValue(board, out best) || best < score) scores[board] = score;
            return true;
        }

        public static void ShowLeaderboard(string board)
        {
            if (!IsSignedIn) return;
            long best;
            scores.TryGetValue(board, out best);
            Debug.Log("[leaderboard] " + board + " " + best);
        }

        public static bool SaveGame(string name, byte[] data)
        {
            if (!IsSignedIn) return false;
            File.WriteAllBytes(CloudFile(name), data);
            return true;
        }

        /// <summary>The saved game's bytes, or null while signed out or when nothing was saved.</summary>
        public static byte[] LoadGame(string name)
        {
            if (!IsSignedIn || !File.Exists(CloudFile(name))) return null;
            return File.ReadAllBytes(CloudFile(name));
        }

        static string CloudFile(string name)
        {
            string dir = Path.Combine(Application.persistentDataPath, "cloud");
            Directory.CreateDirectory(dir);
            return Path.Combine(dir, name + ".save");
        }
    }
}
