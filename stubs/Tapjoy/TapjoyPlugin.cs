// Stand-in for the Tapjoy offer wall plugin: opening the wall prints it; points are awarded only by a test's own call.
using System;

public static class TapjoyPlugin
{
	public static event Action<int> pointsAwarded;

	public static void ShowOffers()
	{
		Console.WriteLine("[Offer wall] open");
	}

	// For tests only (the host and the game never call it): the wall awards these points.
	public static void AwardPointsForTest(int points)
	{
		if (pointsAwarded != null) pointsAwarded(points);
	}
}
