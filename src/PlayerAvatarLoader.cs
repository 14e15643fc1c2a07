using UnityEngine;

/// <summary>
/// Dresses a character model in its equipped avatar.
/// </summary>
public class PlayerAvatarLoader : MonoBehaviour
{
    public void LoadAvatar(AvatarItem avatar) { }
}
