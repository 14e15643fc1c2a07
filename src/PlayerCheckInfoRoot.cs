using UnityEngine;

public class PlayerCheckInfoRoot : MonoSingleton<PlayerCheckInfoRoot>
{
    public void Enable() { }
}
