// Stand-in for the Google Play Games plugin: PlayGamesPlatform (signs in a local player; keeps achievements in <persistentDataPath>/playgames.json).
using System;
using System.IO;
using GooglePlayGames.BasicApi;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace GooglePlayGames
{
    /// <summary>
    /// Kept: {"player_id": "g...", "player_name": "...", "achievements": {id: {"steps": n, "total_steps": n,
    /// "unlocked": bool}}}. Sign-in lasts for the session only; achievements are reported only while signed in.
    /// </summary>
    public class PlayGamesPlatform
    {
        private static PlayGamesPlatform _instance;

        private string _path;
        private JObject _state;
        private bool _isAuthenticated;

        static PlayGamesPlatform()
        {
            FrameLoop.onReset += () => { _instance = null; };
        }

        public static PlayGamesPlatform Instance
        {
            get { return _instance ?? (_instance = new PlayGamesPlatform()); }
        }

        /// <summary>
        /// Signs in the local player (created on the first sign-in in this data folder).
        /// </summary>
        public void Authenticate()
        {
            JObject state = State();
            if (state["player_id"] == null)
            {
                state["player_id"] = "g" + new System.Random().Next(100000000, 999999999);
                state["player_name"] = "Local Player";
                Store();
            }
            _isAuthenticated = true;
        }

        public bool IsAuthenticated()
        {
            return _isAuthenticated;
        }

        public string GetUserId()
        {
            return _isAuthenticated ? (string)State()["player_id"] : null;
        }

        public void UnlockAchievement(string achievementId)
        {
            if (!_isAuthenticated)
                return;
            Achievement(achievementId)["unlocked"] = true;
            Store();
        }

        /// <summary>
        /// Adds steps; the achievement unlocks once its steps reach totalSteps.
        /// </summary>
        public void IncrementAchievement(string achievementId, int steps, int totalSteps)
        {
            if (!_isAuthenticated)
                return;
            JObject achievement = Achievement(achievementId);
            achievement["steps"] = (int)achievement["steps"] + steps;
            achievement["total_steps"] = totalSteps;
            if ((int)achievement["steps"] >= totalSteps)
                achievement["unlocked"] = true;
            Store();
        }

        /// <summary>
        /// Prints the signed-in player's achievements, then reports how the UI closed.
        /// </summary>
        public void ShowAchievementsUI(Action<UIStatus> onClosed)
        {
            if (!_isAuthenticated)
            {
                onClosed(UIStatus.NotAuthorized);
                return;
            }
            JObject state = State();
            Debug.Log("Achievements of " + state["player_name"] + ":");
            foreach (JProperty achievement in ((JObject)state["achievements"]).Properties())
            {
                JToken value = achievement.Value;
                Debug.Log("  " + achievement.Name + ": " + ((bool)value["unlocked"] ? "unlocked" : "locked")
                    + ((int)value["total_steps"] > 0 ? " (" + value["steps"] + "/" + value["total_steps"] + ")" : ""));
            }
            onClosed(UIStatus.Valid);
        }

        private JObject Achievement(string achievementId)
        {
            JObject achievements = (JObject)State()["achievements"];
            if (achievements[achievementId] == null)
                achievements[achievementId] = new JObject { ["steps"] = 0, ["total_steps"] = 0, ["unlocked"] = false };
            return (JObject)achievements[achievementId];
        }

        /// <summary>
        /// The kept state, (re)read when the data folder changed.
        /// </summary>
        private JObject State()
        {
            string path = Path.Combine(Application.persistentDataPath, "playgames.json");
            if (path != _path)
            {
                _path = path;
                _state = File.Exists(path)
                    ? JObject.Parse(File.ReadAllText(path))
                    : new JObject { ["achievements"] = new JObject() };
            }
            return _state;
        }

        private void Store()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(_path));
            File.WriteAllText(_path, _state.ToString(Formatting.Indented));
        }
    }
}
