using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The back button of the bag and payment screens: leads, through Loading, to the scene left last.
/// </summary>
public class PersonalBackButton : MonoBehaviour
{
    /// <summary>
    /// The scenes left on the way here, newest last.
    /// </summary>
    public static List<string> PrevScene = new List<string>();

    /// <summary>
    /// Takes the newest scene off the stack; with none left, the bag was opened from the Map. A story
    /// stage is recorded as its environment scene, which alone holds no stage: back leads to the Map.
    /// </summary>
    void OnClick()
    {
        int last = PrevScene.Count - 1;
        Global.nextScene = last >= 0 && PrevScene[last] != Global.sceneEnvironment ? PrevScene[last] : "Map";
        if (last >= 0) PrevScene.RemoveAt(last);
        Global.DestroyLoadingImmediate = false;
        Application.LoadLevelAsync("Loading");
    }
}
