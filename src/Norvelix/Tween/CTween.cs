using UnityEngine;

namespace Norvelix.Tween {
	/// <summary>
	/// A tween that an object holds: scales the object from m_from to m_to over m_duration seconds.
	/// </summary>
	public class CTween : MonoBehaviour {

		public string m_id;
		public float m_duration = 0.3f;
		public float m_from;
		public float m_to = 1f;

		private float m_time;

		public bool IsPlaying { get; private set; }

		public void Play() {
			m_time = 0f;
			IsPlaying = true;
			UpdateTween(0f);
		}

		public void UpdateTween(float dt) {
			m_time += dt;
			float t = m_duration > 0f ? System.Math.Min(m_time / m_duration, 1f) : 1f;
			float scale = m_from + (m_to - m_from) * t;
			transform.localScale = new Vector3(scale, scale, scale);
			IsPlaying = t < 1f;
		}
	}
}
