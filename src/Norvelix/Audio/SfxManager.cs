using System.Collections.Generic;
using UnityEngine;

namespace Norvelix.Audio {
	/// <summary>
	/// Plays its clips by name, each on a source of its own, at one volume for all.
	/// </summary>
	public class SfxManager : MonoBehaviour {

		public AudioClip[] m_clips;

		private float m_volume = 1f;
		// Each playing source with the seconds it has left; a source that loops for ever has no end.
		private Dictionary<AudioSource, float> m_playing = new Dictionary<AudioSource, float>();

		public float Volume {
			get {
				return m_volume;
			}
			set {
				m_volume = value;
				foreach (AudioSource source in m_playing.Keys) {
					source.volume = value;
				}
			}
		}

		public void PlaySound(string name) {
			PlaySound(name, 0);
		}

		/// <summary>
		/// Plays the clip, then repeats it loop more times; -1 loops for ever.
		/// </summary>
		public void PlaySound(string name, int loop) {
			AudioClip clip = System.Array.Find(m_clips, x => x.name == name);
			if (null == clip) {
				Debug.Log("no sound " + name);
				return;
			}
			AudioSource source = gameObject.AddComponent<AudioSource>();
			source.clip = clip;
			source.loop = loop != 0;
			source.volume = m_volume;
			source.Play();
			m_playing[source] = loop < 0 ? float.PositiveInfinity : clip.length * (loop + 1);
		}

		public void StopAudioByName(string name) {
			foreach (AudioSource source in new List<AudioSource>(m_playing.Keys)) {
				if (source.clip.name == name) {
					Stop(source);
				}
			}
		}

		public bool IsSoundPlaying(string name) {
			foreach (AudioSource source in m_playing.Keys) {
				if (source.clip.name == name) {
					return true;
				}
			}
			return false;
		}

		public void UpdateManager(float dt) {
			foreach (AudioSource source in new List<AudioSource>(m_playing.Keys)) {
				m_playing[source] -= dt;
				if (m_playing[source] <= 0f) {
					Stop(source);
				}
			}
		}

		private void Stop(AudioSource source) {
			source.Stop();
			m_playing.Remove(source);
			Destroy(source);
		}
	}
}
