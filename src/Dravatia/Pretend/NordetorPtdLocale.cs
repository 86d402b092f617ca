/*
 * Localization manager that hides its own panel and saves the chosen language to the PtdPersister.
 */
using Norvelix;
using Norvelix.Core;
using Norvelix.Locale;
using Norvelix.Pretend;
using Norvelix.Serialization;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Dravatia.Pretend {
	public class NordetorPtdLocale : LocalizationManager {
		private PtdPersister m_persister;

		/// <summary>
		/// The persister is set in StartSystem, so calling this earlier has no place to store the
		/// language.
		/// </summary>
		public void SetLanguage(string id) {
			Lang = id;
			m_persister.Language = id;
			Show(false);
		}

		public override void Show(bool flag) {
			gameObject.SetActive(flag);
		}

		/// <summary>
		/// The panel is hidden right after base setup.
		/// </summary>
		public override void InitSystem() {
			base.InitSystem();
			Show(false);
		}

		public override void StartSystem(CavEngine gameEngine) {
			m_persister = gameEngine.GetSystem<GamePersisters>().GetPersister<PtdPersister>();
		}
	}
}
