using Norvelix.Core;
using UnityEngine;

namespace Norvelix.Audio {
	/// <summary>
	/// Holds the sound managers found under it and updates them every frame.
	/// </summary>
	public class AudioSystem : MonoBehaviour, ISystem {

		private SfxManager[] m_managers;

		public void InitSystem() {
			m_managers = GetComponentsInChildren<SfxManager>(true);
		}

		public void StartSystem(CavEngine gameEngine) {
		}

		public void UpdateSystem(float dt) {
			foreach (SfxManager manager in m_managers) {
				manager.UpdateManager(dt);
			}
		}

		public void OnChangeScene(int index) {
		}

		public T GetManager<T>() where T : SfxManager {
			foreach (SfxManager manager in m_managers) {
				if (manager is T) {
					return manager as T;
				}
			}
			return null;
		}
	}
}
