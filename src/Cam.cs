using UnityEngine;

/// <summary>
/// The stage camera: keeps its offset from the target, easing in over smoothTime seconds (0
/// follows at once).
/// </summary>
public class Cam : MonoSingleton<Cam>
{
    public Transform target;
    public float smoothTime;
    public Vector3 m_Offset = new Vector3(0, 20, 0);

    void LateUpdate()
    {
        if (target == null)
        {
            return;
        }
        Vector3 wanted = target.position + m_Offset;
        float t = smoothTime > 0 ? Time.deltaTime / smoothTime : 1f;
        transform.position = Vector3.Lerp(transform.position, wanted, t);
    }
}
