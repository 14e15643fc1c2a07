// Stand-in for the game server (see GameServer.cs): its state kept in one JSON file, saved after
// each request and read back when the server starts (the host puts it in the persistent data
// folder): the accounts with their characters, items, quests, letters, friends and arena ranks, the
// arena reports, the chat log and the id counter. Without a file name the state stays in memory.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using System.Text.Json.Serialization;

public partial class GameServer
{
    public readonly string StateFile;

    class State
    {
        public List<ServerAccount> Accounts;
        public List<JSONObject> ChatLog;
        public Dictionary<string, List<JSONObject>> ArenaReports;
        public DateTime ArenaRewardAt;
        public int NextId, Seeded;
        public bool MenuRead;
    }

    /// <summary>A JSONObject is written as the JSON it holds.</summary>
    class JSONObjectConverter : JsonConverter<JSONObject>
    {
        public override JSONObject Read(ref Utf8JsonReader reader, Type type, JsonSerializerOptions options)
        {
            using (JsonDocument doc = JsonDocument.ParseValue(ref reader)) return new JSONObject(doc.RootElement.GetRawText());
        }

        public override void Write(Utf8JsonWriter writer, JSONObject value, JsonSerializerOptions options) { writer.WriteRawValue(value.ToString()); }
    }

    static readonly JsonSerializerOptions stateOptions = new JsonSerializerOptions { IncludeFields = true, Converters = { new JSONObjectConverter() } };

    void SaveState()
    {
        State state = new State { Accounts = Accounts, ChatLog = ChatLog, ArenaReports = arenaReports, ArenaRewardAt = ArenaRewardAt, NextId = nextId, Seeded = seeded, MenuRead = menu != null };
        File.WriteAllText(StateFile, JsonSerializer.Serialize(state, stateOptions));
    }

    void LoadState()
    {
        State state = JsonSerializer.Deserialize<State>(File.ReadAllText(StateFile), stateOptions);
        Accounts.AddRange(state.Accounts);
        ChatLog.AddRange(state.ChatLog);
        foreach (KeyValuePair<string, List<JSONObject>> reports in state.ArenaReports) arenaReports[reports.Key] = reports.Value;
        ArenaRewardAt = state.ArenaRewardAt;
        nextId = state.NextId;
        seeded = state.Seeded;
        // menu.json's accounts and chat lines are in the state already.
        if (state.MenuRead) menu = Config("menu.json");
    }
}
