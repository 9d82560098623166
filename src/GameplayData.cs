/// <summary>
/// The state of the race in progress, set by the race and read by the managers.
/// </summary>
public static class GameplayData
{
	public static Player Player;
	/// <summary>Seconds since the race started.</summary>
	public static float RaceTime;
	public static float BossDistanceToPlayer;
	public static float BossLoseDistance;
	/// <summary>Seconds left in the running event, such as the boss chase.</summary>
	public static float EventTimeLeft;
	public static bool IsTurboEnabled;
	public static int ComboAmount;
	/// <summary>True while no race is being played.</summary>
	public static bool Offgame;
}
