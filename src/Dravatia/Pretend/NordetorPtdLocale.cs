using Norvelix;
using Norvelix.Locale;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Dravatia.Pretend {
	public class NordetorPtdLocale : LocalizationManager {
		/// <summary>
		/// Picking a language also closes the selector.
		/// </summary>
		public void SetLanguage(string id) {
			Lang = id;
			Show(false);
		}

		public override void Show(bool flag) {
			gameObject.SetActive(flag);
		}

		public override void InitSystem() {
			base.InitSystem();
			// The selector starts hidden once base setup has run.
			Show(false);
		}
	}
}
