/// <summary>
/// Spawns the traffic cars ahead of the player, placed as CoinsGenerator places coins.
/// </summary>
public class TrafficGenerator : CoinsGenerator
{
}
