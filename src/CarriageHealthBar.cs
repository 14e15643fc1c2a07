/// <summary>
/// The escorted carriage's health, on the stage screen.
/// </summary>
public class CarriageHealthBar : Bar
{
}
