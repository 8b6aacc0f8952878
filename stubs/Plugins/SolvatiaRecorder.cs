// Stands in for the device screen recorder plug-in (cn.solvatia.SolvatiaRecorder).
using System.IO;
using UnityEngine;

namespace cn.solvatia
{
	// Records how long and at what clarity the screen was recorded; the file is a small text container.
	public static class SolvatiaRecorder
	{
		public enum VideoClarity
		{
			SMOOTH,
			HIGH
		}

		public delegate void OnRecorderStarted();
		public delegate void OnRecorderStopped();

		public static VideoClarity videoClarity = VideoClarity.SMOOTH;
		public static OnRecorderStarted OnRecorderStartedHandler;
		public static OnRecorderStopped OnRecorderStoppedHandler;

		static string s_Path;
		static float s_Start, s_AudioEnd;

		public static void SetVideoClarity(string key)
		{
			videoClarity = key == "high" ? VideoClarity.HIGH : VideoClarity.SMOOTH;
		}

		public static string GetVideoClarityKey(VideoClarity clarity)
		{
			return clarity == VideoClarity.HIGH ? "high" : "smooth";
		}

		// The handlers are called at the next frame, as the device reports back.
		public static void StartRecorder(string path)
		{
			s_Path = path;
			s_Start = Time.realtimeSinceStartup;
			s_AudioEnd = -1;
			Player.Post(() => { if (OnRecorderStartedHandler != null) OnRecorderStartedHandler(); });
		}

		public static void StopAudio()
		{
			s_AudioEnd = Time.realtimeSinceStartup - s_Start;
		}

		public static void StopRecorder()
		{
			if (s_Path == null)
			{
				return;
			}
			float length = Time.realtimeSinceStartup - s_Start;
			File.WriteAllText(s_Path, "SolvatiaRecorder video\nclarity=" + GetVideoClarityKey(videoClarity) + "\nseconds=" + length + "\naudio=" + (s_AudioEnd < 0 ? length : s_AudioEnd) + "\n");
			s_Path = null;
			Player.Post(() => { if (OnRecorderStoppedHandler != null) OnRecorderStoppedHandler(); });
		}
	}
}
