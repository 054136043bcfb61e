/// <summary>
/// Spawns the player's pickups, placed as CoinsGenerator places coins.
/// </summary>
public class ObjectGenerator : CoinsGenerator
{
}
