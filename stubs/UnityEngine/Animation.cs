// Unity engine stand-in: Animator (states with clip lengths, scaled or unscaled time, and the OnAnimationFinish event), AudioSource/AudioClip, ParticleSystem (no sound or particles are output).
using System.Collections.Generic;

namespace UnityEngine
{
	public enum AnimatorUpdateMode { Normal = 0, UnscaledTime = 2 }

	public class Animator : Behaviour
	{
		// Host side: clip length in seconds per state (default 1 s) and the state played on activation.
		public Dictionary<string, float> m_ClipLengths = new Dictionary<string, float>();
		public string m_DefaultState;
		// Host side (read): the state playing now, null before any.
		public string m_State;
		public float speed = 1f;
		// UnscaledTime: the clips play on while the time scale is 0 (a paused game).
		public AnimatorUpdateMode updateMode;
		float m_Time;
		bool m_Finished, m_Played;
		int m_LastStep = -2;
		static int s_Step;

		public void Play(string stateName)
		{
			m_State = stateName;
			m_Time = 0;
			m_Finished = false;
			m_Played = true;
		}

		public void CrossFade(string stateName, float normalizedTransitionDuration)
		{
			Play(stateName);
		}

		internal static void Step()
		{
			++s_Step;
			foreach (Animator a in Object.FindObjectsOfType<Animator>())
				if (a.isActiveAndEnabled)
					a.Advance();
		}

		void Advance()
		{
			// activated since the last step without being told what to play: back to the default state
			if (m_LastStep != s_Step - 1 && !m_Played && m_DefaultState != null)
				Play(m_DefaultState);
			m_LastStep = s_Step;
			m_Played = false;
			if (m_State == null || m_Finished)
				return;
			m_Time += (updateMode == AnimatorUpdateMode.UnscaledTime ? Time.FrameSeconds : Time.deltaTime) * speed;
			float length;
			if (!m_ClipLengths.TryGetValue(m_State, out length))
				length = 1f;
			if (m_Time >= length)
			{
				m_Finished = true;
				gameObject.SendMessage("OnAnimationFinish", m_State, SendMessageOptions.DontRequireReceiver);
			}
		}
	}

	public class AudioClip : Object
	{
		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
		{
			return new AudioClip { name = name };
		}
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;

		public void Play()
		{
		}
	}

	public class ParticleSystem : Component
	{
		public void Play()
		{
		}
	}
}
