/// <summary>
/// An ally's health bar beside its class avatar on the co-op screen.
/// </summary>
public class AllyHpBar : Bar
{
    public UISprite m_Avatar;

    public void SetAvatar(CharacterClassType charClass)
    {
        m_Avatar.spriteName = "avatar/avatar-" + charClass.ToString().ToLower();
    }
}
