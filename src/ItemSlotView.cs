using UnityEngine;

public class ItemSlotView : MonoBehaviour
{
    public Item itemData;
    public MiscItem miscItemData;
    public AvatarItem avatarData;
}
