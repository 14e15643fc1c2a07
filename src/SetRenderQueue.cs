using UnityEngine;

/// <summary>
/// This script is used in UI for changing the render queue at run-time.
/// </summary>

public class SetRenderQueue : MonoBehaviour
{
	Material mMat;
	public int renderQueue = 3000;

	void Start ()
	{
		Renderer ren = renderer;

		if (ren == null)
		{
			ParticleSystem ps = GetComponent<ParticleSystem>();
			if(ps != null)
			{
				// Particle systems draw through their own renderer, so that one is used when the
				// object has none.
				ren = ps.renderer;
			}
		}

		if (ren != null)
		{
			// Copies the shared material so the queue change only affects this object, not every
			// user of the material.
			mMat = new Material(ren.sharedMaterial);
			mMat.renderQueue = renderQueue;
			ren.material = mMat;
		}
	}

	void OnDestroy ()
	{
		// The copied material is not destroyed along with the object, so it is freed here.
		if (mMat != null) Destroy(mMat);
	}
}
