using System.Collections.Generic;
using UnityEngine;

public class PersonalBackButton : MonoBehaviour
{
    /// <summary>
    /// The scenes left on the way here, newest last.
    /// </summary>
    public static List<string> PrevScene = new List<string>();
}
