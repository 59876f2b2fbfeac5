// Recording service stand-in: keeps whether a recording runs or is paused and the last recording's
// metadata, and logs each call. There is no video here to record, play or share.
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public static class Everyplay
{
	static bool recording, paused;
	static Dictionary<string, object> metadata = new Dictionary<string, object>();

	public static void StartRecording()
	{
		recording = true;
		paused = false;
		metadata = new Dictionary<string, object>();
		Debug.Log("Everyplay: StartRecording");
	}

	public static void StopRecording()
	{
		recording = paused = false;
		Debug.Log("Everyplay: StopRecording" + string.Concat(metadata.Select(pair => " " + pair.Key + "=" + pair.Value)));
	}

	public static void PauseRecording()
	{
		paused = recording;
		Debug.Log("Everyplay: PauseRecording" + (recording ? "" : " (no recording runs)"));
	}

	public static void ResumeRecording()
	{
		Debug.Log("Everyplay: ResumeRecording" + (paused ? "" : " (no recording is paused)"));
		paused = false;
	}

	public static void SetMetadata(string key, object value)
	{
		metadata[key] = value;
	}

	public static void PlayLastRecording()
	{
		Debug.Log("Everyplay: PlayLastRecording (no video to play here)");
	}

	public static void Show()
	{
		Debug.Log("Everyplay: Show (no videos to show here)");
	}

	public static void ShowSharingModal()
	{
		Debug.Log("Everyplay: ShowSharingModal (no video to share here)");
	}
}
