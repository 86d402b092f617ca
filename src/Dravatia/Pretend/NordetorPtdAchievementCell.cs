/*
 * Shows one achievement's text and a tick mark that is hidden until Tick(true).
 */
using Norvelix;
using UnityEngine;
using UnityEngine.UI;

namespace Dravatia.Pretend {
	public class NordetorPtdAchievementCell : MonoBehaviour {
		
		public Text m_txtDesc;
		public Image m_imgTick;

		public string Id { get; private set; }

		/// <summary>
		/// Initialising always clears the tick, so saved state must be applied after this call.
		/// </summary>
		public void InitCell(string id, string txt) {
			Id = id;
			m_txtDesc.text = txt;
			Tick(false);
		}

		public void Tick(bool flag) {
			m_imgTick.gameObject.SetActive(flag);
		}
	}
}
