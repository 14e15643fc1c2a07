using UnityEngine;

/// <summary>
/// A character slot of the main menu.
/// </summary>
public class MainMenuToggleBtn : MonoBehaviour
{
    public string userData;
    [HideInInspector] public bool hasCharater;
}
