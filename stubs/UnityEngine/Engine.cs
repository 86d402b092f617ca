// Stand-in for the Unity engine's values, assets, audio and application services (UnityEngine). It renders
// nothing and plays no sound: what a player would see or hear of it is printed on standard output, and
// Debug.Log writes the developer's log to standard error.
using System;
using System.IO;
using System.Linq;

namespace UnityEngine {
	public struct Vector2 {
		public float x, y;
		public Vector2(float x, float y) { this.x = x; this.y = y; }
		public static Vector2 zero => new Vector2(0f, 0f);
		public override string ToString() => $"({x}, {y})";
	}

	public struct Vector3 {
		public float x, y, z;
		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
		public static Vector3 one => new Vector3(1f, 1f, 1f);
	}

	public struct Rect {
		public float x, y, width, height;
		public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
	}

	/// <summary>Art is a blank placeholder: a name and a size.</summary>
	public class Sprite : Object {
		public Sprite(string name, float width, float height) { this.name = name; rect = new Rect(0f, 0f, width, height); }
		public Rect rect { get; }
	}

	public class TextAsset : Object {
		public TextAsset(string text) { this.text = text; }
		public string text { get; }
	}

	public static class Resources {
		/// <summary>Reads a text asset from the Resources folder beside the program, with any extension.</summary>
		public static Object Load(string path, Type systemTypeInstance) {
			string folder = Path.Combine(AppContext.BaseDirectory, "Resources", Path.GetDirectoryName(path));
			string file = Directory.Exists(folder) ? Directory.GetFiles(folder, Path.GetFileName(path) + ".*").FirstOrDefault() : null;
			return null == file ? null : new TextAsset(File.ReadAllText(file)) { name = Path.GetFileName(path) };
		}
	}

	public static class Debug {
		public static void Log(object message) => Console.Error.WriteLine(message);
	}

	public enum RuntimePlatform { Android, IPhonePlayer, OSXPlayer }

	public static class Application {
		/// <summary>The host's platform; the stand-in runs as Android.</summary>
		public static RuntimePlatform platform { get; set; }
		/// <summary>Where the saved state is kept: the host sets it.</summary>
		public static string persistentDataPath { get; set; }
		public static void OpenURL(string url) => Console.WriteLine("[url] open " + url);
	}

	public static class Time {
		/// <summary>The frame's time: the host sets it before each frame.</summary>
		public static float deltaTime { get; set; }
	}

	public class PropertyAttribute : Attribute { }

	[AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
	public class HeaderAttribute : PropertyAttribute {
		public HeaderAttribute(string header) { }
	}

	[AttributeUsage(AttributeTargets.Field)]
	public class TooltipAttribute : PropertyAttribute {
		public TooltipAttribute(string tooltip) { }
	}

	/// <summary>A blank placeholder clip: a name and a length.</summary>
	public class AudioClip : Object {
		public float length { get; private set; }
		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) {
			return new AudioClip { name = name, length = (float)lengthSamples / frequency };
		}
	}

	/// <summary>Plays nothing: prints what a player would hear.</summary>
	public class AudioSource : Component {
		private float m_volume = 1f;
		public AudioClip clip;
		public bool loop;
		public bool isPlaying { get; private set; }

		public float volume {
			get => m_volume;
			set {
				m_volume = value;
				if (isPlaying) {
					Console.WriteLine($"[sound] {clip.name} volume {value}");
				}
			}
		}

		public void Play() {
			isPlaying = true;
			Console.WriteLine($"[sound] play {clip.name}{(loop ? " (loop)" : "")} volume {volume}");
		}

		public void Stop() {
			isPlaying = false;
			Console.WriteLine($"[sound] stop {clip.name}");
		}
	}
}

namespace UnityEngine.UI {
	public class Text : Component {
		public string text;
	}

	public class Image : Component {
		public Sprite sprite;
		public RectTransform rectTransform => (RectTransform)transform;
	}
}

namespace UnityEngine.EventSystems {
	public class PointerEventData {
		public Vector2 delta;
	}

	public interface IBeginDragHandler { void OnBeginDrag(PointerEventData eventData); }
	public interface IDragHandler { void OnDrag(PointerEventData eventData); }
	public interface IEndDragHandler { void OnEndDrag(PointerEventData eventData); }
}

namespace UnityEngine.SceneManagement {
	using System.Collections.Generic;

	public enum LoadSceneMode { Single, Additive }

	public struct Scene {
		public string name;
		public int buildIndex;
		public GameObject[] GetRootGameObjects() {
			int index = buildIndex;
			return GameObject.s_roots.Where(root => root.m_scene == index).ToArray();
		}
	}

	public static class SceneManager {
		private static Scene s_active;

		/// <summary>The host's build settings: the scenes in build order, each with what builds its objects.</summary>
		public static List<KeyValuePair<string, Action>> buildSettings = new List<KeyValuePair<string, Action>>();

		public static event Action<Scene, LoadSceneMode> sceneLoaded;

		public static Scene GetActiveScene() => s_active;

		/// <summary>Drops the active scene's objects, builds the named scene's and reports it loaded.</summary>
		public static void LoadScene(string sceneName) {
			int index = buildSettings.FindIndex(scene => scene.Key == sceneName);
			if (index < 0) {
				throw new ArgumentException("Scene '" + sceneName + "' is not in the build settings");
			}
			foreach (GameObject root in s_active.GetRootGameObjects()) {
				Object.Destroy(root);
			}
			s_active = new Scene { name = sceneName, buildIndex = index };
			buildSettings[index].Value();
			sceneLoaded?.Invoke(s_active, LoadSceneMode.Single);
		}
	}
}
