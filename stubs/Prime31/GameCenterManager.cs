// Stand-in for Prime31's Game Center events (GameCenterManager): playerAuthenticated, raised by the sign-in stand-in.
using System;

public static class GameCenterManager
{
	public static event Action playerAuthenticated;

	internal static void PlayerAuthenticated()
	{
		if (playerAuthenticated != null) playerAuthenticated();
	}
}
