// Stand-in for Prime31's GameCenterLeaderboardTimeScope: the one time scope the game asks for.
public enum GameCenterLeaderboardTimeScope
{
	GameCenterLeaderboardTimeScopeAllTime
}
