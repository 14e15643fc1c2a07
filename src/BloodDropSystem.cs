/*
 * Spawns pooled blood splashes that fall from a point, land with one of three loaded textures and
 * return to the pool. DropBlood places each splash and hands it to Drop, which owns it until
 * despawn.
 */
using UnityEngine;
using System.Collections;

public class BloodDropSystem : MonoSingleton<BloodDropSystem>
{
    public GameObject m_Blood;
    /// <summary>
    /// Filled by Start from "Effects/blood/blood-0" to "-2", so Start must run before any splash
    /// lands.
    /// </summary>
    Texture[] mainBlood = new Texture[3];

    void Start()
    {
        for (int i = 0; i < 3; i++)
        {
            mainBlood[i] = Resources.Load("Effects/blood/blood-" + i) as Texture;
        }
    }

    /// <summary>
    /// Drop a few blood splashes from given pos
    /// </summary>
    public void DropBlood(Vector3 position)
    {
        position.y = 1;

        // Integer Random.Range excludes its upper bound, giving one to three splashes.
        int amount = Random.Range(1, 4);

        for (int i = 0; i < amount; i++)
        {
            var blood = PoolManager.Spawn(m_Blood).transform;
            blood.localPosition = position;
            blood.localRotation = m_Blood.transform.rotation;
            blood.Rotate(new Vector3(0,1,0),Random.Range(0f,360f));
            StartCoroutine(Drop(blood));
        }
    }

    IEnumerator Drop(Transform blood)
    {
        // Falling 0.1 per fixed step from y = 1, a splash lands after about ten steps.
        var dir = new Vector3(Random.Range(-.1f, .1f), -.1f, Random.Range(-.1f, .1f));
        float duration = 2.5f;
        while (true)
        {
            blood.localPosition += dir;
            if (blood.localPosition.y < .05f)
            {
                blood.SetPositionY(0.05f);
                blood.renderer.material.mainTexture = mainBlood[Random.Range(0, 3)];
                break;
            }
            yield return new WaitForFixedUpdate();
            duration -= Time.fixedDeltaTime;
        }

        // The fall time comes out of the same 2.5 second budget, so the splash lies on the ground
        // only for what remains.
        while (duration > 0)
        {
            yield return new WaitForFixedUpdate();
            duration -= Time.fixedDeltaTime;
        }

        PoolManager.Despawn(blood.gameObject);
    }
}
