using UnityEngine;

/// <summary>
/// Logs the player in once the config files are loaded.
/// </summary>
public class LoginLogic : MonoBehaviour
{
    void Start() { }
}
