/*
 * Runs the game as a text session. Boot resets the engine, points WWW at the GameServer handler
 * (or at nothing), runs every Scenes Register method, loads Login and runs frames until idle.
 * Execute reads one typed command, acts on the live scene, usually runs frames, and returns the
 * text gathered meanwhile. Frame, Watch, the commands and error reporting all append to one shared
 * buffer, which Flush empties, so each Boot or Execute returns only what appeared since the last
 * call.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Text;
using GooglePlayGames;
using UnityEngine;

namespace Host
{
    /// <summary>
    /// Does Unity's part: registers the scenes and prefabs, plugs the server stand-in into WWW,
    /// loads the first scene and runs frames. Typed commands stand in for the touch screen, and the
    /// screen is printed as text.
    /// </summary>
    public static class GameHost
    {
        /// <summary>
        /// Kept so that the "server" command can attach this instance's Handle to WWW again after
        /// "server off".
        /// </summary>
        public static GameServer Server;
        static readonly StringBuilder output = new StringBuilder();
        /// <summary>
        /// The last text seen on the HUD, alert and loading-tip labels. A label prints only when
        /// its text differs from this, so a label that stays the same prints once.
        /// </summary>
        static string lastHud, lastAlert, lastTip;
        /// <summary>
        /// The number of Engine.Errors entries already printed. Frame prints from this index on, so
        /// each error prints once.
        /// </summary>
        static int errorsShown;

        /// <summary>Starts the game as a player does; the login scene comes first.</summary>
        public static string Boot(string persistentDataPath = null, GameServer server = null, bool serverOn = true)
        {
            Engine.Reset();
            if (persistentDataPath != null)
            {
                // CreateDirectory does nothing if the folder already exists, so booting twice with
                // the same path is fine.
                System.IO.Directory.CreateDirectory(persistentDataPath);
                Application.persistentDataPath = persistentDataPath;
            }
            Server = server ?? new GameServer();
            // A method group and null have no common type, so the cast gives the conditional a
            // type. With serverOn false, WWW has no handler.
            WWW.Server = serverOn ? Server.Handle : (Func<string, Dictionary<string, string>, WWWResponse>)null;
            // Cleared so that labels still showing from an earlier boot print again.
            lastHud = lastAlert = lastTip = null;
            errorsShown = 0;
            // RegisterStart runs first, and the loop below skips it by name so it runs only once.
            Scenes.RegisterStart();
            // Picks up every parameterless static method whose name starts with Register, public
            // or private (RegisterBag is private), so each partial Scenes file registers itself.
            // Reflection gives no fixed order among them.
            foreach (MethodInfo m in typeof(Scenes).GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
                if (m.Name.StartsWith("Register") && m.Name != "RegisterStart" && m.GetParameters().Length == 0) m.Invoke(null, null);
            Engine.LoadSceneNow("Login");
            RunUntilIdle(0.1f);
            return Flush();
        }

        /// <summary>
        /// True while a web request or scene load is pending, fed input is unread, ServerHelper is
        /// mid-request, or any LoadingScene exists. ServerHelper.Instance is read only when
        /// isInstanced is true.
        /// </summary>
        static bool Busy
        {
            get
            {
                return WWW.PendingCount > 0 || Engine.LoadPending || Input.FeedCount > 0
                    || (MonoSingleton<ServerHelper>.isInstanced && MonoSingleton<ServerHelper>.Instance.m_IsRequesting)
                    || UnityEngine.Object.FindObjectOfType<LoadingScene>() != null;
            }
        }

        /// <summary>Runs at least minSeconds, then on until nothing is pending (at most 60 s).</summary>
        public static void RunUntilIdle(float minSeconds)
        {
            // For example, minSeconds 0.1 with nothing pending stops after 0.1 s. A request that
            // never ends still stops the loop once 60 s have passed.
            float start = Time.realtimeSinceStartup;
            while (Time.realtimeSinceStartup - start < minSeconds || (Busy && Time.realtimeSinceStartup - start < 60f)) Frame();
        }

        static void Frame()
        {
            // The step comes first, so the watched labels below are read after this frame's
            // updates.
            Engine.Step();
            // The HUD label counts only while its panel is active. Once hidden it reads as null,
            // so the same text prints again the next time the panel shows.
            Watch("hud", FindLabel<LoadingHUD>(h => h.m_Panel.activeSelf ? h.m_Label : null), ref lastHud);
            Watch("loading", FindLabel<LoadingScene>(l => l.m_lbTip.text != string.Empty ? l.m_lbTip : null), ref lastTip);
            // The alert's text is its child named "Label", and only while that child is active.
            Watch("alert", FindLabel<AlertView>(a => { Transform l = a.transform.FindChild("Label"); return l.gameObject.activeSelf ? l.GetComponent<UILabel>() : null; }), ref lastAlert);
            while (errorsShown < Engine.Errors.Count)
            {
                Exception e = Engine.Errors[errorsShown++];
                // For example: "error: NullReferenceException: <message> at <first trace line>".
                output.AppendLine("error: " + e.GetType().Name + ": " + e.Message + " " + FirstFrame(e));
            }
        }

        /// <summary>
        /// Keeps the stack trace up to its first newline. A null trace gives an empty string, and a
        /// trace with no newline is returned whole, trimmed.
        /// </summary>
        static string FirstFrame(Exception e)
        {
            string trace = e.StackTrace ?? string.Empty;
            int end = trace.IndexOf('\n');
            return (end > 0 ? trace.Substring(0, end) : trace).Trim();
        }

        /// <summary>
        /// Uses the first object of type T found. With none, the result is null; otherwise pick
        /// chooses the label, or null to mean "not showing".
        /// </summary>
        static UILabel FindLabel<T>(Func<T, UILabel> pick) where T : UnityEngine.Object
        {
            T owner = UnityEngine.Object.FindObjectOfType<T>();
            return owner == null ? null : pick(owner);
        }

        /// <summary>Prints a watched label when it shows a new text.</summary>
        static void Watch(string tag, UILabel label, ref string last)
        {
            string text = label == null ? null : label.text;
            // last is updated even when the text is null, so a label that vanishes and comes back
            // with the same text prints again.
            if (text != null && text != last) output.AppendLine("[" + tag + "] " + text);
            last = text;
        }

        static string Flush()
        {
            string s = output.ToString();
            output.Clear();
            return s;
        }

        /// <summary>Runs one typed command and returns what it printed.</summary>
        public static string Execute(string line)
        {
            // At most three pieces, with empty ones dropped. arg is rebuilt from the trimmed line,
            // so inner spaces survive. "click UI Root/btn-fight" gives arg "UI Root/btn-fight".
            string[] parts = line.Trim().Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
            // A blank line does nothing and runs no frames.
            if (parts.Length == 0) return string.Empty;
            string arg = parts.Length > 1 ? line.Trim().Substring(parts[0].Length).Trim() : string.Empty;
            switch (parts[0])
            {
                // screen and world only take a snapshot and run no frames.
                case "screen": output.Append(ScreenText()); break;
                case "world": output.Append(WorldText()); break;
                case "click": Click(arg); RunUntilIdle(0.1f); break;
                case "type":
                    // "type UI Root/Name bob smith": if "UI" names no object, the next space is
                    // tried, path becomes "UI Root/Name" and the text is "bob smith". If no prefix
                    // matches, the whole arg is the path and the text is empty.
                    int space = arg.IndexOf(' ');
                    // A path may hold spaces ("UI Root/..."): the text starts after the first prefix naming an object.
                    while (space >= 0 && GameObject.Find(arg.Substring(0, space)) == null) space = arg.IndexOf(' ', space + 1);
                    string path = space < 0 ? arg : arg.Substring(0, space);
                    GameObject field = GameObject.Find(path);
                    // type runs no frames, so the new value shows at once in "screen".
                    if (field == null || field.GetComponent<UIInput>() == null) output.AppendLine("no input at " + path);
                    else field.GetComponent<UIInput>().value = space < 0 ? string.Empty : arg.Substring(space + 1);
                    break;
                // The whole split line is passed on, and Touch rejoins the words after the
                // command.
                case "tap": case "hold": case "slide": Touch(parts[0], parts); RunUntilIdle(0.1f); break;
                case "wait":
                    // The invariant culture makes "1.5" parse the same in any locale.
                    float seconds = float.Parse(arg, CultureInfo.InvariantCulture);
                    // Runs seconds / FrameTime frames, rounded up. With a FrameTime of 0.02, "wait
                    // 1" runs 50 frames. RunUntilIdle(0) then runs only while something is busy.
                    for (float t = 0; t < seconds; t += Engine.FrameTime) Frame();
                    RunUntilIdle(0);
                    break;
                case "go":
                    // The destination goes into Global.nextScene before the Loading scene is
                    // loaded.
                    Global.nextScene = arg;
                    Application.LoadLevelAsync("Loading");
                    RunUntilIdle(0.1f);
                    break;
                // "off" detaches the handler; any other argument attaches Server.Handle again.
                case "server": WWW.Server = arg == "off" ? null : (Func<string, Dictionary<string, string>, WWWResponse>)Server.Handle; break;
                // "none" clears the Google sign-in account; any other argument becomes the
                // account.
                case "google": PlayGamesPlatform.SignInAccount = arg == "none" ? null : arg; break;
                default: output.AppendLine("unknown command: " + parts[0]); break;
            }
            return Flush();
        }

        static void Click(string path)
        {
            // GameObject.Find only finds active objects, so hidden buttons are reported as
            // missing.
            GameObject go = GameObject.Find(path);
            if (go == null) { output.AppendLine("no active object at " + path); return; }
            if (go.collider != null && !go.collider.enabled) { output.AppendLine(path + " is disabled"); return; }
            // OnSelect(true) then OnClick, as a press followed by a click. DontRequireReceiver
            // keeps objects without these handlers from raising errors.
            go.SendMessage("OnSelect", true, SendMessageOptions.DontRequireReceiver);
            go.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
        }

        /// <summary>
        /// tap: press and release at a ground point; hold: keep pressed there for a second; slide:
        /// sweep from the hero to the point.
        /// </summary>
        static void Touch(string kind, string[] parts)
        {
            // "tap 3 5" gives xz ["3", "5"], the ground point (3, 0, 5).
            string[] xz = string.Join(" ", parts, 1, parts.Length - 1).Split(' ');
            Camera cam = Camera.main;
            if (cam == null || xz.Length < 2) { output.AppendLine("no stage to touch"); return; }
            Vector3 target = cam.WorldToScreenPoint(new Vector3(float.Parse(xz[0], CultureInfo.InvariantCulture), 0, float.Parse(xz[1], CultureInfo.InvariantCulture)));
            // hold feeds 50 pressed samples at the point, then a release.
            if (kind == "tap") { Input.Feed(true, target); Input.Feed(false, target); }
            else if (kind == "hold") { for (int i = 0; i < 50; i++) Input.Feed(true, target); Input.Feed(false, target); }
            else
            {
                // The slide starts at the player's screen position if a GameScene with a player
                // exists. Otherwise it starts at the target, and all samples fall on one point.
                Vector3 from = MonoSingleton<GameScene>.isInstanced && GameScene.Instance.getPlayer != null ? cam.WorldToScreenPoint(GameScene.Instance.getPlayer.CurrentPosition) : target;
                // Five pressed samples at 0, 0.25, 0.5, 0.75 and 1 of the way from start to
                // target.
                for (int i = 0; i <= 4; i++) Input.Feed(true, Vector3.Lerp(from, target, i / 4f));
                Input.Feed(false, target);
            }
        }

        /// <summary>The loaded level, then every active label, bar, sprite, toggle and disabled button.</summary>
        public static string ScreenText()
        {
            StringBuilder sb = new StringBuilder("level: " + Application.loadedLevelName + "\n");
            foreach (GameObject go in Engine.AllLiveObjects())
            {
                string path = go.transform.GetPath();
                // An object gets the "button" line only if it has a BoxCollider and a script
                // declaring OnClick or OnSelect.
                if (go.collider is BoxCollider && Clickable(go)) sb.AppendLine(path + ": button");
                foreach (Component c in go.GetComponents<Component>())
                {
                    // This else-if chain gives each component at most one line. Line breaks inside
                    // a label become " | ".
                    if (c is UILabel && ((UILabel)c).text != string.Empty) sb.AppendLine(path + ": " + ((UILabel)c).text.Replace("\n", " | "));
                    else if (c is UIProgressBar) sb.AppendLine(path + ": bar " + ((UIProgressBar)c).value.ToString("0.00", CultureInfo.InvariantCulture));
                    else if (c is UISprite && ((UISprite)c).spriteName != string.Empty)
                    {
                        UISprite s = (UISprite)c;
                        // The fill is shown only below 1: for example 0.5 prints " fill 0.50".
                        sb.AppendLine(path + ": sprite " + s.spriteName + (s.fillAmount < 1 ? " fill " + s.fillAmount.ToString("0.00", CultureInfo.InvariantCulture) : string.Empty));
                    }
                    else if (c is UIToggle && ((UIToggle)c).value) sb.AppendLine(path + ": selected");
                    else if (c is UIInput) sb.AppendLine(path + ": input \"" + ((UIInput)c).value + "\"");
                    else if (c is UIButton && !((UIButton)c).isEnabled) sb.AppendLine(path + ": disabled");
                }
            }
            return sb.ToString();
        }

        /// <summary>Whether a script on the object answers clicks.</summary>
        static bool Clickable(GameObject go)
        {
            // Walks each script's type and its bases, stopping before MonoBehaviour. DeclaredOnly
            // checks each level for the methods it declares itself.
            foreach (MonoBehaviour mb in go.GetComponents<MonoBehaviour>())
                for (Type t = mb.GetType(); t != typeof(MonoBehaviour); t = t.BaseType)
                    if (t.GetMethod("OnClick", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly) != null
                        || t.GetMethod("OnSelect", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly) != null) return true;
            return false;
        }

        /// <summary>Every live character: name, position, state, HP and MP.</summary>
        public static string WorldText()
        {
            StringBuilder sb = new StringBuilder();
            foreach (Character c in UnityEngine.Object.FindObjectsOfType<Character>())
            {
                string hp, mp = string.Empty;
                // Players show HP and MP. Any other Character is cast to Enemy, with its max HP
                // taken from its setting.
                if (c is Player) { Player p = (Player)c; hp = p.CurrentHP + "/" + p.MaxHP; mp = " MP " + p.CurrentMP + "/" + p.MaxMP; }
                else hp = c.CurrentHP + "/" + ((Enemy)c).GetSetting().HP;
                Vector3 pos = c.CurrentPosition;
                // For example "Hero (2.0, 28.0) Idle HP 80/100 MP 20/50", with x and z to one
                // decimal.
                sb.AppendLine(string.Format(CultureInfo.InvariantCulture, "{0} ({1:0.0}, {2:0.0}) {3} HP {4}{5}", c.name, pos.x, pos.z, c.CState, hp, mp));
            }
            return sb.ToString();
        }
    }
}
