using UnityEngine;

/// <summary>
/// The loading message shown while the config files are checked and downloaded.
/// </summary>
public class LoadingHUD : MonoBehaviour
{
    public void showHUD() { }
    public void hideHUD() { }
    public void setText(string text) { }
}
