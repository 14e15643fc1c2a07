/// <summary>
/// Static duration and speed, attack and damage multipliers; all start at zero.
/// </summary>
public class ModelChaos 
{
    public static float Duration;
    public static float SpeedMovementMult;
    public static float SpeedAttackMult;
    public static float DamageMult;
}
