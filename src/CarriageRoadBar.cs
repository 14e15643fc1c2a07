/// <summary>
/// The share of the road the carriage still has to go.
/// </summary>
public class CarriageRoadBar : Bar
{
}
