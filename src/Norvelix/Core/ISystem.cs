namespace Norvelix.Core {
	/// <summary>
	/// A game-wide system under the engine: set up on Awake, started on Start, then updated every frame
	/// and told each scene's index as it loads.
	/// </summary>
	public interface ISystem {
		void InitSystem();
		void StartSystem(CavEngine gameEngine);
		void UpdateSystem(float dt);
		void OnChangeScene(int index);
	}

	/// <summary>
	/// A script of one scene, run by the scene's starter.
	/// </summary>
	public interface ISceneController {
		void InitSceneController(ISceneStarter sceneStarter);
		void StartSceneController(ISceneStarter sceneStarter);
		void UpdateSceneController(float dt);
	}

	public interface ISceneStarter {
		CavEngine Engine { get; }
	}
}
