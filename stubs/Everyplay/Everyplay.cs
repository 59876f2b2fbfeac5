// Recording service stand-in: keeps whether a recording runs or is paused and the last recording's
// metadata, and logs each call. There is no video here to record, play or share.
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public static class Everyplay
{
	public static bool IsRecording, IsPaused;
	static Dictionary<string, object> metadata = new Dictionary<string, object>();

	public static void StartRecording()
	{
		IsRecording = true;
		IsPaused = false;
		metadata = new Dictionary<string, object>();
		Debug.Log("Everyplay: StartRecording");
	}

	public static void StopRecording()
	{
		IsRecording = IsPaused = false;
		Debug.Log("Everyplay: StopRecording" + string.Concat(metadata.Select(pair => " " + pair.Key + "=" + pair.Value)));
	}

	public static void PauseRecording()
	{
		IsPaused = IsRecording;
		Debug.Log("Everyplay: PauseRecording");
	}

	public static void ResumeRecording()
	{
		IsPaused = false;
		Debug.Log("Everyplay: ResumeRecording");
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
