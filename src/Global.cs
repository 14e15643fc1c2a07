using System.Collections.Generic;

/// <summary>
/// State shared between scenes and the characters of the running stage.
/// </summary>
public static class Global
{
    public static string nextScene = "MainMenu";
    /// <summary>
    /// The environment scene a story stage is loaded on top of.
    /// </summary>
    public static string sceneEnvironment = "Environment";
    /// <summary>
    /// Set by the scene that Loading leads to once its data has arrived; Loading then goes away.
    /// </summary>
    public static bool DestroyLoadingImmediate = false;
    public static bool tutorialIsDisplayed = false;
    public static string PaymentState = "payment";
    public static int OpponentRank;

    public static List<Player> m_Players = new List<Player>();
    public static List<Character> m_Enemies = new List<Character>();
    /// <summary>
    /// Characters that take part but are not counted as enemies to clear.
    /// </summary>
    public static List<Character> m_Immortals = new List<Character>();
}

namespace Globals
{
}
