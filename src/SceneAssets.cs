/*
 * At scene start, resets the memory manager's atlas, gives each material without a main texture
 * the texture at the same index, then unloads unused assets. m_Textures must cover every index
 * where a material lacks one.
 */
using UnityEngine;

public class SceneAssets : MonoBehaviour 
{   
    public Material[] m_Materials;
    public Texture[] m_Textures;

    void Start()
    {
        MonoSingleton<MemoryManager>.Instance.ResetAtlas();
        for (int i = 0; i < m_Materials.Length; i++)
        {
            if (m_Materials[i].mainTexture == null)
            {
                m_Materials[i].mainTexture = m_Textures[i];
            }
        }
        Resources.UnloadUnusedAssets();
    }
}
