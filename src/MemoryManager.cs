using UnityEngine;

/// <summary>
/// Frees the atlases and assets the previous scene left loaded.
/// </summary>
public class MemoryManager : MonoSingleton<MemoryManager>
{
    public void ResetAtlas()
    {
        Resources.UnloadUnusedAssets();
    }
}
