using UnityEngine;

namespace Norvelix.Core {
	/// <summary>
	/// Sits in each scene. Once the scene has loaded, the engine starts it: it sets up and starts the
	/// scene's controllers found under it, then updates them every frame.
	/// </summary>
	public class CavSceneStarter : MonoBehaviour, ISceneStarter {

		private ISceneController[] m_controllers;

		public CavEngine Engine { get; private set; }

		public void StartScene(CavEngine engine) {
			Engine = engine;
			m_controllers = GetComponentsInChildren<ISceneController>(true);
			foreach (ISceneController controller in m_controllers) {
				controller.InitSceneController(this);
			}
			foreach (ISceneController controller in m_controllers) {
				controller.StartSceneController(this);
			}
		}

		public void UpdateScene(float dt) {
			foreach (ISceneController controller in m_controllers) {
				controller.UpdateSceneController(dt);
			}
		}
	}
}
