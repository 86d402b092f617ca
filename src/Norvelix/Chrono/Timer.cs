namespace Norvelix.Chrono {
	public class Timer {

		private float m_timeLeft;

		public Timer(float seconds) {
			m_timeLeft = seconds;
		}

		/// <summary>
		/// Counts the frame's time; false once the time is up.
		/// </summary>
		public bool UpdateTimer(float dt) {
			m_timeLeft -= dt;
			return m_timeLeft > 0f;
		}
	}
}
