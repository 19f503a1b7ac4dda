// Stands in for Unity's audio (AudioSource, AudioClip, AudioListener): silent. A clip holds no
// samples; Play only notes the clip's name in EngineHost.AudioLog for the host to read.
using System.Collections.Generic;

namespace UnityEngine
{
	public class AudioClip : Object
	{
		public float length { get { return 0f; } }
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f;
		public bool mute;
		public bool loop;
		public bool playOnAwake = true;

		public void Play()
		{
			if (clip != null)
			{
				EngineHost.AudioLog.Played.Add(clip.name);
			}
		}

		public void Stop()
		{
		}
	}

	public class AudioListener : Behaviour
	{
	}
}

namespace EngineHost
{
	public static class AudioLog
	{
		// Names of the clips played, in order; the host may clear it.
		public static readonly List<string> Played = new List<string>();
	}
}
