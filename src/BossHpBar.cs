/// <summary>
/// A co-op boss's health bar with its avatar and name.
/// </summary>
public class BossHpBar : Bar
{
    public UISprite m_Avatar;
    public UILabel m_Name;

    public void SetBoss(string bossName)
    {
        m_Avatar.spriteName = "avatar/boss-" + bossName.ConvertName();
        m_Name.text = bossName;
    }
}
