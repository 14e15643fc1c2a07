using UnityEngine;

/// <summary>
/// Dresses a character model in its equipped avatar: the skin renderer on this object gets the
/// avatar's texture, Resources "Avatars/" plus the avatar's sprite name. With no avatar the model
/// keeps its own skin.
/// </summary>
public class PlayerAvatarLoader : MonoBehaviour
{
    public void LoadAvatar(AvatarItem avatar)
    {
        if (avatar == null)
        {
            return;
        }
        GetComponent<Renderer>().material.mainTexture = Resources.Load("Avatars/" + avatar.SpriteName, typeof(Texture)) as Texture;
    }
}
