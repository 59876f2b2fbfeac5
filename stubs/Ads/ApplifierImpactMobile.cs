// Ad network stand-in: keeps the game's video-completed callback. No video ever finishes by itself; only the
// host or a test reports one.
using System;

public static class ApplifierImpactMobile
{
	static Action<string, bool> videoCompleted;

	public static void setVideoCompletedDelegate(Action<string, bool> callback)
	{
		videoCompleted = callback;
	}

	/// <summary>Host or test: a video finished with this reward key, skipped or not.</summary>
	public static void ReportVideoCompleted(string rewardItemKey, bool skipped)
	{
		videoCompleted(rewardItemKey, skipped);
	}
}
