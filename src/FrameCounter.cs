using UnityEngine;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Frame rate figures from each frame's time: the current FPS, the count of frames slower than
/// Application.targetFrameRate, and the lowest FPS within the last frameRetention frames.
/// </summary>
public class FrameCounter : MonoBehaviour
{
	public static FrameCounter instance;

	public int frameRetention = 60;

	private Queue<float> recentFps = new Queue<float>();

	public float ShownFps { get; private set; }
	public int DropCount { get; private set; }
	public float SlowestRecent { get; private set; }

	void Awake()
	{
		instance = this;
	}

	void Update()
	{
		ShownFps = 1 / Time.deltaTime;
		if (Time.deltaTime > 1f / Application.targetFrameRate)
			DropCount++;

		recentFps.Enqueue(ShownFps);
		if (recentFps.Count > frameRetention)
			recentFps.Dequeue();
		SlowestRecent = recentFps.Min();
	}
}
