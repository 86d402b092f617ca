namespace Norvelix.Chrono {
	/// <summary>
	/// Counts up to a capacity.
	/// </summary>
	public class CapacityData {

		private int m_max;
		private int m_count;

		public CapacityData(int max) {
			m_max = max;
		}

		/// <summary>
		/// Counts one more; false once the count reaches the capacity.
		/// </summary>
		public bool Add() {
			++m_count;
			return m_count < m_max;
		}

		public void Reset() {
			m_count = 0;
		}
	}
}
