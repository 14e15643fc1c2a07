using UnityEngine;

public class ForcePanel : MonoSingleton<ForcePanel>
{
    public void SetItemForce(GameObject slot) { }
}
