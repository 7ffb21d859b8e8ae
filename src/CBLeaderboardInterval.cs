/// <summary>
/// Leaderboard time spans, pinned to 0, 1 and 2 so each period keeps its integer.
/// </summary>
public enum CBLeaderboardInterval
{
	Total = 0,
	Week = 1,
	Today = 2
}
