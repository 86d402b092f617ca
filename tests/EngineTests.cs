/*
 * Tests the engine's start-up order, scene changes and the menu's actions. Probe is both a system
 * and a scene controller and writes every call, tagged with its object's name, into a shared list.
 * Placed under the engine it acts as a system, and under Menu as the menu's scene controller.
 */
using Dravatia.Pretend;
using Norvelix.Core;
using Norvelix.Locale;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class EngineTests : GameTest {
	private class Probe : MonoBehaviour, ISystem, ISceneController {
		public List<string> m_log;
		public CavEngine m_engine;
		public void InitSystem() => m_log.Add(gameObject.name + " init");
		public void StartSystem(CavEngine gameEngine) => m_log.Add(gameObject.name + " start");
		public void UpdateSystem(float dt) => m_log.Add(gameObject.name + " update");
		public void OnChangeScene(int index) => m_log.Add(gameObject.name + " scene " + index);
		public void InitSceneController(ISceneStarter sceneStarter) => m_log.Add(gameObject.name + " init");
		/// <summary>
		/// Logs whether the starter hands over the same CavEngine the test found, so "True" in the
		/// log proves controllers get the engine.
		/// </summary>
		public void StartSceneController(ISceneStarter sceneStarter) => m_log.Add(gameObject.name + " start " + (sceneStarter.Engine == m_engine));
		public void UpdateSceneController(float dt) => m_log.Add(gameObject.name + " update");
	}

	/// <summary>
	/// Probes must be added before Start, because that is when the engine collects its systems and
	/// controllers.
	/// </summary>
	private Probe AddProbe(GameObject parent, string name, List<string> log) {
		var obj = new GameObject(name);
		obj.transform.SetParent(parent.transform, false);
		Probe probe = obj.AddComponent<Probe>();
		probe.m_log = log;
		probe.m_engine = Game.Engine.GetComponent<CavEngine>();
		return probe;
	}

	[Fact]
	public void Start_SetsUpThenStartsEverySystemInOrder_ThenTheMenu() {
		var log = new List<string>();
		Probe first = AddProbe(Game.Engine, "A", log);
		AddProbe(Game.Engine, "B", log);
		AddProbe(Game.Find("Menu"), "C", log);
		Start();

		// Every system is initialised before any starts. Then each gets scene 0, then the menu
		// controller initialises and starts, and then one frame updates all three.
		Assert.Equal(new[] { "A init", "B init", "A start", "B start", "A scene 0", "B scene 0", "C init", "C start True", "A update", "B update", "C update" }, log);
		// Sys returns the first matching system, here A.
		Assert.Same(first, Sys<Probe>());
		Assert.IsType<NordetorPtdLocale>(Sys<LocalizationManager>());
		Assert.Equal(1, Printed("[sound] play bg_kids_menu (loop) volume 1"));
		Assert.Equal("Play", Text("Play"));
		Assert.False(Active("SoundOff"));
		Assert.False(Active("Languages"));

		log.Clear();
		Run("Menu ToGame");
		// After leaving the menu, only the systems see scene 1 and update. The menu controller C
		// gets no call.
		Assert.Equal(new[] { "A scene 1", "B scene 1", "A update", "B update" }, log);
	}

	[Fact]
	public void ToGame_LoadsThePlaySceneWithItsMusicAndThePanel() {
		Start();
		Assert.False(Active("Achievements"));
		Run("Menu ToGame");
		// It takes two ToGame calls to reach House, where the menu music stops, the gameplay music
		// loops and the Achievements panel becomes active.
		Run("Menu ToGame");

		Assert.Equal("House", SceneManager.GetActiveScene().name);
		Assert.Equal(1, Printed("[sound] stop bg_kids_menu"));
		Assert.Equal(1, Printed("[sound] play bg_kids_gameplay (loop) volume 1"));
		Assert.True(Active("Achievements"));
		Assert.Equal("My House", Text("Title"));
	}

	[Fact]
	public void OnMoreGames1_OpensTheAndroidLink() {
		Start();
		Run("Menu OnMoreGames1");
		// The expected line is built from the system's MoreAndroid1, so the test follows whatever
		// link is configured.
		Assert.Equal(1, Printed("[url] open " + Sys<NordetorPtdSystem>().MoreAndroid1));
	}

	[Fact]
	public void ToggleSound_SwitchesVolumeAndTheSoundOffButton() {
		Start();
		// The first toggle sets the volume to 0 and shows SoundOff. The second restores volume 1
		// and IsSoundOn.
		Run("Menu ToggleSound");
		Assert.True(Active("SoundOff"));
		Assert.Equal(1, Printed("[sound] bg_kids_menu volume 0"));

		Run("Menu ToggleSound");
		Assert.False(Active("SoundOff"));
		Assert.True(Sys<NordetorPtdSystem>().IsSoundOn);
		Assert.Equal(1, Printed("[sound] bg_kids_menu volume 1"));
	}
}
