using UnityEngine;
using UnityEngine.SceneManagement;

namespace Norvelix.Core {
	/// <summary>
	/// The engine's start, called by the host. It sets up its child systems, starts them in hierarchy
	/// order, and drives them and the active scene's controllers every frame.
	/// </summary>
	public class CavEngine : MonoBehaviour {

		private ISystem[] m_systems;
		private CavSceneStarter m_sceneStarter;

		/// <summary>
		/// The first system, in hierarchy order, that is a T.
		/// </summary>
		public T GetSystem<T>() where T : class {
			foreach (ISystem system in m_systems) {
				if (system is T) {
					return system as T;
				}
			}
			return null;
		}

		private void Awake() {
			DontDestroyOnLoad(gameObject);
			m_systems = GetComponentsInChildren<ISystem>(true);
			foreach (ISystem system in m_systems) {
				system.InitSystem();
			}
		}

		private void Start() {
			foreach (ISystem system in m_systems) {
				system.StartSystem(this);
			}
			OnSceneLoaded(SceneManager.GetActiveScene(), LoadSceneMode.Single);
			SceneManager.sceneLoaded += OnSceneLoaded;
		}

		private void Update() {
			foreach (ISystem system in m_systems) {
				system.UpdateSystem(Time.deltaTime);
			}
			if (null != m_sceneStarter) {
				m_sceneStarter.UpdateScene(Time.deltaTime);
			}
		}

		/// <summary>
		/// Every system hears the new scene's index before the scene's controllers start.
		/// </summary>
		private void OnSceneLoaded(Scene scene, LoadSceneMode mode) {
			foreach (ISystem system in m_systems) {
				system.OnChangeScene(scene.buildIndex);
			}
			m_sceneStarter = null;
			foreach (GameObject root in scene.GetRootGameObjects()) {
				m_sceneStarter = m_sceneStarter ?? root.GetComponentInChildren<CavSceneStarter>(true);
			}
			if (null != m_sceneStarter) {
				m_sceneStarter.StartScene(this);
			}
		}
	}
}
