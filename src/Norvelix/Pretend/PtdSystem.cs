using Norvelix.Core;
using UnityEngine;

namespace Norvelix.Pretend {
	/// <summary>
	/// Base of a pretend-play game's system. With no locks of its own, every scene opens.
	/// </summary>
	public class PtdSystem : MonoBehaviour, ISystem {

		public virtual void InitSystem() {
		}

		public virtual void StartSystem(CavEngine gameEngine) {
		}

		public virtual void UpdateSystem(float dt) {
		}

		public virtual void OnChangeScene(int index) {
		}

		public virtual bool CanOpenScene(string sceneId) {
			return true;
		}
	}
}
