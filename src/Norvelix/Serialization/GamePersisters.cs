using Norvelix.Core;
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using UnityEngine;

namespace Norvelix.Serialization {
	/// <summary>
	/// Keeps the saved state: each persister is read from its file in the application's data folder when
	/// first asked for, and every one is written back on SaveAll and when the application quits.
	/// </summary>
	public class GamePersisters : MonoBehaviour, ISystem {

		private string m_folder;
		private Dictionary<Type, object> m_persisters = new Dictionary<Type, object>();

		public void InitSystem() {
			m_folder = Application.persistentDataPath;
		}

		public void StartSystem(CavEngine gameEngine) {
		}

		public void UpdateSystem(float dt) {
		}

		public void OnChangeScene(int index) {
		}

		/// <summary>
		/// A missing or empty save gives a new persister.
		/// </summary>
		public T GetPersister<T>() where T : class, new() {
			if (!m_persisters.TryGetValue(typeof(T), out object persister)) {
				string path = PathOf(typeof(T));
				string json = File.Exists(path) ? File.ReadAllText(path) : string.Empty;
				persister = string.IsNullOrWhiteSpace(json) ? new T() : JsonSerializer.Deserialize<T>(json);
				m_persisters.Add(typeof(T), persister);
			}
			return persister as T;
		}

		public void SaveAll() {
			Directory.CreateDirectory(m_folder);
			foreach (KeyValuePair<Type, object> persister in m_persisters) {
				File.WriteAllText(PathOf(persister.Key), JsonSerializer.Serialize(persister.Value, persister.Key));
			}
		}

		private void OnApplicationQuit() {
			SaveAll();
		}

		private string PathOf(Type type) {
			return Path.Combine(m_folder, type.Name + ".json");
		}
	}
}
