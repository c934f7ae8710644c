// Stand-in for the game's server: in-process, keeps users, saves and account links in memory and in <persistentDataPath>/server.json.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace GameServerStandIn
{
    /// <summary>
    /// The one seam between the game's client code and its server: a call's name and JSON request in,
    /// a JSON answer out. A failed call answers {"error": "&lt;error code name&gt;"}.
    /// Kept state: {"next_id": n, "users": {id: {"country", "user": {UserModel}, "dynamic": {GameDynamicModel},
    /// "save": "..."}}, "links": {social id: {"social_network", "id_user"}}}.
    /// </summary>
    public static class GameServer
    {
        private const int SECONDS_PER_DAY = 86400;

        private static string _path;
        private static JObject _state;
        private static DateTime _engineStart = StartOfEngine();

        static GameServer()
        {
            FrameLoop.onReset += () =>
            {
                _path = null;
                _state = null;
                _engineStart = StartOfEngine();
            };
        }

        public static string Call(string callName, string requestJson)
        {
            Load();
            JObject request = JObject.Parse(requestJson);
            JObject answer;
            switch (callName)
            {
                case "geo_ip":
                    // Unlike a geo-IP lookup, which places the caller by its network address, this
                    // answers with the two-letter region code of this machine's regional settings,
                    // so every caller in the process gets the same country.
                    answer = new JObject { ["geoData"] = new JObject { ["country"] = RegionInfo.CurrentRegion.TwoLetterISORegionName } };
                    break;
                case "register":
                    answer = Register(request);
                    break;
                case "login":
                    answer = Login(request);
                    break;
                case "save_upload":
                    answer = SaveUpload(request);
                    break;
                case "save_download":
                    answer = SaveDownload(request);
                    break;
                case "check_link":
                    answer = CheckLink(request);
                    break;
                case "update_link":
                    answer = UpdateLink(request);
                    break;
                case "claim_inapp":
                    answer = Claim(request, (string)request["inApp"]);
                    break;
                case "claim_quest":
                    answer = ClaimQuest(request);
                    break;
                case "use_item":
                    answer = UseItem(request);
                    break;
                case "purchase_sale":
                    JToken sale = FindById(ReadData("GameStaticModel")["sales"], (string)request["saleId"]);
                    answer = sale == null ? Error("SaleNotFound") : Claim(request, (string)sale["in_app"]);
                    break;
                default:
                    answer = Error("UnknownCall");
                    break;
            }
            return answer.ToString(Formatting.None);
        }

        /// <summary>
        /// Seconds since 1970 (UTC): the wall clock when the engine started plus the engine's real time since then.
        /// </summary>
        private static int Now()
        {
            // Unlike a remote server, which keeps its own clock, this time comes from the local
            // machine: StartOfEngine records wall clock minus engine real time, then real time is
            // added back. If the engine started when realtimeSinceStartup was 10 and the wall
            // clock was 1,000,000 s past 1970, _engineStart is 999,990. When real time reaches 70,
            // Now gives 1,000,060. A change to the machine's clock only shows after onReset calls
            // StartOfEngine again.
            return (int)(_engineStart.AddSeconds(Time.realtimeSinceStartup) - DateTime.UnixEpoch).TotalSeconds;
        }

        private static DateTime StartOfEngine()
        {
            return DateTime.UtcNow.AddSeconds(-Time.realtimeSinceStartup);
        }

        private static JObject Register(JObject request)
        {
            int next = (int)_state["next_id"];
            string id = next.ToString(CultureInfo.InvariantCulture);
            _state["next_id"] = next + 1;

            JObject user = ReadData("UserModel");
            user["id_user"] = id;
            user["data_saved_time"] = 0;
            _state["users"][id] = new JObject
            {
                ["country"] = request["country"],
                ["user"] = user,
                ["dynamic"] = ReadData("GameDynamicModel"),
                ["save"] = null
            };
            Store();
            request["id_user"] = id;
            return Login(request);
        }

        private static JObject Login(JObject request)
        {
            JToken record = FindUser(request);
            if (record == null)
                return Error("UserNotFound");
            CompleteDailyQuest(record);
            return new JObject
            {
                ["user"] = record["user"],
                ["game_static"] = ReadData("GameStaticModel"),
                ["game_dynamic"] = record["dynamic"],
                ["time"] = Now()
            };
        }

        /// <summary>
        /// The daily quest (the first of the DAILY_QUEST group) is completed, and not yet claimed, at
        /// the user's first login of each UTC day.
        /// </summary>
        private static void CompleteDailyQuest(JToken record)
        {
            string questId = (string)FindById(ReadData("GameStaticModel")["quest_groups"], "DAILY_QUEST")["quests"][0];
            if (record["dynamic"]["quests"] == null)
                record["dynamic"]["quests"] = new JObject();
            int today = Now() / SECONDS_PER_DAY;
            if ((int?)record["dynamic"]["quests"][questId]?["day"] == today)
                return;
            record["dynamic"]["quests"][questId] = new JObject { ["completed"] = true, ["claimed"] = false, ["day"] = today };
            Store();
        }

        /// <summary>
        /// Gives a completed, unclaimed quest's reward (resource_ids[i], resource_amounts[i] of the quest's data) to
        /// the user's resources and marks it claimed. A quest of DEFAULT_QUEST is completed in the game, so it is
        /// taken while not claimed. Answers the user and the quests of its dynamic model.
        /// </summary>
        private static JObject ClaimQuest(JObject request)
        {
            JToken record = FindUser(request);
            if (record == null)
                return Error("UserNotFound");
            string questId = (string)request["questId"] ?? "";
            JObject data = ReadData("GameStaticModel");
            JObject quests = (JObject)record["dynamic"]["quests"];
            if (quests[questId] == null && FindById(data["quest_groups"], "DEFAULT_QUEST")["quests"].Values<string>().Contains(questId))
                quests[questId] = new JObject { ["completed"] = true, ["claimed"] = false };
            JToken state = quests[questId];
            if (state == null || !(bool)state["completed"] || (bool)state["claimed"])
                return Error("QuestNotClaimable");
            JToken quest = FindById(data["quests"], questId);
            JObject resources = (JObject)record["user"]["resources"];
            for (int i = 0; i < ((JArray)quest["resource_ids"]).Count; i++)
            {
                string id = (string)quest["resource_ids"][i];
                resources[id] = ((int?)resources[id] ?? 0) + (int)quest["resource_amounts"][i];
            }
            state["claimed"] = true;
            Store();
            return new JObject { ["user"] = record["user"], ["game_dynamic"] = new JObject { ["quests"] = record["dynamic"]["quests"] } };
        }

        private static JObject SaveUpload(JObject request)
        {
            JToken record = FindUser(request);
            if (record == null)
                return Error("UserNotFound");
            record["save"] = request["data"];
            record["user"]["data_saved_time"] = Now();
            Store();
            return new JObject { ["data_saved_time"] = record["user"]["data_saved_time"] };
        }

        private static JObject SaveDownload(JObject request)
        {
            JToken record = FindUser(request);
            if (record == null)
                return Error("UserNotFound");
            if (record["save"].Type != JTokenType.String)
                return Error("ErrorDownloadingGameData");
            return new JObject { ["data"] = record["save"], ["data_saved_time"] = record["user"]["data_saved_time"] };
        }

        private static JObject CheckLink(JObject request)
        {
            JToken link = _state["links"][(string)request["id"] ?? ""];
            if (link == null)
                return Error("SocialNetworkLinkDoesNotExist");
            return (JObject)link.DeepClone();
        }

        private static JObject UpdateLink(JObject request)
        {
            string userId = (string)request["idUser"] ?? "";
            if (_state["users"][userId] == null)
                return Error("UserNotFound");
            JObject link = new JObject { ["social_network"] = request["socialNetwork"], ["id_user"] = userId };
            _state["links"][(string)request["id"]] = link;
            Store();
            return (JObject)link.DeepClone();
        }

        /// <summary>
        /// Gives the user what the in-app lists (resource_ids[i], resource_amounts[i] in the static data): a premium
        /// research's levels (up to its max_level), booster items, or else user resources. Answers the user and the
        /// parts of its dynamic model a claim changes.
        /// </summary>
        private static JObject Claim(JObject request, string inAppId)
        {
            JToken record = FindUser(request);
            if (record == null)
                return Error("UserNotFound");
            JObject data = ReadData("GameStaticModel");
            JToken inApp = FindById(data["in_apps"], inAppId);
            if (inApp == null)
                return Error("InAppNotFound");

            for (int i = 0; i < ((JArray)inApp["resource_ids"]).Count; i++)
            {
                string id = (string)inApp["resource_ids"][i];
                int amount = (int)inApp["resource_amounts"][i];
                JToken premiumResearch = FindById(data["premium_researches"], id);
                if (premiumResearch != null)
                {
                    JObject researches = (JObject)record["dynamic"]["premiumResearches"];
                    int level = Math.Min(((int?)researches[id]?["level"] ?? 0) + amount, (int)premiumResearch["max_level"]);
                    researches[id] = new JObject { ["templateId"] = id, ["level"] = level };
                }
                else
                {
                    JObject amounts = (JObject)(FindById(data["boosters"], id) != null ? record["dynamic"]["items"] : record["user"]["resources"]);
                    amounts[id] = ((int?)amounts[id] ?? 0) + amount;
                }
            }
            Store();
            JObject dynamic = new JObject { ["premiumResearches"] = record["dynamic"]["premiumResearches"], ["items"] = record["dynamic"]["items"] };
            return new JObject { ["user"] = record["user"], ["game_dynamic"] = dynamic };
        }

        /// <summary>
        /// Takes one of an owned item from the user's items (dropping it at none). Answers the items of its dynamic
        /// model.
        /// </summary>
        private static JObject UseItem(JObject request)
        {
            JToken record = FindUser(request);
            if (record == null)
                return Error("UserNotFound");
            JObject items = (JObject)record["dynamic"]["items"];
            string id = (string)request["itemId"] ?? "";
            int amount = (int?)items[id] ?? 0;
            if (amount <= 0)
                return Error("ItemNotOwned");
            if (amount == 1)
                items.Remove(id);
            else
                items[id] = amount - 1;
            Store();
            return new JObject { ["game_dynamic"] = new JObject { ["items"] = items } };
        }

        private static JToken FindById(JToken list, string id)
        {
            foreach (JToken entry in list)
            {
                if ((string)entry["id"] == id)
                    return entry;
            }
            return null;
        }

        private static JToken FindUser(JObject request)
        {
            return _state["users"][(string)request["id_user"] ?? ""];
        }

        private static JObject Error(string errorCode)
        {
            return new JObject { ["error"] = errorCode };
        }

        private static JObject ReadData(string name)
        {
            return JObject.Parse(File.ReadAllText(Path.Combine(UnityEngine.Resources.root, "Data", name + ".bytes")));
        }

        /// <summary>
        /// (Re)reads the kept state when the data folder changed since the last call.
        /// </summary>
        private static void Load()
        {
            string path = Path.Combine(Application.persistentDataPath, "server.json");
            if (path == _path)
                return;
            _path = path;
            _state = File.Exists(path)
                ? JObject.Parse(File.ReadAllText(path))
                : new JObject { ["next_id"] = 1, ["users"] = new JObject(), ["links"] = new JObject() };
        }

        private static void Store()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(_path));
            File.WriteAllText(_path, _state.ToString(Formatting.Indented));
        }
    }
}
