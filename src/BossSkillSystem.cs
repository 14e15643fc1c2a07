using UnityEngine;

/// <summary>
/// A boss's skills: casting one of a type when it is ready, and stopping a cast.
/// </summary>
public class BossSkillSystem : MonoBehaviour
{
    public void PreSkill(string type) { }
    public void ForceStop(int index) { }
}
