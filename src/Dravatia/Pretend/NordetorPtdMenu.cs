/*
 * Wires the menu buttons to the system: loading the play scene, opening the more-games link,
 * toggling sound, and the restore and remove-ads purchases.
 */
using Norvelix;
using Norvelix.Audio;
using Norvelix.Core;
using Norvelix.Locale;
using Norvelix.Monetization;
using Norvelix.Pretend;
using Norvelix.Serialization;
using Norvelix.UI;
using Norvelix.Utilz;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Dravatia.Pretend {
	/// <summary>
	/// Main menu buttons. All state lives in NordetorPtdSystem, which is fetched at start.
	/// </summary>
	public class NordetorPtdMenu : MonoBehaviour, ISceneController {

		public GameObject m_soundOffBtn;
		public GameObject[] m_storeBtns;
		public string m_defaultPlayScene;

		private NordetorPtdSystem m_ptdSystem;

		public void InitSceneController(ISceneStarter sceneStarter) {
		}

		/// <summary>
		/// The system is only available from here on, so the buttons depend on this having run.
		/// </summary>
		public void StartSceneController(ISceneStarter sceneStarter) {
			m_ptdSystem = sceneStarter.Engine.GetSystem<NordetorPtdSystem>();
			RenderSoundBtn();
		}

		public void UpdateSceneController(float dt) {
		}

		public void ToGame() {
			SceneManager.LoadScene(m_defaultPlayScene);
		}

		public void OnMoreGames1() {
			Application.OpenURL(m_ptdSystem.MoreGameLink);
		}

		/// <summary>
		/// The new sound state is saved by the system's setter, and the button is then redrawn.
		/// </summary>
		public void ToggleSound() {
			m_ptdSystem.IsSoundOn = !m_ptdSystem.IsSoundOn;
			RenderSoundBtn();
		}

		public void RestorePurchase() {
			m_ptdSystem.RestorePurchase();
		}

		public void RemoveAds() {
			m_ptdSystem.RemoveAds();
		}

		/// <summary>
		/// The sound-off marker is visible only while the volume is zero.
		/// </summary>
		private void RenderSoundBtn() {
			m_soundOffBtn.SetActive(!m_ptdSystem.IsSoundOn);
		}
	}
}
