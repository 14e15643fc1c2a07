using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Host;
using UnityEngine;
using Xunit;
using Xunit.Sdk;

[assembly: DeleteTempDirs]

/// <summary>Deletes the folders TempDir made once each test ends.</summary>
public class DeleteTempDirsAttribute : BeforeAfterTestAttribute
{
    /// <summary>
    /// Because the attribute is applied to the whole assembly, this runs after every test method,
    /// removing each recorded folder with all its contents.
    /// </summary>
    public override void After(MethodInfo methodUnderTest)
    {
        foreach (string dir in StartTests.Made) Directory.Delete(dir, true);
        // Clearing matters: a folder left in the list would be deleted again after the next test,
        // and Directory.Delete throws on a missing folder.
        StartTests.Made.Clear();
    }
}

/// <summary>J1-J3: start and config, login, alerts, through the host's scenes and the server stand-in.</summary>
public class StartTests
{
    /// <summary>The folders made for the test that runs; deleted when it ends.</summary>
    public static readonly List<string> Made = new List<string>();

    /// <summary>
    /// The GUID in "N" form is 32 hex digits without dashes, so each call gives a new folder name
    /// under the system temp path.
    /// </summary>
    public static string TempDir()
    {
        string dir = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dir);
        Made.Add(dir);
        return dir;
    }

    /// <summary>The host's start, as a new program: no account yet, and no loading screen left waiting.</summary>
    public static string Boot(string data, GameServer server, bool serverOn = true)
    {
        // The fields are set by reflection because they are non-public; if a field is renamed,
        // GetField returns null and this line throws a NullReferenceException.
        typeof(LoadingScene).GetField("oneTime", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, false);
        typeof(Account).GetField("instanceAccount", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
        // NaN marks the server time difference as unknown; the token test checks that a login
        // replaces it.
        Account.TimeDiff = double.NaN;
        return GameHost.Boot(data, server, serverOn);
    }

    /// <summary>A copy of the server's data folder with its settings.json edited.</summary>
    public static string ServerData(Func<string, string> editSettings)
    {
        string dir = TempDir();
        // Only top-level files are copied, since GetFiles is not recursive; the target folder is
        // new, so File.Copy never meets an existing file.
        foreach (string file in Directory.GetFiles(GameServer.DefaultDataFolder)) File.Copy(file, Path.Combine(dir, Path.GetFileName(file)));
        string settings = Path.Combine(dir, "settings.json");
        // The edit is plain text replacement, so a pattern that does not match the file's exact
        // spacing leaves the settings unchanged.
        File.WriteAllText(settings, editSettings(File.ReadAllText(settings)));
        return dir;
    }

    static string Level() { return Application.loadedLevelName; }

    [Fact]
    public void FirstStartDownloadsEveryConfigAndSecondStartReadsTheCache()
    {
        string data = TempDir();
        GameServer server = new GameServer();
        string output = StartTests.Boot(data, server);

        Assert.Contains("[hud] Check data version...", output);
        // Progress counts from zero, so 0\10 through 9\10 cover ten downloaded files.
        Assert.Contains("[hud] Download 0\\10", output);
        Assert.Contains("[hud] Download 9\\10", output);
        Assert.True(File.Exists(Path.Combine(data, "enemy.json")));
        Assert.NotNull(ModelCharacter.AllCharacterConfigs);
        Assert.NotEmpty(ModelItem.WeaponType);
        Assert.NotNull(ModelEnemy.AllBossConfigs);
        Assert.NotNull(ModelScene.AllSceneConfigs);
        Assert.Equal(7, ModelLoginGift.LoginGifts.Count);
        Assert.Equal(3, ModelMiscItem.AllMaterials.Count);
        Assert.NotNull(ModelMiscItem.SoulStone);
        Assert.NotNull(ModelBossStage.AllBossStageConfig);
        Assert.True(ModelItemInGame.ItemIndicator.ContainsKey("HP"));
        Assert.NotNull(ModelSkill.AllActiveSkillConfigs);
        Assert.Equal("CreateCharacter", Level());

        // A changed cached file is downloaded again; the others are read back.
        File.AppendAllText(Path.Combine(data, "scene.json"), " ");
        // The appended space makes the cached scene.json differ from the server's copy, so this
        // start downloads that one file (0\1) and no second one; the next start downloads nothing.
        output = StartTests.Boot(data, server);
        Assert.Contains("[hud] Download 0\\1", output);
        Assert.DoesNotContain("Download 1\\", output);
        output = StartTests.Boot(data, server);
        Assert.DoesNotContain("Download", output);
    }

    [Fact]
    public void StoredTokenLogsTheSameAccountInAndCharactersLeadToMainMenu()
    {
        // The server is given a state file, so a second GameServer built with the same path knows
        // the account made by the first.
        string data = TempDir(), state = Path.Combine(data, "server-state.json");
        StartTests.Boot(data, new GameServer(null, state));
        string id = Account.Instance.ID, token = Account.Instance.AuthenticationToken;
        Assert.True(Account.Instance.isGuest);
        // Typing a name and pressing OK creates the character that the second start finds as Ann
        // in MainMenu.
        GameHost.Execute("type UI Root/input-name Ann");
        GameHost.Execute("click UI Root/btn-ok");

        // A new start: the server reads its state back.
        StartTests.Boot(data, new GameServer(null, state));
        Assert.Equal(id, Account.Instance.ID);
        Assert.False(double.IsNaN(Account.TimeDiff));
        Assert.Equal("Ann", Account.Instance.CurrentCharacter.Name);
        Assert.Equal(Constants.ENERGY_BASE + 2, Account.Instance.CurrentCharacter.Stamina);
        Assert.Equal("MainMenu", Level());

        // A token the server does not know is dropped, and a new guest comes in after the alert.
        StartTests.Boot(data, new GameServer());
        Assert.Contains("Alert Root/Alert/Label: Wrong email or token", GameHost.ScreenText());
        GameHost.Execute("click Alert Root/Alert/btn-ok");
        Assert.NotEqual(token, Account.Instance.AuthenticationToken);
        Assert.Equal("CreateCharacter", Level());
    }

    [Fact]
    public void WithoutServerTheAlertRetriesOnOk()
    {
        // The server starts off, so the connection alert appears and the level stays Login until
        // "server on" lets the OK retry succeed.
        string output = StartTests.Boot(TempDir(), new GameServer(), false);
        Assert.Contains("[alert] Connection to server failed", output);
        Assert.Equal("Login", Level());
        GameHost.Execute("server on");
        GameHost.Execute("click Alert Root/Alert/btn-ok");
        Assert.Equal("CreateCharacter", Level());
    }

    [Fact]
    public void NewerGameVersionShowsTheNewVersionAlert()
    {
        // Raising game_version from 10 to 11 in the server's settings makes the server report a
        // newer version than the client's.
        string output = StartTests.Boot(TempDir(), new GameServer(ServerData(s => s.Replace("\"game_version\": 10", "\"game_version\": 11"))));
        Assert.Contains("[alert] " + Constants.STRING_NEW_VERSION, output);
        GameHost.Execute("click Alert Root/Alert/btn-ok");
        Assert.True(Application.quitRequested);
    }

    [Fact]
    public void FileNameLeavingTheDataFolderIsRefused()
    {
        // The data folder sits one level inside a temp folder, so "../outside.json" would land in
        // that temp folder, which is still deleted after the test.
        string data = Path.Combine(TempDir(), "data");
        GameServer server = new GameServer(ServerData(s => s.Replace("\"files\": [", "\"files\": [\"../outside.json\", ")));
        StartTests.Boot(data, server, false);
        // With the server off at boot, requests are routed to the server's handler here, and the
        // helper's requesting flag is cleared before the download is started by hand.
        WWW.Server = server.Handle;
        string error = null;
        ConfigLoader loader = UnityEngine.Object.FindObjectOfType<ConfigLoader>();
        MonoSingleton<ServerHelper>.Instance.m_IsRequesting = false;
        // The callback only records the error text; RunUntilIdle then steps the coroutine until
        // the work settles.
        loader.StartCoroutine(loader.DownloadFilesOrReadContent((files, e) => error = e));
        GameHost.RunUntilIdle(0.2f);

        Assert.Equal("Invalid file name: ../outside.json", error);
        Assert.False(File.Exists(Path.Combine(data, "..", "outside.json")));
        // No json file is written at all, so the refusal comes before any file is saved.
        Assert.Empty(Directory.GetFiles(data, "*.json"));
    }

    /// <summary>
    /// Each alert case starts a new host, shows the alert, then runs until idle so its buttons
    /// exist before the checks.
    /// </summary>
    static void Alert(Action show)
    {
        StartTests.Boot(TempDir(), new GameServer());
        show();
        GameHost.RunUntilIdle(0.1f);
    }

    [Fact]
    public void AlertsShowTheirButtonsAndCallBack()
    {
        bool called = false;
        Alert(() => Messenger.Broadcast<string, Action>(Constants.NOTIFICATION_SHOW_ALERT_NOTICE_CALLBACK, "Hello", () => called = true));
        string screen = GameHost.ScreenText();
        Assert.Contains("Alert Root/Alert/Label: Hello", screen);
        Assert.NotNull(GameObject.Find("Alert Root/Alert/btn-ok"));
        Assert.Null(GameObject.Find("Alert Root/Alert/btn-yesno-1"));
        // A click outside closes a notice and runs its callback.
        GameHost.Execute("click Alert Root/Alert/bg");
        Assert.True(called);
        Assert.Null(GameObject.Find("Alert Root/Alert/Label"));

        int answer = 0;
        Messenger.Broadcast<string, Action, Action>(Constants.NOTIFICATION_SHOW_ALERT_YESNO_CANCEL_CALLBACK, "Sure?", () => answer = 1, () => answer = 2);
        GameHost.RunUntilIdle(0.1f);
        Assert.Null(GameObject.Find("Alert Root/Alert/btn-ok"));
        // A yes/no alert is not closed by a background click; btn-yesno-2 runs the second
        // callback, here setting answer to 2.
        GameHost.Execute("click Alert Root/Alert/bg");
        Assert.NotNull(GameObject.Find("Alert Root/Alert/Label"));
        GameHost.Execute("click Alert Root/Alert/btn-yesno-2");
        Assert.Equal(2, answer);

        Messenger.Broadcast<string, Action>(Constants.NOTIFICATION_SHOW_ALERT_YESNO_CALLBACK, "Again?", () => answer = 3);
        // With one callback, btn-yesno-1 runs it and closes the alert.
        GameHost.Execute("click Alert Root/Alert/btn-yesno-1");
        Assert.Equal(3, answer);
        Assert.Null(GameObject.Find("Alert Root/Alert/Label"));

        // A plain notice has no callback and closes on OK.
        Messenger.Broadcast<string>(Constants.NOTIFICATION_SHOW_ALERT_NOTICE, "Plain");
        GameHost.Execute("click Alert Root/Alert/btn-ok");
        Assert.Null(GameObject.Find("Alert Root/Alert/Label"));
    }
}
